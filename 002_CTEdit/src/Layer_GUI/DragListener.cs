/*
 * Detects the start of a mouse drag on a WPF element and raises DragStarted once per press. A
 * left-button press captures the mouse and records the start point and the press arguments. A move
 * past the system's minimum drag distance clears the ready flag and raises the event with those
 * press arguments. Releasing the left button resets the flag and releases capture, and the
 * constructor attaches all three handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CTEdit.Layer_GUI
{
    public class DragListener
    {
        MouseButtonEventHandler ds;
        FrameworkElement target;
        Point startPoint;
        bool ready;
        MouseButtonEventArgs args;

        public DragListener(FrameworkElement target)
        {
            this.target = target;

            // handledEventsToo is true, so a press is still seen when a child element has already
            // marked it handled.
            target.AddHandler(Mouse.MouseDownEvent, new MouseButtonEventHandler(this.MouseButtonDown), true);
            target.PreviewMouseMove += MouseMove;
            target.PreviewMouseLeftButtonUp += MouseLeftButtonUp;
        }

        public event MouseButtonEventHandler DragStarted
        {
            add { ds += value; }
            remove { ds -= value; }
        }

        void MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                if (Mouse.Captured == null || Mouse.Captured == target)
                {
                    ready = true;
                    startPoint = e.GetPosition(target);
                    // Kept so DragStarted handlers receive the original press, not the move that
                    // crossed the threshold.
                    args = e;
                    target.CaptureMouse();
                }
        }

        void MouseMove(object sender, MouseEventArgs e)
        {
            if (ready)
            {
                Point position = e.GetPosition(target);
                // Crossing the threshold on either axis is enough.
                if (Math.Abs(position.X - startPoint.X) >= SystemParameters.MinimumHorizontalDragDistance || 
                    Math.Abs(position.Y - startPoint.Y) >= SystemParameters.MinimumVerticalDragDistance)
                {
                    // Cleared before raising, so the event fires once per press; capture stays
                    // until the button is released.
                    ready = false;
                    if (ds != null)
                        ds(this, args);
                }
            }
        }

        void MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ready = false;
            target.ReleaseMouseCapture();
        }
    }
}
