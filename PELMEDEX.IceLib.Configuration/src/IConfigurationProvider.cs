/*
 * Contract for a configuration provider that takes XML-string requests to modify, default, fetch
 * and validate objects of an admin object type. It also deletes objects by id, executes functions,
 * and starts, updates and stops watches per object type.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// The interface to use to encapsulate different configuration providers.
	/// </summary>
	internal interface IConfigurationProvider
	{
		/// <summary>
		/// TPropertyEnum must be a value type; both the request and the reply are XML strings.
		/// </summary>
		string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct;

		string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct;

		string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct;

		/// <summary>
		/// Unlike the other calls, deletion takes a ConfigurationId and returns a Message rather
		/// than XML.
		/// </summary>
		Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id);

		string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct;

		string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct;

		void StartWatching(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings);

		/// <summary>
		/// Adds watch settings as objects and removes watches named by strings in a single call.
		/// </summary>
		void UpdateWatch(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings);

		void StopWatching(InternalAdminObjectType adminObjectType);
	}
}
