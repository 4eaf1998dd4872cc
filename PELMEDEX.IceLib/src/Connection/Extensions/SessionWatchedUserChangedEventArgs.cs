namespace PELMEDEX.IceLib.Connection.Extensions
{
	using System;

	/// <summary>
	/// Provides data for the <see cref="Session.SessionWatchedUserChanged"/> event.
	/// </summary>
    [Obsolete("SessionWatchedUserChangedEventArgs has been deprecated. " +
                    "Please use SessionWatchedUserAddedRemovedEventArgs instead.")]
	public class SessionWatchedUserChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SessionWatchedUserChangedEventArgs"/> class.
		/// </summary>
		/// <param name="login">Indicates whether the user logged in or logged out.</param>
		/// <param name="userId">The name of the user that logged in or logged out.</param>
		/// <param name="stationName">The station the user logged in or logged out.</param>
		/// <param name="machineName">The machine the user logged in or logged out.</param>
		public SessionWatchedUserChangedEventArgs(bool login, string userId, string stationName, string machineName)
		{
			// All three strings must be non-null; empty strings are accepted.
			Guard.ArgumentNotNull(userId, "userId");
			Guard.ArgumentNotNull(stationName, "stationName");
			Guard.ArgumentNotNull(machineName, "machineName");

			// Login true means the user logged in, false means logged out.
			Login = login;
			UserId = userId;
			StationName = stationName;
			MachineName = machineName;
		}

		/// <summary>
		/// Gets the boolean value that indicates whether the user has logged in or logged out.
		/// </summary>
		public bool Login { get; private set; }

		/// <summary>
		/// Gets the user name of the watched user who has changed state.
		/// </summary>
		public string UserId { get; private set; }

		/// <summary>
		/// Gets the station name where the watched user has changed state.
		/// </summary>
		public string StationName { get; private set; }

		/// <summary>
		/// Gets the machine name where the watched user has changed state.
		/// </summary>
		public string MachineName { get; private set; }
	}
}
