using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    /// <summary>
    /// Complex type to store a languae item.
    /// </summary>
	public class LocalizedItem2TypeAttributeList : AttributeList
	{
		XmlAttribString	_attrLanguageKey;
		XmlAttribString	_attrValue;

		/// <summary>
		/// Both attributes are Required and default to an empty string.
		/// </summary>
		public LocalizedItem2TypeAttributeList ( ElementBase parent )
			: base ( parent )
		{
			_attrLanguageKey = new XmlAttribString( parent,
				  "LanguageKey" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "");
			_attrValue = new XmlAttribString( parent,
				  "Value" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "");

			// The order of this list sets the order in which the attributes are handled:
			// LanguageKey first, then Value.
			ListOfAttributes = new List<XmlAttribBase>(2);

			ListOfAttributes.Add ( _attrLanguageKey );
			ListOfAttributes.Add ( _attrValue );
		} // Constructor

		/// <summary>
		/// Language-Key
		/// </summary>
		public XmlLib.XmlAttribString LanguageKey
		{
			get
			{
				return _attrLanguageKey;
			} // get

			set
			{
				_attrLanguageKey = value;
			} // set
		} // Property

		/// <summary>
		/// Content of localized text.
		/// Text can contain multible lines.
		/// </summary>
		public XmlLib.XmlAttribString Value
		{
			get
			{
				return _attrValue;
			} // get

			set
			{
				_attrValue = value;
			} // set
		} // Property
	} // Class
}
