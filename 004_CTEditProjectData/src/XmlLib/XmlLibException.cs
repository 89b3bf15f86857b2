using System;

namespace XmlLib
{
    /// <summary>
    /// Raised when the element tree meets an element it cannot build.
    /// </summary>
    public class XmlLibException : Exception
    {
        public XmlLibException(string message)
            : base(message)
        {
        }
    }
}
