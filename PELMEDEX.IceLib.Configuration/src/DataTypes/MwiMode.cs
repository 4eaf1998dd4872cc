using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Determines how message waiting indications are made for a station.
	/// </summary>
	public enum MwiMode
	{
		/// <summary>
		/// This is the setting the Station object will use when the server doesn't support Address.  Lets the telephony
		/// system decide how to retrieve and maintain message waiting indication (MWI).  Generally, SMDI will
		/// be used, and will revert to Address if SMDI fails.
		/// </summary>
		Default,

		/// <summary>
		/// Not used. CIP stations specify message waiting indicator settings at the individual device level (<see cref="IpDevice.MwiMode"/>.
		/// (Formerly determines message waiting indications are produced via electrical wink using the Station Message Desk Interface.)
		/// </summary>
		[Obsolete("Smdi is no longer used.")]
		Smdi,

		/// <summary>
		/// Use an ACD mailbox as the message waiting indicator.  Applies to the 3.0 Interaction voice mail server and to Interactive
		/// Voice Response (IVR) ports with messaging features enabled (also known as digital ports) which are not already providing MWI
		/// for other mailboxes (that is, ports that have not specified an SMDI port and for which Disable Message Waiting Indication
		/// is not set).  Not valid for SIP endpoints.
		/// </summary>
		Address
	}
}
