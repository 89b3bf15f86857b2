using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using CTEdit.Properties;

namespace CTEdit.Controls.CommonControls
{
    /// <summary>
    /// Helpers for numbers held as text. The decimal separator is always the current culture's
    /// CurrencyDecimalSeparator, and integer parts are compared through BigInteger rather than a
    /// fixed-width numeric type.
    /// </summary>
    public class UsefullStringOperations
    {
        /// <summary>
        /// Compare two string that are currency format numbers.
        /// The method will decide what is the correct way to compare the numbers.
        /// </summary>
        /// <param name="first">The first string value.</param>
        /// <param name="second">The second string value.</param>
        /// <param name="decimalPlaces">The number of decimal places to round the values if needed.</param>
        /// <returns>First is greater than second.</returns>
        public static bool CompareStrings(string first, string second, int decimalPlaces, bool toCurrentSeparator)
        {
            // A null or empty operand gives false. A caller cannot tell this apart from a genuine
            // "not greater".
            if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second)) return false;
            
            // Normalising has to come before the separator checks below. Otherwise "1.5" in a
            // comma culture would look like a whole number. ToCurrencySeparator may throw here.
            if (toCurrentSeparator)
            {
                first = ToCurrencySeparator(first);
                second = ToCurrencySeparator(second);
            }

            // Exponent text is expanded to fixed-point first, because the separator split below
            // cannot read "1.5E3". With 2 places in a '.' culture that becomes "1500.00".
            if (first.Contains('e')  || first.Contains('E'))
                first = RoundToDecimalPlaces(first, decimalPlaces);
            if (second.Contains('e') || second.Contains('E'))
                second = RoundToDecimalPlaces(second, decimalPlaces);
           
            CultureInfo culture = CultureInfo.CurrentCulture;

            // Four cases, chosen by which operands hold the separator. Here neither does, so both
            // are compared as whole numbers.
            if (!first.Contains(culture.NumberFormat.CurrencyDecimalSeparator) && !second.Contains(culture.NumberFormat.CurrencyDecimalSeparator))
            {
                BigInteger firstBigInt = new BigInteger(first, 10);
                BigInteger secondBigInt = new BigInteger(second, 10);
                if (firstBigInt > secondBigInt)
                    return true;
                else return false;
            }
            else if (first.Contains(culture.NumberFormat.CurrencyDecimalSeparator) && second.Contains(culture.NumberFormat.CurrencyDecimalSeparator))
            {
                //both decimal separators
                string firstIntegerPart = NumericUpDown.GetIntegerValue(first);
                string secondIntegerPart = NumericUpDown.GetIntegerValue(second);

                // If either integer part comes back empty, the result is false.
                if (String.IsNullOrEmpty(firstIntegerPart) || String.IsNullOrEmpty(secondIntegerPart))
                    return false;

                BigInteger firstIntBig = new BigInteger(firstIntegerPart, 10);
                BigInteger secondIntBig = new BigInteger(secondIntegerPart, 10);

                // The integer parts decide unless they are equal. Only then is the fractional part
                // looked at.
                if (firstIntBig > secondIntBig)
                    return true;
                else if (firstIntBig < secondIntBig)
                    return false;
                else
                {
                    //integer part is the same. Compare the fractional part
                    string firstFrac = NumericUpDown.GetFractionalValue(first);
                    string secondFrac = NumericUpDown.GetFractionalValue(second);

                    // The fractional digits are padded to the same length and compared digit by
                    // digit. For negative numbers the order is reversed.
                    firstFrac = firstFrac ?? string.Empty;
                    secondFrac = secondFrac ?? string.Empty;
                    int fracLength = Math.Max(firstFrac.Length, secondFrac.Length);
                    int fracCompare = string.CompareOrdinal(firstFrac.PadRight(fracLength, '0'), secondFrac.PadRight(fracLength, '0'));
                    bool firstNegative = first.Contains("-");
                    bool secondNegative = second.Contains("-");

                    if (firstNegative != secondNegative)
                        return secondNegative;
                    if (firstNegative)
                        return fracCompare < 0;
                    else return fracCompare > 0;
                }
            }
            else if (first.Contains(culture.NumberFormat.CurrencyDecimalSeparator) && !second.Contains(culture.NumberFormat.CurrencyDecimalSeparator))
            {
                // The integer part of the decimal is compared with the whole number. A tie is
                // settled by sign in CompareIntegerWithDecimal.
                string firstIntegerPart = NumericUpDown.GetIntegerValue(first);
                string secondIntegerPart = second;

                return CompareIntegerWithDecimal(firstIntegerPart, secondIntegerPart);
            }
            else if (!first.Contains(culture.NumberFormat.CurrencyDecimalSeparator) && second.Contains(culture.NumberFormat.CurrencyDecimalSeparator))
            {
                string firstIntegerPart = first;
                string secondIntegerPart = NumericUpDown.GetIntegerValue(second);

                // The arguments are swapped and the result is negated. So "3" vs "3,2" gives
                // false, and "-3" vs "-3,2" gives true.
                return !CompareIntegerWithDecimal(secondIntegerPart, firstIntegerPart);
            }

