namespace CTEdit.Core
{
    /// <summary>
    /// Values of Dependency.Type as the library file writes them.
    /// </summary>
    public static class DependencyType
    {
        /// <summary>The value comes from a device parameter of the channel.</summary>
        public const string ETSParameter = "ETSParameter";

        /// <summary>The value comes from the channel itself (ParameterKey "Name": its names).</summary>
        public const string Channel = "Channel";
    }
}
