namespace PELMEDEX.IceLib.Data.TransactionBuilder.Internal.Messages
{
    /// <summary>
    /// Ids of the session events that the server sends for Transaction Builder transactions. The
    /// session event table holds none for them, so they are fixed here; the stand-in server uses
    /// the same values.
    /// </summary>
    internal enum TransactionEventIds
    {
        /// <summary>
        /// A transaction that returned a token has completed. Payload: the transaction token
        /// (string), the status (int; -900 when the Tracker licence is missing) and the response
        /// string, in the same format as the reply to the execute request (string). Shares 350 with
        /// the execute request, which lies in the request table, not in the event table.
        /// </summary>
        TransactionCompleted = 350
    }
}
