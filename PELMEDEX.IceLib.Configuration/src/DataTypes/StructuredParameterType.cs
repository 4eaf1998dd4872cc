namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum StructuredParameterType
	{
		/// <summary>
		/// None is the zero default, meaning no parameter type.
		/// </summary>
		None,

		Encrypted,

		MultiString,

		String,

		/// <summary>
		/// An unknown type, which is refused.
		/// </summary>
		Unknown
	}
}
