namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Dynamic holds zero so a default-initialised field means Dynamic.
	/// </summary>
	internal enum AudioPath
	{
		// This should always be the first value, because it is the default, and because default values
		// make a lot of assumptions about it being zero.
		Dynamic,

		AlwaysIn
	}
}
