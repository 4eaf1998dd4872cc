/*
 * Runs the "TestMoniker" mailbox function for one moniker and reports success as a bool. The
 * moniker goes out as the single "moniker" parameter. GetResults treats "0" as the first value
 * under "result" as success and anything else, or nothing, as failure.
 */
using System.Linq;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.Mailbox.Utility;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    internal class TestMonikerFunction
        : MailboxFunction<bool>
    {
        private const string _FunctionName = "TestMoniker";
        private const string _MonikerParameterName = "moniker";
        private const string _ResultKey = "result";
        private const string _SuccessResult = "0";

        private readonly TestMonikerParameters _TestMonikerParameters;

        internal override string FunctionName
        {
            get { return _FunctionName; }
        }

        internal override ExecuteFunctionParameters FunctionParameters
        {
            get
            {
                ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();
                parameters.AddParameterValues(_MonikerParameterName, new[] {_TestMonikerParameters.Moniker});
                return parameters;
            }
        }

        /// <summary>
        /// Both checks run before the parameters are stored, so a failed check leaves the object
        /// unbuilt.
        /// </summary>
        internal TestMonikerFunction(
            ConfigurationManager configurationManager,
            TestMonikerParameters testMonikerParameters)
            : base(configurationManager)
        {
            Guard.ArgumentNotNull(testMonikerParameters, "testMonikerParameters");
            // Checks the moniker through the parameters object, so an empty moniker is reported
            // against the name "testMonikerParameters".
            Guard.ArgumentNotNullOrEmptyString(
                testMonikerParameters.Moniker,
                "testMonikerParameters");
            _TestMonikerParameters = testMonikerParameters;
        }

        /// <summary>
        /// Only the first value under "result" is compared with "0". A missing key or an empty list
        /// gives false.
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