            return false;
        }

        /// <summary>
        /// Same comparison without separator normalisation.
        /// </summary>
        public static bool CompareStrings(string first, string second, int decimalPlaces)
        {
            return CompareStrings(first, second, decimalPlaces, false);
        }

        /// <summary>
        /// Compares the integer part of a decimal with an integer.
        /// </summary>
        /// <param name="decimalNb">The decimal number.</param>
        /// <param name="integerNb">The integer number.</param>
        /// <returns>True if the decimal number is greater than the integer. Else false.</returns>
        private static bool CompareIntegerWithDecimal(string decimalNb, string integerNb)
        {
            if (String.IsNullOrEmpty(decimalNb) || String.IsNullOrEmpty(integerNb))
                return false;

            BigInteger firstIntBig = new BigInteger(decimalNb, 10);
            BigInteger secondIntBig = new BigInteger(integerNb, 10);

            // With equal integer parts, the decimal is taken as greater unless it has a minus
            // sign. For example, "3,7" > "3", but "-3,7" < "-3".
            if (firstIntBig == secondIntBig)
            {
                if (decimalNb.Contains("-"))
                    return false;
                else return true;
            }
            else if (firstIntBig > secondIntBig)
                return true;
            else return false;
        }

        /// <summary>
        /// Text that already contains the current separator, or is null or empty, comes back
        /// unchanged and unvalidated. Otherwise '.' and ',' are swapped toward the current
        /// separator, e.g. "1.5" becomes "1,5" in a ',' culture. The result must pass
        /// ValidateValueString or an Exception with the resource message is thrown. For any other
        /// separator, only the validation runs.
        /// </summary>
        public static string ToCurrencySeparator(string value)
        {
            string newValue = value;
            if (!string.IsNullOrEmpty(newValue))
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                if (!newValue.Contains(culture.NumberFormat.CurrencyDecimalSeparator))
                {
                    switch (culture.NumberFormat.CurrencyDecimalSeparator)
                    {
                        case ".":
                            newValue = newValue.Replace(",", culture.NumberFormat.CurrencyDecimalSeparator);
                            break;
                        case ",":
                            newValue = newValue.Replace(".", culture.NumberFormat.CurrencyDecimalSeparator);
                            break;
                    }
                    if (!NumericUpDown.ValidateValueString(newValue))
                        throw new Exception(String.Format(Resources.numericUpDown_error_decimal_separator, value));
                    else return newValue;
                }
            }
            return newValue;
        }

        /// <summary>
        /// Rounds the string to a given decimal places.
        /// </summary>
        /// <param name="s">The string to round.</param>
        /// <param name="DecimalPlaces">Number to decimal places to round to.</param>
        /// <returns>The rounded string.</returns>
        public static string RoundToDecimalPlaces(string s, int DecimalPlaces)
        {
            return RoundToDecimalPlaces(s, DecimalPlaces, false);
        }

        /// <summary>
        /// Rounds the string to a given decimal places.
        /// </summary>
        /// <param name="s">The string to round.</param>
        /// <param name="DecimalPlaces">Number to decimal places to round to.</param>
        /// <returns>The rounded string.</returns>
        public static string RoundToDecimalPlaces(string s, int DecimalPlaces, bool toCurrentSeparator)
        {
            if (toCurrentSeparator)
            {
                // Conversion runs first, so its exception is thrown before any rounding.
                s = ToCurrencySeparator(s);
            }
            if (!String.IsNullOrEmpty(s))
            {
                if (s.Contains('e') || s.Contains('E'))
                {
                    // A failed parse leaves 0, so unreadable exponent text becomes zeros.
                    // dbl.ToString(string) formats with the current culture: "2.5e-1" at 3 places
                    // gives "0.250" in a '.' culture.
                    double dbl;
                    double.TryParse(s, out dbl);
                    s = dbl.ToString(string.Format("f{0}", DecimalPlaces, CultureInfo.InvariantCulture));
                }
                else
                {
                    CultureInfo culture = CultureInfo.CurrentCulture;
                    // Decimals are truncated or padded, not rounded. "3,14159" at 2 places gives
                    // "3,14", at 3 places "3,141", and "3,1" at 3 places gives "3,100". At 0
                    // places only "3" is kept.
                    string[] sOut = s.Split(culture.NumberFormat.CurrencyDecimalSeparator.ToCharArray());
                    if (sOut.Length > 1)
                    {
                        //The string representation contains also the decimal separator
                        if (DecimalPlaces == 0)
                        {
                            //no decimals! Only integer part  are written
                            s = sOut[0];
                        }
                        else
                        {
                            if (sOut[1].Length > DecimalPlaces)
                            {
                                //only the first "DecimalPlaces" characters from the decimals should be kept.
                                sOut[1] = sOut[1].Remove(DecimalPlaces);
                            }
                            else if (sOut[1].Length < DecimalPlaces)
                            {
                                //add the extra characters needed to have all decimal places specified.
                                while (sOut[1].Length < DecimalPlaces)
                                {
                                    sOut[1] += '0';
                                }
                            }
                            s = sOut[0] + culture.NumberFormat.CurrencyDecimalSeparator + sOut[1];
                        }
                    }
                    else
                    {
                        //The string representation does not contains the decimal separator
                        if (DecimalPlaces > 0)
                        {
                            // With no separator, one is appended with DecimalPlaces zeros, e.g.
                            // "42" at 2 places gives "42,00". Zero or negative places leave the
                            // text as is.
                            string zeroes = culture.NumberFormat.CurrencyDecimalSeparator;;
                            for (int i = DecimalPlaces; i > 0; i--)
                            {
                                zeroes += "0";
                            }
                            s += zeroes;
                        }
                    }
                }
            }
            return s;
        }

    }
}
