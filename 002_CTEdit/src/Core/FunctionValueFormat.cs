namespace CTEdit.Core {
    using System.Collections.ObjectModel;
    using System.Xml.Serialization;

    using System.Collections.Generic;

    using Ets.Plugin.Helper;

    [Dump]
    public class FunctionValueFormat {

        /// <summary>
        /// Defaults to a number editor with number conversion and an empty format string.
        /// </summary>
        public FunctionValueFormat(string functionKey) 
        {
            this.FunctionKey = functionKey;
			EditorType = FunctionValueEditorType.Number;
            ConversionType = FunctionValueConversionType.Number;
            ValueFormat = "";
        }

        /// <summary>
        /// gets the target function key
        /// </summary>
        public string FunctionKey
        {
            get;
            set;
        }
		/// <summary>
		/// gets the editor type
		/// </summary>
		public FunctionValueEditorType EditorType
		{
			get;
			set;
		}
		/// <summary>
		/// gets the Conversion type
		/// </summary>
		public FunctionValueConversionType ConversionType
		{
			get;
			set;
		}
        /// <summary>
        /// gets the value format
        /// </summary>
        public string ValueFormat
        {
            get;
            set;
        }
        
        public string TypeForGenerator
        { 
            get;
            set;
        }

        public string DependencyMin
        {
            get;
            set;
        }

        public string DependencyMax
        {
            get;
            set;
        }
        public string DependencyType
        {
            get;
            set;
        }
        /// <summary>
        /// Not initialized by the constructor, so it stays null until assigned.
        /// </summary>
        public Dictionary<string, string> DependencyTypeValues
        {
            get;
            set;
        }
        /// <summary>
        /// gets the collection of list values
        /// </summary>
        public ObservableCollection<FunctionValue> ListValues
        {
            get;
            private set;
        }
		/// <summary>
		/// adds value to the list
		/// </summary>
		/// <param name="value"></param>
		/// <param name="name"></param>
		public void AddListValue(string value, string name)
        {
            if (ListValues == null)
            {
                ListValues = new ObservableCollection<FunctionValue>();
            }

            FunctionValue fv = new FunctionValue(name, value);
            ListValues.Add(fv);
        }

        /// <summary>
        /// Min and Max default to 0 and are not checked against each other.
        /// </summary>
        public int Min
        {
            get;
            set;
        }

        public int Max
        {
            get;
            set;
        }

    }
}
