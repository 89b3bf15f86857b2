using System.Collections.Generic;

namespace CTEdit.GUI.ParameterDialog.Utils
{
    /// <summary>
    /// Defines a parameter symbol, a named constant for a parameter value
    /// </summary>
    public class ParameterSymbol
    {
        #region Private members
        private long _realValue;
        private string _symbolValue;
        #endregion
        
        #region Konstruktoren

        /// <summary>
        /// Constructor requires the value of the parameter!
        /// </summary>
        /// <param name="realValue"></param>
        /// <param name="symbolPath"></param>
        public ParameterSymbol(long realValue, string symbolPath)
        {
            _realValue = realValue;
            _symbolValue = symbolPath;
        }

        #endregion

        #region Properties

        public long RealValue
        {
            get { return _realValue; }
            set { _realValue = value; }
        }

        public string SymbolPath
        {
            get { return _symbolValue; }
            set { _symbolValue = value; }
        }

        #endregion
    }


    /// <summary>
    /// Class contains a list of default parameter symbols and a list of parameter symbols per parameter name.
    /// The function GetSymbols() returns the appropriate list of parameter symbols.
    /// </summary>
    public class SymbolMapping
    {
        /// <summary>
        /// Holds one symbol list per parameter name; names that are not in it fall back to the
        /// default symbols.
        /// </summary>
        private Dictionary<string, List<ParameterSymbol>> _parameterSymbols;
        private List<ParameterSymbol> _defaultSymbols;
        
        internal SymbolMapping()
        {
            _parameterSymbols = new Dictionary<string, List<ParameterSymbol>>();
            _defaultSymbols = new List<ParameterSymbol>();
        }

        /// <summary>
        /// List of parameter symbols when the paramName doesnt exists in the dictionary.
        /// </summary>
        public List<ParameterSymbol> DefaultSymbols
        {
            get { return _defaultSymbols; }
            set { _defaultSymbols = value; }
        }

        /// <summary>
        /// The first list added for a name is kept, and later calls for the same name are ignored
        /// without merging.
        /// </summary>
        public void AddSymbols(string paramName, List<ParameterSymbol> symbols)
        {
            if (!_parameterSymbols.ContainsKey(paramName))
            {
                _parameterSymbols.Add(paramName, symbols);
            }
        }
        
        /// <summary>
        /// Add a symbol to the list of paramName
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="symbol"></param>
        public void AddSymbolsToList(string paramName, ParameterSymbol symbol)
        {
            List<ParameterSymbol> paramList=null;
            // Appends to the list that is already stored, so a list passed in earlier through
            // AddSymbols changes as well.
            if (_parameterSymbols.TryGetValue(paramName, out paramList))
            {
                paramList.Add(symbol);
            }
            else
            {
                paramList = new List<ParameterSymbol>();
                paramList.Add(symbol);
                _parameterSymbols.Add(paramName, paramList);
            }
        }

        /// <summary>
        /// Returns the parameter symbol list of the "paramName".
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public List<ParameterSymbol> GetSymbols(string paramName)
        {
            List<ParameterSymbol> paramList=null;
            // Returns the stored list itself, so changes made by a caller also change the mapping.
            if (_parameterSymbols.TryGetValue(paramName, out paramList))
                return paramList;
            else
                return this.DefaultSymbols;
        }

        public void Clear()
        {
            // The default symbols are kept; only the per-name lists are removed.
            _parameterSymbols.Clear();
        }      
     }
}
