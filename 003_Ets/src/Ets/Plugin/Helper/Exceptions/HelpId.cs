/*
 * Help identifiers that compare equal by their string value alone, ignoring the description, and
 * hash the same way. Predefined instances are static fields. New ones come only from subclass
 * constructors or the explicit cast from string. GetHelpTopicName appends ".htm" to the value to
 * form a topic file name.
 */
using System;

namespace Ets.Plugin.Helper.Exceptions
{
    public class HelpId : IEquatable<HelpId>
    {
        /// <summary>
        /// The value is null, so its hash code is 0 and it equals any other instance built from a
        /// null string.
        /// </summary>
        public static readonly HelpId NULL = new HelpId(null);
        public static readonly HelpId SampleErrorMessage = new HelpId("SampleErrorMessage", "description for SampleErrorMessage");

        private string _value;
        private string _description;

        #region Constructor

        protected HelpId(string value, string description)
            : this(value)
        {
            _description = description;
        }

        protected HelpId(string value)
        {
            _value = value;
        }

        #endregion Constructor

        public override string ToString()
        {
            // Returns object's default text, the type name, not the value or description.
            return base.ToString();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is HelpId))
            {
                return false;
            }

            return this.Equals((HelpId)obj);
        }

        public override int GetHashCode()
        {
            return _value == null ? 0 : _value.GetHashCode();
        }

        /// <summary>
        /// Gets the name of the help topic from the help id.
        /// </summary>
        public string GetHelpTopicName()
        {
            // With a null value this gives ".htm", because string concatenation treats null as
            // empty.
            return _value + ".htm";
        }                

        public bool Equals(HelpId other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Uses string equality, which is ordinal and case-sensitive, so "Sample" and "sample"
            // are different ids.
            return this._value == other._value;
        }

        // Operators

        public static bool operator ==(HelpId a, HelpId b)
        {
            // The null left operand is handled first so Equals is never called on null; null ==
            // null is true.
            if (ReferenceEquals(a, null))
            {
                return ReferenceEquals(b, null);
            }

            return a.Equals(b);
        }

        public static bool operator !=(HelpId a, HelpId b)
        {
            return !(a == b);
        }

        public static explicit operator HelpId(string s)
        {
            // The cast leaves the description null, yet (HelpId)"SampleErrorMessage" ==
            // HelpId.SampleErrorMessage is true, since only the value is compared.
            return new HelpId(s);
        }
    }
}
