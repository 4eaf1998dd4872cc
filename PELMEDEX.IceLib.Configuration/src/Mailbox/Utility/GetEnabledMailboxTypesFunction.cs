/*
 * Runs the server function with no parameters and turns the string values under one result key
 * into a distinct, read-only list of EnabledMailboxType values. MailboxFunction.ExecuteFunction
 * calls GetResults with the server's results. Each value passes through ToMailboxType, which maps
 * integer text to enum members and falls back to None.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	internal class GetEnabledMailboxTypesFunction : MailboxFunction<ICollection<EnabledMailboxType>>
	{
		internal override string FunctionName { get { return _FunctionName; } }
		internal override ExecuteFunctionParameters FunctionParameters { get { return new ExecuteFunctionParameters(); } }

		private const string _FunctionName = "GetEnabledMailboxTypes";
		private const string _EnabledMailboxTypesResultName = "enabled_mailbox_types";

		internal GetEnabledMailboxTypesFunction(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#region GetResults
		internal override ICollection<EnabledMailboxType> GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
		{
			var returnList = new List<EnabledMailboxType>();
			ExecuteFunctionResult executeFunctionResult;
			// A missing result key is not an error: the method returns an empty read-only list.
			if (executeFunctionResults.TryGetValue(_EnabledMailboxTypesResultName, out executeFunctionResult))
			{
				foreach (string value in executeFunctionResult.Values)
				{
					EnabledMailboxType mailboxType = ToMailboxType(value);

					// Do not add duplicates.
					if (!returnList.Contains(mailboxType))
					{
						returnList.Add(mailboxType);
					}
				}
			}

			return returnList.AsReadOnly();
		}

		private static EnabledMailboxType ToMailboxType(string value)
		{
			EnabledMailboxType mailboxType = EnabledMailboxType.None;

			int translatedValue = 0;
			// When parsing fails, TryParse leaves translatedValue at 0. Text such as "abc"
			// therefore logs this warning and then maps to None through case 0, without the later
			// note.
			if (!int.TryParse(value, out translatedValue))
			{
				TraceTopics.Configuration.warning("Could not convert value to a valid EnabledMailboxType.  Value:  '{}'.", value);
			}

			switch (translatedValue)
			{
				case 0:
					mailboxType = EnabledMailboxType.None;
					break;
				case 1:
					mailboxType = EnabledMailboxType.Exchange;
					break;
				case 2:
					mailboxType = EnabledMailboxType.Notes;
					break;
				case 3:
					mailboxType = EnabledMailboxType.InteractionMessageStore;
					break;
				case 4:
					mailboxType = EnabledMailboxType.GroupWise;
					break;
				case 5:
					mailboxType = EnabledMailboxType.Ldap;
					break;
				case 6:
					mailboxType = EnabledMailboxType.Smtp;
					break;
				case 7:
					mailboxType = EnabledMailboxType.Imap;
					break;
				// Numbers outside 0 to 7, such as "9" or "-1", keep the None assigned before the
				// switch.
				default:
					TraceTopics.Configuration.note("Could not convert '{}' to an EnabledMailboxType, using None.", value);
					break;
			}

			return mailboxType;
		}
		#endregion
	}
}
