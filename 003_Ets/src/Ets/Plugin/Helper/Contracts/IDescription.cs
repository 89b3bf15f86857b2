namespace Ets.Plugin.Helper.Contracts
{
    /// <summary>
    /// Provides access to Plugin specific texts such as Name, Help and Vendor.
    /// </summary>
    public interface IDescription
    {
        /// <summary>
        /// Plug-In name, which ist displayed in easy to identify the plug-in.
        /// </summary>
        string GetName { get; }
        /// <summary>
        /// The helptext to the plugin.
        /// </summary>
        string GetHelp { get; }
        /// <summary>
        /// Vendor text of the plug-in, alongside name and help.
        /// </summary>
        string GetVendor { get; }

    }
}
