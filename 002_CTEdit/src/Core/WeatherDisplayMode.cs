using System.Xml.Serialization;
using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    public class WeatherDisplayMode: BaseElement
    {
        /// <summary>
        /// Maximum number of additional info displayed
        /// </summary>
        public int MaxInfo { get; set; }
		
        public string SymbolPath { get; set; }
		
        public int SymbolHeight { get; set; }
		
        public int SymbolWidth { get; set; }
    }
}
