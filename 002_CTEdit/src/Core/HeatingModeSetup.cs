/*
 * Plain settings record for one heating mode: key, name, numeric value, color and a list of
 * dependency strings.
 */
using System.Collections.Generic;
using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    [Dump]
    public class HeatingModeSetup 
    {
        public string Name { get; set; }
        public int Value { get; set; }
        public string Color { get; set; }
        public string Key { get; set; }
        public List<string> Dependencies { get; set; }

        /// <summary>
        /// Leaves all properties at their defaults; Dependencies is null after either constructor
        /// until a caller assigns a list.
        /// </summary>
        public HeatingModeSetup()
        {
        }

        public HeatingModeSetup(string key, string name, int value, string color)
        {
            this.Key = key;
            this.Name = name;
            this.Value = value;
            this.Color = color;
        }
    }
}
