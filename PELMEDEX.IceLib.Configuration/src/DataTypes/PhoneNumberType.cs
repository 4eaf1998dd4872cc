namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Determines what types of numbers to return from an extended request of phone numbers.
	/// </summary>
	internal enum PhoneNumberType
	{
		/// <summary>
		/// Both internal and external numbers will be returned.
		/// </summary>
		All,

		/// <summary>
		/// Internal numbers only.
		/// </summary>
		Internal,

		/// <summary>
		/// External numbers only.
		/// </summary>
		External,

		/// <summary>
		/// Unknown phone type, so both internal and external are returned (unused).
		/// </summary>
		Unknown,

		/// <summary>
		/// None, so no extended phone number properties are returned.
		/// </summary>
		None,
	}
}
