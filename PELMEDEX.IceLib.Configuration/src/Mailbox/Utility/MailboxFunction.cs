/*
 * Base class for calls to named server functions. ExecuteFunction builds an ExecuteFunctionHelper
 * from the subclass's FunctionName, protocol version and grouping attribute. It runs the helper
 * with FunctionParameters and passes the resulting dictionary to the subclass's GetResults.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	internal abstract class MailboxFunction<TResult>
	{
		internal readonly ConfigurationManager ConfigurationManager;
		internal abstract string FunctionName { get; }
		internal abstract ExecuteFunctionParameters FunctionParameters { get; }
		internal virtual string XmlProtocolVersionNumber { get { return c_XmlProtocolVersionNumber; } }
		/// <summary>
		/// Subclasses that need grouped results, such as the IMAP and Message Store functions,
		/// override this with "id".
		/// </summary>
		internal virtual string GroupResultsByAttribute { get { return string.Empty; } }

		private const string c_XmlProtocolVersionNumber = "1";

		internal abstract TResult GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults);

		protected internal TResult ExecuteFunction()
		{
			var helper = new ExecuteFunctionHelper<UserConfiguration.Property>(ConfigurationManager, FunctionName, XmlProtocolVersionNumber, GroupResultsByAttribute);
			IDictionary<string, ExecuteFunctionResult> executeFunctionResults = helper.Execute(FunctionParameters);
			return GetResults(executeFunctionResults);
		}

		protected MailboxFunction(ConfigurationManager configurationManager)
		{
			Guard.ArgumentNotNull(configurationManager, "configurationManager");

			ConfigurationManager = configurationManager;
		}
	}
}
