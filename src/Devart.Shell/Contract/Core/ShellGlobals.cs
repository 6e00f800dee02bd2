using System.Collections.Generic;

namespace Devart.Shell
{
    /// Named values shared between shell parts (ServiceManager.Globals).
    public sealed class ShellGlobals
    {
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                // Locks the private dictionary so reads and writes from different threads don't
                // interleave.
                lock (variables)
                {
                    object value;
                    // A missing name and a stored null both read as null. GetVariableExists tells
                    // them apart.
                    return variables.TryGetValue(name, out value) ? value : null;
                }
            }
            set { lock (variables) variables[name] = value; }
        }

        public bool GetVariableExists(string name)
        {
            lock (variables)
                return variables.ContainsKey(name);
        }
    }
}
