/*
 * Serializes and deserializes a request that edits an existing watch for one admin object type,
 * along with its reply. SendTo writes the base request fields, then the object type as an int,
 * then a counted list of ConfigurationWatchSettings to add, then a counted list of string ids to
 * remove. ReadFromAfterRequest reads the same fields back in the same order, so the two methods
 * must change together. The response carries nothing beyond what its base class writes and reads,
 * and it shares the request's message id.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// Request to change the list of watched objects
    /// </summary>
    internal class AdminChangeWatchedObjectListRequest : PELMEDEX.IceLib.Internal.Messages.Request
    {
        /// <summary>
        /// The AdminObjectType being watched
        /// </summary>
        public InternalAdminObjectType ObjectType
        {
            get
            {
                return _ObjectType;
            }

            set
            {
                _ObjectType = value;
                // Records that ObjectType was assigned; SendTo here writes ObjectType without
                // checking this flag, so an unset type goes out as the enum's default value.
                _InternalUseOnlyHasSetObjectType = true;
            }
        }

        protected InternalAdminObjectType _ObjectType;
        protected bool _InternalUseOnlyHasSetObjectType = false;

        /// <summary>
        /// The objects to add
        /// </summary>
        public List<ConfigurationWatchSettings> AddWatchSettings
        {
            get
            {
                return _AddWatchSettings;
            }

            set
            {
                _AddWatchSettings = value;
            }
        }

        /// <summary>
        /// Starts as an empty list, so a request with nothing to add writes a count of 0; assigning
        /// null would make SendTo fail when it reads Count.
        /// </summary>
        protected List<ConfigurationWatchSettings> _AddWatchSettings = new List<ConfigurationWatchSettings>();

        /// <summary>
        /// The objects to remove
        /// </summary>
        public List<string> RemoveWatchSettings
        {
            get
            {
                return _RemoveWatchSettings;
            }

            set
            {
                _RemoveWatchSettings = value;
            }
        }

        /// <summary>
        /// Also starts empty; each entry is written as a single string, unlike the add list, whose
        /// entries serialize themselves.
        /// </summary>
        protected List<string> _RemoveWatchSettings = new List<string>();

        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminChangeWatchedObjectList; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // If the base fields could not be written, nothing of this message is written and
            // false is passed up.
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            writer.Write((int)ObjectType);
            // Example: two watch settings give the count 2, followed by each setting's own id and
            // attribute lists; the reader relies on this count to know how many entries to parse.
            writer.Write(_AddWatchSettings.Count);
            for (int i = 0; i < _AddWatchSettings.Count; i++)
            {
                ConfigurationWatchSettings element = _AddWatchSettings[i];
                element.SendTo(session, writer);
            }

            writer.Write(_RemoveWatchSettings.Count);
            for (int i = 0; i < _RemoveWatchSettings.Count; i++)
            {
                string element = _RemoveWatchSettings[i];
                writer.Write(element);
            }

            return true;
        }

        /// <summary>
        /// Base fields are read first because SendTo wrote them first.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterRequest(session, reader);
        }

        internal AdminChangeWatchedObjectListRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            ObjectType = (InternalAdminObjectType)reader.ReadInt32();
            // A count of zero or below runs no iterations and leaves an empty list.
            Int32 addWatchSettingsCount = reader.ReadInt32();
            List<ConfigurationWatchSettings> tempAddWatchSettings = new List<ConfigurationWatchSettings>();
            for (int i = 0; i < addWatchSettingsCount; i++)
            {
                ConfigurationWatchSettings watchSetting = new ConfigurationWatchSettings();
                watchSetting.ReadFrom(session, reader);
                tempAddWatchSettings.Add(watchSetting);
            }

            // The lists are rebuilt and assigned whole, so a list object the caller held before
            // reading is not changed.
            AddWatchSettings = tempAddWatchSettings;
            Int32 removeWatchSettingsCount = reader.ReadInt32();
            List<string> tempRemoveWatchSettings = new List<string>();
            for (int i = 0; i < removeWatchSettingsCount; i++)
            {
                string removedObjectId = reader.ReadString();
                tempRemoveWatchSettings.Add(removedObjectId);
            }

            RemoveWatchSettings = tempRemoveWatchSettings;
            return this;
        }
    }

    /// <summary>
    /// Class to respond to a AdminChangeWatchedObjectListRequest
    /// </summary>
    internal class AdminChangeWatchedObjectListResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        /// <summary>
        /// Same id as the request, which pairs the reply with its request.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminChangeWatchedObjectList; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterResponse(session, reader);
        }

        internal AdminChangeWatchedObjectListResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // Both branches return the same object; no payload follows the base response fields
            // whether or not the error is set.
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
#pragma warning restore 1591
