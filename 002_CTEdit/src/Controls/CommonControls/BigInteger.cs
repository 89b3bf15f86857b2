/*
 * Wraps System.Numerics.BigInteger so that values of any size can be parsed from text in radix 2
 * to 36, added, subtracted, compared and printed in decimal. The text constructor builds the value
 * digit by digit, while the arithmetic operators wrap their result through the private
 * constructor. Equality compares the wrapped values, and a null operand is equal only to another
 * null.
 */
using System;

namespace CTEdit.Controls.CommonControls
{
    /// <summary>
    /// Whole number of any size, read from text in a given radix. Lets the numeric controls add and
    /// compare values that do not fit into a long.
    /// </summary>
    public class BigInteger
    {
        private readonly System.Numerics.BigInteger mValue;

        private BigInteger(System.Numerics.BigInteger value)
        {
            mValue = value;
        }

        /// <summary>
        /// Reads an optional sign followed by digits of the radix (2 to 36); any other text throws.
        /// </summary>
        public BigInteger(string value, int radix)
        {
            // The radix is checked before the text, so a bad radix throws even when the text is
            // valid.
            if (radix < 2 || radix > 36)
            {
                throw new ArgumentOutOfRangeException("radix");
            }
            // Null reads as empty text and so ends in the FormatException below. Surrounding
            // spaces are dropped, but the sign must come right before the digits: "+ 5" fails on
            // the space.
            string text = value == null ? string.Empty : value.Trim();
            bool negative = text.StartsWith("-");
            if (negative || text.StartsWith("+"))
            {
                text = text.Substring(1);
            }
            // A lone "-" or "+" leaves no digits and is rejected here.
            if (text.Length == 0)
            {
                throw new FormatException("Invalid number: '" + value + "'");
            }

            System.Numerics.BigInteger result = System.Numerics.BigInteger.Zero;
            foreach (char c in text.ToUpperInvariant())
            {
                // After upper-casing, 0-9 give 0..9 and A-Z give 10..35. Any other character maps
                // to int.MaxValue, which is never below the radix, so it always throws.
                int digit = char.IsDigit(c) ? c - '0' : (c >= 'A' && c <= 'Z' ? c - 'A' + 10 : int.MaxValue);
                if (digit >= radix)
                {
                    throw new FormatException("Invalid number: '" + value + "'");
                }
                // Horner step: "-1f" in radix 16 gives 1, then 1*16+15 = 31, and the sign turns it
                // into -31.
                result = result * radix + digit;
            }
            mValue = negative ? -result : result;
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.mValue + b.mValue);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.mValue - b.mValue);
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.mValue > b.mValue;
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.mValue < b.mValue;
        }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            // Two nulls are equal and one null is unequal, so only two non-null values reach the
            // comparison of wrapped values.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a.mValue == b.mValue;
        }

        public static bool operator !=(BigInteger a, BigInteger b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            return !ReferenceEquals(other, null) && mValue == other.mValue;
        }

        /// <summary>
        /// Hashes the wrapped value, so values that Equals finds equal also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return mValue.GetHashCode();
        }

        /// <summary>
        /// Decimal text, with a leading minus sign for negative numbers.
        /// </summary>
        public override string ToString()
        {
            return mValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
