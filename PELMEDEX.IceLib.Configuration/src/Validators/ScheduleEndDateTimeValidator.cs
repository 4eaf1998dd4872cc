using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validator to validate an ScheduleEndDateTime property.
    /// </summary>
    public class ScheduleEndDateTimeValidator : Validator
    {
        #region Constructor

        /// <summary>
        /// Carries no bounds. Every check passes, so this rule never fails on its own.
        /// </summary>
        internal ScheduleEndDateTimeValidator(string id)
            : base(id)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets a message that describes why the validation failed.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "SCHEDULE_END_DATE_TIME_VALIDATOR_ERROR");
        }

        /// <summary>
        /// Whether to validate the value if it is not defined.
        /// </summary>
        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return true;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Displays the Id property value.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "[EndDateTime: Id='" + Id + "']";
        }
    }

    internal class ScheduleEndDateTimeValidatorConverter : ValidatorConverter
    {
        protected override Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode)
        {
            Validator validator;
            validator = new ScheduleEndDateTimeValidator(validatorId);

            return validator;
        }
    }
}
