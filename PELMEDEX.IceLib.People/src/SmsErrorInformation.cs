using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Receives SMS error notifications from the server.
    /// </summary>
    internal class SmsErrorInformation
    {
        #region Class members
        /// <summary>
        /// Private member for the Session property.
        /// </summary>
        private readonly Session _Session;

        /// <summary>
        /// Event that is raised when an error notification arrives from the server side.
        /// </summary>
        internal event EventHandler<ErrorInformationReceivedEventArgs> ErrorInformationReceived;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The session to work in.</param>
        private SmsErrorInformation(Session session)
        {
            // The handler is registered for the lifetime of this instance. Each session has at
            // most one instance through GetInstance, so each error is raised once.
            _Session = session;

            // Register change notification
            EventHandler<MessageReceivedEventArgs> handler = HandleChangeNotification;
            _Session.RegisterMessageHandler((uint)InstantMessageId.UnsolicitedSmsErrorInformationMessageId,
                                            handler);
        }
        #endregion // Constructor
        #region Static methods

        /// <summary>
        /// Caches the instances of this class.
        /// Cached for: Registration of event handlers that need to run while
        /// the result of this class exists.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, SmsErrorInformation> _DirectoriesManagerCache = new ManagedWeakReferenceCache<Session, SmsErrorInformation>(TraceTopics.People);

        /// <summary>
        /// Returns a new or cached instance of this class.
        /// </summary>
        /// <param name="session">The current IceLib session.</param>
        internal static SmsErrorInformation GetInstance(Session session)
        {
            // All callers for a session share one instance, so every subscriber to
            // ErrorInformationReceived sees each error.
            return _DirectoriesManagerCache.GetOrCreate(session,
                                                        () =>
                                                        new SmsErrorInformation(session));
        }
        #endregion
        #region Private methods
        private void HandleSmsErrorInformation(Message message)
        {
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked.");

                try
                {
                    // The payload must be exactly one string between the start and end markers.
                    // Extra or missing fields make the marker reads fail, and then no event is
                    // raised.
                    BinaryReader reader = new BinaryReader(message.Payload.Reader.BaseStream);
                    reader.ReadMarkerStart();

                    String errorString = reader.ReadString();

                    reader.ReadMarkerEnd();

                    TraceTopics.People.status("Received error: {}", errorString);

                    ErrorInformationReceivedEventArgs e = new ErrorInformationReceivedEventArgs(errorString);

                    // The event is raised only after the whole message has been read, so
                    // subscribers never get a partly read error.
                    EventHelper.SafeRaise(ErrorInformationReceived, this, e, TraceTopics.People);

                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    // Rethrown into the session's message dispatch after tracing. The exception
                    // comes from reading the message, since SafeRaise handles subscriber
                    // exceptions.
                    throw;
                }
            }
        }
        #endregion // Private methods
        #region Event Handlers
        /// <summary>
        /// Handles the change notification from server.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The data associated with the event.</param>
        private void HandleChangeNotification(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                TraceTopics.People.status("Invoked. EventID={}", e.Message.EventID.ToString());
                switch (e.Message.EventID)
                {
                    // Only the id registered in the constructor is handled. Any other id is logged
                    // as a warning and ignored.
                    case (uint)InstantMessageId.UnsolicitedSmsErrorInformationMessageId:
                        {
                            HandleSmsErrorInformation(e.Message);
                            break;
                        }
                    default:
                        {
                            TraceTopics.People.warning("Unknown message received EventID={}", e.Message.EventID.ToString());
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                TraceTopics.People.exception(ex);
                throw;
            }
        }
        #endregion // Event Handlers

        internal class ErrorInformationReceivedEventArgs : EventArgs
        {
            internal String ErrorString
            {
                get;
                private set;
            }

            internal ErrorInformationReceivedEventArgs(string errorString)
            {
                this.ErrorString = errorString;
            }
        }
    }
}
