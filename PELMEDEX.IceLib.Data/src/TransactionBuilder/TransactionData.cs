using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// Describes one stored procedure call: what to run and with which parameters, and, once it has
    /// run, what came back.
    /// </summary>
    public class TransactionData
    {
        private string _ProcedureName = string.Empty;
        private string _TransactionName = string.Empty;
        private List<TransactionParameter> _Parameters = new List<TransactionParameter>();
        private DataSet _ResultSet = new DataSet();
        private int _ReturnCode;
        private string _WarningMessage = string.Empty;
        private TransactionSettings _TransactionSettings = new TransactionSettings();
        private TransactionSettings _TransactionSettingsGlobal = new TransactionSettings();
        private string _TransactionToken = string.Empty;
        private DateTime _TransactionTime;
        private bool _ForceOutOfBand;
        private object _UserState;
        private Action<ExecuteCompletedEventArgs> _CompletedAction;
        /// <summary>
        /// Shared with every clone: the client waits on the original's event while the transaction
        /// manager fills and signals the clone that it stored.
        /// </summary>
        private ManualResetEvent _TransactionCompletedManualResetEvent = new ManualResetEvent(false);

        /// <summary>
        /// Creates an empty <see cref="TransactionData" />.
        /// </summary>
        public TransactionData()
        {
        }

        /// <summary>
        /// Creates a copy of a <see cref="TransactionData" />.
        /// </summary>
        /// <param name="copy">The source <see cref="TransactionData" /> to copy.</param>
        private TransactionData(TransactionData copy)
        {
            ProcedureName = copy.ProcedureName;
            TransactionName = copy.TransactionName;
            foreach (TransactionParameter parameter in copy.Parameters)
            {
                Parameters.Add(parameter.Clone());
            }
            ResultSet = copy.ResultSet == null ? null : copy.ResultSet.Copy();
            ReturnCode = copy.ReturnCode;
            WarningMessage = copy.WarningMessage;
            _TransactionSettings = copy._TransactionSettings == null ? null : copy._TransactionSettings.Clone();
            _TransactionSettingsGlobal = copy._TransactionSettingsGlobal == null ? null : copy._TransactionSettingsGlobal.Clone();
            TransactionToken = copy.TransactionToken;
            TransactionTime = copy.TransactionTime;
            ForceOutOfBand = copy.ForceOutOfBand;
            UserState = copy.UserState;
            WebRequestorToken = copy.WebRequestorToken;
            CompletedAction = copy.CompletedAction;
            _TransactionCompletedManualResetEvent = copy._TransactionCompletedManualResetEvent;
        }

        /// <summary>
        /// Gets or sets the name of the stored procedure to run.
        /// </summary>
        public string ProcedureName
        {
            get { return _ProcedureName; }
            set { _ProcedureName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the transaction, sent to the data provider with the procedure name.
        /// </summary>
        public string TransactionName
        {
            get { return _TransactionName; }
            set { _TransactionName = value; }
        }

        /// <summary>
        /// Gets the parameters, in the order that the stored procedure declares them.
        /// </summary>
        public List<TransactionParameter> Parameters
        {
            get { return _Parameters; }
        }

        /// <summary>
        /// Gets or sets the results: table 0 holds the parameters as returned, the tables after it
        /// the row sets.
        /// </summary>
        public DataSet ResultSet
        {
            get { return _ResultSet; }
            set { _ResultSet = value; }
        }

        /// <summary>
        /// Gets or sets the return code of the transaction; 0 means success.
        /// </summary>
        public int ReturnCode
        {
            get { return _ReturnCode; }
            set { _ReturnCode = value; }
        }

        /// <summary>
        /// Gets or sets the warning or error text returned with the transaction.
        /// </summary>
        public string WarningMessage
        {
            get { return _WarningMessage; }
            set { _WarningMessage = value; }
        }

        /// <summary>
        /// Gets or sets the transaction scope settings that were in force when the transaction ran.
        /// </summary>
        [Obsolete("Set the settings on TransactionClient.TransactionSettingsTransactionScope; this holds the copy taken when the transaction ran.")]
        public TransactionSettings TransactionSettings
        {
            get { return _TransactionSettings; }
            set { _TransactionSettings = value; }
        }

        /// <summary>
        /// Gets or sets the global scope settings that were in force when the transaction ran.
        /// </summary>
        [Obsolete("Set the settings on TransactionClient.TransactionSettingsGlobalScope; this holds the copy taken when the transaction ran.")]
        public TransactionSettings TransactionSettingsGlobal
        {
            get { return _TransactionSettingsGlobal; }
            set { _TransactionSettingsGlobal = value; }
        }

        /// <summary>
        /// Gets or sets the token that identifies the transaction until its completion notice arrives.
        /// </summary>
        public string TransactionToken
        {
            get { return _TransactionToken; }
            set { _TransactionToken = value; }
        }

        /// <summary>
        /// Gets or sets the local time at which the transaction's results were received.
        /// </summary>
        public DateTime TransactionTime
        {
            get { return _TransactionTime; }
            set { _TransactionTime = value; }
        }

        /// <summary>
        /// Gets or sets whether the transaction is to run out of band, where the server versions allow it.
        /// </summary>
        public bool ForceOutOfBand
        {
            get { return _ForceOutOfBand; }
            set { _ForceOutOfBand = value; }
        }

        /// <summary>
        /// Gets or sets the IC authentication token sent with a transaction made for a web requestor; null otherwise.
        /// </summary>
        public string WebRequestorToken { get; set; }

        /// <summary>
        /// Gets or sets the caller's state, handed back to <see cref="CompletedAction" />.
        /// </summary>
        public object UserState
        {
            get { return _UserState; }
            set { _UserState = value; }
        }

        /// <summary>
        /// Gets or sets the action to call when the transaction has completed. When set, Execute
        /// does not wait for the completion notice.
        /// </summary>
        public Action<ExecuteCompletedEventArgs> CompletedAction
        {
            get { return _CompletedAction; }
            set { _CompletedAction = value; }
        }

        /// <summary>
        /// Gets the event that is set when the transaction's completion notice has been handled.
        /// </summary>
        public ManualResetEvent TransactionCompletedManualResetEvent
        {
            get { return _TransactionCompletedManualResetEvent; }
        }

        /// <summary>
        /// Returns a copy of this <see cref="TransactionData" />. The copy has its own parameters
        /// and result set, and shares the completion event.
        /// </summary>
        /// <returns>A copy of this <see cref="TransactionData"/>.</returns>
        public TransactionData Clone()
        {
            return new TransactionData(this);
        }

        /// <summary>
        /// Get this <see cref="TransactionData"/> as a <see cref="string"/>.
        /// </summary>
        /// <returns>This <see cref="TransactionData"/> as a <see cref="string"/>.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ProcedureName: " + ProcedureName + Environment.NewLine);
            builder.Append("TransactionName: " + TransactionName + Environment.NewLine);
            builder.Append("TransactionToken: " + TransactionToken + Environment.NewLine);
            builder.Append("ForceOutOfBand: " + ForceOutOfBand + Environment.NewLine);
            builder.Append("ReturnCode: " + ReturnCode + Environment.NewLine);
            builder.Append("WarningMessage: " + WarningMessage + Environment.NewLine);
            builder.Append("Parameters: " + Parameters.Count);
            for (int i = 0; i < Parameters.Count; i++)
            {
                builder.Append(Environment.NewLine + "Parameter " + i + ":" + Environment.NewLine + Parameters[i]);
            }
            return builder.ToString();
        }
    }
}
