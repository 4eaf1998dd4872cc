using System;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Validators;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains detailed information about the results of a single ApplyTemplateToPhones operation for
    /// a specific Phone ConfigurationId during a multiple ApplyTemplateToPhones operation.
    /// Only internal classes need this class, so it is 'internal' (useful until friend assemblies arrive).
    /// </summary>
    /// <remarks>
    /// This class is a companion to BatchAssignOrUnassignPhoneTemplatesMessage, and is thus created in
    /// PhoneTemplateSelection.Save().  It wouldn't be created if no work was done by ApplyTemplateToPhones
    /// in Client Base.
    /// A single instance of this class is for a single Phone ConfigurationId.
    /// </remarks>
    internal class ApplyTemplateToPhonesResult
    {
        public ConfigurationId PhoneId { get; private set; }
        public ApplyTemplateToPhonesResultType ResultType { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="phoneId">The phone the result applies to.</param>
        /// <param name="resultType">The outcome for the phone.</param>
        /// <exception cref="ArgumentNullException"><paramref name="phoneId"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public ApplyTemplateToPhonesResult(ConfigurationId phoneId, ApplyTemplateToPhonesResultType resultType)
        {
            // Checked before the enum so a null phone reports phoneId first when both arguments
            // are bad.
            Guard.ArgumentNotNull(phoneId, "phoneId");
            // Rejects numeric values cast into the enum that match no named member, so ToString
            // below always prints a name.
            Guard.ArgumentIsValidNonFlagsEnumValue<ApplyTemplateToPhonesResultType>(resultType, "resultType");

            PhoneId = phoneId;
            ResultType = resultType;
        }

        public override string ToString()
        {
            // Example output: [PhoneId='Desk 1', ResultType='Success'] when the display name is
            // "Desk 1"; a null DisplayName prints as empty quotes.
            return "[PhoneId='" + PhoneId.DisplayName + "', ResultType='" + ResultType + "']";
        }
    }

}
