/*
 * Extends ElementBase with a ClassNameEnumeration tag that both constructors store, whether the
 * element is built from a name triple or from ListElementInfos. Each subclass here passes its own
 * enumeration value, and the public setter can change the tag afterwards.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class CustomElementBase : ElementBase
    {
        private ClassNameEnumeration _className;

        public CustomElementBase(string sPrefix, string sElementName, string sNamespaceURI,
                                 ClassNameEnumeration tClassNameEnum)
            : base(sPrefix, sElementName, sNamespaceURI)
        {
            _className = tClassNameEnum;
        }
        public CustomElementBase(ListElementInfos elementInfos, ClassNameEnumeration tClassNameEnum)
            : base(elementInfos)
        {
            _className = tClassNameEnum;
        }
        public ClassNameEnumeration ClassName
        {
            get { return _className; }
            set { _className = value; }
        }
    }
}
