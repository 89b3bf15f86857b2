namespace CTEdit.Core
{
    /// <summary>
    /// An alarm or message channel with the detail page generated for it, as the output needs
    /// them.
    /// </summary>
    internal class AlarmOutputElement
    {
        public AlarmOutputElement(Channel channel)
        {
            Channel = channel;
        }

        public Channel Channel { get; private set; }

        public Layer DetailLayer { get; set; }
    }
}
