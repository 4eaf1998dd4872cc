/*
 * Validator that accepts a missing value and any single wire value but rejects every collection,
 * even an empty one. Unlike the analyzer validators, its constructor is public.
 */
using System.Collections.Generic;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    public class AttendantProfileValidator : Validator
    {
        public AttendantProfileValidator(string id)
            : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "ATTENDANT_PROFILE_VALIDATOR_ERROR");
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Overrides the base all-values check, so a collection never passes this validator.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(ICollection<string> wireProtocolValueCollection)
        {
            return false;
        }

        public override string ToString()
        {
            return "[AttendantProfile: Id='" + Id + "']";
        }
    }
}
