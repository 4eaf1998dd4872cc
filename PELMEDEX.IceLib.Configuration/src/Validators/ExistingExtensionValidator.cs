using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not a Extension ObjectId exists in Configuration Manager.
    /// </summary>
    public class ExistingExtensionValidator : Validator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExistingExtensionValidator"/> class.
        /// </summary>
        /// <param name="id">The ID.</param>
        public ExistingExtensionValidator(string id) : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "EXISTING_EXTENSION_VALIDATOR_ERROR");
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// A single value always passes here, while any collection fails below.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Any collection, even empty, is rejected.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return false;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "[ExistingExtension: Id='" + Id + "']";
        }
    }
}
