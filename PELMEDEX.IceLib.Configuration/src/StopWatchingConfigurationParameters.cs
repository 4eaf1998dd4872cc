namespace PELMEDEX.IceLib.Configuration
{
    using PELMEDEX.IceLib.Configuration.Internal.Messages;
    using PELMEDEX.ThinBridge;

    /// <summary>
    /// Used to stop a watch on a listConfigurationObject.
    /// </summary>
    internal class StopWatchingConfigurationParameters : ConfigurationParameters
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>The type of the object.</value>
        public InternalAdminObjectType ObjectType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="StopWatchingConfigurationParameters"/> should not
        /// send the request (if not connected).
        /// </summary>
        /// <value>
        /// <c>true</c> if [do not send request if not connected]; otherwise, <c>false</c>.
        /// </value>
        internal override bool DontSendRequestIfNotConnected
        {
            // This is always true, so a stop-watch request is not sent while the connection is
            // down.
            get
            {
                // When the connection is down, nothing on the server side needs to be stopped,
                // which makes skipping the request harmless.
                return true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StopWatchingConfigurationParameters"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="objectType">Type of the object.</param>
        public StopWatchingConfigurationParameters(ConfigurationManager configurationManager, InternalAdminObjectType objectType)
            : this(configurationManager, 0)
        {
            // The chained constructor passes 0 as the message version, and ObjectType is set only
            // after that constructor has run.
            ObjectType = objectType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StopWatchingConfigurationParameters"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="messageVersionNumber">The message version number.</param>
        public StopWatchingConfigurationParameters(ConfigurationManager configurationManager, int messageVersionNumber)
            : base(configurationManager, messageVersionNumber)
        {
        }

        /// <summary>
        /// Writes the parameters to the <see cref="PELMEDEX.ThinBridge.Message"/> being sent to the server.
        /// </summary>
        /// <param name="request">The request to send.</param>
        internal override void WriteParameters(Message request)
        {
            // The object type is written as a single int. It must fit the payload layout the
            // server expects for this message.
            request.Payload.Writer.Write((int)ObjectType);
        }
    }
}
