/*
 * Holds the single Key attribute of a Channel element, created empty with usage
 * minOccursMaxOccurs1 and no schema type string, and registers it as the only entry of
 * ListOfAttributes.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
   public class Channel1TypeAttributeList : AttributeList
    {
        // declaration of attributes
		private XmlAttribString _attrKey;
        

		public Channel1TypeAttributeList(ElementBase parent) : base(parent)
        {
			_attrKey = new XmlAttribString(parent, "Key", "", XmlElementUsage.minOccursMaxOccurs1, "");

            ListOfAttributes = new List<XmlAttribBase>(1);
			ListOfAttributes.Add(_attrKey);
        }

        // define attribute list and some helper methods
		public XmlAttribString Key
		{
			get { return _attrKey; }
			set { _attrKey = value; }
		}
    }
}
