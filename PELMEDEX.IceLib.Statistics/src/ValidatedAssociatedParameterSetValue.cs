using System.Collections;
using System.Collections.Generic;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Represents a collection of parameters for a row.
    /// </summary>
    public class ValidatedAssociatedParameterSetValue : IEnumerable<ValidatedDetailedParameterValue>
    {
        /// <summary>
        /// Keyed by parameter type, so a set holds at most one value per type and enumeration order
        /// follows the dictionary, not the order the values were supplied in.
        /// </summary>
        private readonly Dictionary<ParameterTypeId, ValidatedDetailedParameterValue> _Values = new Dictionary<ParameterTypeId, ValidatedDetailedParameterValue>();

        internal ValidatedAssociatedParameterSetValue(AssociatedParameterSetDefinition definition,
                                                      IEnumerable<ValidatedDetailedParameterValue>
                                                          parameterValues)
        {
            PELMEDEX.Guard.ArgumentNotNull(definition, "definition");

            Definition = definition;

            // Passing null for parameterValues throws here; only the definition is guarded.
            IEnumerator<ValidatedDetailedParameterValue> parametersEnumerator = parameterValues.GetEnumerator();
            while (parametersEnumerator.MoveNext())
            {
                // Add rather than the indexer, so two values with the same Type make the
                // constructor throw ArgumentException instead of silently keeping the last one.
                _Values.Add(parametersEnumerator.Current.Type, parametersEnumerator.Current);
            }
        }

        /// <summary>
        /// Gets the definition to which the values correspond.
        /// </summary>
        public AssociatedParameterSetDefinition Definition { get; private set; }

        /// <summary>
        /// Returns an enumerator to enumerate the parameter values.
        /// </summary>
        /// <returns>An enumerator to enumerate the parameter values.</returns>
        public IEnumerator<ValidatedDetailedParameterValue> GetEnumerator()
        {
            return _Values.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Values.Values.GetEnumerator();
        }
    }
}
