namespace IconConverter
{
    /// <summary>
    /// One entry of CommunicationObjects.xml as the converter needs it: length, the
    /// ComObjectFlags byte, and the RAM data offset that WriteMenuBinary assigns and
    /// WriteCommunicationObjectsBinary writes high byte first. Not public: the editor imports
    /// this namespace together with Ets.Plugin.Helper.ETS, which has its own CommunicationObject.
    /// </summary>
    internal class CommunicationObject
    {
        public CommunicationObject(byte length, string type, byte flags)
        {
            Length = length;
            Flags = flags;
        }

        public byte Length { get; private set; }

        public byte Flags { get; private set; }

        public ushort RamData { get; set; }
    }
}
