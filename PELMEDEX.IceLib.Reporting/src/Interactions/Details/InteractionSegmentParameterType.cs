namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
	/// <summary>
	/// Specifies an interaction segment parameter type.
	/// </summary>
	public enum InteractionSegmentParameterType
	{
		/// <summary>
		/// The interaction segment parameter type is unknown.
		/// </summary>
		Unknown = 0x0000,

		/// <summary>
        /// The interaction segment parameter type is client UTC.
		/// </summary>
		ClientUtc = 0x0001,

		/// <summary>
        /// The interaction segment parameter type is interaction key.
		/// </summary>
		InteractionKey = 0x0002,

		/// <summary>
        /// The interaction segment parameter type is segment sequence.
		/// </summary>
		SegmentSequence = 0x0003,

		/// <summary>
        /// The interaction segment parameter type is duration.
		/// </summary>
		Duration = 0x0004,

		/// <summary>
        /// The interaction segment parameter type is local party.
		/// </summary>
		LocalParty = 0x0005,

		/// <summary>
        /// The interaction segment parameter type is queue.
		/// </summary>
		Queue = 0x0006,

		/// <summary>
        /// The interaction segment parameter type is end code.
		/// </summary>
		EndCode = 0x0007,

		/// <summary>
        /// The interaction segment parameter type is details.
		/// </summary>
		Details = 0x0008,

		/// <summary>
        /// The interaction segment parameter type is wrapup code.
		/// </summary>
		WrapupCode = 0x0009,

		/// <summary>
        /// The interaction segment parameter type is wrapup segment number.
		/// </summary>
		WrapupSegmentNumber = 0x000A,

		/// <summary>
        /// The interaction segment parameter type is remote address.
		/// </summary>
		RemoteAddress = 0x000B,

		/// <summary>
        /// The interaction segment parameter type is remote name.
		/// </summary>
		RemoteName = 0x000C,

		/// <summary>
        /// The interaction segment parameter type is alert parties.
		/// </summary>
		AlertParties = 0x000D
	}
}
