namespace CTEdit
{
    /// <summary>
    /// Product-wide strings: the project file extension (not translated) and messages shared by
    /// the editor and its ETS device link.
    /// </summary>
    public static class GlobalResources
    {
        /// <summary>
        /// Extension of project files, without the dot.
        /// </summary>
        public const string ProductProjectExtension = "ctproj";

        public static string SetEtsParameterError
        {
            get { return Properties.Resources.GlobalResources_SetEtsParameterError; }
        }

        public static string SetEtsParameterErrorTitle
        {
            get { return Properties.Resources.GlobalResources_SetEtsParameterErrorTitle; }
        }
    }
}
