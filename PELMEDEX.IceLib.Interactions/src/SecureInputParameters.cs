using PELMEDEX.IceLib.Internal;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Secure input parameters.
    /// </summary>
    /// <example>
    /// <code>
    /// SecureInputParameters secureInputParameters = new SecureInputParameters("PaymentForm", formFields);
    /// </code>
    /// </example>
    public class SecureInputParameters
    {
        /// <summary>
        /// Constructor. Creates an instance of this class with the specified parameters.
        /// </summary>
        /// <param name="ivrHandlerName">Physical filename (less ".i3ivr") of the ivr handler that will process
        /// the inputted form fields. This ivr handler will be hosted in SecureIvrNode.exe. After the form
        /// fields have been verified against the Dictionary of form fields and values, this ivr will be 
        /// reached. Any valid ivr handler may be listed here. This will typically be used to take an 
        /// action on the Company Account Code, such as storing a credit card number in an integration
        /// system and replacing it with the returned ID. The transfer to the target ivr handler occurs
        /// by setting the @DeviceTarget.ObjectId of the IVR with the "TransferParams.IvrHandlerName" variable.</param>
        /// <param name="formFields">Dictionary containing a list form fields that are allowed on this form
        /// and the maximum length of their values. Secure Ivr Node verifies that the form fields are all
        /// listed, and the string values are all shorter than or equal to the maximum length. Any invalid
        /// input will result in an error tone and a retry to the caller. Dictionary must have at least one entry.</param>
        public SecureInputParameters(string ivrHandlerName, IDictionary<string, string> formFields)
        {
            // Both an empty handler name and a null dictionary are rejected up front; the
            // constructor does not enforce the documented at-least-one-entry rule.
            Guard.ArgumentNotNullOrEmptyString(ivrHandlerName, "ivrHandlerName");
            Guard.ArgumentCollectionNotNull(formFields, "formFields");

            IvrHandlerName = ivrHandlerName;
            // The dictionary is copied, so later changes to the caller's formFields do not affect
            // this object.
            FormFields = new Dictionary<string, string>(formFields);
        }

        /// <summary>
        /// Ivr handler name.
        /// </summary>
        public string IvrHandlerName
        {
            get;
            private set;
        }

        /// <summary>
        /// Dictionary of allowed form fields and their expected lengths.
        /// </summary>
        public IDictionary<string, string> FormFields 
        {
            get;
            private set;
        }

        ///<summary>
        /// Returns a <see cref="System.String">String</see> that represents the current
        /// SecureInputParameters object.
        /// </summary>
        /// <returns>A <see cref="System.String">String</see> that represents the current
        /// SecureInputParameters object.</returns>
        public override string ToString()
        {
            // The form fields are rendered as "Form Fields=[...]" by StreamHelpers. An example
            // result is "IvrHandlerName=PaymentForm, Form Fields=[...]".
            return string.Format("IvrHandlerName={0}, {1}", IvrHandlerName, StreamHelpers.TraceDictionary("Form Fields=[", "]", FormFields, ", "));
        }
    }
}
