// ReSharper disable once CheckNamespace
namespace CTEdit.ProjectData.interfaces
{
    /// <summary>
    /// One text in one language, keyed by a language key.
    /// </summary>
    public interface ILocalizedItem
    {
        string LanguageKey { get; set; }
        string LanguageValue { get; set; }
    }

}
