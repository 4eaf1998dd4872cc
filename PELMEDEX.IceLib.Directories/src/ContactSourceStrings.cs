using PELMEDEX.IceLib.Connection;


using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
	/// <summary>
	/// Defines available property values for the Source property of a contact instance.
	/// The contact instance will be either of type Default (IC specific/native), Lync, or SameTime contact.
	/// Note: Keeping this as a string collection of constants over an enum, in order to 
	/// keeps id as string reference and add an enum later as needed.
	/// </summary>
	internal class ContactSourceStrings
	{
		/// <summary>
		/// Defines the string to use for denoting a source of type unknown.
		/// </summary>
		public const string Unknown = "Unknown";

		/// <summary>
		/// Defines the string to use for denoting a source of type IC - or the IC customer/native specific type.
		/// </summary>
		public const string IC = "IC";

		/// <summary>
		/// Defines the string to use for denoting a source of type Lync.
		/// </summary>
		public const string Lync = "Lync";

		/// <summary>
		/// Defines the string to use for denoting a source of type SameTime.
		/// </summary>
		public const string SameTime = "SameTime";
	}
}
