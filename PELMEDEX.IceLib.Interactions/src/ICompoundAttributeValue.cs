using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// An attribute value that is made up of several named elements.
    /// </summary>
    internal interface ICompoundAttributeValue
    {
        /// <summary>
        /// Formats the elements as a single attribute value.
        /// </summary>
        /// <returns>The formatted attribute value.</returns>
        string FormatAsAttributeValue();

        /// <summary>
        /// The elements of the attribute value.
        /// </summary>
        Dictionary<string, string> AttributeValueElements { get; }
    }
}
