/*
 * Serializes a request that changes which configuration objects of one admin object type are
 * watched. The constructor stores the object type, the watch settings to add and the strings to
 * remove. WriteParameters then writes them into the request payload as count-prefixed sequences,
 * so the reader must consume the fields in exactly this order.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Configuration
{
	#region UpdateWatchConfigurationParameters

	internal class UpdateWatchConfigurationParameters : ConfigurationParameters
	{
		#region Local Variables

		public PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType ObjectType {get; private set;}
		public System.Collections.Generic.List<PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationWatchSettings> AddWatchSettings {get; private set;}
		public System.Collections.Generic.List<string> RemoveWatchSettings {get; private set;}
		#endregion
		internal override bool DontSendRequestIfNotConnected
		{
			get { return false; }
		}
		#region Constructors

		/// <summary>
		/// Chains to the other constructor with message version 0. Both lists must be non-null,
		/// even when empty, because WriteParameters reads their Count.
		/// </summary>
		public UpdateWatchConfigurationParameters(ConfigurationManager configurationManager, PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, System.Collections.Generic.List<PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationWatchSettings> addWatchSettings, System.Collections.Generic.List<string> removeWatchSettings)
			: this(configurationManager, 0)
		{
			ObjectType = objectType;
			AddWatchSettings = addWatchSettings;
			RemoveWatchSettings = removeWatchSettings;
		}

		public UpdateWatchConfigurationParameters(ConfigurationManager configurationManager, int messageVersionNumber)
			: base(configurationManager, messageVersionNumber)
		{
		}
		#endregion

		internal override void WriteParameters(PELMEDEX.ThinBridge.Message request)
		{
			// The enum is written as its int value.
			request.Payload.Writer.Write((int)ObjectType);

			request.Payload.Writer.Write(AddWatchSettings.Count);
			// Each entry writes its ids and then its attributes, and each list is prefixed by its
			// count. For one entry with two ids and one attribute and no removals, the payload is
			// type, 1, 2, id, id, 1, attribute, 0.
			foreach (PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationWatchSettings entry in AddWatchSettings)
			{
				request.Payload.Writer.Write(entry.WatchedObjectIds.Count);
				foreach (string watchedObjectId in entry.WatchedObjectIds)
				{
					request.Payload.Writer.Write(watchedObjectId);
				}

				request.Payload.Writer.Write(entry.WatchedObjectAttributes.Count);
				foreach (string watchedObjectAttribute in entry.WatchedObjectAttributes)
				{
					request.Payload.Writer.Write(watchedObjectAttribute);
				}
			}

			request.Payload.Writer.Write(RemoveWatchSettings.Count);
			foreach (string entry in RemoveWatchSettings)
			{
				request.Payload.Writer.Write(entry);
			}
		}
	}

	#endregion
}
