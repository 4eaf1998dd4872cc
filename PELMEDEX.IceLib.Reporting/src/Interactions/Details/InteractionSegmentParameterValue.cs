using System;

namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// A key/value pair from the interaction segment to parse.
    /// </summary>
    public class InteractionSegmentParameterValue
    {
        /// <summary>
        /// Creates a new instance of the InteractionSegmentParameterValue class.
        /// </summary>
        /// <param name="parameterType">The type of this parameter value.</param>
        /// <param name="value">Value text.</param>
        /// <param name="displayValue">Display value (if applicable) for this parameter. English.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public InteractionSegmentParameterValue(InteractionSegmentParameterType parameterType, string value, string displayValue)
        {
            // Only the value is required; displayValue may be null, and the segment getters then
            // fall back to the value.
            PELMEDEX.Guard.ArgumentNotNull(value, "value");
           
            ParameterType = parameterType;
            Value = value;
            DisplayValue = displayValue;
        }

        /// <summary>
        /// Type of parameter.
        /// </summary>
        public InteractionSegmentParameterType ParameterType { get; private set; }

        /// <summary>
        /// String value of the parameter.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// If this parameter has an english display value for the 
        /// parameter string, that display value is represented here.
        /// </summary>
        public string DisplayValue { get; private set; }
    }
}
