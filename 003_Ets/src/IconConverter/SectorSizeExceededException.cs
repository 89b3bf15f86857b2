/*
 * A plain serializable exception with the standard constructors; the protected one lets binary
 * serialization rebuild it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace IconConverter
{
    [Serializable]
    public class SectorSizeExceededException : Exception
    {
        public SectorSizeExceededException() : base() { }

        public SectorSizeExceededException(string message) : base(message) { }

        public SectorSizeExceededException(string message, Exception inner) : base(message, inner) { }

        protected SectorSizeExceededException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
