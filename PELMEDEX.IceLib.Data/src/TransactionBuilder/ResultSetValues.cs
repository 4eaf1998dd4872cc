namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// Data type codes that mark a cell of a result set. In table 0, column 2 of a parameter row
    /// holds the data type code of the value returned in column 3.
    /// </summary>
    public enum ResultSetTypes
    {
        /// <summary>
        /// The returned value is null (the null integer code).
        /// </summary>
        NullValue = (int)ParameterDataType.IntegerNull,

        /// <summary>
        /// A single-column row set whose first cell holds this code is a row count, not data.
        /// </summary>
        RowCount = (int)ParameterDataType.RowCountInteger
    }

    /// <summary>
    /// Codes that a stored procedure's row sets can begin with.
    /// </summary>
    public enum SqlReturnValues
    {
        /// <summary>
        /// The row set is a row count (the row count integer code).
        /// </summary>
        Rows = (int)ParameterDataType.RowCountInteger
    }

    /// <summary>
    /// Codes that show that the database returned null for a value.
    /// </summary>
    public enum TransactionDatabaseNullDisplayValues
    {
        /// <summary>
        /// The value is null (the null integer code).
        /// </summary>
        True = (int)ParameterDataType.IntegerNull
    }
}
