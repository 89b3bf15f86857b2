using System;
using System.Xml.Serialization;

namespace Ets.Plugin.Helper.Project.eib.Enumerations
{
    /// <summary>
    /// Kommunikationsobjekt Typen
    /// </summary>
    [Serializable]
    public enum MainDataType
    {
        /// <summary>
        /// -1 marks an unset type, so no member has the value 0. default(MainDataType) is 0 and
        /// matches no name.
        /// </summary>
        dataType_not_set = -1,
        dataType_1_bit = 1,
        dataType_1_bit_controlled = 2,
        dataType_3_bit_controlled = 3,
        dataType_Character = 4,
        dataType_8_bit_unsigned = 5,
        dataType_8_bit_signed = 6,
        dataType_2_byte_unsigned = 7,
        dataType_2_byte_signed = 8,
        dataType_2_byte_float = 9,
        dataType_Time = 10,
        dataType_Date = 11,
        dataType_4_byte_unsigned = 12,
        dataType_4_byte_signed = 13,
        dataType_4_byte_float = 14,
        dataType_Entrance_access = 15,
        dataType_Character_string = 16,
        /// <summary>
        /// 1111 breaks the run from 1 to 16. Serialized data may hold these numbers, so existing
        /// values must not change.
        /// </summary>
        dataType_Byte_array = 1111
    }

    /// <summary>
    /// These constants define possible transmission priorities.
    /// </summary>
    [Serializable]
    public enum TransmissionPriority
    {
        /// <summary>
        /// System-priority
        /// </summary>
        etecTPSystem,
        /// <summary>
        /// High priority (e.g. used for update of status objects)
        /// </summary>
        etecTPHigh,
        /// <summary>
        /// Alarm-priority
        /// </summary>
        etecTPAlarm,
        /// <summary>
        /// Low priority
        /// </summary>
        etecTPLow
    }
}
