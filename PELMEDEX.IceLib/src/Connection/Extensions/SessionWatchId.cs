namespace PELMEDEX.IceLib.Connection.Extensions
{
	/// <summary>
	/// Represents a unique identifier for a <see cref="Session"/> watch.
	/// </summary>
	public class SessionWatchId
	{
		private readonly SessionWatchType _WatchType;
		private readonly string _Name;
		/// <summary>
		/// Cached at construction; type and name are readonly, so the text never changes afterward.
		/// </summary>
		private string _ScopedName;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionWatchId"/> class.
        /// </summary>
        /// <param name="watchType"><see cref="SessionWatchType"/> to set type of watch.</param>
        /// <param name="name">User name to watch.</param>
		public SessionWatchId(SessionWatchType watchType, string name)
		{
			_WatchType = watchType;
			_Name = name;
			// Calls the override below, which reads only the fields set just above, so both must
			// be assigned first.
			_ScopedName = ToString();
		}

		/// <summary>
		/// Gets the watch type of the user watched event.
		/// </summary>
		public SessionWatchType WatchType
		{
			get
			{
				return _WatchType;
			}
		}

		/// <summary>
		/// Gets the name of the user watched event.
		/// </summary>
		public string Name
		{
			get
			{
				return _Name;
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="SessionWatchId"/> object.
		/// </summary>
		/// <returns>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="SessionWatchId"/> object.
		/// </returns>
		public override string ToString()
		{
			// A watch type outside the three handled cases yields an empty string, so all such ids
			// compare equal to each other.
			string name = string.Empty;

			switch (_WatchType)
			{
				case SessionWatchType.User:
					// For example, a user watch on "agent1" gives "User:agent1".
					name = SessionWatchTypeAttributes.UserWatch + ":" + _Name;
					break;
				case SessionWatchType.Station:
					name = SessionWatchTypeAttributes.StationWatch + ":" + _Name;
					break;
				case SessionWatchType.Machine:
					name = SessionWatchTypeAttributes.MachineWatch + ":" + _Name;
					break;
			}

			// Interning makes equal ids share one string instance.
			return string.Intern(name);
		}

		/// <summary>Determines whether the specified object is equal to the current object.</summary>
		/// <returns>
		///   <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
		/// </returns>
		/// <param name="obj">The object to compare with the current object.</param>
		public override bool Equals(object obj)
		{
			bool equal = false;
			// Compares the string forms ignoring case, so any object whose ToString matches counts
			// as equal, even one that is not a SessionWatchId.
			if (obj != null && string.Compare(obj.ToString(), ToString(), true) == 0)
			{
				equal = true;
			}
			else
			{
				equal = false;
			}

			return equal;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// The hash follows the same case-insensitive string form that Equals compares.
			return System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(ToString());
		}
	}
}
