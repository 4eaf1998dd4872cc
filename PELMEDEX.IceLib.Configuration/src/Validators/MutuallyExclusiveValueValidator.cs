/*
 * Holds a non-empty map of attribute names to values and reports an error message that lists those
 * names. Its validation checks all return true. The constructor copies the supplied dictionary, so
 * later changes by the caller do not reach the validator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not a set of attributes are all mutually exclusive.
    /// </summary>
    public class MutuallyExclusiveValueValidator : Validator
    {
        /// <summary>
        /// A private copy keyed by attribute name; only the keys are used, in the message and in
        /// ToString.
        /// </summary>
        private readonly IDictionary<string, string> _Attributes;
        
        internal MutuallyExclusiveValueValidator(string id, IDictionary<string, string> attributes) : base(id)
        {
            PELMEDEX.Guard.ArgumentNotNull(attributes, "attributes");
            // An empty dictionary is refused with InvalidOperationException, so the message always
            // lists at least one name.
            if (!attributes.Any())
                throw new InvalidOperationException("attributes cannot be empty.");

            _Attributes = new Dictionary<string, string>(attributes);
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            string displayMessage = Localization.LoadString(cultureInfo, "MUTUALLY_EXCLUSIVE_VALIDATOR_ERROR_FORMAT");
            // StreamHelpers.TraceArray receives the names with a comma separator, and its result
            // is placed into the resource format using the invariant culture.
            return String.Format(CultureInfo.InvariantCulture, displayMessage,
                IceLib.Internal.StreamHelpers.TraceArray(string.Empty, _Attributes.Keys.ToArray(), ","));
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }
        
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        /// <summary>
        /// Gets the instance data of the <see cref="MutuallyExclusiveValueValidator"/> in a string format.
        /// </summary>
        /// <returns>The string representation of the instance data.</returns>
        public override string ToString()
        {
            return "[MutuallyExclusiveValueValidator: Id='" + Id + "', Attributes='" + IceLib.Internal.StreamHelpers.TraceArray(string.Empty, _Attributes.Keys.ToArray(), ",") + "']";
        }

    }
}
