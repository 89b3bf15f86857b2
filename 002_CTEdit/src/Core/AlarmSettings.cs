using System.Collections.Generic;
using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    /// <summary>
    /// Library settings of the alarm pages: the icons for an externally acknowledged alarm and for
    /// a message without definition, and that message's text per language.
    /// </summary>
    [Dump]
    public class AlarmSettings
    {
        public AlarmSettings()
        {
            this.UndefinedMessageTexts = new Dictionary<string, string>();
        }

        public string ExternalAckIconPath { get; set; }

        public string UndefinedMessageIconPath { get; set; }

        public Dictionary<string, string> UndefinedMessageTexts { get; set; }
    }
}
