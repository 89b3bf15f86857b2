/*
 * Generation output settings: two switches, both off by default, and two string lists that start
 * empty.
 */
using System.Collections.Generic;
using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    [Dump]
    public class OutputOptions
    {
        public OutputOptions()
        {
            MultiLanguage = false;
            PackBinFiles = false;
            SkipInputBinFiles = new List<string>();
            IgnoreOnMemoryCalc = new List<string>();
        }

        public bool MultiLanguage { get; set; }

        public bool PackBinFiles { get; set; }

        /// <summary>
        /// The lists have private setters, so callers fill the instances created in the constructor
        /// instead of replacing them.
        /// </summary>
        public List<string> SkipInputBinFiles { get; private set; }

        public List<string> IgnoreOnMemoryCalc { get; private set; }
    }
}
