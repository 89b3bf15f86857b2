/*
 * Exception types for project versions that cannot be loaded; the conversion failure derives from
 * the version mismatch.
 */
using System;

namespace CTEdit.Persistence
{
    public class IncompatibleProjectVersionException : Exception
    {
        public IncompatibleProjectVersionException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Any handler that catches IncompatibleProjectVersionException also catches this exception.
    /// </summary>
    public class UnableToConvertProjectException : IncompatibleProjectVersionException
    {
        public UnableToConvertProjectException(string msg) : base(msg)
        {
        }
    }
}
