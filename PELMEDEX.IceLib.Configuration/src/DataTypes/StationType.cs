namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Represents available types for stations.
	/// </summary>
	public enum StationType
	{
		/// <summary>
		/// A phone that isn't part of a workstation.
		/// </summary>
		StandAlonePhone,

		/// <summary>
		/// A station with a phone as well as a personal computer.
		/// </summary>
		Workstation,
		
		/// <summary>
		/// Represents a stand-alone fax machine.
		/// </summary>
		StandAloneFaxMachine,

		/// <summary>
		/// Represents a station using a remote station. Station type RemoteStation is used to associate an IP phone with a specific Interaction Client,
		/// providing remote control of the phone using the desktop without requiring a dedicated workstation.
		/// </summary>
		RemoteStation,

		/// <summary>
		/// Represents a unified messaging port.
		/// </summary>
		UnifiedMessaging
	}
}
