namespace CTEdit.Core
{
    /// <summary>
    /// Values of ControlList.Dependency: the list gets one item per active project language.
    /// </summary>
    public static class ControlLayerDependency
    {
        public const string Language = "Language";
    }
}
