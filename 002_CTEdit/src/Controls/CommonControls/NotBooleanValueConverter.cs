/*
 * Inverts a boolean in WPF bindings in both directions, so a bool source can drive a bool target
 * with the opposite meaning.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace CTEdit.Controls.CommonControls
{
    class NotBooleanValueConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Only bool to bool is supported: both the value and the requested target type must be
        /// bool. Anything else, null included, throws ArgumentException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && targetType == typeof(bool))
            {
                return !((bool)value);
            }
            throw new ArgumentException("Unsupported conversion");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && targetType == typeof(bool))
            {
                return !((bool)value);
            }
            throw new ArgumentException("Unsupported conversion");
        }

        #endregion
    }
}
