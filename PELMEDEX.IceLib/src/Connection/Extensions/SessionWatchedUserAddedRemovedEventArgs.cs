namespace PELMEDEX.IceLib.Connection.Extensions
{
	using System;

	/// <summary>
	/// Provides data for the <see cref="Session.SessionWatchedUserAdded"/> and
	/// <see cref="Session.SessionWatchedUserRemoved"/> events.
	/// </summary>
	public class SessionWatchedUserAddedRemovedEventArgs : EventArgs
	{
        /// <summary>
        /// The watch settings for the session.
        /// </summary>
        public SessionWatchSettings Settings { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SessionWatchedUserAddedRemovedEventArgs"/> class.
		/// </summary>
		/// <remarks>
		/// Exists to make the design-time <see cref="SessionWatchedUserAddedRemovedEventArgs"/> class
		/// support better.
		/// </remarks>
        public SessionWatchedUserAddedRemovedEventArgs()
		{
		}

        internal SessionWatchedUserAddedRemovedEventArgs(SessionWatchSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Builds event data from a notifier message; the watch settings are read through the
        /// session watch cache rather than parsed here.
        /// </summary>
        internal static SessionWatchedUserAddedRemovedEventArgs ReadFromMessage(PELMEDEX.ThinBridge.NotifierReader reader)
        {
            using (var scope = IceLib.Internal.TraceTopics.Session.scope())
            {
                // A null reader fails before any read, so nothing is half-built.
                Guard.ArgumentNotNull(reader, "reader");

                try
                {
                    var watchSettings = new SessionWatchedUserAddedRemovedEventArgs()
                    {
                        Settings = SessionWatchCache.GetSessionWatchSettings(reader)
                    };

                    return watchSettings;
                }
                catch (Exception ex)
                {
                    // The failure is traced and then rethrown unchanged, so callers still see the
                    // original exception type and stack.
                    IceLib.Internal.TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }
    }
}
