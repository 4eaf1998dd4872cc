/*
 * Describes the request that sets up watching for one admin object type and its empty reply. It
 * also defines ConfigurationWatchSettings, the entry type that both this request and the
 * change-watch request serialize. A watch setting is two counted string lists, ids first and then
 * attributes. The request writes the base fields, the object type as an int, and a counted list of
 * watch settings. ReadFromAfterRequest reads them back in the same order, and each setting parses
 * itself from the current reader position. The reply adds no fields after the base response.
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
    /// Nested entry with no message id; it writes no base fields, only its own two lists, and is
    /// written and read by the requests that contain it.
    /// </summary>
    internal class ConfigurationWatchSettings : PELMEDEX.IceLib.Internal.Messages.Message
    {
        /// <summary>
        /// The IDs of the objects to watch. Empty strings are valid entries.
        /// </summary>
        public List<string> WatchedObjectIds
        {
            get
            {
                return _WatchedObjectIds;
            }

            set
            {
                _WatchedObjectIds = value;
            }
        }

        /// <summary>
        /// Starts empty; SendTo reads Count, so the list must not be null when writing.
        /// </summary>
        protected List<string> _WatchedObjectIds = new List<string>();

        /// <summary>
        /// The object attributes to monitor if this message constitutes an object update.
        /// </summary>
        public List<string> WatchedObjectAttributes
        {
            get
            {
                return _WatchedObjectAttributes;
            }

            set
            {
                _WatchedObjectAttributes = value;
            }
        }

        protected List<string> _WatchedObjectAttributes = new List<string>();

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Example: ids "a" and "" with no attributes write 2, "a", "", then 0; an empty string
            // counts as an entry and keeps its place.
            writer.Write(_WatchedObjectIds.Count);
            for (int i = 0; i < _WatchedObjectIds.Count; i++)
            {
                string element = _WatchedObjectIds[i];
                writer.Write(element);
            }

            // The attribute list follows the id list directly with no separator, so its count is
            // found at the right place only if the id count was exact.
            writer.Write(_WatchedObjectAttributes.Count);
            for (int i = 0; i < _WatchedObjectAttributes.Count; i++)
            {
                string element = _WatchedObjectAttributes[i];
                writer.Write(element);
            }

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            Int32 watchedObjectIdsCount = reader.ReadInt32();
            List<string> tempWatchedObjectIds = new List<string>();
            for (int i = 0; i < watchedObjectIdsCount; i++)
            {
                string watchedObjectId = reader.ReadString();
                tempWatchedObjectIds.Add(watchedObjectId);
            }

            // The id list is assigned before attributes are read; both replace any earlier lists
            // whole.
            WatchedObjectIds = tempWatchedObjectIds;
            Int32 watchedObjectAttributesCount = reader.ReadInt32();
            List<string> tempWatchedObjectAttributes = new List<string>();
            for (int i = 0; i < watchedObjectAttributesCount; i++)
            {
                string watchedObjectAttribute = reader.ReadString();
                tempWatchedObjectAttributes.Add(watchedObjectAttribute);
            }

            WatchedObjectAttributes = tempWatchedObjectAttributes;
            return this;
        }
    }

    /// <summary>
    /// Request to watch a list of AdminObjects
    /// </summary>
    internal class AdminStartWatchingObjectListRequest : PELMEDEX.IceLib.Internal.Messages.Request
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
                _InternalUseOnlyHasSetObjectType = true;
            }
        }

        protected InternalAdminObjectType _ObjectType;
        protected bool _InternalUseOnlyHasSetObjectType = false;

        /// <summary>
        /// The complete list of objects to watch
        /// </summary>
        public List<ConfigurationWatchSettings> WatchSettings
        {
            get
            {
                return _WatchSettings;
            }

            set
            {
                _WatchSettings = value;
            }
        }

        /// <summary>
        /// Starts empty, so a request with no settings writes a count of 0 after the type.
        /// </summary>
        protected List<ConfigurationWatchSettings> _WatchSettings = new List<ConfigurationWatchSettings>();

        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminStartWatchingObjectList; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            // Written without checking its set flag, so an unassigned type goes out as the enum
            // default.
            writer.Write((int)ObjectType);
            writer.Write(_WatchSettings.Count);
            for (int i = 0; i < _WatchSettings.Count; i++)
            {
                ConfigurationWatchSettings element = _WatchSettings[i];
                element.SendTo(session, writer);
            }

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            // Base fields are read first, matching the order in SendTo.
            base.ReadFrom(session, reader);
            return this.ReadFromAfterRequest(session, reader);
        }

        internal AdminStartWatchingObjectListRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            ObjectType = (InternalAdminObjectType)reader.ReadInt32();
            // Each setting reads both of its lists before the loop moves on; a count of zero or
            // below leaves the list empty.
            Int32 watchSettingsCount = reader.ReadInt32();
            List<ConfigurationWatchSettings> tempWatchSettings = new List<ConfigurationWatchSettings>();
            for (int i = 0; i < watchSettingsCount; i++)
            {
                ConfigurationWatchSettings watchSetting = new ConfigurationWatchSettings();
                watchSetting.ReadFrom(session, reader);
                tempWatchSettings.Add(watchSetting);
            }

            WatchSettings = tempWatchSettings;
            return this;
        }
    }

    /// <summary>
    /// Class to respond to a AdminStartWatchingObjectListRequest
    /// </summary>
    internal class AdminStartWatchingObjectListResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        public override int ThinBridgeMessageId
        {
            // Shares the request's id, which pairs the two messages.
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminStartWatchingObjectList; }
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

        internal AdminStartWatchingObjectListResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // Returns the same object on both branches; no fields are read beyond the base
            // response.
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
#pragma warning restore 1591
