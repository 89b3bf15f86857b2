/*
 * WPF value converters that turn a numeric string into the item at that position in a list, and
 * turn an item back into a position. The enumeration converter takes its list as the converter
 * parameter. The symbol converter reads the list from the ComboBox passed as the parameter. For a
 * number with no matching item, it appends a placeholder symbol to that list. It also records the
 * number in a dictionary kept by the converter instance, so ConvertBack returns that number rather
 * than the list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using System.Windows.Controls;
using CTEdit.GUI.ParameterDialog.Utils;
using System.Globalization;
using System.Reflection;

namespace CTEdit.GUI.ParameterDialog
{
    public class StringToParameterEnumerationValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(parameter is List<ParameterEnumerationValue>))
                throw new System.ArgumentException("The parameter should be a List<ParameterEnumerationValue>)!");
                
            List<ParameterEnumerationValue> list=parameter as List<ParameterEnumerationValue>;
            ParameterEnumerationValue ret=null;
            int pid;
            // A null or non-integer value gives null, and so does an out-of-range index: "7" with
            // three items yields null.
            if ((value!=null) && (int.TryParse((string)value,out pid)))
                ret=list.ElementAtOrDefault(pid);

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value returns before the parameter check, so it never throws.
            if (value == null)
                return null;

            if (!(parameter is List<ParameterEnumerationValue>))
                throw new System.ArgumentException("The parameter should be a List<ParameterEnumerationValue>)!");

            List<ParameterEnumerationValue> list = parameter as List<ParameterEnumerationValue>;
            ParameterEnumerationValue val = (ParameterEnumerationValue)value;
            // Returns the item's position; for example, the third item gives 2.
            if (list.Contains(val))
                return list.IndexOf(val);
            else
                return null;
        }
    }

    public class StringToParameterSymbolConverter:IValueConverter
    {
        /// <summary>
        /// Maps each placeholder symbol to the number it stands for, so repeated conversions reuse
        /// one placeholder instead of appending another each time.
        /// </summary>
        private readonly Dictionary<ParameterSymbol, int> placeholders = new Dictionary<ParameterSymbol, int>();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(parameter is ComboBox))
                throw new System.ArgumentException("The parameter should be a ComboBox)!");

            ComboBox combo = parameter as ComboBox;
            // int.Parse throws on a null or non-numeric value, unlike the enumeration converter,
            // which returns null.
            ParameterSymbol valx = ValueInItems(combo.ItemsSource, int.Parse((string)value));
            
            // An index with no matching item gets a placeholder symbol with a transparent image,
            // appended to the combo's own list and remembered with its value for later lookups.
            if (valx == null)
            {
                string str = Assembly.GetAssembly(this.GetType()).GetName().Name;
                // A pack URI for the transparent image inside this converter's own assembly, built
                // from the assembly's simple name.
                string uri = "/" + str + ";component/ParameterDialog/Images/transparent.png";
                List<ParameterSymbol> list = combo.ItemsSource as List<ParameterSymbol>;
                int index = int.Parse((string)value);
                // An earlier placeholder is reused only if it is still in the current list; a
                // replaced ItemsSource list lacks it, so a fresh placeholder is made.
                valx = placeholders.Where(p => p.Value == index && list.Contains(p.Key)).Select(p => p.Key).FirstOrDefault();
                if (valx == null)
                {
                    valx = new ParameterSymbol(long.Parse((string)value), uri); 
                    list.Add(valx);
                    placeholders[valx] = index;
                }
            }
            return valx;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(parameter is ComboBox))
                throw new System.ArgumentException("The parameter should be a ComboBox)!");

            ComboBox combo = parameter as ComboBox;
            List<ParameterSymbol> list = combo.ItemsSource as List<ParameterSymbol>;
            if ((list!=null) && list.Contains((ParameterSymbol) value))
                return (value != null && placeholders.ContainsKey((ParameterSymbol)value)) ? placeholders[(ParameterSymbol)value] : list.IndexOf((ParameterSymbol)value);
            else 
                return null;
        }
        #endregion

        /// <summary>
        /// Returns the item at the given position, or null for a null list or an index outside the
        /// list, including a negative one.
        /// </summary>
        public ParameterSymbol ValueInItems(System.Collections.IEnumerable list, int value)
        {
            if (list!=null)
            {
                List<ParameterSymbol> lx=list as List<ParameterSymbol>;
                return lx.ElementAtOrDefault(value);
            }
            return null;

        }
    }
}
