/*
 * Models one language entry: its key and text sit in a two-attribute list, and a separate string
 * value exists only when the element is built from list element infos. LanguageKey and
 * LanguageValue go through the Attributes property on every access. If Attributes is replaced,
 * they read and write the new list from then on.
 */
using CTEdit.ProjectData.interfaces;
using XmlLib;

namespace CTEdit.ProjectData
{
    /// <summary>
    /// Complex type to store a languae item.
    /// </summary>
	public class LocalizedItem2Type : CustomElementBase, ILocalizedItem
    {


        public LocalizedItem2Type ()
            :base("",
                    "LocalizedItem",
                    "",
                    ClassNameEnumeration.LocalizedItem2Type) 
		{
            // Only the attribute list is created here; _value is left as the base class sets it.
            _attributeList = new LocalizedItem2TypeAttributeList(this);
		}

        public  LocalizedItem2Type (ListElementInfos elementInfos) : 
            base (elementInfos, ClassNameEnumeration.LocalizedItem2Type) 
        {
            _attributeList = new LocalizedItem2TypeAttributeList(this);
            // The attribute list is created before _value, and both take this element as parent.
            // The value gets the content type "LocalizedItem_t" and takes its default and usage
            // from elementInfos.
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
		public LocalizedItem2TypeAttributeList Attributes
		{
			get
			{
                return (LocalizedItem2TypeAttributeList)_attributeList;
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
                // This reads the attribute named Value from the attribute list. That attribute is
                // separate from this element's own Value property.
                return Attributes.Value.Value;
			}
            set { Attributes.Value.Value = value; }
        }

    } // Class
}
