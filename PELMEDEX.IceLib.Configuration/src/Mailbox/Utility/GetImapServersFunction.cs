/*
 * Builds a read-only list of ImapServerDefinition from the GetImapServers server function. The
 * function is asked to group its results by the id attribute, so each dictionary entry is one
 * server. Each entry's server_name and supports_proxy_authentication attributes become the
 * definition's name and flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	internal class GetImapServersFunction : MailboxFunction<ICollection<ImapServerDefinition>>
	{
		internal override string GroupResultsByAttribute { get { return _GroupResultsByAttribute; } }
		internal override string FunctionName { get { return _FunctionName; } }
		internal override ExecuteFunctionParameters FunctionParameters { get { return new ExecuteFunctionParameters(); } }

		private const string _GroupResultsByAttribute = "id";
		private const string _FunctionName = "GetImapServers";
		private const string _ServerNameAttribute = "server_name";
		private const string _SupportsProxyAuthenticationAttribute = "supports_proxy_authentication";

		internal GetImapServersFunction(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#region GetResults
		/// <summary>
		/// Boolean.Parse accepts only "True" or "False", in any case and with surrounding
		/// whitespace, and throws on anything else, which fails the whole GetResults call.
		/// </summary>
		private static Converter<KeyValuePair<string, ExecuteFunctionResult>, ImapServerDefinition> KeyValuePairToImapServerDefinition = result => new ImapServerDefinition(
																	result.Value.Attributes[_ServerNameAttribute],
																	Boolean.Parse(result.Value.Attributes[_SupportsProxyAuthenticationAttribute]));

		internal override ICollection<ImapServerDefinition> GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
		{
			// The dictionary key is ignored and list order follows dictionary enumeration. An
			// empty dictionary gives an empty list.
			List<ImapServerDefinition> imapServersList = executeFunctionResults.ToList().ConvertAll(KeyValuePairToImapServerDefinition);
			return imapServersList.AsReadOnly();
		}
		#endregion
	}
}
