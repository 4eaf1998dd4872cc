/*
 * Looks up the location interaction address that an organization id inherits and returns it as a
 * LocationInteractionAddress. It does this by running a stored-procedure transaction through the
 * user's TransactionClient and loading each output into the new object. The synchronous public
 * method checks the argument, wraps the work in session and scope tracing, and calls the private
 * implementation. The implementation builds the parameter list, fills in the shared
 * transaction-scope settings, executes, and reads each output from a fixed row of the first result
 * table. The asynchronous method checks the same argument and hands a state object, with work and
 * completion delegates, to the async task tracker. The scope settings on TransactionClient are
 * shared across calls, so the implementation resets them before it returns and before each
 * exception it raises itself.
 */
namespace PELMEDEX.IceLib.Tracker
{
    using System;
    using System.Globalization;

    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Data.TransactionBuilder;
    using PELMEDEX.IceLib.Directories;
    using PELMEDEX.IceLib.Interactions;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.IceLib.People;

    using Trace = PELMEDEX.IceLib.Internal.TraceTopics;

    public partial class TrackerUser
    {
        /// <summary>
        /// Builds the transaction, runs it, and maps rows 1 through 9 of the first result table
        /// onto a new LocationInteractionAddress, one row per output parameter in the order they
        /// are added below. A complete result needs at least ten rows; a shorter table throws at
        /// the first missing row. A failed execution is logged, stored in LastError and raised as
        /// IceLibException.
        /// </summary>
        private LocationInteractionAddress GetInheritedLocationInteractionAddressImpl(string organizationId)
        {
            // Outputs are read back by row position, not by name, so the order in which parameters
            // are added to this object decides which row each field of the result is taken from.
            TransactionData transactionData = new TransactionData();
            // Set the procedure name.
            transactionData.ProcedureName = "GetInheritedLocConnection";
            // Set the transaction name.
            transactionData.TransactionName = "spintx_get_inherited_LocConn";

            // This fields have been set to their default values if the developer has not set them in a previous transaction.
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";

            // Like the provider check above, each scope setting is replaced only while it still
            // equals its TransactionSettingDefaults value, so a value the caller set on the scope
            // before this call is kept. Unless told otherwise, this call asks for a read-only
            // request limited to one row.
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;

            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
                this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;

            // RequestType follows the same rule; all four settings go back to their defaults
            // through Reset on every exit this method makes by return or by its own throw.
            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
                this.TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;

            // Add the input parameter organizationId.
            TransactionParameter inputParameter0 = new TransactionParameter();
            // The organization id is the only In parameter, and it is added first, ahead of the
            // nine outputs.
            inputParameter0.Type = ParameterType.In;

            // A null id leaves Value unset on the parameter; the public methods in this class
            // reject null before reaching this point.
            if (organizationId != null)
            {
                // The id is passed as text even though the data type is Guid; no parsing or format
                // check is done here, so malformed text goes to the transaction as given.
                inputParameter0.Value = organizationId.ToString();
            }

            inputParameter0.DataType = ParameterDataType.Guid;
            transactionData.Parameters.Add(inputParameter0);

            // Add the output parameter InteractionAddressInstanceId.
            TransactionParameter outputParameter0 = new TransactionParameter();
            // Output parameters carry only a direction and a data type; this method reads their
            // returned values from the result set rows rather than from these parameter objects.
            outputParameter0.Type = ParameterType.Out;
            outputParameter0.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(outputParameter0);

            // Add the output parameter LocationId.
            TransactionParameter outputParameter1 = new TransactionParameter();
            outputParameter1.Type = ParameterType.Out;
            outputParameter1.DataType = ParameterDataType.Guid;
            transactionData.Parameters.Add(outputParameter1);

            // Add the output parameter InteractionAddressTypeId.
            TransactionParameter outputParameter2 = new TransactionParameter();
            outputParameter2.Type = ParameterType.Out;
            outputParameter2.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(outputParameter2);

            // Add the output parameter InteractionAddressSubtypeId.
            TransactionParameter outputParameter3 = new TransactionParameter();
            outputParameter3.Type = ParameterType.Out;
            outputParameter3.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(outputParameter3);

            // Add the output parameter Value.
            TransactionParameter outputParameter4 = new TransactionParameter();
            // Value is text, such as a phone number, so it is declared as a string output.
            outputParameter4.Type = ParameterType.Out;
            outputParameter4.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(outputParameter4);

            // Add the output parameter IsDefault.
            TransactionParameter outputParameter5 = new TransactionParameter();
            outputParameter5.Type = ParameterType.Out;
            // Both flag outputs are declared Boolean but come back as text in the result set and
            // are mapped below by comparing that text with "1".
            outputParameter5.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(outputParameter5);

            // Add the output parameter IsDefaultAddressForIndividual.
            TransactionParameter outputParameter6 = new TransactionParameter();
            outputParameter6.Type = ParameterType.Out;
            outputParameter6.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(outputParameter6);

            // Add the output parameter SystemInsertDate.
            TransactionParameter outputParameter7 = new TransactionParameter();
            outputParameter7.Type = ParameterType.Out;
            // The insert date comes back as text and is parsed with the invariant culture further
            // down.
            outputParameter7.DataType = ParameterDataType.DateTime;
            transactionData.Parameters.Add(outputParameter7);

            // Add the output parameter Version.
            TransactionParameter outputParameter8 = new TransactionParameter();
            // Version is the last output and is read from row 9, so a result table needs at least
            // ten rows for the method to succeed.
            outputParameter8.Type = ParameterType.Out;
            outputParameter8.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(outputParameter8);

            // Logs the transaction name and the whole transaction data, including every parameter,
            // before execution.
            Trace.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by reference, so ResultSet and WarningMessage are read from
            // whatever instance transactionData holds after the call. A false return skips all row
            // reading and goes straight to the failure path.
            if (this.TransactionClient.Execute(ref transactionData))
            {
                Trace.Tracker.note("Output parameters: ");
                // Create and load the object to return.
                LocationInteractionAddress locationInteractionAddress = new LocationInteractionAddress();
                // Each output is guarded by a count check for its own row index: row i is read
                // only when Rows.Count > i, otherwise the method throws. With 4 rows, for example,
                // rows 1 to 3 fill the instance id, location id and type id, then the check for
                // row 4 (Count > 4) fails and the partly filled object is dropped.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Each field is set to null first, so it stays null when the row reports NULL
                    // or an empty value.
                    locationInteractionAddress.InteractionAddressInstanceId = default(Int64?);
                    // Column 2 of each row holds a marker that is compared with a null constant
                    // from ParameterDataType, and column 3 holds the value as text.
                    // Convert.ToInt64 on column 2 throws a FormatException if that cell is not
                    // numeric text.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.InteractionAddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0))
                    {
                        // The cell is converted directly, so text such as "42" becomes 42;
                        // non-numeric text makes Convert throw a FormatException out of this
                        // method instead of an IceLibException.
                        locationInteractionAddress.InteractionAddressInstanceId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        Trace.Tracker.note("locationInteractionAddress.InteractionAddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", locationInteractionAddress.InteractionAddressInstanceId);
                    }
                    else
                    {
                        // A non-null marker with empty text in column 3 is only logged, and the
                        // field keeps the null set above.
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.InteractionAddressInstanceId (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    // Before throwing, the scope is reset and LastError records the missing row
                    // index and the actual count, for example "Row index (1) out of range ... Row
                    // count is 1."; the exception message itself is the client's
                    // DataFormatErrorString.
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    locationInteractionAddress.LocationId = null;
                    // LocationId and Value compare the marker with StringNull, SystemInsertDate
                    // with DateTimeNull, and the remaining fields, the two flags included, with
                    // IntegerNull.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.LocationId:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0))
                    {
                        // The location id is kept as the cell's text with no conversion, so any
                        // non-empty text is accepted, unlike the integer fields that must parse.
                        locationInteractionAddress.LocationId = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        Trace.Tracker.note("locationInteractionAddress.LocationId:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", locationInteractionAddress.LocationId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.LocationId (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    locationInteractionAddress.InteractionAddressTypeId = default(Int64?);
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.InteractionAddressTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0))
                    {
                        // Converted to a 64-bit integer in the same way as the instance id.
                        locationInteractionAddress.InteractionAddressTypeId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        Trace.Tracker.note("locationInteractionAddress.InteractionAddressTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", locationInteractionAddress.InteractionAddressTypeId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.InteractionAddressTypeId (transactionData.ResultSet.Tables[0].Rows[3][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    locationInteractionAddress.InteractionAddressSubtypeId = default(Int64?);
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.InteractionAddressSubtypeId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0))
                    {
                        locationInteractionAddress.InteractionAddressSubtypeId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        Trace.Tracker.note("locationInteractionAddress.InteractionAddressSubtypeId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", locationInteractionAddress.InteractionAddressSubtypeId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.InteractionAddressSubtypeId (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    locationInteractionAddress.Value = null;
                    // Value is kept as text; empty text counts as no value, so this field is
                    // either null or a non-empty string.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.Value:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0))
                    {
                        locationInteractionAddress.Value = transactionData.ResultSet.Tables[0].Rows[5][3].ToString();
                        Trace.Tracker.note("locationInteractionAddress.Value:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", locationInteractionAddress.Value);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.Value (transactionData.ResultSet.Tables[0].Rows[5][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    locationInteractionAddress.IsDefault = default(Boolean?);
                    // The boolean flag's null marker is checked against IntegerNull.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0))
                    {
                        // Only the exact text "1" gives true; any other non-empty text, such as
                        // "0" or "True", gives false.
                        locationInteractionAddress.IsDefault = transactionData.ResultSet.Tables[0].Rows[6][3].ToString() == "1" ? true : false;
                        Trace.Tracker.note("locationInteractionAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", locationInteractionAddress.IsDefault);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.IsDefault (transactionData.ResultSet.Tables[0].Rows[6][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    locationInteractionAddress.IsDefaultAddressForIndividual = default(Boolean?);
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.IsDefaultAddressForIndividual:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0))
                    {
                        // Same mapping as IsDefault: "1" gives true and all other non-empty text
                        // gives false.
                        locationInteractionAddress.IsDefaultAddressForIndividual = transactionData.ResultSet.Tables[0].Rows[7][3].ToString() == "1" ? true : false;
                        Trace.Tracker.note("locationInteractionAddress.IsDefaultAddressForIndividual:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", locationInteractionAddress.IsDefaultAddressForIndividual);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.IsDefaultAddressForIndividual (transactionData.ResultSet.Tables[0].Rows[7][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
                {
                    locationInteractionAddress.SystemInsertDate = default(DateTime?);
                    // The date's null marker is checked against DateTimeNull.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.DateTimeNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0))
                    {
                        string strTmp = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
                        // Parsing with the invariant culture makes the same text give the same
                        // date on any machine locale; text that is not a valid date makes
                        // DateTime.Parse throw a FormatException.
                        locationInteractionAddress.SystemInsertDate = string.IsNullOrEmpty(strTmp) ? (DateTime?)null : DateTime.Parse(strTmp, DateTimeFormatInfo.InvariantInfo);
                        Trace.Tracker.note("locationInteractionAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", locationInteractionAddress.SystemInsertDate);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.SystemInsertDate (transactionData.ResultSet.Tables[0].Rows[8][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 9)
                {
                    locationInteractionAddress.Version = default(Int64?);
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("locationInteractionAddress.Version:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
                    }
                    else if ((transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0))
                    {
                        // The version is converted like the other integer fields.
                        locationInteractionAddress.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]);
                        Trace.Tracker.note("locationInteractionAddress.Version:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", locationInteractionAddress.Version);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for locationInteractionAddress.Version (transactionData.ResultSet.Tables[0].Rows[9][3])");
                    }
                }
                else
                {
                    // The transaction returned an unexpected number of result set columns.
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    this.TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }
                // Reset runs before returning so the settings filled in above do not carry into
                // the next transaction on this client; each call returns a new object.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                return locationInteractionAddress;
            }
            else
            {
                // On a failed execution the scope is reset and the transaction's warning message
                // is logged and stored in LastError. The thrown exception carries the client's
                // TransactionExecutionErrorString rather than that warning, so callers read
                // LastError for the detail.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException exception = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                Trace.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw exception;
            }
        }

        /// <summary>
        /// Synchronous entry point: it runs the lookup on the caller's thread and returns the
        /// loaded address or throws.
        /// </summary>
        public LocationInteractionAddress GetInheritedLocationInteractionAddress(string organizationId)
        {
            // Attaches this user's session id to the trace output of everything done inside this
            // block, including the implementation's logging.
            using (ContextAttributeTracer sessionTracer = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(this._Session))
            {
                // Opens a trace scope that lasts until the call returns or throws.
                using (ScopeTrace traceScope = Trace.Tracker.scope())
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        // A null organizationId is rejected here, before any setting on the
                        // TransactionClient is changed.
                        Guard.ArgumentNotNull(organizationId, "organizationId");

                        return this.GetInheritedLocationInteractionAddressImpl(organizationId);
                    }

                    catch (Exception e)
                    {
                        // Every exception, including the Guard's argument error and the
                        // implementation's IceLibException, is logged and then rethrown with a
                        // bare throw so its original stack trace is kept.
                        Trace.Tracker.exception(e);
                        throw;
                    }

                }// Close scope for traceScope.

            }// Close scope for sessionTracer.

        }

        /// <summary>
        /// Asynchronous counterpart: it validates the argument on the caller's thread, passes the
        /// work to the async task tracker and returns without a result. The callback and userState
        /// travel in the state object given to the tracker.
        /// </summary>
        public void GetInheritedLocationInteractionAddressAsync(string organizationId, EventHandler<QueryResultCompletedEventArgs<LocationInteractionAddress>> completedCallback, object userState)
        {
            // The task id is created first so it can be attached to this call's trace output and
            // stored in the state object.
            long taskId = this._AsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer sessionTracer = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(this._Session))
            {
                // Adds the task id to trace output alongside the session id for this block.
                using (ContextAttributeTracer taskTracer = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        // Validation happens synchronously, so a null organizationId throws to the
                        // caller here instead of being reported through the callback.
                        Guard.ArgumentNotNull(organizationId, "organizationId");

                        // Bundles the argument, task id, callback and user state into one object
                        // that both delegates receive.
                        AsyncTrackerUserState asyncResults = new AsyncTrackerUserState(organizationId, taskId, completedCallback, userState);

                        // PerformTask is given two delegates, one for the work and one for
                        // completion, both methods of this class that take the same
                        // AsyncTrackerUserState.
                        this._AsyncTaskTracker.PerformTask(asyncResults, new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(this.GetInheritedLocationInteractionAddressAsyncPerformTask), new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(this.GetInheritedLocationInteractionAddressAsyncCompleted));
                        return;
                    }

                    catch (Exception e)
                    {
                        // Exceptions raised here while validating or queuing are logged and
                        // rethrown to the caller with their stack trace intact.
                        Trace.Tracker.exception(e);
                        throw;
                    }

                }// Close scope for taskTracer.

            }// Close scope for sessionTracer.

        }
    }
}
