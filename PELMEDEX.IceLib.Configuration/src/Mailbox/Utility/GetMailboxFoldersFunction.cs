/*
 * Lists the folders of one mailbox by calling the ListFolders server function with the caller's
 * moniker, then returns the values of its single result as a read-only string collection. Results
 * of any other shape are logged and turned into an empty collection rather than an exception.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	internal class GetMailboxFoldersFunction : MailboxFunction<ICollection<string>>
	{
		internal override string FunctionName { get { return _FunctionName; } }
		/// <summary>
		/// Built afresh on every read, so each ExecuteFunction call sends a new parameter set
		/// holding just the moniker.
		/// </summary>
		internal override ExecuteFunctionParameters FunctionParameters
		{
			get
			{
				var executeFunctionsParameters = new ExecuteFunctionParameters();
				executeFunctionsParameters.AddParameterValues(_MonikerParameterName, _GetMailboxFoldersParameters.Moniker);
				return executeFunctionsParameters;
			}
		}

		private const string _FunctionName = "ListFolders";
		private const string _MonikerParameterName = "moniker";

		private readonly GetMailboxFoldersParameters _GetMailboxFoldersParameters;

		internal GetMailboxFoldersFunction(ConfigurationManager configurationManager, GetMailboxFoldersParameters getMailboxFoldersPrameters)
			: base(configurationManager)
		{
			Guard.ArgumentNotNull(getMailboxFoldersPrameters, "getMailboxFoldersPrameters");

			_GetMailboxFoldersParameters = getMailboxFoldersPrameters;
		}

		internal override ICollection<string> GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
		{
			List<string> returnList = new List<string>();
			bool isBadResult = true;

			// Exactly one result entry is accepted. Null, zero entries or two or more entries all
			// leave returnList empty and isBadResult true, so the warning below is logged.
			if (executeFunctionResults != null && executeFunctionResults.Count == 1)
			{
				var executeFunctionResult = executeFunctionResults.Values.FirstOrDefault();
				if (executeFunctionResult != null)
				{
					returnList = executeFunctionResult.Values.ToList();
					isBadResult = false;
				}
			}

			if (isBadResult)
			{
				TraceTopics.Configuration.warning("An error occured while executing GetMailboxFolders. Inconsistent data returned from server.");
			}

			return new ReadOnlyCollection<string>(returnList);
		}
	}
}
