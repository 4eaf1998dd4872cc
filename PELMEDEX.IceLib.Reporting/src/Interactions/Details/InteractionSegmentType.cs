namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
	/// <summary>
	/// Specifies the interaction segment type.
	/// </summary>
	public enum InteractionSegmentType
	{
		/// <summary>
        /// The interaction segment type is unknown.
		/// </summary>
		Unknown = 0x0000,

		/// <summary>
        /// The interaction segment type is IVR.
		/// </summary>
		Ivr = 0x0001,

		/// <summary>
        /// The interaction segment type is system.
		/// </summary>
		System = 0x0002,

		/// <summary>
        /// The interaction segment type is delay.
		/// </summary>
		Delay = 0x0003,

		/// <summary>
        /// The interaction segment type is alert.
		/// </summary>
		Alert = 0x0004,

		/// <summary>
        /// The interaction segment type is connect.
		/// </summary>
		Connect = 0x0005,

        /// <summary>
        /// The interaction segment type is hold.
        /// </summary>
        Hold = 0x0006,

		/// <summary>
        /// The interaction segment type is suspend.
		/// </summary>
		Suspend = 0x0007,

        /// <summary>
        /// The interaction segment type is consult.
        /// </summary>
        Consult = 0x0008,

		/// <summary>
        /// The interaction segment type is conference.
		/// </summary>
		Conference = 0x0009,

        /// <summary>
        /// The interaction segment type is external transfer.
        /// </summary>
        ExternalTransfer = 0x000A,

        /// <summary>
        /// The interaction segment type is after call work.
        /// </summary>
        Acw = 0x000B,

		/// <summary>
        /// The interaction segment type is messaging.
		/// </summary>
        Messaging = 0x000C,

		/// <summary>
        /// The interaction segment type is dialing.
		/// </summary>
        Dialing = 0x000D,

        /// <summary>
        /// The interaction segment type is park.
        /// </summary>
        Park = 0x000E
	}
}
