using System;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// The <see cref="ParameterType" />.
    /// </summary>
    public enum ParameterType {
        /// <summary>
        /// In.
        /// </summary>
        In,

        /// <summary>
        /// Out.
        /// </summary>
        Out,

        /// <summary>
        /// In Out.
        /// </summary>
        InOut,
        
        /// <summary>
        /// Return.
        /// </summary>
        Return
    }

    /// <summary>
    /// Defines a data type for the parameter passed in.
    /// </summary>
    public enum ParameterDataType
    {
        /// <summary>
        /// Integer.
        /// </summary>
        Integer = 0,

        /// <summary>
        /// Null Integer.
        /// </summary>
        IntegerNull,

        /// <summary>
        /// Row Count Integer.
        /// </summary>
        RowCountInteger,

        /// <summary>
        /// Null Row Count Integer.
        /// </summary>
        RowCountIntegerNull,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// Null Boolean.
        /// </summary>
        BooleanNull,

        /// <summary>
        /// String.
        /// </summary>
        String,

        /// <summary>
        /// Null String.
        /// </summary>
        StringNull,

        /// <summary>
        /// Real.
        /// </summary>
        Real,

        /// <summary>
        /// Null Real.
        /// </summary>
        RealNull,

        /// <summary>
        /// DateTime.
        /// </summary>
        DateTime,

        /// <summary>
        /// Null DateTime.
        /// </summary>
        DateTimeNull,

        /// <summary>
        /// Guid.
        /// </summary>
        Guid,

        /// <summary>
        /// Null Guid.
        /// </summary>
        GuidNull
    };

    /// <summary>
    /// Defines the extended error codes a transaction may report.
    /// </summary>
    public enum ExtendedErrorCode
    {
        /// <summary>
        /// Any other error.
        /// </summary>
        Other = -1,

        /// <summary>
        /// Success.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The record was not found.
        /// </summary>
        RecordNotFound = 1,

        /// <summary>
        /// The record was changed.
        /// </summary>
        RecordChanged = 2,

        /// <summary>
        /// The record was deactivated.
        /// </summary>
        RecordDeactivated = 3
    }

    /// <summary>
    /// Defines all the different parameters that can be passed into a transaction.
    /// </summary>    
    public class TransactionParameter
    {
        /// <summary>
        /// With no assignment, a new parameter defaults to In and Integer, the zero members of the
        /// two enums.
        /// </summary>
        private ParameterType _Type;
        private ParameterDataType _DataType;
        private string _Value = string.Empty;

        /// <summary>
        /// Creates the <see cref="TransactionParameter" />.
        /// </summary>
        public TransactionParameter()
        {}

        /// <summary>
        /// Create a copy.
        /// </summary>
        /// <param name="copy">The <see cref="TransactionParameter" /> to copy.</param>
        private TransactionParameter(TransactionParameter copy)
        {
            // Plain member-wise copy; Value is a string, so the clone and the original can be
            // changed independently.
            DataType = copy.DataType;
            Type = copy.Type;
            Value = copy.Value;
        }

        /// <summary>
        /// Returns this <see cref="TransactionParameter" /> as a <see cref="string" />.
        /// </summary>
        /// <returns>This <see cref="TransactionParameter" /> as a <see cref="string" />.</returns>
        public override string ToString()
        {
            return "ParameterType: " + Type + "\r\nParameterDataType: " + DataType + "\r\nValue: " + Value;
        }

        /// <summary>
        /// Sets this <see cref="TransactionParameter" /> to null.
        /// </summary>
        public void SetNull()
        {
            // Changes each non-null data type into its Null counterpart. A type that is already
            // Null, or that has no Null counterpart, is left unchanged, so calling this more than
            // once is harmless.
            switch (DataType)
            {
                case ParameterDataType.Boolean:
                    DataType = ParameterDataType.BooleanNull;
                    break;

                case ParameterDataType.DateTime:
                    DataType = ParameterDataType.DateTimeNull;
                    break;

                case ParameterDataType.Integer:
                    DataType = ParameterDataType.IntegerNull;
                    break;

                case ParameterDataType.Real:
                    DataType = ParameterDataType.RealNull;
                    break;

                case ParameterDataType.RowCountInteger:
                    DataType = ParameterDataType.RowCountIntegerNull;
                    break;

                case ParameterDataType.String:
                    DataType = ParameterDataType.StringNull;
                    break;

                case ParameterDataType.Guid:
                    DataType = ParameterDataType.GuidNull;
                    break;

                default:
                    break;
            }

            // Clears the value even if the data type did not change, so after this call Value is
            // always empty.
            Value = String.Empty;
        }

        /// <summary>
        /// Gets or Sets the <see cref="Type" /> of this <see cref="TransactionParameter" />.
        /// </summary>
        public ParameterType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DataType" /> of this <see cref="TransactionParameter" />.
        /// </summary>
        public ParameterDataType DataType
        {
            get
            {
                return _DataType;
            }
            set
            {
                _DataType = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Value"/> of this <see cref="TransactionParameter" />.
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// Clones this <see cref="TransactionParameter" />.
        /// </summary>
        /// <returns>A copy of this <see cref="TransactionParameter" />.</returns>
        public TransactionParameter Clone()
        {
            return new TransactionParameter(this);
        }
    }

    /// <summary>
    /// Defines a <see cref="TransactionRequestType"/>.
    /// </summary>
    public enum TransactionRequestType
    {
        /// <summary>
        /// Zero placeholder with no documented meaning; the default request type is Supported.
        /// </summary>
        None = 0,

        /// <summary>
        /// This transaction may or may not participate in MTS transactions. This is equivalent
        /// to MTS TRANSACTION_SUPPORTED and will always create distributed transaction.
        /// </summary>
        Supported,

        /// <summary>
        /// Indicates that this transaction may be a root transaction, but that it cannot participate
        /// in distributed transactions. The user has 60 seconds to complete the transaction.
        /// </summary>
        Requires,
        
        /// <summary>
        /// Has no documentation; its value is 3, and the members after it follow in order.
        /// </summary>
        Distributed,

        /// <summary>
        /// Requires a new distributed transaction.
        /// </summary>
        RequiresNewDistributed
    }

    /// <summary>
    /// Defines all of the possible <see cref="TransactionStatus" />es a transaction may have.
    /// </summary>
    public enum TransactionStatus
    {
        /// <summary>
        /// The values line up with TransactionStatusType up to Failed at 4. From there they drift:
        /// here 5 is Failed and 6 is Aborted, while in TransactionStatusType 5 is Incomplete and 6
        /// is Aborted, so mapping between the two must be done by name, not by number.
        /// </summary>
        None = 0,

        /// <summary>
        /// The transaction has not been initialized.
        /// </summary>
        Uninitialized,

        /// <summary>
        /// The transaction has been initialized and is ready for execution.
        /// </summary>
        Waiting,

        /// <summary>
        /// The transaction is executing.
        /// </summary>
        Executing,

        /// <summary>
        /// The transaction has successfully executed.
        /// </summary>
        Successful,

        /// <summary>
        /// The transaction has failed to execute.
        /// </summary>
        Failed,

        /// <summary>
        /// The transaction has been aborted by the user.
        /// </summary>
        Aborted,
        
        /// <summary>
        /// The transaction is in an unknown state. This is an error has occurred somewhere.
        /// Handle this state by aborting the transaction.
        /// </summary>
        Unknown = 7
    }

    /// <summary>
    /// Defines the isolation type.
    /// </summary>
    public enum TransactionIsolationType
    {
        /// <summary>
        /// Default isolation type.
        /// </summary>
        Default,
        
        /// <summary>
        /// Read Uncommitted isolation type.
        /// </summary>
        ReadUncommitted,

        /// <summary>
        /// Read Committed isolation type.
        /// </summary>
        ReadCommitted,

        /// <summary>
        /// Repeatable Read isolation type.
        /// </summary>
        RepeatableRead,

        /// <summary>
        /// Serializable isolation type.
        /// </summary>
        Serializable
    }
}
