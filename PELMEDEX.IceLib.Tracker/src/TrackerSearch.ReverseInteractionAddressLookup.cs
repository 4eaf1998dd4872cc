/*
 * Runs the ReverseAddressLookup procedure through TransactionClient and turns its result table
 * into a collection of ReverseInteractionAddressLookupInformation objects. The single private
 * method builds a TransactionData with three input parameters and fills in any transaction scope
 * setting still at its default. It then executes, skips an optional row-count table, and reads
 * each data row by fixed column position into twenty-one fields. The scope settings on
 * TransactionClient are shared state: the normal return and every exception the method throws
 * itself call Reset on them first. Each failure it detects writes a trace entry, puts a detailed
 * message in TransactionClient.LastError, and throws an IceLibException carrying one of two fixed
 * error strings.
 */
using System;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerSearch
    {
        /// <summary>
        /// Looks up contact records for an address value and returns one entry per data row of the
        /// result table. The returned collection is new on each call and can be empty. Data-format
        /// and execution failures surface as IceLibException, with the detailed reason left in
        /// TransactionClient.LastError for the caller to read after catching. The TransactionClient
        /// scope settings are changed during the call and reset before the method returns or throws
        /// on its own.
        /// </summary>
        private Collection<ReverseInteractionAddressLookupInformation> ReverseInteractionAddressLookupImpl(string value,
                      InternalInteractionType internalInteractionType,
                      string ICUserId)
        {
            // ProcedureName and TransactionName identify what TransactionClient.Execute runs; both
            // are fixed here, so every call targets the same procedure whatever the arguments.
            var transactionData = new TransactionData();
            transactionData.ProcedureName = "ReverseAddressLookup";
            transactionData.TransactionName = "spintx_RCL";

            // Each of these three scope settings is overwritten only while it still equals its
            // TransactionSettingDefaults value. A caller that set a non-default provider,
            // read-only flag or request type on the shared scope before calling keeps that value;
            // otherwise the lookup runs with this provider, read-only, and request type Requires.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = @"PELMEDEX.I3DBTranSPProvider.1";
            }

            // Same pattern as the provider: the read-only flag is forced to true only if nobody
            // has changed it from its default.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            // Request type becomes Requires only when still at its default, so an explicit caller
            // choice wins here as well.
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            // Parameters are appended in a fixed order: lookup value, interaction type, user id.
            // No parameter names are set here, so moving these Add calls changes which slot each
            // value occupies in the transaction data.
            TransactionParameter parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            // A null value leaves parameter.Value untouched, so the parameter is still added with
            // the String data type but with whatever Value a new TransactionParameter starts with.
            // Calling ToString on a string returns the same text.
            if (value != null)
            {
                parameter.Value = value.ToString();
            }
            parameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter);

            TransactionParameter parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;
            // The enum is cast to its integer value and sent as text with the Integer data type.
            // For example, a member whose underlying value is 3 is sent as "3", not as the member
            // name.
            parameter2.Value = ((int)internalInteractionType).ToString();
            parameter2.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter2);

            TransactionParameter parameter3 = new TransactionParameter();
            parameter3.Type = ParameterType.In;
            // As with the lookup value, a null ICUserId skips the assignment but the third
            // parameter is still added, so the parameter count stays three.
            if (ICUserId != null)
            {
                parameter3.Value = ICUserId.ToString();
            }
            parameter3.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter3);

            // Traces the transaction name and the full TransactionData text before execution, so
            // the parameters built above appear in verbose output.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by ref and reports success as a bool; on success the result
            // tables are read from transactionData.ResultSet, and on failure control goes to the
            // else branch, which throws.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Result Sets: ");
                // The index starts at 0 and is incremented before any table is read, so the table
                // at index 0 is never examined or mapped by this method.
                Int32 curResultSet = 0;
                //Check for row count result set
                curResultSet++;
                // Detects a row-count marker table at index 1. It must have at least one row,
                // exactly one column, and a first cell that parses to the ResultSetTypes.RowCount
                // value. The && operators short-circuit, so Int64.Parse only runs after the row
                // and column tests pass.
                if ((transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1) &&
                    (transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1) &&
                    (Int64.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
                {
                    // When the marker table is found the index moves past it. Example: tables at
                    // 0, a marker at 1 and data at 2 leave curResultSet at 2. Without a marker it
                    // stays at 1 and table 1 is read as the data table.
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }

                // Guards the data-table index against the number of tables. With three tables
                // (indexes 0 to 2), an index of 2 passes; if only two tables exist and a marker
                // was skipped, the index of 2 fails here and the method throws.
                if (transactionData.ResultSet.Tables.Count <= curResultSet)
                {
                    // Reset runs before the throw so the provider, read-only and request-type
                    // values set above do not stay on the shared scope for later transactions.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // The number logged as the result-set count is Tables.Count minus 1, which is
                    // the highest valid index. For two tables it reports 1.
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, (transactionData.ResultSet.Tables.Count - 1));
                    // LastError receives the specific reason while the exception carries only the
                    // generic DataFormatErrorString, so callers must read LastError to see which
                    // check failed.
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //decode result set format;
                Collection<ReverseInteractionAddressLookupInformation> retVal = new Collection<ReverseInteractionAddressLookupInformation>();
                // The loop begins at row 1, so row 0 of the data table is never turned into an
                // entry. A table with N rows yields N minus 1 entries, and a table with zero or
                // one row returns an empty collection after Reset.
                for (Int32 rowIndex = 1; rowIndex < transactionData.ResultSet.Tables[curResultSet].Rows.Count; rowIndex++)
                {
                    // A fresh object is built per row and filled field by field; it is only added
                    // to the result after all twenty-one columns have been read.
                    ReverseInteractionAddressLookupInformation reverseInteractionAddressLookupInformation = new ReverseInteractionAddressLookupInformation();
                    // Every column test below compares against the table's Columns.Count, which is
                    // the same for every row. A table that is too narrow therefore fails on the
                    // first data row, and a narrow table with no data rows passes without any
                    // check. Example: with 20 columns, indexes 0 through 19 are assigned, then the
                    // test for index 20 throws.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // Column 0 maps to IndividualId. Each field takes the cell's ToString
                        // result, so the value is always text regardless of the column's type in
                        // the result set.
                        reverseInteractionAddressLookupInformation.IndividualId = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][0].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].IndividualId = {}", rowIndex, reverseInteractionAddressLookupInformation.IndividualId);
                    }
                    else
                    {
                        // Each column test has the same failure path: reset the shared scope,
                        // trace the error and the column count, store the detail in LastError, and
                        // throw DataFormatErrorString. Only the column index in the message
                        // differs.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 1 maps to FirstName; the test requires more than one column.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        reverseInteractionAddressLookupInformation.FirstName = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][1].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].FirstName = {}", rowIndex, reverseInteractionAddressLookupInformation.FirstName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 2 maps to MiddleName; at least three columns are needed to get this
                    // far.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        reverseInteractionAddressLookupInformation.MiddleName = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][2].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].MiddleName = {}", rowIndex, reverseInteractionAddressLookupInformation.MiddleName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 3 maps to LastName.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        reverseInteractionAddressLookupInformation.LastName = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][3].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].LastName = {}", rowIndex, reverseInteractionAddressLookupInformation.LastName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 4 is read into the entry's own ICUserId property. This is the value
                    // returned by the procedure for that row, separate from the ICUserId argument
                    // passed in as the third parameter.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        reverseInteractionAddressLookupInformation.ICUserId = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][4].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].ICUserId = {}", rowIndex, reverseInteractionAddressLookupInformation.ICUserId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 5 maps to Department.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        reverseInteractionAddressLookupInformation.Department = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][5].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Department = {}", rowIndex, reverseInteractionAddressLookupInformation.Department);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 6 maps to Company.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
                    {
                        reverseInteractionAddressLookupInformation.Company = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][6].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Company = {}", rowIndex, reverseInteractionAddressLookupInformation.Company);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // IsPrivate is true only when the cell text is exactly "1". Any other text,
                    // such as "0", "true", "True" or an empty string, yields false, so the flag
                    // never fails to parse and never throws.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 7)
                    {
                        reverseInteractionAddressLookupInformation.IsPrivate = (transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][7].ToString() == "1"?true:false);
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].IsPrivate = {}", rowIndex, reverseInteractionAddressLookupInformation.IsPrivate);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 8 maps to LocationId, read as text like the other identifier columns.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 8)
                    {
                        reverseInteractionAddressLookupInformation.LocationId = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][8].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].LocationId = {}", rowIndex, reverseInteractionAddressLookupInformation.LocationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 9 maps to LocationName.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 9)
                    {
                        reverseInteractionAddressLookupInformation.LocationName = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][9].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].LocationName = {}", rowIndex, reverseInteractionAddressLookupInformation.LocationName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 10 maps to OrganizationId.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 10)
                    {
                        reverseInteractionAddressLookupInformation.OrganizationId = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][10].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].OrganizationId = {}", rowIndex, reverseInteractionAddressLookupInformation.OrganizationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 11 maps to OrganizationName. The trace label for this field starts
                    // with a lowercase letter, unlike the others, which matters only when
                    // searching trace output.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 11)
                    {
                        reverseInteractionAddressLookupInformation.OrganizationName = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][11].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].organizationName = {}", rowIndex, reverseInteractionAddressLookupInformation.OrganizationName);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Columns 12 through 16 hold the postal address: street address, city, state,
                    // zip and country, in that order.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 12)
                    {
                        reverseInteractionAddressLookupInformation.StreetAddress = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][12].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].StreetAddress = {}", rowIndex, reverseInteractionAddressLookupInformation.StreetAddress);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 13 maps to City.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 13)
                    {
                        reverseInteractionAddressLookupInformation.City = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][13].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].City = {}", rowIndex, reverseInteractionAddressLookupInformation.City);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 14 maps to State.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 14)
                    {
                        reverseInteractionAddressLookupInformation.State = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][14].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].State = {}", rowIndex, reverseInteractionAddressLookupInformation.State);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 15 maps to Zip, kept as text, so any leading zeros in the cell text
                    // are preserved.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 15)
                    {
                        reverseInteractionAddressLookupInformation.Zip = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][15].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Zip = {}", rowIndex, reverseInteractionAddressLookupInformation.Zip);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 16 maps to Country.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 16)
                    {
                        reverseInteractionAddressLookupInformation.Country = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][16].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Country = {}", rowIndex, reverseInteractionAddressLookupInformation.Country);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Columns 17 through 20 hold the contact channels: phone, fax, email and web,
                    // in that order.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 17)
                    {
                        reverseInteractionAddressLookupInformation.Phone = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][17].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Phone = {}", rowIndex, reverseInteractionAddressLookupInformation.Phone);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 18 maps to Fax.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 18)
                    {
                        reverseInteractionAddressLookupInformation.Fax = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][18].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Fax = {}", rowIndex, reverseInteractionAddressLookupInformation.Fax);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 19 maps to Email.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 19)
                    {
                        reverseInteractionAddressLookupInformation.Email = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][19].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Email = {}", rowIndex, reverseInteractionAddressLookupInformation.Email);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Column 20 is the last one read. The table must have at least twenty-one
                    // columns; any columns beyond index 20 are ignored, so a wider table still
                    // maps cleanly.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 20)
                    {
                        reverseInteractionAddressLookupInformation.Web = transactionData.ResultSet.Tables[curResultSet].Rows[rowIndex][20].ToString();
                        TraceTopics.Tracker.note("reverseInteractionAddressLookupInformation[{}].Web = {}", rowIndex, reverseInteractionAddressLookupInformation.Web);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (20) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (20) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Only a fully populated entry reaches the collection. If any column test
                    // throws, the partly built entry and the collection gathered so far are both
                    // discarded, so the caller never gets a partial list.
                    retVal.Add(reverseInteractionAddressLookupInformation);
                }

                //return the results
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The scope has already been reset just before this return, so the caller receives
                // the list with the shared settings back at their reset state.
                return retVal;
            }
            else
            {
                // This branch runs when Execute returns false. Resetting first keeps the shared
                // scope from carrying this call's settings even though the transaction failed.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The exception carries the generic TransactionExecutionErrorString. The specific
                // reason is transactionData.WarningMessage, which is traced and stored in
                // LastError.
                IceLibException e = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                // The exception object is created before the trace and LastError assignment, but
                // it is only thrown after both are done, so LastError is already set when a caller
                // catches it.
                throw e;
            }
        }
    }
}
