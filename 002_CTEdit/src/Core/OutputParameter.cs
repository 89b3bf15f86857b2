using System.Xml.Serialization;

using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    /// <summary>
    /// ComputeValue is true only when Source is non-empty, and IsSecondName only when SecondName is
    /// non-empty. Setting either to an empty string reads the same as null.
    /// </summary>
    [Dump]
    public class OutputParameter
    {
        #region Properties

        #region Basic properties

        /// <summary>
        /// Parameter name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Second name.
        /// </summary>
        public string SecondName { get; set; }

        /// <summary>
        /// Source element.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Description.
        /// </summary>
        public string Description { get; set; }
    
        /// <summary>
        /// Value max length.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Value.
        /// </summary>
        public string Value { get; set; }

        #endregion

        #region Computed properties

        /// <summary>
        /// Value is computing.
        /// </summary>
        public bool ComputeValue { get { return !string.IsNullOrEmpty(Source); } }
      
        /// <summary>
        /// Has second name.
        /// </summary>
        public bool IsSecondName { get { return !string.IsNullOrEmpty(SecondName); } }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Only the name is set here; the other strings remain null and MaxLength remains 0 until
        /// assigned. Both computed flags therefore start false.
        /// </summary>
        public OutputParameter(string name) { this.Name = name; }
        
        #endregion
        
    }
}
