/*
 * Defines a validator whose checks all pass: a value that is not defined, a single wire protocol
 * value and a collection of values are each accepted. Its only other outputs are a localized error
 * message and an identifying string.
 */
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal class AudioProtocolValidator : Validator
    {
        internal AudioProtocolValidator(string id) : base(id)
        {
        }

        /// <summary>
        /// Looks the message up by one fixed resource key for the given culture.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "AUDIO_PROTOCOL_VALIDATOR_ERROR");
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
            return "[Audio Protocol: Id='" + Id + "']";
        }
    }
}
