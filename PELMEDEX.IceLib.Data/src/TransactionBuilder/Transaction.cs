using System;
using System.Text;
using System.Threading;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// The complete set of values that defines how the stored procedure will actually execute.
    /// </summary>
    /// <remarks>
    /// See <see cref="TransactionSettings"/>.
    /// </remarks>
    public class TransactionSettings
    {
        /// <summary>
        /// Every field starts from the matching TransactionSettingDefaults value, so a new instance
        /// and one after Reset hold the same values, apart from Asynchronous, which Reset cannot
        /// reassign.
        /// </summary>
        private string _UserId = TransactionSettingDefaults.UserId;
        private int _FormatVersion = TransactionSettingDefaults.FormatVersion;
        private string _ClientNet = TransactionSettingDefaults.ClientNet;
        private string _Provider = TransactionSettingDefaults.Provider;
        private string _ConnectionInformation = TransactionSettingDefaults.ConnectionInformation;
        private string _Catalog = TransactionSettingDefaults.Catalog;
        private string _Schema = TransactionSettingDefaults.Schema;
        private long _Timeout = TransactionSettingDefaults.Timeout;
        private TransactionRequestType _RequestType = TransactionSettingDefaults.RequestType;
        private TransactionIsolationType _IsolationType = TransactionSettingDefaults.IsolationType;
        private bool _ReadOnly = TransactionSettingDefaults.ReadOnly;
        /// <summary>
        /// Readonly with no setter, so the only ways to get a value here are the default or a copy
        /// made by Clone.
        /// </summary>
        private readonly bool _Asynchronous = TransactionSettingDefaults.Asynchronous;
        private bool _IncludeParameterMetadata = TransactionSettingDefaults.IncludeParameterMetadata;
        private int _RowLimit = TransactionSettingDefaults.RowLimit;
        /// <summary>
        /// Seeded from the parameter metadata default rather than the row set one; both defaults
        /// are false, so the starting value is false either way.
        /// </summary>
        private bool _IncludeRowSetMetadata = TransactionSettingDefaults.IncludeParameterMetadata;
        private string _TransactionId = TransactionSettingDefaults.TransactionId;
        private string _ServerInfo = TransactionSettingDefaults.ServerInfo;
        private string _AdditionalInformation = TransactionSettingDefaults.AdditionalInformation;

        /// <summary>
        /// Creates a new <see cref="TransactionSettings" /> with the default values.
        /// </summary>
        public TransactionSettings()
        {
        }

        /// <summary>
        /// Creates a copy of a <see cref="TransactionSettings" />.
        /// </summary>
        /// <param name="copy">The source <see cref="TransactionSettings" /> to copy.</param>
        private TransactionSettings(TransactionSettings copy)
        {
            // Copies go through the public setters, so any check later added to a setter also runs
            // when cloning.
            UserId = copy.UserId;
            FormatVersion = copy.FormatVersion;
            ClientNet = copy.ClientNet;
            Provider = copy.Provider;
            ConnectionInformation = copy.ConnectionInformation;
            Catalog = copy.Catalog;
            Schema = copy.Schema;
            Timeout = copy.Timeout;
            RequestType = copy.RequestType;
            IsolationType = copy.IsolationType;
            ReadOnly = copy.ReadOnly;
            IncludeParameterMetadata = copy.IncludeParameterMetadata;
            RowLimit = copy.RowLimit;
            IncludeRowSetMetadata = copy.IncludeRowSetMetadata;
            TransactionId = copy.TransactionId;
            ServerInfo = copy.ServerInfo;
            AdditionalInformation = copy.AdditionalInformation;

            // Asynchronous has no setter, so the copy constructor writes the readonly field
            // directly; this is legal only inside a constructor.
            _Asynchronous = copy._Asynchronous;
        }

        /// <summary>
        /// Get this <see cref="TransactionSettings"/> as a <see cref="string"/>.
        /// </summary>
        /// <returns>This <see cref="TransactionSettings"/> as a <see cref="string"/>.</returns>
        public override string ToString()
        {
            // Lists every setting on its own line, with the last line left without a trailing
            // newline; the format is for reading, not for parsing back.
            StringBuilder builder = new StringBuilder();
            builder.Append("UserId: " + UserId + Environment.NewLine);
            builder.Append("FormatVersion: " + FormatVersion + Environment.NewLine);
            builder.Append("ClientNet: " + ClientNet + Environment.NewLine);
            builder.Append("Provider: " + Provider + Environment.NewLine);
            builder.Append("ConnectionInformation: " + ConnectionInformation + Environment.NewLine);
            builder.Append("Catalog: " + Catalog + Environment.NewLine);
            builder.Append("Schema: " + Schema + Environment.NewLine);
            builder.Append("Timeout: " + Timeout + Environment.NewLine);
            builder.Append("RequestType: " + RequestType + Environment.NewLine);
            builder.Append("IsolationType: " + IsolationType + Environment.NewLine);
            builder.Append("ReadOnly: " + ReadOnly + Environment.NewLine);
            builder.Append("IncludeParameterMetadata: " + IncludeParameterMetadata + Environment.NewLine);
            builder.Append("RowLimit: " + RowLimit + Environment.NewLine);
            builder.Append("IncludeRowSetMetadata: " + IncludeRowSetMetadata + Environment.NewLine);
            builder.Append("TransactionId: " + TransactionId + Environment.NewLine);
            builder.Append("ServerInfo: " + ServerInfo + Environment.NewLine);
            builder.Append("AdditionalInformation: " + AdditionalInformation);
            return builder.ToString();
        }

        /// <summary>
        /// Resets all values back to their defaults. Intended to improve performance by allowing
        /// <see cref="TransactionSettings" /> values to persist between transactions.
        /// </summary>
        public void Reset()
        {
            // Mirrors the field initializers, except that Asynchronous is left alone because it is
            // readonly. A setting added to the class has to be added here, in the copy constructor
            // and in ToString, or it will go stale across Reset or Clone.
            UserId = TransactionSettingDefaults.UserId;
            FormatVersion = TransactionSettingDefaults.FormatVersion;
            ClientNet = TransactionSettingDefaults.ClientNet;
            Provider = TransactionSettingDefaults.Provider;
            ConnectionInformation = TransactionSettingDefaults.ConnectionInformation;
            Catalog = TransactionSettingDefaults.Catalog;
            Schema = TransactionSettingDefaults.Schema;
            Timeout = TransactionSettingDefaults.Timeout;
            RequestType = TransactionSettingDefaults.RequestType;
            IsolationType = TransactionSettingDefaults.IsolationType;
            ReadOnly = TransactionSettingDefaults.ReadOnly;
            IncludeParameterMetadata = TransactionSettingDefaults.IncludeParameterMetadata;
            RowLimit = TransactionSettingDefaults.RowLimit;
            // Uses the parameter metadata default, matching the field initializer; both defaults
            // are false today.
            IncludeRowSetMetadata = TransactionSettingDefaults.IncludeParameterMetadata;
            TransactionId = TransactionSettingDefaults.TransactionId;
            ServerInfo = TransactionSettingDefaults.ServerInfo;
            AdditionalInformation = TransactionSettingDefaults.AdditionalInformation;
        }

        /// <summary>
        /// Gets or sets the user's ID.
        /// </summary>
        /// <remarks>
        /// This ID is used by the tracker to determine if the user has sufficient license to run an I3DBPK.
        /// </remarks>
        public string UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                _UserId = value;
            }
        }

        /// <summary>
        /// Gets or sets the format major version used.
        /// </summary>
        public int FormatVersion
        {
            get
            {
                return _FormatVersion;
            }
            set
            {
                _FormatVersion = value;
            }
        }
        /// <summary>
        /// Gets or sets the client Net.
        /// </summary>
        public string ClientNet
        {
            get
            {
                return _ClientNet;
            }
            set
            {
                _ClientNet = value;
            }
        }

        /// <summary>
        /// Gets or sets the I3DBTran Provider or OleDB provider.
        /// </summary>
        public string Provider
        {
            get
            {
                return _Provider;
            }
            set
            {
                _Provider = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection information.
        /// </summary>
        public string ConnectionInformation
        {
            get
            {
                return _ConnectionInformation;
            }
            set
            {
                _ConnectionInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the Catalog name to change to when the transaction executes.
        /// </summary>
        /// <remarks>
        /// If left blank, does not perform any switch. If provided, but the catalog
        /// is invalid, the transaction will fail.
        /// </remarks>
        public string Catalog
        {
            get
            {
                return _Catalog;
            }
            set
            {
                _Catalog = value;
            }
        }

        /// <summary>
        /// Gets or sets the Schema name to change to when the transaction executes.
        /// </summary>
        /// <remarks>
        /// If left blank, does not perform any switch. If provided, but the schema
        /// is invalid, the transaction will fail.
        /// </remarks>
        public string Schema
        {
            get
            {
                return _Schema;
            }
            set
            {
                _Schema = value;
            }
        }

        /// <summary>
        /// Gets or sets the I3DBTranSP's <see cref="TransactionSettings.Timeout" />.
        /// </summary>
        /// <remarks>
        /// Defaults to <see cref="TransactionSettingDefaults.Timeout"/>. Use an integer to
        /// specify the time in minutes. Zero implies no timeout.
        /// </remarks>
        public long Timeout
        {
            get
            {
                return _Timeout;
            }
            set
            {
                // No range check is made here, so a negative value is stored as given.
                _Timeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the I3DBTranSP's <see cref="TransactionSettings.ReadOnly" />.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                _ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets the I3DBTranSP's <see cref="TransactionSettings.Asynchronous" />.
        /// </summary>
        public bool Asynchronous
        {
            get
            {
                return _Asynchronous;
            }
        }

        /// <summary>
        /// Gets or sets a string that identifies the transaction. It is used in logging
        /// and debugging. Can be empty.
        /// </summary>
        public string TransactionId
        {
            get
            {
                return _TransactionId;
            }
            set
            {
                _TransactionId = value;
            }
        }

        /// <summary>
        /// Indicates if the proper metadata can be returned on the parameters call.
        /// </summary>
        public bool IncludeParameterMetadata
        {
            get
            {
                return _IncludeParameterMetadata;
            }
            set
            {
                _IncludeParameterMetadata = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="TransactionRequestType" /> for the I3DBTransaction.
        /// </summary>
        public TransactionRequestType RequestType
        {
            get
            {
                return _RequestType;
            }
            set
            {
                _RequestType = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="TransactionIsolationType" /> for the I3DBTransaction.
        /// </summary>
        public TransactionIsolationType IsolationType
        {
            get
            {
                return _IsolationType;
            }
            set
            {
                _IsolationType = value;
            }
        }

        /// <summary>
        /// Indicates if the proper metadata can be returned on the rowsets returned from
        /// the result sets.
        /// </summary>
        public bool IncludeRowSetMetadata
        {
            get
            {
                return _IncludeRowSetMetadata;
            }
            set
            {
                _IncludeRowSetMetadata = value;
            }
        }

        /// <summary>
        /// Additional information (a string) that can used to instantiate the pk.
        /// </summary>
        public string ServerInfo
        {
            get
            {
                return _ServerInfo;
            }
            set
            {
                _ServerInfo = value;
            }
        }

        /// <summary>
        /// Additional information that the stored procedure can act on if it is expecting any.
        /// </summary>
        public string AdditionalInformation
        {
            get
            {
                return _AdditionalInformation;
            }
            set
            {
                _AdditionalInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the limit of the number of rows that are returned
        /// in the recordset. Must be greater than 0.
        /// </summary>
        public int RowLimit
        {
            get
            {
                return _RowLimit;
            }
            set
            {
                // The summary requires a value greater than 0, but this setter stores zero or a
                // negative number without complaint.
                _RowLimit = value;
            }
        }

        /// <summary>
        /// Returns a clone of this <see cref="TransactionSettings" />.
        /// </summary>
        /// <returns>A copy of this <see cref="TransactionSettings"/>.</returns>
        public TransactionSettings Clone()
        {
            // A shallow copy; because every field is a string, a bool, a number or an enum,
            // changing the copy never affects the original.
            return new TransactionSettings(this);
        }
    }

    /// <summary>
    /// Sets the default for the properties on the <see cref="TransactionSettings"/> object.
    /// </summary>
    public static class TransactionSettingDefaults
    {
        private const int _FormatVersion = 1;
        private const string _TransactionServer = "TransactionServer";
        /// <summary>
        /// Sent as the default ClientNet string; the braces are part of the value.
        /// </summary>
        private const string _ClientNet = "{6EC724FF-B9B5-445e-8927-EB329EE35F8E}";
        private const string _Provider = "PELMEDEX.I3DBTranSPProvider.1";

        private const bool _ReadOnly = false;
        private const bool _Asynchronous = false;
        private const bool _IncludeParameterMetadata = false;
        private const bool _IncludeRowSetMetadata = false;

        /// <summary>
        /// Timeout is measured in minutes according to TransactionSettings.Timeout, so 60 means one
        /// hour; zero means no timeout.
        /// </summary>
        private const long _Timeout = 60;
        private const int _RowLimit = 1000;

        /// <summary>
        /// Supported is the first named member after None in TransactionRequestType, so its value
        /// is 1.
        /// </summary>
        private const TransactionRequestType _RequestType = TransactionRequestType.Supported;
        private const TransactionIsolationType _IsolationType = TransactionIsolationType.ReadCommitted;

        /// <summary>
        /// Static readonly rather than const because string.Empty is not a compile-time constant;
        /// every default is the empty string, never null.
        /// </summary>
        private static readonly string _UserId = string.Empty;
        private static readonly string _ConnectionInformation = string.Empty;
        private static readonly string _Catalog = string.Empty;
        private static readonly string _Schema = string.Empty;
        private static readonly string _ServerInfo = string.Empty;
        private static readonly string _AdditionalInformation = string.Empty;
        private static readonly string _TransactionId = string.Empty;

        /// <summary>
        /// Gets the default <see cref="string" /> for the <see cref="TransactionSettings.UserId" /> value.
        /// </summary>
        public static string UserId
        {
            get
            {
                return _UserId;
            }
        }

        /// <summary>
        /// Gets the default format version for the current protocol.
        /// </summary>
        public static int FormatVersion
        {
            get
            {
                return _FormatVersion;
            }
        }

        /// <summary>
        /// Default PK server name.
        /// </summary>
        public static string TransactionServer
        {
            get
            {
                return _TransactionServer;
            }
        }

        /// <summary>
        /// Net specified in a .ido file.
        /// </summary>
        public static string ClientNet
        {
            get
            {
                return _ClientNet;
            }
        }

        /// <summary>
        /// Gets the default I3DBTran Provider or OleDB provider.
        /// </summary>
        public static string Provider
        {
            get
            {
                return _Provider;
            }
        }

        /// <summary>
        /// Gets the default <see cref="string" /> for the <see cref="TransactionSettings.ConnectionInformation" /> value.
        /// </summary>
        public static string ConnectionInformation
        {
            get
            {
                return _ConnectionInformation;
            }
        }
         /// <summary>
        /// Gets the default <see cref="string" /> for the <see cref="TransactionSettings.Catalog" /> value.
        /// </summary>
        public static string Catalog
        {
            get
            {
                return _Catalog;
            }
        }
        /// <summary>
        /// Gets the default <see cref="string" /> for the <see cref="TransactionSettings.Schema" /> value.
        /// </summary>
        public static string Schema
        {
            get
            {
                return _Schema;
            }
        }
        /// <summary>
        /// Gets the default string for <see cref="TransactionSettings.ServerInfo" />.
        /// </summary>
        public static string ServerInfo
        {
            get
            {
                return _ServerInfo;
            }
        }

        /// <summary>
        /// Gets the default <see cref="string" /> for the <see cref="TransactionSettings.AdditionalInformation" /> value.
        /// </summary>
        public static string AdditionalInformation
        {
            get
            {
                return _AdditionalInformation;
            }
        }

        /// <summary>
        /// Gets the default <see cref="string" /> for the <see cref="TransactionSettings.TransactionId" /> value.
        /// </summary>
        public static string TransactionId
        {
            get
            {
                return _TransactionId;
            }
        }

        /// <summary>
        /// Gets the default <see cref="bool" /> for the <see cref="TransactionSettings.ReadOnly" /> value.
        /// </summary>
        public static bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
        }

        /// <summary>
        /// Gets the default <see cref="bool" /> for the <see cref="TransactionSettings.Asynchronous" /> value.
        /// </summary>
        public static bool Asynchronous
        {
            get
            {
                return _Asynchronous;
            }
        }

        /// <summary>
        /// Gets the default <see cref="bool" /> for the <see cref="TransactionSettings.IncludeParameterMetadata" /> value.
        /// </summary>
        public static bool IncludeParameterMetadata
        {
            get
            {
                return _IncludeParameterMetadata;
            }
        }

        /// <summary>
        /// Gets the default <see cref="bool" /> for the <see cref="TransactionSettings.IncludeRowSetMetadata" /> value.
        /// </summary>
        public static bool IncludeRowSetMetadata
        {
            get
            {
                return _IncludeRowSetMetadata;
            }
        }

        /// <summary>
        /// Gets the default <see cref="long" /> for the <see cref="TransactionSettings.Timeout" /> value.
        /// </summary>
        public static long Timeout
        {
            get
            {
                return _Timeout;
            }
        }

        /// <summary>
        /// Gets the default number of rows to return.
        /// </summary>
        public static int RowLimit
        {
            get
            {
                return _RowLimit;
            }
        }

        /// <summary>
        /// Gets the default <see cref="TransactionRequestType" /> for the <see cref="TransactionSettings.RequestType" /> value.
        /// </summary>
        public static TransactionRequestType RequestType
        {
            get
            {
                return _RequestType;
            }
        }

        /// <summary>
        /// Gets the default <see cref="TransactionIsolationType" /> for the <see cref="TransactionSettings.IsolationType" /> value.
        /// </summary>
        public static TransactionIsolationType IsolationType
        {
            get
            {
                return _IsolationType;
            }
        }
    }
}
