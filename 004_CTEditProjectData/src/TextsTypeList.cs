/*
 * Typed list of Texts elements on CustomListBase. The constructor registers one
 * CustomListElementInfos that maps the given element name to TextsType. The accessors and the
 * AddNewTexts and NewTexts methods cast results to that class.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class TextsTypeList : CustomListBase
    {
        private readonly CustomListElementInfos _listElementInfo;


        public TextsTypeList(string sPrefix, string sElementName,
                                         string sNamespaceURI, string sDefaultValue,
                                        XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) :
            base(parent, minOccurs, maxOccurs)
        {
            // The list bounds come from the caller, but the element info is always created with 1
            // and 1.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.TextsType, sPrefix,
                                                            sElementName, sNamespaceURI,
                                                             typeof(TextsType), sDefaultValue,
                                                             elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        public TextsType First
        {
            get
            {
                // Reads index 0, so at least one item must be present.
                return (TextsType)_list[0];
            }
        }

        public TextsType this[int i]
        {
            get
            {
                return (TextsType)_list[i];
            }
        }

        public TextsType AddNewTexts()     // postcondition Count++
        {
            // Uses the element name stored in _listElementInfo, the name the constructor received,
            // so callers need not repeat it.
            TextsType item = (TextsType)AddNewObject(_listElementInfo.ElementName);
            return item;
        }

        public TextsType NewTexts()        // no postcondition
        {
            return (TextsType)NewObject(_listElementInfo.ElementName);
        }
    }
}
