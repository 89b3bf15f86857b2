/*
 * Library category of symbols, identified by Key with a display Name. It defaults to sorting last
 * (int.MaxValue), being visible and being invertible. Symbol reads Name, SortOrder and Visible
 * from it.
 */
using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    [Dump]
    public class SymbolCategory 
    {
        public SymbolCategory(string key, string name)
        {
            this.Key = key;
            this.Name = name;
            this.SortOrder = int.MaxValue;
            this.DoNotInvert = false;
            this.Visible = true;
        }

        public string Key { get; private set; }

        public string Name { get; private set; }

        public int SortOrder { get; set; }       
       
        public bool DoNotInvert { get; set; }

        public bool Visible { get; set; }
    }
}
