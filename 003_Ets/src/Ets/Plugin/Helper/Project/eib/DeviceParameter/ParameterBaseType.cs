namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    /// <summary>
    /// Repräsentiert den Datentyp des Parameters im Eib ETS
    /// </summary>
    public enum ParameterBaseType : int
    {
        /// <summary>
        /// BTNone is 0 and thus the default. The rest count up in declaration order, so inserting a
        /// member shifts later values.
        /// </summary>
        BTNone,
        BTUnsigned,
        BTSigned,
        BTString,
        BTEnum,
        BTLongEnum, // like BTEnum but allows 16 and more items
        BT2ByteFloat,
        BT4ByteFloat,
        // Further types the editor (CTEdit) tells apart.
        TimeParameter,
        CalendarDayParameter,
        PictureFile,
        ptMultilingual,
        Pointer
    }
}
