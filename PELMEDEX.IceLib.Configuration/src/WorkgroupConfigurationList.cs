/*
 * Manages Workgroup configuration objects and extends the base list so that each workgroup's
 * MonitoredMailboxes children are queried, cached and watched along with their parent. The
 * constructor registers one child watcher under the parent watcher and looks up the
 * MonitoredMailboxes sub-object map once. The child caching and watching methods use that map to
 * find the mailbox cache, then attach or detach the shared watcher. Starting child work, or
 * writing child search definitions, needs hierarchical settings that include MonitoredMailboxes
 * and carry a MonitoredMailbox child query. A static helper gets a mailbox's display name and
 * email address, either by running a server function or by asking the settings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Configuration.Mailbox;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Provides the ability to query, add, update, and remove Workgroup objects.
	/// </summary>
	public class WorkgroupConfigurationList : EditableConfigurationList<WorkgroupConfiguration,
		WorkgroupConfiguration.Property>
	{
		/// <summary>
		/// Result keys read from the server function's output. If a key is absent, the matching
		/// value stays string.Empty.
		/// </summary>
		private const string DisplayNameFunctionResult = "displayName";
		private const string EmailAddressFunctionResult = "emailAddress";

		/// <summary>
		/// Single watcher shared by the start and stop methods for both caching and watching. The
		/// stop methods check IsCaching or IsWatching first, so a stop with no prior start makes no
		/// StopCaching or StopWatching call.
		/// </summary>
		readonly IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration,
			WorkgroupMonitoredMailboxConfiguration.Property> _MonitoredMailboxListWatcher;
		/// <summary>
		/// Used only to create new mailbox objects. Query settings and child search definitions
		/// each build their own fresh list instead.
		/// </summary>
		readonly WorkgroupMonitoredMailboxConfigurationList _WorkgroupMonitoredMailboxConfigurationList;
		/// <summary>
		/// May be null. Each child start or stop method then logs a warning and leaves the mailbox
		/// cache untouched.
		/// </summary>
		readonly ConfigurationSubObjectMap _MonitoredMailboxConfigurationSubObjectMap;

		/// <summary>
		/// WorkgroupConfigurationList constructor.
		/// </summary>
		public WorkgroupConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
			_MonitoredMailboxListWatcher = new ConfigurationList<
				WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>.ConfigurationWatcher(null);
			// Adding the child watcher to the parent watcher's ChildWatchers links it to this
			// list's own watcher before any caching starts.
			_ConfigurationWatcher.ChildWatchers.Add(_MonitoredMailboxListWatcher);

			_WorkgroupMonitoredMailboxConfigurationList = new WorkgroupMonitoredMailboxConfigurationList(configurationManager);

			_MonitoredMailboxConfigurationSubObjectMap =
				ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(WorkgroupConfiguration.Property.MonitoredMailboxes);
		}

		/// <summary>
		/// Creates a <see cref="WorkgroupMonitoredMailboxConfiguration">MonitoredMailbox</see> object that can later be used to add 
		/// an object to <see cref="WorkgroupConfigurationList">Workgroup</see>'s 
		/// <see cref="WorkgroupConfiguration.Property.MonitoredMailboxes">MonitoredMailboxes</see>.
		/// </summary>
		/// <returns><see cref="WorkgroupMonitoredMailboxConfiguration">MonitoredMailbox</see> object</returns>
		public WorkgroupMonitoredMailboxConfiguration CreateMonitoredMailbox()
		{
			return _WorkgroupMonitoredMailboxConfigurationList.CreateObject();
		}

		internal override void ConstructSearchDefinitionsXmlWriterBody(QuerySettings<WorkgroupConfiguration, WorkgroupConfiguration.Property> settings,
			XmlWriter xmlWriter)
		{
			// The base class writes the workgroup definitions first. Mailbox child definitions are
			// then added to the same writer after them.
			base.ConstructSearchDefinitionsXmlWriterBody(settings, xmlWriter);

			var hierarchicalQuerySettings =
				settings as HierarchicalQuerySettings<WorkgroupConfiguration, WorkgroupConfiguration.Property, WorkgroupQueryChildrenSettings>;
			if (hierarchicalQuerySettings != null
				&& hierarchicalQuerySettings.PropertiesInQuery.Contains(WorkgroupConfiguration.Property.MonitoredMailboxes)
				&& hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.MonitoredMailbox != null)
			{
				// A fresh mailbox list writes the child query into the same XmlWriter, with no
				// alias mapping.
				var workgroupMonitoredMailboxConfigurationList = new WorkgroupMonitoredMailboxConfigurationList(ConfigurationManager);
				// We don't currently support aliases for child object lists when using a configuration controller.
				const IDictionary<string, string> aliases = null;
				workgroupMonitoredMailboxConfigurationList.SearchDefinitionsIntoXmlWriter(hierarchicalQuerySettings.ChildQueries.MonitoredMailbox, aliases, xmlWriter);
			}
		}

		/// <summary>
		/// Does nothing for plain QuerySettings, or when MonitoredMailboxes is not requested. The
		/// mailbox cache is only reached through the sub-object map's admin object type.
		/// </summary>
		internal override void StartCachingChildren(QuerySettings<WorkgroupConfiguration, WorkgroupConfiguration.Property> settings)
		{
			var hierarchicalQuerySettings =
				settings as HierarchicalQuerySettings<WorkgroupConfiguration, WorkgroupConfiguration.Property, WorkgroupQueryChildrenSettings>;
			if (hierarchicalQuerySettings != null
				&& hierarchicalQuerySettings.PropertiesInQuery.Contains(WorkgroupConfiguration.Property.MonitoredMailboxes)
				&& hierarchicalQuerySettings.ChildQueries != null
				&& hierarchicalQuerySettings.ChildQueries.MonitoredMailbox != null)
			{
				if (_MonitoredMailboxConfigurationSubObjectMap != null)
				{
					var configurationCache = ConfigurationManager.GetConfigurationListCache<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>(_MonitoredMailboxConfigurationSubObjectMap.SubObjectAdminObjectType);
					configurationCache.StartCaching(_MonitoredMailboxListWatcher);
				}
				else
				{
					TraceTopics.Configuration.warning(
						"Could not determine SubObject information for MonitoredMailboxes property.");
				}
			}
		}

		/// <summary>
		/// Unlike the start methods, takes no settings. It always tries to detach the watcher
		/// whenever the sub-object map is known.
		/// </summary>
		internal override void StopCachingChildren()
		{
			if (_MonitoredMailboxConfigurationSubObjectMap != null)
			{
				var configurationCache = ConfigurationManager.GetConfigurationListCache<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>(_MonitoredMailboxConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (configurationCache.IsCaching(_MonitoredMailboxListWatcher))
					configurationCache.StopCaching(_MonitoredMailboxListWatcher);
			}
			else
			{
				TraceTopics.Configuration.warning(
					"Could not determine SubObject information for MonitoredMailboxes property.");
			}
		}

		/// <summary>
		/// Follows the same checks as StartCachingChildren, then passes the child query's own
		/// property list to the mailbox cache.
		/// </summary>
		internal override void StartWatchingChildren(
			QuerySettings<WorkgroupConfiguration, WorkgroupConfiguration.Property> settings)
		{
			var hierarchicalQuerySettings =
				settings as HierarchicalQuerySettings<
				WorkgroupConfiguration, WorkgroupConfiguration.Property, WorkgroupQueryChildrenSettings>;
			if (hierarchicalQuerySettings != null
				&& hierarchicalQuerySettings.PropertiesInQuery.Contains(WorkgroupConfiguration.Property.MonitoredMailboxes)
				&& hierarchicalQuerySettings.ChildQueries != null
				&& hierarchicalQuerySettings.ChildQueries.MonitoredMailbox != null)
			{
				if (_MonitoredMailboxConfigurationSubObjectMap != null)
				{
					var configurationCache =
						ConfigurationManager.GetConfigurationListCache<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>(_MonitoredMailboxConfigurationSubObjectMap.SubObjectAdminObjectType);
					// Only the mailbox properties named in the child query are watched, not every
					// mailbox property.
					configurationCache.StartWatching(_MonitoredMailboxListWatcher, hierarchicalQuerySettings.ChildQueries.MonitoredMailbox.PropertiesInQuery);
				}
				else
				{
					TraceTopics.Configuration.warning(
						"Could not determine SubObject information for MonitoredMailboxes property.");
				}
			}
		}

		/// <summary>
		/// Mirrors StopCachingChildren for watching. It is guarded by IsWatching, so an unwatched
		/// cache is left alone.
		/// </summary>
		internal override void StopWatchingChildren()
		{
			if (_MonitoredMailboxConfigurationSubObjectMap != null)
			{
				var configurationCache = ConfigurationManager.GetConfigurationListCache<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>(_MonitoredMailboxConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (configurationCache.IsWatching(_MonitoredMailboxListWatcher))
					configurationCache.StopWatching(_MonitoredMailboxListWatcher);
			}
			else
			{
				TraceTopics.Configuration.warning(
					"Could not determine SubObject information for MonitoredMailboxes property.");
			}
		}

		/// <summary>
		///	Creates an object of the HierarchicalQuerySettings type that can be used to query Workgroup objects.
		/// </summary>
		public HierarchicalQuerySettings<WorkgroupConfiguration, WorkgroupConfiguration.Property,
		    WorkgroupQueryChildrenSettings> CreateQuerySettings()
		{
			return new HierarchicalQuerySettings<WorkgroupConfiguration, WorkgroupConfiguration.Property,
				WorkgroupQueryChildrenSettings>();
		}

		/// <summary>
		/// Creates an object of the QuerySettings type that can be used to query WorkgroupMonitoredMailbox objects.
		/// </summary>
		public QuerySettings<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>
			CreateMonitoredMailboxQuerySettings()
		{
			// A new mailbox list is created for each call, just to produce settings of the
			// matching type.
			return new WorkgroupMonitoredMailboxConfigurationList(ConfigurationManager)
				.CreateQuerySettings();
		}

		/// <summary>
		/// The mailbox type always comes from the settings. When the settings support retrieval,
		/// the function named by the settings runs with its parameters, and the first value under
		/// each result key is kept. For example, displayName values ["A", "B"] give "A", while an
		/// empty value list leaves string.Empty. Otherwise the settings object supplies the values
		/// itself.
		/// </summary>
		private static MailboxRetrievedValues RetrievePropertiesForMailboxSettingsImpl(
			ConfigurationManager configurationManager, MailboxSettings mailboxSettings)
		{
			var mailboxType = mailboxSettings.MailboxType;
			var displayName = string.Empty;
			var emailAddress = string.Empty;

			MailboxRetrievedValues returnValue;
			if (mailboxSettings.SupportsRetrieveSettings)
			{
				var functionName = mailboxSettings.FunctionName;
				var functionParameters = mailboxSettings.FunctionParameters;

				var functionHelper =
					new ExecuteFunctionHelper<UserConfiguration.Property>(configurationManager, functionName, null);
				IDictionary<string, ExecuteFunctionResult> executeFunctionResults =
					functionHelper.Execute(functionParameters);

				ExecuteFunctionResult executeFunctionResult;
				// The loop breaks after its first item, so only the first value counts.
				if (executeFunctionResults.TryGetValue(DisplayNameFunctionResult, out executeFunctionResult))
				{
					foreach (var item in executeFunctionResult.Values)
					{
						displayName = item;
						break;
					}
				}

				if (executeFunctionResults.TryGetValue(EmailAddressFunctionResult, out executeFunctionResult))
				{
					foreach (var item in executeFunctionResult.Values)
					{
						emailAddress = item;
						break;
					}
				}

				returnValue = new MailboxRetrievedValues(mailboxType, displayName, emailAddress);
			}
			else
			{
				// Settings that cannot run a retrieval function hand back their own values, with
				// no call to the server.
				returnValue = mailboxSettings.GetMailboxRetrievedValues();
			}
			return returnValue;
		}

		/// <summary>
		/// Retrieves the DisplayName and EmailAddress for the provided MailboxSettings instance.
		/// </summary>
		/// <param name="configurationManager">A ConfigurationManager instance used for querying.</param>
		/// <param name="mailboxSettings">The MailboxSettings instance to retrieve the DisplayName
		/// and EmailAddress for.</param>
		/// <returns>A MailboxRetrievedValues instance which contains retrieved values.</returns>
		public static MailboxRetrievedValues RetrievePropertiesForMailboxSettings(
			ConfigurationManager configurationManager, MailboxSettings mailboxSettings)
		{
			// The session id and trace scope wrap the whole call, so every status, exception and
			// warning line below carries them.
			using (var session = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(configurationManager.Session))
			{
				using (var trace = TraceTopics.Configuration.scope())
				{
					TraceTopics.Configuration.status("MailboxSettings='{}'", mailboxSettings);
					try
					{
						// The argument checks sit inside the try. A null argument is therefore
						// logged by the catch block before it propagates.
						Guard.ArgumentNotNull(configurationManager, "configurationManager");
						Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");

						var returnValue = RetrievePropertiesForMailboxSettingsImpl(
							configurationManager, mailboxSettings);

						TraceTopics.Configuration.status("MailboxRetrievedValues={}", returnValue);
						return returnValue;
					}
					catch (Exception e)
					{
						TraceTopics.Configuration.exception(e);
						// A bare throw rethrows the same exception with its original stack trace
						// after logging.
						throw;
					}
				}
			}
		}

		/// <summary>
		/// New workgroup objects start from a WorkgroupConfigurationCacheData, whose
		/// GetWrapperObject wraps that cache data in a WorkgroupConfiguration.
		/// </summary>
		internal override WorkgroupConfiguration CreateObjectImpl()
		{
			return Create<WorkgroupConfigurationCacheData>();
		}
	}
}
