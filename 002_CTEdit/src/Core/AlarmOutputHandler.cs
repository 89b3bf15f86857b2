using System;
using System.Collections.Generic;

namespace CTEdit.Core
{
    /// <summary>
    /// Reads the alarm settings of a channel from its device parameters and keeps the detail pages
    /// generated per alarm or message channel.
    /// </summary>
    internal static class AlarmOutputHandler
    {
        private static List<AlarmOutputElement> _OutputElements = new List<AlarmOutputElement>();

        public static List<AlarmOutputElement> OutputElements
        {
            get { return _OutputElements; }
        }

        /// <summary>
        /// Removes the elements of alarm channels (isAlarm) or of message channels, before their
        /// pages are generated again.
        /// </summary>
        public static void CleanUpOutputElements(bool isAlarm)
        {
            _OutputElements.RemoveAll(e => IsAlarmFunction(e.Channel) == isAlarm);
        }

        /// <summary>
        /// An alarm channel works as alarm when its parameter "Alarmfunktion" is a non-zero number,
        /// otherwise as message; a channel without the parameter is a message.
        /// </summary>
        public static bool IsAlarmFunction(Channel channel)
        {
            return Convert.ToBoolean(Convert.ToInt32(GetAlarmParameter(channel, AlarmParamName.Alarmfunktion.ToString())));
        }

        /// <summary>
        /// Value of the channel's device parameter of this name (see AlarmParamName); null when the
        /// channel has none.
        /// </summary>
        public static string GetAlarmParameter(Channel channel, string paramName)
        {
            return channel.GetDevParameterValue(paramName);
        }

        /// <summary>
        /// The parameter "AlarmPriority"; lower values come first. A channel without it has 0.
        /// </summary>
        public static int GetAlarmPriority(Channel channel)
        {
            return Convert.ToInt32(GetAlarmParameter(channel, AlarmParamName.AlarmPriority.ToString()));
        }
    }
}
