using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace CTEdit.ProjectData.interfaces
{
    public interface IChannelValue
    {
        /// <summary>
        /// The key has to match the FunctionValueType key.
        /// </summary>
        string Key { get; set; }    // globaler FunctionValue Type Key
        /// <summary>
        /// Set this flag so two channels never point at the same function values.
        /// </summary>
        bool IsUsed { get; set; }   // Flag, um zu vermeiden, daß zwei Channels auf die gleichen Function Values zugreifen
        List<IFunctionValue> Values { get; }
        IFunctionValue AddNewFunctionValue();
    }
    /// <summary>
    /// A single function value, linked by key to a global type.
    /// </summary>
    public interface IFunctionValue
    {
        string FunctionKey { get; set; }   // globaler FunctionValue Type Key
        string Val { get; set; }
    }

}
