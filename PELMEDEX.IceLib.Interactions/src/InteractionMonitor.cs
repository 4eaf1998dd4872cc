using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// The interaction state of a monitoring user.
	/// </summary>
	public class InteractionMonitor
	{
		private readonly InteractionMonitorType _MonitorType;
		/// <summary>
		/// The initializer is overwritten by the constructor, so User may still be null if null is
		/// passed.
		/// </summary>
		private readonly string _User = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionMonitor"/> class.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="monitorType">Type of the monitor.</param>
		internal InteractionMonitor(string user, InteractionMonitorType monitorType)
		{
			// The user string is stored as given, with no validation or copying.
			_User = user;
			_MonitorType = monitorType;
		}

		/// <summary>
		/// Gets the user.
		/// </summary>
		/// <value>The user.</value>
		public string User
		{
			get
			{
				return _User;
			}
		}

		/// <summary>
		/// Gets the interaction state of the monitoring user.
		/// </summary>
		public InteractionMonitorType MonitorType
		{
			get
			{
				return _MonitorType;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// Invariant culture keeps the text the same whatever the thread culture; a null user
			// prints as empty.
			return string.Format(CultureInfo.InvariantCulture, "[User={0}, MonitorType={1}]", _User, _MonitorType);
		}
	}
}
