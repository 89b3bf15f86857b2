namespace CTEdit.Core
{
    /// <summary>
    /// An entry of an output mapping: its ID and the text or file it stands for.
    /// </summary>
    public class MappingItem
    {
        public MappingItem()
        {
        }

        public int ID { get; set; }

        public string Info { get; set; }
    }
}
