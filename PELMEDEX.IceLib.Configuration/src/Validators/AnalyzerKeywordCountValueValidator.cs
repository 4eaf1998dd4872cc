/*
 * Validator that accepts every input: a missing value, any single wire value and any collection.
 * Only its message key and ToString text set it apart, and its constructor is internal, so
 * instances are created inside the assembly, for example by its converter.
 */
using System.Collections.Generic;
using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    public class AnalyzerKeywordCountValueValidator : Validator
    {
        internal AnalyzerKeywordCountValueValidator(string id)
            : base(id)
        {
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "KEYWORD_COUNT_VALUE_VALIDATOR_ERROR");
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
        /// Returns true without calling the base, so even a null collection is accepted.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        public override string ToString()
        {
            return "[AnalyzerKeywordCount: Id='" + Id + "']";
        }
    }
}
