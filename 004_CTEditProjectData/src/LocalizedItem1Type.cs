/*
 * Models one XML element named "LocalizedItem" that pairs a language key with a text, both held as
 * required string attributes in a LocalizedItem1TypeAttributeList. Both constructors create that
 * attribute list. The string properties LanguageKey and LanguageValue read and write those
 * attribute objects through Attributes.
 */
using CTEdit.ProjectData.interfaces;
using XmlLib;

namespace CTEdit.ProjectData
{
    /// <summary>
    /// Complex type to store a languae item.
    /// </summary>
	public class LocalizedItem1Type : CustomElementBase, ILocalizedItem
    {


        /// <summary>
        /// Sets up only the attribute list; unlike the other constructor, it assigns no main value
        /// here.
        /// </summary>
        public LocalizedItem1Type ()
            :base("",
                    "LocalizedItem",
                    "",
                    ClassNameEnumeration.LocalizedItem1Type) 
		{
            _attributeList = new LocalizedItem1TypeAttributeList(this);
		}

        public  LocalizedItem1Type (ListElementInfos elementInfos) : 
            base (elementInfos, ClassNameEnumeration.LocalizedItem1Type) 
        {
            _attributeList = new LocalizedItem1TypeAttributeList(this);
            // Only this constructor assigns the main value, typed "LocalizedItem_t", taking its
            // default and usage from elementInfos.
            _value = new XmlLib.XmlAttribString ( this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "LocalizedItem_t");
        }
        
        
        /// <summary>
		/// Keyword value
		/// Content type "xs:string"
		/// </summary>
		public XmlLib.XmlAttribString Value
		{
			get
			{
				return (XmlLib.XmlAttribString)_value;
			}
		}

		/// <summary>
		/// Attributes of the XmlElement : "LocalizedItem_t" 
		/// </summary>
		public LocalizedItem1TypeAttributeList Attributes
		{
			get
			{
                return (LocalizedItem1TypeAttributeList)_attributeList;
			}
            set
            {
                _attributeList = value;
            }
		}

        /// <summary>
        /// Language key attribute
        /// </summary>
        public string LanguageKey
        {
            get { return Attributes.LanguageKey.Value; }
            set { Attributes.LanguageKey.Value = value; }
        }

        /// <summary>
        /// Language value
        /// </summary>
		public string LanguageValue
		{
			get
			{
                // Reads the "Value" attribute from the attribute list, not the element's main
                // value returned by the Value property.
                return Attributes.Value.Value;
			}
            set { Attributes.Value.Value = value; }
        }

    } // Class
}
