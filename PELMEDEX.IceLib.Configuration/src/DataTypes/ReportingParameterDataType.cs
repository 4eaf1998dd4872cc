namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Represents data type for report parameters.  Also includes value types for structured parameter values.
	/// </summary>
	public enum ReportingParameterDataType
	{
		/// <summary>
		/// Not a valid data type.
		/// </summary>
		None,

		/// <summary>
		/// The value is of type boolean.
		/// </summary>
		Boolean,

		/// <summary>
		/// The value is of type date and time.
		/// </summary>
		Date,

		/// <summary>
		/// The value is the name of an Interaction Designer workflow.
		/// </summary>
		ICWorkflowName,

		/// <summary>
		/// The value is of type number.
		/// </summary>
		Number,

		/// <summary>
		/// The value is of type string.
		/// </summary>
		String,

		/// <summary>
		/// The value is of type time (that is, without a date).
		/// </summary>
		Time,

		/// <summary>
		/// The value is the name of an Interaction system user.
		/// </summary>
		User,

		/// <summary>
		/// The value is the name of an Interaction system distribution queue.
		/// </summary>
		DistributionQueue,

		/// <summary>
		/// The value is the name of an Interaction system role.
		/// </summary>
		Role,

		/// <summary>
		/// The value is a GUID (which should be a 36-character string).
		/// </summary>
		Guid,
		
		/// <summary>
		/// The value is a duration (that is an integer used to represent time in seconds).
		/// </summary>
		Duration,

		/// <summary>
		/// The value is a Crystal-style string (string separated by commas, each element optionally quoted).
		/// This is to be used as a "multiplex" parameter, which means that no translation into SQL filters or
		/// a WHERE clause will be done by the system.
		/// </summary>
		CrystalString,

		/// <summary>
		/// The value is a SQL-style WHERE clause string.
		/// </summary>
		WhereClauseString,

		/// <summary>
		/// The value is a SQL-style ORDER BY clause string.
		/// </summary>
		OrderClauseString,
	}
}
