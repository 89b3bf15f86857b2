using System;
using System.Collections.Generic;

namespace XmlLib
{
    /// <summary>
    /// The items of one child element kind (or of a choice of kinds) of an element, in document
    /// order. The element names the list registers decide which XML children it takes.
    /// </summary>
    public class ListBase
    {
        private readonly List<ListElementInfos> _elementInfos = new List<ListElementInfos>();

        protected internal List<ElementBase> _list = new List<ElementBase>();

        /// <summary>
        /// The bounds are not enforced (see ListElementInfos).
        /// </summary>
        protected ListBase(ElementBase parent, int minOccurs, int maxOccurs)
        {
        }

        public int Count { get { return _list.Count; } }

        public IEnumerable<ElementBase> ElementList { get { return _list; } }

        /// <summary>
        /// Builds the element registered for this name through its (ListElementInfos) constructor.
        /// </summary>
        public virtual ElementBase CreateObject(string sElementName)
        {
            ListElementInfos elementInfos = GetElementInfo(sElementName);
            if (elementInfos == null)
                throw new XmlLibException("unexpected class type");
            return (ElementBase)Activator.CreateInstance(elementInfos.SystemType, new object[] { elementInfos });
        }

        /// <summary>
        /// The registered info for this element name, or null when the list does not take it.
        /// </summary>
        protected internal ListElementInfos GetElementInfo(string sElementName)
        {
            foreach (ListElementInfos elementInfos in _elementInfos)
            {
                if (elementInfos.ElementName == sElementName)
                    return elementInfos;
            }
            return null;
        }

        protected void AddElementInfo(ListElementInfos elementInfos)
        {
            _elementInfos.Add(elementInfos);
        }

        protected ElementBase AddNewObject(string sElementName)
        {
            ElementBase element = CreateObject(sElementName);
            _list.Add(element);
            return element;
        }

        protected ElementBase NewObject(string sElementName)
        {
            return CreateObject(sElementName);
        }
    }
}
