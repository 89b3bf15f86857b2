using System.Collections.Generic;

namespace XmlLib
{
    /// <summary>
    /// The attributes of an element; ListOfAttributes gives the order in which they are read and
    /// written.
    /// </summary>
    public class AttributeList
    {
        protected AttributeList(ElementBase parent)
        {
        }

        protected internal List<XmlAttribBase> ListOfAttributes { get; set; }
    }
}
