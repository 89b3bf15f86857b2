/*
 * Pairs a display name with its value string; FunctionValueFormat.AddListValue creates these for
 * its ListValues collection.
 */
namespace CTEdit.Core  {
    using System.Xml.Serialization;


    public class FunctionValue {

        public FunctionValue(string name, string value) {
            Name = name;
            Value = value;

        }

        public string Name
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

	}
}
