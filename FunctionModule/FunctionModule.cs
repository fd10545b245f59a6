/*
 * Defines a named, described function record, a string-keyed static table of such records, and a
 * subclass that adds an unsigned count.
 */
using System.Collections.Generic;

namespace FunctionModule
{
    public class Function
    {
        public string Name;
        public string Description;
    }

    public class FunctionTable
    {
        /// <summary>
        /// One static dictionary is shared process-wide, and its keys compare ordinally and
        /// case-sensitively.
        /// </summary>
        public static Dictionary<string, Function> Tables = new Dictionary<string,Function>();
    }

    public class FunctionStatistics : Function
    {
        public ulong Count;

        public FunctionStatistics() { }
        /// <summary>
        /// Description is left null.
        /// </summary>
        public FunctionStatistics(string name, ulong count)
        {
            Name = name;
            Count = count;
        }
    }
}
