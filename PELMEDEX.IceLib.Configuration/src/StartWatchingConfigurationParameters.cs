using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents the parameters when starting to watch a configurations.
    /// </summary>
    internal class StartWatchingConfigurationParameters : ConfigurationParameters
    {
        /// <summary>
        /// Gets the object types that are to be watched.
        /// </summary>
        public PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType ObjectType { get; private set; }

        /// <summary>
        /// Gets the watch settings that are to be used to filter notifications being received for configuration modifications.
        /// </summary>
        public List<ConfigurationWatchSettings> WatchSettings { get; private set; }

        /// <summary>
        /// Gets a value indicating whether requests are sent even if not connected.
        /// </summary>
        internal override bool DontSendRequestIfNotConnected
        {
            // Returning false means the request is not held back when the connection is down.
            get { return false; }
        }

        /// <summary>
        /// Initializes a new instance of the StartWatchingConfigurationParameters class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="objectType">The object type.</param>
        /// <param name="watchSettings">The watch settings.</param>
        public StartWatchingConfigurationParameters(ConfigurationManager configurationManager, InternalAdminObjectType objectType, List<ConfigurationWatchSettings> watchSettings)
            : this(configurationManager, 0)
        {
            // The convenience constructor always uses message version 0. Both values are only
            // stored here and are read later by WriteParameters.
            ObjectType = objectType;
            // The list is kept by reference, not copied. Changes made by the caller before
            // WriteParameters runs will show up in the request. A null list makes WriteParameters
            // throw on Count.
            WatchSettings = watchSettings;
        }

        /// <summary>
        /// Initializes a new instance of the StartWatchingConfigurationParameters class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="messageVersionNumber">The message version number.</param>
        public StartWatchingConfigurationParameters(ConfigurationManager configurationManager, int messageVersionNumber)
            : base(configurationManager, messageVersionNumber)
        {
        }

        /// <summary>
        /// Writes the code to initialize the parameters into the request message.
        /// </summary>
        /// <param name="request">The request message to write the parameter information into.</param>
        internal override void WriteParameters(ThinBridge.Message request)
        {
            // Write the object type
            request.Payload.Writer.Write((int)ObjectType)
                .Write(WatchSettings.Count);

            // Wire layout: the object type as int, then the number of settings, then per setting
            // an id count followed by the ids, then an attribute count followed by the attributes.
            // Every count comes before its items, so the order of writes must not change. An empty
            // list writes just the type and 0.
            foreach (ConfigurationWatchSettings watchSettings in WatchSettings)
            {
                // Each setting needs non-null id and attribute collections, or Count throws
                // partway through the write and leaves a partial payload.
                request.Payload.Writer.Write(watchSettings.WatchedObjectIds.Count);
                foreach (string watchedObjectId in watchSettings.WatchedObjectIds)
                {
                    request.Payload.Writer.Write(watchedObjectId);
                }

                // Attributes follow all of the ids of the same setting. A setting with no
                // attributes still writes a count of 0.
                request.Payload.Writer.Write(watchSettings.WatchedObjectAttributes.Count);
                foreach (string watchedObjectAttribute in watchSettings.WatchedObjectAttributes)
                {
                    request.Payload.Writer.Write(watchedObjectAttribute);
                }
            }
        }
    } // class StartWatchingConfigurationParameters
}
