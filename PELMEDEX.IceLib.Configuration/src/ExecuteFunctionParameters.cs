using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Holds the parameters to pass to the function.  It is a string,
    /// string dictionary where the key is the name of the parameter
    /// and the value is a collection of values for the parameter.
    /// </summary>
    internal class ExecuteFunctionParameters
    {
        /// <summary>
        /// Keys are parameter names; each maps to an ordered list of values.
        /// </summary>
        private readonly Dictionary<string, ICollection<string>> _Parameters =
            new Dictionary<string, ICollection<string>>();

        public void AddParameterValues(string parameterName, params string[] parameterValues)
        {
            Guard.ArgumentNotNull(parameterName, "parameterName");
            Guard.ArgumentNotNull(parameterValues, "parameterValues");
            
            ICollection<string> values;

            // Calling again with the same name appends to its values instead of replacing them.
            if (!_Parameters.TryGetValue(parameterName, out values))
            {
                values = new List<string>();
                _Parameters[parameterName] = values;
            }

            // An empty params array still creates the parameter, which is written with no value
            // elements.
            foreach (var parameter in parameterValues)
            {
                values.Add(parameter);
            }
        }

        public IDictionary<string, ICollection<string>> Parameters
        {
            // Wraps the live dictionary, so the value lists themselves can still be changed
            // through it.
            get { return new ReadOnlyDictionary<string, ICollection<string>>(_Parameters); }
        }
    }
}
