/*
 * Carries a list of object types and produces an error message that names them when present. All
 * three validation checks pass unconditionally. The object types text must be non-null but may be
 * empty.
 */
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not an ObjectId exists based on ObjectTypes provided. Internally this class is
    /// used to validate any ObjectReference that might exist.
    /// </summary>
    public class ExistingInstanceIdValidator : Validator
    {
        /// <summary>
        /// Non-null; an empty string selects the message without object types.
        /// </summary>
        private readonly string _ObjectTypes;
        
        internal ExistingInstanceIdValidator(string id, string objectTypes) : base(id)
        {
            PELMEDEX.Guard.ArgumentNotNull(objectTypes, "objectTypes");

            _ObjectTypes = objectTypes;
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            // Example: with _ObjectTypes set to "User", that text fills placeholder {0} of the
            // formatted resource; a null or empty value falls back to the plain message.
            if (!string.IsNullOrEmpty(_ObjectTypes))
                return string.Format(Localization.LoadString(cultureInfo, "EXISTING_INSTANCEID_VALIDATOR_ERROR_FORMAT_OBJECTTYPES"), _ObjectTypes);

            return Localization.LoadString(cultureInfo, "EXISTING_INSTANCEID_VALIDATOR_ERROR");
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

        public override string ToString()
        {
            return "[ExistingInstanceId: Id='" + Id + "', ObjectTypes='" + _ObjectTypes + "']";
        }
    }
}
