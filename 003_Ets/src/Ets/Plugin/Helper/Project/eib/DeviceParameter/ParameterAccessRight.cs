namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    /// <summary>
    /// Lesen - Hardware - Funktion
    /// </summary>
    public enum ParameterAccessRight : int
    {
        /// <summary>
        /// 0 is the enum default, so an unset right means inaccessible.
        /// </summary>
        ParamInaccessible = 0,
        ParamReadOnly = 1,
        ParamReadWrite = 2,
    }
}
