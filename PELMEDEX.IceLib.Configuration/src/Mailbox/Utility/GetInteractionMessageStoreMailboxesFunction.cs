/*
 * Converts the GetInteractionMessageStoreUsers server function's results into read-only
 * MailboxDirectoryDefinition objects; the results are grouped by id, so each entry is one mailbox.
 * Unlike the IMAP conversion, absent attributes do not fail the call: each of displayName,
 * emailAddress and Mailbox falls back to an empty string.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	internal class GetInteractionMessageStoreMailboxesFunction : MailboxFunction<ICollection<MailboxDirectoryDefinition>>
	{
		internal override string FunctionName { get { return _FunctionName; } }
		internal override string GroupResultsByAttribute { get { return _GroupResultsByAttribute; } }
		internal override ExecuteFunctionParameters FunctionParameters { get { return new ExecuteFunctionParameters(); } }

		private const string _FunctionName = "GetInteractionMessageStoreUsers";
		private const string _GroupResultsByAttribute = "id";

		private const string _DisplayNameAttribute = "displayName";
		private const string _EmailAddressAttribute = "emailAddress";
		private const string _MailboxAttribute = "Mailbox";

		internal GetInteractionMessageStoreMailboxesFunction(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#region GetResults
		internal override ICollection<MailboxDirectoryDefinition> GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
		{
			var returnList = new List<MailboxDirectoryDefinition>();
			foreach (var executeFunctionResult in executeFunctionResults)
			{
				// Each ContainsKey check guards the indexer that follows it. An entry carrying
				// only emailAddress therefore yields a definition with an empty display name and
				// an empty mailbox name.
				string displayName = executeFunctionResult.Value.Attributes.ContainsKey(_DisplayNameAttribute) ? executeFunctionResult.Value.Attributes[_DisplayNameAttribute] : string.Empty;
				string emailAddress = executeFunctionResult.Value.Attributes.ContainsKey(_EmailAddressAttribute) ? executeFunctionResult.Value.Attributes[_EmailAddressAttribute] : string.Empty;
				string mailboxName = executeFunctionResult.Value.Attributes.ContainsKey(_MailboxAttribute) ? executeFunctionResult.Value.Attributes[_MailboxAttribute] : string.Empty;
				// The third constructor argument is always string.Empty here. Every entry is
				// added, so duplicates in the server results are kept.
				returnList.Add(new MailboxDirectoryDefinition(displayName, emailAddress, string.Empty, mailboxName));
			}

			return returnList.AsReadOnly();
		}
		#endregion
	}
}
