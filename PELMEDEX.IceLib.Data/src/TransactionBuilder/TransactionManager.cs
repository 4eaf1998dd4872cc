using System;
using System.Collections.Generic;
using System.Data;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// Keeps, per session, the transactions that wait for the server's completion notice, and
    /// completes them when it arrives.
    /// </summary>
    public class TransactionManager
    {
        /// <summary>
        /// The status that the server reports when the Tracker license is missing.
        /// </summary>
        private const int _NotLicensedStatus = (int)TransactionReturnCode.FailTrackerLicenseCheck;

        private static readonly ManagedWeakReferenceCache<Session, TransactionManager> _TransactionManagerCache =
            new ManagedWeakReferenceCache<Session, TransactionManager>(TraceTopics.TransactionBuilder);

        private readonly Session _Session;

        /// <summary>
        /// The waiting transactions, by transaction token. Locked for every access.
        /// </summary>
        private readonly Dictionary<string, TransactionData> _TransactionDataByToken =
            new Dictionary<string, TransactionData>();

        private TransactionManager(Session session)
        {
            _Session = session;
            _Session.RegisterMessageHandler((long)TransactionEventIds.TransactionCompleted, HandleTransactionCompleted);
        }

        /// <summary>
        /// Gets the transaction manager of a session, creating it on first use.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <returns>The session's transaction manager.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
        public static TransactionManager GetInstance(Session session)
        {
            Guard.ArgumentNotNull(session, "session");
            return _TransactionManagerCache.GetOrCreate(session,
                delegate
                    {
                        return new TransactionManager(session);
                    });
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        public Session Session
        {
            get { return _Session; }
        }

        /// <summary>
        /// Stores transaction data under its token until the completion notice arrives, and resets
        /// its completion event.
        /// </summary>
        /// <param name="transactionData">The transaction data; its token must be set.</param>
        internal void AddTransactionData(TransactionData transactionData)
        {
            Guard.ArgumentNotNull(transactionData, "transactionData");
            Guard.ArgumentNotNullOrEmptyString(transactionData.TransactionToken, "transactionData.TransactionToken");

            transactionData.TransactionCompletedManualResetEvent.Reset();
            lock (_TransactionDataByToken)
            {
                _TransactionDataByToken[transactionData.TransactionToken] = transactionData;
            }
        }

        /// <summary>
        /// Finds the transaction data stored under a token.
        /// </summary>
        /// <param name="transactionToken">The transaction token.</param>
        /// <returns>The transaction data, or <see langword="null"/> if none is stored under the token.</returns>
        internal TransactionData TryGetTransactionData(string transactionToken)
        {
            if (transactionToken == null)
            {
                return null;
            }

            TransactionData transactionData;
            lock (_TransactionDataByToken)
            {
                _TransactionDataByToken.TryGetValue(transactionToken, out transactionData);
            }
            return transactionData;
        }

        /// <summary>
        /// Removes the transaction data stored under a token.
        /// </summary>
        /// <param name="transactionToken">The transaction token.</param>
        /// <returns><see langword="true"/> if data was stored under the token; otherwise <see langword="false"/>.</returns>
        internal bool RemoveTransactionData(string transactionToken)
        {
            if (transactionToken == null)
            {
                return false;
            }

            lock (_TransactionDataByToken)
            {
                return _TransactionDataByToken.Remove(transactionToken);
            }
        }

        /// <summary>
        /// Handles the server's transaction-completed notice: fills the stored data with the
        /// results, sets its completion event and calls its completed action, if any.
        /// </summary>
        private void HandleTransactionCompleted(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.TransactionBuilder.scope())
            {
                try
                {
                    NotifierReader reader = e.Message.Payload.Reader;
                    string transactionToken = reader.ReadString();
                    int status = reader.ReadInt32();
                    string responseString = reader.ReadString();

                    TraceTopics.TransactionBuilder.note("Transaction completed: TransactionToken='{}', status={}",
                                                        transactionToken, status);

                    TransactionData transactionData = TryGetTransactionData(transactionToken);
                    if (transactionData == null)
                    {
                        TraceTopics.TransactionBuilder.warning("No transaction data is stored for TransactionToken '{}'",
                                                               transactionToken);
                        return;
                    }

                    // The stored data still holds the result set of the execute reply, which
                    // carried the token; the completion brings the real results.
                    transactionData.ResultSet = new DataSet();
                    bool success;
                    if (status == _NotLicensedStatus)
                    {
                        transactionData.ReturnCode = _NotLicensedStatus;
                        transactionData.WarningMessage = Localization.LoadString(_Session, "TRACKER_NOT_LICENCED_ERROR");
                        success = false;
                    }
                    else
                    {
                        TransactionClientResponseResults results = TransactionClient.UnpackResponse(
                            _Session, new TransactionBuffer(responseString), transactionData);
                        success = results.Result && transactionData.ReturnCode == 0;
                    }
                    transactionData.TransactionTime = DateTime.Now;

                    // Nobody waits to collect data that has a completed action, so it is removed
                    // here; otherwise the waiting client collects and removes it.
                    Action<ExecuteCompletedEventArgs> completedAction = transactionData.CompletedAction;
                    if (completedAction != null)
                    {
                        RemoveTransactionData(transactionToken);
                    }

                    transactionData.TransactionCompletedManualResetEvent.Set();

                    if (completedAction != null)
                    {
                        completedAction(new ExecuteCompletedEventArgs(success, transactionData, null, false,
                                                                      transactionData.UserState));
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.TransactionBuilder.exception(exception);
                }
            }
        }
    }
}
