namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// The <see cref="AnalyzerKeywordSet"/> channel type.  Customer will match only customer parties.  Agent will match only
	/// agent parties.  Both will match all performers.
	/// </summary>
	public enum AnalyzerKeywordSetChannelType
	{
		/// <summary>
		/// Zero default meaning no channel was chosen.
		/// </summary>
		None,

		Customer,

		Agent,

		Both
	}
}
