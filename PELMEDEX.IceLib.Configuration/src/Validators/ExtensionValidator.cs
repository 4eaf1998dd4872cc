using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not a Extension ObjectId exists in Configuration Manager.
    /// </summary>
    public class ExtensionValidator : Validator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionValidator"/> class.
        /// </summary>
        /// <param name="id">The ID.</param>
        public ExtensionValidator(string id) : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "EXTENSION_VALIDATOR_ERROR");
        }

        /// <summary>
        /// A null or empty object type falls back to the plain message.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
                return GetValidationIssueDisplayMessage(cultureInfo);

            return string.Format(Localization.LoadString(cultureInfo, "EXTENSION_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Single values pass, but every collection fails, empty or not.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Any collection is rejected regardless of contents.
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
            return "[Extension: Id='" + Id + "']";
        }
    }
}
