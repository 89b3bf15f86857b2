using System;
using System.Globalization;
using System.Windows;
using Microsoft.Win32;

namespace CTEdit.GUI.Helper
{
    /// <summary>
    /// Stores a window's place and size under a key of the current user's registry and puts the
    /// window back there later.
    /// </summary>
    public static class WindowPosition
    {
        /// <summary>
        /// Writes the window's normal (restored) bounds and whether it is maximized. A minimized
        /// window is stored as normal, so it never reopens minimized.
        /// </summary>
        public static void Store(Window window, string regPath)
        {
            Rect bounds = window.WindowState == WindowState.Normal ? new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight) : window.RestoreBounds;
            if (bounds.IsEmpty || double.IsNaN(bounds.Left) || double.IsNaN(bounds.Top) || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(regPath))
            {
                key.SetValue("Left", bounds.Left.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Top", bounds.Top.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Width", bounds.Width.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Height", bounds.Height.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Maximized", window.WindowState == WindowState.Maximized ? "1" : "0");
            }
        }

        /// <summary>
        /// Puts the window at the stored place. Nothing changes when no place is stored, when a
        /// value cannot be read, or when the stored place lies off every screen.
        /// </summary>
        public static void Read(Window window, string regPath)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath))
            {
                if (key == null)
                {
                    return;
                }

                double left, top, width, height;
                if (!TryRead(key, "Left", out left) || !TryRead(key, "Top", out top)
                    || !TryRead(key, "Width", out width) || !TryRead(key, "Height", out height)
                    || width <= 0 || height <= 0)
                {
                    return;
                }

                Rect screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
                if (!screen.IntersectsWith(new Rect(left, top, width, height)))
                {
                    return;
                }

                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = left;
                window.Top = top;
                window.Width = width;
                window.Height = height;
                if ("1".Equals(key.GetValue("Maximized") as string))
                {
                    window.WindowState = WindowState.Maximized;
                }
            }
        }

        private static bool TryRead(RegistryKey key, string name, out double value)
        {
            return double.TryParse(key.GetValue(name) as string, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
