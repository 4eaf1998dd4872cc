/*
 * Appends stored procedure parameters to a TransactionData, one entry per call. Calls must
 * therefore come in the order the procedure declares its parameters.
 */
namespace PELMEDEX.IceLib.Reporting.Internal
{
    using PELMEDEX.IceLib.Data.TransactionBuilder;

    static class TransactionDataExtensions
    {
        /// <summary>
        /// A null or empty value gets the StringNull data type instead of String, and the value is
        /// stored unchanged.
        /// </summary>
        public static void AddStringInParameter(this TransactionData transactionData, string value)
        {
            transactionData.Parameters.Add(new TransactionParameter
            {
                Type = ParameterType.In,
                DataType = string.IsNullOrEmpty(value) ? ParameterDataType.StringNull : ParameterDataType.String,
                Value = value
            });
        }

        public static void AddIntegerInParameter(this TransactionData transactionData, int value)
        {
            transactionData.Parameters.Add(new TransactionParameter
            {
                Type = ParameterType.In,
                DataType = ParameterDataType.Integer,
                Value = value.ToString()
            });
        }

        /// <summary>
        /// Use this in place of AddIntegerInParameter when an integer argument has no value.
        /// </summary>
        public static void AddIntegerNullInParameter(this TransactionData transactionData)
        {
            transactionData.Parameters.Add(new TransactionParameter
            {
                Type = ParameterType.In,
                DataType = ParameterDataType.IntegerNull,
                Value = null
            });
        }

        /// <summary>
        /// Out parameters are added with no value; only their direction and data type are set.
        /// </summary>
        public static void AddOutParameter(this TransactionData transactionData, ParameterDataType dataType)
        {
            transactionData.Parameters.Add(new TransactionParameter
            {
                Type = ParameterType.Out,
                DataType = dataType,
                Value = null
            });
        }
    }
}
