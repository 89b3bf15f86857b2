/*
 * Element with the literal name "MiddleGroup" that has its own attribute list and one child list
 * of MainGroupType entries. That child list is the only member of _alElementList. Both
 * constructors create the attribute list first and then the child list. The ListElementInfos
 * constructor also builds a string value. AddNewMainGroup delegates to the child list, and
 * MainGroup exposes that same list.
 */
using System.Collections.Generic;

using XmlLib;

namespace CTEdit.ProjectData
{
	public class MiddleGroupType : CustomElementBase
    {
		protected MainGroupTypeList		_listMainGroupType;


        public MiddleGroupType ()
            :base("",
                    "MiddleGroup",
                    "",
                    ClassNameEnumeration.MiddleGroupType) 
		{
            _attributeList = new MiddleGroupTypeAttributeList(this);
			// The MainGroup list is built with usage Required, bounds 1 and 1, and this element as
			// parent.
			_listMainGroupType = new  MainGroupTypeList("", "MainGroup", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listMainGroupType);

		}

        public  MiddleGroupType (ListElementInfos elementInfos) : 
            base (elementInfos, ClassNameEnumeration.MiddleGroupType) 
        {
            _attributeList = new MiddleGroupTypeAttributeList(this);
            _value = new XmlLib.XmlAttribString ( this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
			// The list must exist before it is added at the next step, or _alElementList would
			// hold null.
			_listMainGroupType = new  MainGroupTypeList("", "MainGroup", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listMainGroupType);

        }
        

		public MainGroupType AddNewMainGroup()
		{

			// Delegation means the cast in MainGroupTypeList.AddNewMainGroup applies here too.
			return 	_listMainGroupType.AddNewMainGroup();
		}



	
		public MainGroupTypeList MainGroup 
		{
			get
			{
				return _listMainGroupType;
			}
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
		/// Attributes of the XmlElement : "MiddleGroupType" 
		/// </summary>
		public MiddleGroupTypeAttributeList Attributes
		{
			get
			{
                // The setter accepts only MiddleGroupTypeAttributeList, which keeps this cast
                // valid for assignments made through it.
                return (MiddleGroupTypeAttributeList)_attributeList;
			}
            set
            {
                _attributeList = value;
            }
		}

    } // Class
}
