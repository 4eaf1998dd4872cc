namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Mirror of Orientation; values are mapped by name in Utilities, not by cast.
    /// </summary>
    internal enum InternalOrientation
    {
        None,
        Portrait,
        Landscape
    }

    /// <summary>
    /// Lists parameter sources.
    /// </summary>
    public enum InternalParameterSource
    {
        /// <summary>
        /// Empty.
        /// </summary>
        None,
        /// <summary>
        /// Fixed.
        /// </summary>
        FixedToDefault,
        /// <summary>
        /// UserSupplied.
        /// </summary>
        UserSupplied
    }

    /// <summary>
    /// Mirror of ReportType; keep both in step with the converter switch statements.
    /// </summary>
    internal enum InternalReportType
    {
        None,
        ActiveReport,
        LiveGraph,
        CrystalReport
    }

    /// <summary>
    /// Lists reporting parameter data types.
    /// </summary>
    internal enum InternalReportingParameterDataType
    {
        /// <summary>
        /// Empty.
        /// </summary>
        None,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// Date.
        /// </summary>
        Date,

        /// <summary>
        /// ICWorkflowName.
        /// </summary>
        ICWorkflowName,

        /// <summary>
        /// Number.
        /// </summary>
        Number,

        /// <summary>
        /// String.
        /// </summary>
        String,

        /// <summary>
        /// Time.
        /// </summary>
        Time,

        /// <summary>
        /// User.
        /// </summary>
        User,

        /// <summary>
        /// DistributionQueue.
        /// </summary>
        DistributionQueue,

        /// <summary>
        /// Role.
        /// </summary>
        Role,

        /// <summary>
        /// Guid.
        /// </summary>
        Guid,

        /// <summary>
        /// Duration.
        /// </summary>
        Duration,

        /// <summary>
        /// CrystalString,
        /// </summary>
        CrystalString,

        /// <summary>
        /// WhereClauseString
        /// </summary>
        WhereClauseString,

        /// <summary>
        /// OrderClauseString
        /// </summary>
        OrderClauseString
    }

    /// <summary>
    /// Implicit values 0 to 2 match the stored codes handled in ConvertToOrientation, with None as
    /// 0.
    /// </summary>
    internal enum Orientation
    {
        None,
        Portrait,
        Landscape
    }

    /// <summary>
    /// Lists parameter sources.
    /// </summary>
    internal enum ParameterSource
    {
        /// <summary>
        /// Empty.
        /// </summary>
        None,
        /// <summary>
        /// Fixed.
        /// </summary>
        FixedToDefault,
        /// <summary>
        /// UserSupplied.
        /// </summary>
        UserSupplied,

        /// <summary>
        /// The value is supplied by the server itself.
        /// </summary>
        Internal,

        /// <summary>
        /// The value is supplied by a script.
        /// </summary>
        Script
    }

    /// <summary>
    /// Implicit values 1 to 3 match the stored codes in ConvertToReportType; adding a member needs
    /// a new converter case as well.
    /// </summary>
    internal enum ReportType
    {
        None,
        ActiveReport,
        LiveGraph,
        CrystalReport,

        /// <summary>
        /// A standard report.
        /// </summary>
        StandardReport,

        /// <summary>
        /// A chart.
        /// </summary>
        ReportChart,

        /// <summary>
        /// A call log.
        /// </summary>
        CallLog,

        /// <summary>
        /// A web report.
        /// </summary>
        Web
    }

    /// <summary>
    /// Lists reporting parameter data types.
    /// </summary>
    internal enum ReportingParameterDataType   
    {
        /// <summary>
        /// Empty.
        /// </summary>
        None,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// Date.
        /// </summary>
        Date,

        /// <summary>
        /// ICWorkflowName.
        /// </summary>
        ICWorkflowName,

        /// <summary>
        /// Number.
        /// </summary>
        Number,

        /// <summary>
        /// String.
        /// </summary>
        String,

        /// <summary>
        /// Time.
        /// </summary>
        Time,

        /// <summary>
        /// User.
        /// </summary>
        User,

        /// <summary>
        /// DistributionQueue.
        /// </summary>
        DistributionQueue,

        /// <summary>
        /// Role.
        /// </summary>
        Role,

        /// <summary>
        /// Guid.
        /// </summary>
        Guid,

        /// <summary>
        /// Duration.
        /// </summary>
        Duration,

        /// <summary>
        /// CrystalString,
        /// </summary>
        CrystalString,

        /// <summary>
        /// WhereClauseString
        /// </summary>
        WhereClauseString,

        /// <summary>
        /// OrderClauseString
        /// </summary>
        OrderClauseString,

        /// <summary>
        /// The value is of type Int32.
        /// </summary>
        Int32,

        /// <summary>
        /// The value is of type Int64.
        /// </summary>
        Int64,

        /// <summary>
        /// The value is of type Single.
        /// </summary>
        Single,

        /// <summary>
        /// The value is of type Double.
        /// </summary>
        Double,

        /// <summary>
        /// The value is of type DateTime.
        /// </summary>
        DateTime,

        /// <summary>
        /// The value is of type String array.
        /// </summary>
        StringArray,

        /// <summary>
        /// The value is of type Int32 array.
        /// </summary>
        Int32Array,

        /// <summary>
        /// The value is of type Int64 array.
        /// </summary>
        Int64Array,

        /// <summary>
        /// The value is of type Single array.
        /// </summary>
        SingleArray,

        /// <summary>
        /// The value is of type Double array.
        /// </summary>
        DoubleArray,

        /// <summary>
        /// The value is of type Boolean array.
        /// </summary>
        BooleanArray,

        /// <summary>
        /// The value is of type DateTime array.
        /// </summary>
        DateTimeArray
    }

    /// <summary>
    /// Specifies the UI restrictions for a given parameter.
    /// </summary>
    [System.Flags]
    internal enum ReportingParameterTypes
    {
        /// <summary>
        /// Writes the parameter value to the where clause.
        /// </summary>
        SqlFilter = 0x01,

        /// <summary>
        /// Writes the parameter value to the threshold.
        /// </summary>
        Threshold = 0x02,

        /// <summary>
        /// The parameter value is not used in a where clause
        /// </summary>
        Informational = 0x04,

        /// <summary>
        /// A parameter that names a user.
        /// </summary>
        User = 0x08,

        /// <summary>
        /// A parameter that names a group.
        /// </summary>
        Group = 0x10,

        /// <summary>
        /// A parameter that the system supplies.
        /// </summary>
        System = 0x20
    }

    /// <summary>
    /// Return codes of the reporting stored procedures, read from TransactionData.ReturnCode.
    /// </summary>
    internal enum ExecuteProcedureReturnValue
    {
        /// <summary>
        /// The procedure ran and reported success.
        /// </summary>
        Success = 0
    }

    /// <summary>
    /// Version numbers that reporting metadata records start with.
    /// </summary>
    internal enum ReportingVersions
    {
        /// <summary>
        /// The version number given to a newly added or imported record.
        /// </summary>
        ImportedConfigVersionNumber = 1
    }
}
