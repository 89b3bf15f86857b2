/*
 * Supplies the user-facing texts as read-only properties. Each getter returns a constant English
 * literal, so every read gives the same string and the texts do not change with the user's
 * language.
 */
namespace Ets.Plugin.Helper.Exceptions
{
    /// <summary>
    /// Texts shown to the user for the exceptions with help id.
    /// </summary>
    public static class ExceptionMessages
    {
        public static string UnableToLoadProjectFile
        {
            get { return "The project file could not be loaded."; }
        }

        public static string UnableToSaveProjectFile
        {
            get { return "The project file could not be saved."; }
        }

        public static string ProjectLoadVersionConflict
        {
            get { return "The project file was saved by another version and cannot be loaded."; }
        }

        public static string SynchronizeDynamicLayersForOutput
        {
            get { return "The dynamic layers could not be brought up to date for the output."; }
        }

        public static string SampleMessage
        {
            get { return "Sample message."; }
        }
    }
}
