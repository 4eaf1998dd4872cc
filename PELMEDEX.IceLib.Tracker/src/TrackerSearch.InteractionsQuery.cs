/*
 * Runs the SearchInteractions stored procedure through the shared transaction client and turns its
 * result table into a collection of InteractionView objects. SearchInteractionsImpl first fills
 * any still-default settings of the client's transaction scope, then sends the filter as the
 * single string input parameter and calls Execute. On success it picks the result table to read,
 * possibly skipping a one-column count table, and maps 22 columns of each row by position onto
 * item properties, parsing the numeric, date and segment-type columns. The success return and each
 * explicit failure branch reset the transaction scope, and each failure branch records a message
 * in TransactionClient.LastError before throwing IceLibException.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using PELMEDEX.IceLib;

using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Connection;

using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Directories;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerSearch
    {
        /// <summary>
        /// Returns one InteractionView per data row of the chosen result table, so a table with at
        /// most one row gives an empty collection. The filter text reaches the procedure unchanged.
        /// Throws IceLibException when Execute reports failure or when the result layout has too
        /// few tables or columns. Parse failures in numeric or date columns surface as the
        /// framework's FormatException and leave this method without passing through the explicit
        /// reset branches below.
        /// </summary>
        private Collection<InteractionView> SearchInteractionsImpl(string filter)
        {
            //Build transaction data...
            TransactionData transactionData = new TransactionData();
            // The procedure name is the only selector of what runs on the server; the
            // result-mapping code below depends on the column order this procedure returns.
            transactionData.ProcedureName = "SearchInteractions";
            transactionData.TransactionName = "";

            // The scope lives on TransactionClient and is shared across calls. Each of the three
            // settings is overwritten only when it still equals its default, so a caller that set
            // a non-default value before this call keeps it for this transaction.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
            // Default ReadOnly is replaced with true, marking this search as read-only unless the
            // caller already chose otherwise.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            // RequestType falls back to Requires only while it is still at its default value.
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;

            // The procedure takes exactly one parameter, an input string carrying the filter.
            TransactionParameter parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            // When filter is null, Value is not assigned and keeps whatever the
            // TransactionParameter constructor leaves there; the parameter is still added, so the
            // procedure always receives one argument.
            if (filter != null)
                parameter.Value = filter.ToString();
            // The data type is set on every path, including the null-filter path, so the client
            // always knows the parameter is a string.
            parameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter);

            // The {} placeholders are filled in order by the trace call, with the name first and
            // the full transaction data dump second; this runs before Execute, so it shows the
            // request only.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes transactionData by reference and fills ResultSet and WarningMessage
            // through it; the true branch reads results, and a false return falls through to the
            // execution-error code at the end.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Result Sets: ");
                // Result table 0 is never mapped: the index starts at 0 and is immediately
                // advanced to 1, so table 1 is the first candidate.
                int curResultSet = 0;
                curResultSet++;

                //Translate the row count resultset if needed
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1)
                {
                    // A candidate table counts as a row-count table only when it has at least one
                    // row and exactly one column; any other shape is read as the data table
                    // directly.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1)
                    {
                        // Reads the single cell of the first row as a whole number. Text that is
                        // not an integer makes long.Parse throw FormatException, and an empty cell
                        // throws as well.
                        long _rows = long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString());
                        // The skip happens only for the exact value 2. For example, a one-column
                        // table whose first cell is "2" moves the index from 1 to 2, while a first
                        // cell of "7" leaves the index at 1 and that one-column table is then read
                        // as data.
                        if (_rows == 2L)
                        {
                            TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                            // After this increment the data table is expected at index 2, which
                            // the range check below verifies.
                            curResultSet++;
                        }
                    }
                }

                //Throw a top-level exception if the results aren't what we expect.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    // The scope reset comes before logging and throwing, so the defaults set at
                    // the top do not linger into the next transaction on this shared client.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // The count reported in this message is Tables.Count minus one, so with two
                    // tables and an index of 2 the trace shows index 2 and count 1.
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    // LastError keeps the detailed text for callers, while the thrown exception
                    // carries only the client's generic data-format message.
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // The collection is built fresh per call and returned only after every row has
                // mapped without error; a failure part way through discards the rows already read.
                Collection<InteractionView> interactionViews = new Collection<InteractionView>();

                //Store the result rows in the interactionViews collection.
                for (int r = 1; r < transactionData.ResultSet.Tables[curResultSet].Rows.Count; r++)
                {
                    // Rows are read from index 1 upward, so row 0 of the chosen table never
                    // becomes an item. A table with three rows yields two items, from rows 1 and
                    // 2.
                    InteractionView item = new InteractionView();
                    // Each column is guarded by a Count check before it is read. The checks run in
                    // ascending column order and each throws, so the first missing column is the
                    // one reported. Since the column count is the same for every row, a table
                    // with, say, 5 columns fails on row 1 at column index 5 after columns 0 to 4
                    // were filled.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // The Id is stored as the cell's text without conversion, so any value
                        // type in column 0 is accepted.
                        item.Id = transactionData.ResultSet.Tables[curResultSet].Rows[r][0].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].Id = {}", r, item.Id);
                    }
                    else
                    {
                        // This failure branch, like every column branch below, resets the shared
                        // scope, logs, sets LastError to the column detail and throws the
                        // data-format IceLibException.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 1 onward can be reached only after column 0 passed, which is why each
                    // branch can rely on all lower columns existing.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        string strTemp = transactionData.ResultSet.Tables[curResultSet].Rows[r][1].ToString();
                        // An empty or null cell text becomes a null ConferenceId; any other text
                        // must be a whole number or long.Parse throws. The (long?) cast on null
                        // gives both branches of the conditional the same nullable type.
                        item.ConferenceId = (strTemp == null || strTemp == "") ? (long?)null : long.Parse(strTemp);
                        TraceTopics.Tracker.note("interactionViews[{}].ConferenceId = {}", r, item.ConferenceId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 2 follows the same nullable-number rule as column 1: empty text maps
                    // to null, numeric text to its value.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        string strTemp = transactionData.ResultSet.Tables[curResultSet].Rows[r][2].ToString();
                        // For example, a cell text of "42" sets TypeId to 42, while an empty cell
                        // sets it to null rather than 0.
                        item.TypeId = (strTemp == null || strTemp == "") ? (long?)null : long.Parse(strTemp);
                        TraceTopics.Tracker.note("interactionViews[{}].TypeId = {}", r, item.TypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 3 is a text field and is copied as-is, so an empty cell gives an
                    // empty string, not null.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        // No parsing here means no format failure is possible for Type; only a
                        // missing column can throw.
                        item.Type = transactionData.ResultSet.Tables[curResultSet].Rows[r][3].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].Type = {}", r, item.Type);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 4 has no empty-text handling: unlike the other numeric columns, an
                    // empty cell makes long.Parse throw FormatException instead of producing null.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        // The cell is parsed as a long, narrowed to int, then cast to the
                        // InternalSegmentTypes enum. In C#'s default unchecked context the
                        // narrowing keeps only the low 32 bits and does not throw; for example the
                        // text "5" becomes the enum value with underlying 5.
                        InternalSegmentTypes internalSegmentType = (InternalSegmentTypes)(int)long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[r][4].ToString());
                        // ToSegmentTypes converts the internal enum value into the type exposed on
                        // the view; the parsed value is never stored directly.
                        item.SegmentTypes = ToSegmentTypes(internalSegmentType);
                        TraceTopics.Tracker.note("interactionViews[{}].SegmentTypes = {}", r, item.SegmentTypes);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 5 holds the start time and becomes a nullable DateTime.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        string strTemp = transactionData.ResultSet.Tables[curResultSet].Rows[r][5].ToString();
                        // Parsing uses the invariant culture's formats, so the result does not
                        // change with the machine's regional settings. Empty text gives null; text
                        // that the invariant culture cannot read throws FormatException.
                        item.StartDateTime = (strTemp == null || strTemp == "") ? (DateTime?)null : DateTime.Parse(strTemp, DateTimeFormatInfo.InvariantInfo);
                        TraceTopics.Tracker.note("interactionViews[{}].StartDateTime = {}", r, item.StartDateTime);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 6 uses the same nullable-number rule as columns 1 and 2.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
                    {
                        string strTemp = transactionData.ResultSet.Tables[curResultSet].Rows[r][6].ToString();
                        // Duration is whatever whole number the procedure returns; no unit
                        // conversion or range check happens here, and a negative value is stored
                        // unchanged.
                        item.Duration = (strTemp == null || strTemp == "") ? (long?)null : long.Parse(strTemp);
                        TraceTopics.Tracker.note("interactionViews[{}].Duration = {}", r, item.Duration);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 7 is likewise optional and numeric.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 7)
                    {
                        string strTemp = transactionData.ResultSet.Tables[curResultSet].Rows[r][7].ToString();
                        // DateOffset is stored as returned; it is not applied to StartDateTime
                        // anywhere in this method.
                        item.DateOffset = (strTemp == null || strTemp == "") ? (long?)null : long.Parse(strTemp);
                        TraceTopics.Tracker.note("interactionViews[{}].DateOffset = {}", r, item.DateOffset);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Columns 8 to 14 describe a first party and columns 15 to 21 a second, each
                    // group in the same order: last name, first name, user id, station,
                    // organization, display name, address value.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 8)
                    {
                        // All name, id, station and address columns are copied as text without
                        // parsing, so empty cells become empty strings.
                        item.LastName1 = transactionData.ResultSet.Tables[curResultSet].Rows[r][8].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].LastName1 = {}", r, item.LastName1);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 9 is the first name of the first party, read the same way as column
                    // 8.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 9)
                    {
                        item.FirstName1 = transactionData.ResultSet.Tables[curResultSet].Rows[r][9].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].FirstName1 = {}", r, item.FirstName1);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // The user id of the first party stays a string; nothing here checks it
                    // against any user list.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 10)
                    {
                        item.ICUserId1 = transactionData.ResultSet.Tables[curResultSet].Rows[r][10].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].ICUserId1 = {}", r, item.ICUserId1);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Station name of the first party, column 11, copied as text.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 11)
                    {
                        item.StationName1 = transactionData.ResultSet.Tables[curResultSet].Rows[r][11].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].StationName1 = {}", r, item.StationName1);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Organization name of the first party, column 12.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 12)
                    {
                        item.OrganizationName1 = transactionData.ResultSet.Tables[curResultSet].Rows[r][12].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].OrganizationName1 = {}", r, item.OrganizationName1);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Display name of the first party, column 13, copied as text.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 13)
                    {
                        item.DisplayName1 = transactionData.ResultSet.Tables[curResultSet].Rows[r][13].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].DisplayName1 = {}", r, item.DisplayName1);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 14 ends the first-party group; the second group starts at column 15
                    // with the same order.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 14)
                    {
                        item.InteractionAddressValue1 = transactionData.ResultSet.Tables[curResultSet].Rows[r][14].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].InteractionAddressValue1 = {}", r, item.InteractionAddressValue1);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Last name of the second party, column 15.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 15)
                    {
                        item.LastName2 = transactionData.ResultSet.Tables[curResultSet].Rows[r][15].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].LastName2 = {}", r, item.LastName2);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // First name of the second party, column 16.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 16)
                    {
                        item.FirstName2 = transactionData.ResultSet.Tables[curResultSet].Rows[r][16].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].FirstName2 = {}", r, item.FirstName2);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Column 17 is the second party's user id, mirroring column 10 for the first
                    // party.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 17)
                    {
                        item.ICUserId2 = transactionData.ResultSet.Tables[curResultSet].Rows[r][17].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].ICuserId2 = {}", r, item.ICUserId2);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Station name of the second party, column 18.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 18)
                    {
                        item.StationName2 = transactionData.ResultSet.Tables[curResultSet].Rows[r][18].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].StationName2 = {}", r, item.StationName2);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Organization name of the second party, column 19.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 19)
                    {
                        item.OrganizationName2 = transactionData.ResultSet.Tables[curResultSet].Rows[r][19].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].OrganizationName2 = {}", r, item.OrganizationName2);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Display name of the second party, column 20.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 20)
                    {
                        item.DisplayName2 = transactionData.ResultSet.Tables[curResultSet].Rows[r][20].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].DisplayName2 = {}", r, item.DisplayName2);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (20) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (20) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 21 is the highest index read, so the data table needs at least 22
                    // columns; any columns beyond that are ignored.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 21)
                    {
                        // Address value of the second party, the last field mapped for each item.
                        item.InteractionAddressValue2 = transactionData.ResultSet.Tables[curResultSet].Rows[r][21].ToString();
                        TraceTopics.Tracker.note("interactionViews[{}].InteractionAddressValue2 = {}", r, item.InteractionAddressValue2);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (21) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (21) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // An item is added only after all 22 columns mapped, so the collection never
                    // holds a partly filled view.
                    interactionViews.Add(item);
                }

                // The scope reset on success mirrors the failure branches, restoring the shared
                // scope before the caller's next transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The returned collection may be empty, for example when the data table holds a
                // single row.
                return interactionViews;
            }

            // Reached only when Execute returned false; the scope is reset here as on every other
            // explicit exit.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            // The exception carries the client's generic execution-error text, while the server's
            // own warning goes to the trace and to LastError.
            IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
            // LastError is set before the throw so a caller catching the IceLibException can read
            // the server warning from the client.
            TransactionClient.LastError = transactionData.WarningMessage;
            throw ex;
        }
    }
}
