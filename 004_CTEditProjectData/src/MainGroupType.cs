/*
 * Element with the literal name "MainGroup" that carries a MainGroupTypeAttributeList. When it is
 * created from list element infos, it also carries a string value. Both constructors attach the
 * attribute list with this element as parent.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
	public class MainGroupType : CustomElementBase
    {


        public MainGroupType ()
            :base("",
                    "MainGroup",
                    "",
                    ClassNameEnumeration.MainGroupType) 
		{
            // Here only the attribute list is created; _value is left as the base class sets it.
            _attributeList = new MainGroupTypeAttributeList(this);
		}

        public  MainGroupType (ListElementInfos elementInfos) : 
            base (elementInfos, ClassNameEnumeration.MainGroupType) 
        {
            _attributeList = new MainGroupTypeAttributeList(this);
            _value = new XmlLib.XmlAttribString ( this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
        }
        
        
        /// <summary>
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
		/// Attributes of the XmlElement : "MainGroupType" 
		/// </summary>
		public MainGroupTypeAttributeList Attributes
		{
			get
			{
                // This cast holds for lists assigned by the constructors or by this setter, since
                // the setter accepts only MainGroupTypeAttributeList.
                return (MainGroupTypeAttributeList)_attributeList;
			}
            set
            {
                _attributeList = value;
            }
		}

    } // Class
}
