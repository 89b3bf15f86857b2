namespace CTEdit.Core
{
    /// <summary>
    /// Library element with a key, a numeric ID as used on the device and a name in the workspace
    /// language.
    /// </summary>
    public class BaseElement
    {
        public BaseElement()
        {
        }

        public string Key { get; set; }

        public int ID { get; set; }

        public string Name { get; set; }
    }
}
