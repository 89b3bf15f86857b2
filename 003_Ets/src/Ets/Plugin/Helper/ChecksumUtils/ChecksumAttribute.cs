using System;
using System.Linq;

namespace Ets.Plugin.Helper.ChecksumUtils
{
    /// <summary>
    /// Attribute to define a checksum entry about an object.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = true)]
    public sealed class ChecksumAttribute: Attribute
    {
        /// <summary>
        /// Create a Checksum attribute with an empty entry name.
        /// </summary>
        public ChecksumAttribute()
        {
            // Name is left null rather than empty, so an unnamed entry can be told apart from one
            // named with an empty string.
            this.Name = null;
        }

        /// <summary>
        /// Create a Checksum attribute with a user named entry.
        /// </summary>
        /// <param name="name">User name for the checksum data about this object.</param>
        public ChecksumAttribute(string name)
        {
            // The name is stored as given, without checks; null or duplicate names are accepted
            // here.
            this.Name = name;
        }

        /// <summary>
        /// Name for the checksum of an object.
        /// </summary>
        public string Name { get; set; }
    }
}
