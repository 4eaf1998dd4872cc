/*
 * Runs the "SendEmail" mailbox function and reports success as a bool. Each recipient is sent as
 * its own value under "recipients", followed by the subject and the body. GetResults reads the
 * "result" entry of the reply, where "0" as its first value means success.
 */
using System.Linq;
using System.Collections.Generic;
namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    internal class SendEmailFunction
        : MailboxFunction<bool>
    {
        private const string _FunctionName = "SendEmail";
        private const string _RecipientsParameterName = "recipients";
        private const string _SubjectParameterName = "subject";
        private const string _BodyParameterName = "body";
        private const string _ResultKey = "result";
        private const string _SuccessResult = "0";

        private readonly SendEmailParameters _SendEmailParameters;

        internal override string FunctionName
        {
            get { return _FunctionName; }
        }

        /// <summary>
        /// Rebuilt on every read. The Recipients property also copies the stored list each time it
        /// is read.
        /// </summary>
        internal override ExecuteFunctionParameters FunctionParameters
        {
            get
            {
                ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();
                // Makes one AddParameterValues call per recipient, each with a one-element array,
                // all under the same name. With no recipients, no "recipients" value is added.
                foreach (string recipient in _SendEmailParameters.Recipients)
                {
                    parameters.AddParameterValues(_RecipientsParameterName, new[] { recipient });
                }
                // Subject and body are not guarded in SendEmailParameters, so either may be passed
                // here as null.
                parameters.AddParameterValues(_SubjectParameterName, new[] { _SendEmailParameters.Subject });
                parameters.AddParameterValues(_BodyParameterName, new[] { _SendEmailParameters.Body });
                return parameters;
            }
        }

        public SendEmailFunction(ConfigurationManager configurationManager, SendEmailParameters sendEmailParameters)
            : base(configurationManager)
        {
            Guard.ArgumentNotNull(sendEmailParameters, "sendEmailParameters");
            _SendEmailParameters = sendEmailParameters;
        }

        /// <summary>
        /// No "result" key or no values gives false. With values ["0"] the result is true, and with
        /// ["1"] it is false.
        /// </summary>
        internal override bool GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
        {
            bool result = false;
            ExecuteFunctionResult queryResult;
            if (executeFunctionResults.TryGetValue(_ResultKey, out queryResult))
            {
                result = queryResult.Values.Select(r => r == _SuccessResult).FirstOrDefault();
            }
            return result;
        }
    }
}
