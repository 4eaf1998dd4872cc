/*
 * Fetches one organization's details through the GetOrgDetails transaction and assembles them into
 * an OrganizationDetails object. GetOrganizationDetailsImpl fills a TransactionData with one
 * string input and thirteen typed output parameters. It adjusts the provider and read-only flag on
 * the shared transaction scope only where they still hold their defaults, then hands everything to
 * TransactionClient.Execute. On success it walks four row-based result tables in a fixed order
 * (locations, addresses, interaction addresses, tracker attributes), possibly skipping a row-count
 * table before each, and then reads the thirteen output values from table 0 by row position. Every
 * return and every IceLibException thrown here is preceded by a reset of the shared scope, and
 * format errors put their details in TransactionClient.LastError.
 */
using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using System.Globalization;
using System.Security.Permissions;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Methods to invoke tracker user utility functions.
    /// </summary>
    public partial class TrackerUser
    {
        #region " Interface:  tracker_get_OrgDetails  "

        //--Begin Schema location tracker4d.xdb transaction: spintx_get_OrgDetails.

        //--Begin inputs location tracker4d.xdb transaction: spintx_get_OrgDetails.


        OrganizationDetails GetOrganizationDetailsImpl(string id)
        {
            //--Set up transaction spintx_get_OrgDetails for execution.
            TransactionData transactionData = new TransactionData();
            // The transaction name is what the verbose trace before execution prints. The
            // procedure name travels to Execute inside transactionData with the parameters. Both
            // are fixed text, so a rename on the database side has to be mirrored here.
            transactionData.ProcedureName = "GetOrgDetails";
            // This name also identifies the transaction in the execution trace. It is independent
            // of ProcedureName, so the two can differ.
            transactionData.TransactionName = "spintx_get_OrgDetails";
            // The provider on the shared scope is overwritten only while it still equals
            // TransactionSettingDefaults.Provider. A caller that set its own provider before this
            // call keeps it. Each handled exit later calls Reset, so the next query starts from
            // whatever Reset leaves rather than from this value.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            // Same pattern as the provider. Only a scope whose ReadOnly still equals the default
            // is switched to true, and a value the caller chose explicitly is left untouched for
            // this execution.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;

            //--Load input arguments into transactionData.
            TransactionParameter transactionParameter;
            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // The input parameter goes in first, ahead of the thirteen outputs. Those outputs are
            // later read back from rows 1 to 13 of table 0, in the same order in which they are
            // added here.
            transactionParameter.Type = ParameterType.In;
            // A null id leaves Value as the new parameter's default instead of throwing here. For
            // a non-null id, ToString on a string returns the same text, so the id is passed
            // unchanged.
            if (id != null) transactionParameter.Value = id.ToString();
            // The id is always sent as a string, whatever its content looks like. Numeric-looking
            // ids are not converted.
            transactionParameter.DataType = ParameterDataType.String;
            // Parameters are kept in the order they are added. This input sits before every output
            // parameter in the collection.
            transactionData.Parameters.Add(transactionParameter);

            //--Add 4D output param(s) to the TransactionData ParameterCollection.

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // First output, a string. It is read back from table 0 row 1 into
            // organization.OrganizationId, whose null test compares the row's marker column with
            // ParameterDataType.StringNull.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;
            // Each Out parameter gets a fresh TransactionParameter object. The shared local
            // variable is only a reference that is reassigned before each Add.
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Second output, a string. It is read back from table 0 row 2 into organization.Name,
            // again tested against StringNull.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Third output, an integer. It is read back from table 0 row 3 into
            // organization.OrganizationTypeId, whose null test uses ParameterDataType.IntegerNull
            // and whose value goes through Convert.ToInt64.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Fourth output, declared Boolean. It is read back from table 0 row 4 into
            // organization.IsActive. The read side compares the marker with IntegerNull and treats
            // only the text "1" as true.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Fifth output, declared Boolean. It is read back from table 0 row 5 into
            // organization.IsPrivate, with the same IntegerNull test and the same "1" rule as
            // IsActive.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Sixth output, a string. It is read back from table 0 row 6 into
            // organization.OwnerId.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Seventh output, a string. It is read back from table 0 row 7 into
            // organization.ExternalId.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Eighth output, a string. It is read back from table 0 row 8 into
            // organization.ExternalSource.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Ninth output, an integer. It is read back from table 0 row 9 into
            // organization.SiteId through Convert.ToInt64.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Tenth output, a string. It is read back from table 0 row 10 into
            // organization.ApplicationOrganizationId.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Eleventh output, a string. It is read back from table 0 row 11 into
            // organization.UnknownIndividualId.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Twelfth output, a DateTime. It is read back from table 0 row 12 into
            // organization.ModifyDateTime. Its null test uses ParameterDataType.DateTimeNull, and
            // the text is parsed with invariant culture.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.DateTime;
            transactionData.Parameters.Add(transactionParameter);

            //--Add parameter to the TransactionData ParameterCollection.
            transactionParameter = new TransactionParameter();
            // Thirteenth and last output, an integer. It is read back from table 0 row 13 into
            // organization.Version. Table 0 therefore needs at least 14 rows, indices 0 through
            // 13, for the read-back to finish.
            transactionParameter.Type = ParameterType.Out;
            transactionParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameter);

            //--End inputs location tracker4d.xdb transaction: spintx_get_OrgDetails.

            //--Execute the transaction spintx_get_OrgDetails.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes transactionData by reference, so ResultSet and WarningMessage below
            // come from whatever object it leaves in the variable. A false return skips all
            // parsing and goes to the else branch at the end, which resets the scope and throws.
            if (TransactionClient.Execute(ref transactionData))
            {
                //--Load result(s) into local variable(s) and output variables where appropriate.

                //--Begin outputs location tracker4d.xdb transaction: spintx_get_OrgDetails.

                TraceTopics.Tracker.note("Result Sets: ");
                // This cursor into ResultSet.Tables is shared by all four row-based blocks. Table
                // 0 is reserved for output parameters, so the cursor is advanced before first use.
                // Trace: with no row-count tables the blocks read tables 1, 2, 3 and 4. If each
                // block is preceded by one row-count table, they read tables 2, 4, 6 and 8.
                int curResultSet = 0;

                //--Skip Row Count Result Sets
                curResultSet++;
                // A table counts as a row-count marker only if it has at least one row, exactly
                // one column, and a first cell whose text parses to the ResultSetTypes.RowCount
                // value. At most one such table is skipped per block. If the cell text is not an
                // integer, long.Parse raises FormatException, which propagates as is rather than
                // as IceLibException.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    // The logged index is the marker table's own index, before the cursor moves
                    // past it.
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    // Skipping moves the cursor to the next table. Whether that table exists is
                    // checked by the range test that follows.
                    curResultSet++;
                }

                //--Range check if the number of rows is in agreement with the number of result sets generated during the actual transaction.  Table(s) may be absent in procedure RS return.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    // The cursor can pass the last table when the procedure returned fewer result
                    // sets than this mapping expects. The scope is reset first, so the provider
                    // and read-only values set at the start do not remain on the shared scope
                    // after this throw.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // The figure logged is Tables.Count - 1, the highest valid index, not the
                    // number of tables. With three tables and the cursor at 3, the note reports
                    // index 3 against 2.
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    // LastError carries the detailed text for callers that inspect
                    // TransactionClient after catching. The exception itself only carries the
                    // generic format-error string.
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    // Every structural problem found in this method ends in this same exception
                    // type and message. The specific cause is distinguishable only through
                    // LastError and the trace.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Create local variables to store results.
                Organization organization = new Organization();
                // All four collections start empty, not null. A result table that holds nothing
                // beyond its row 0 leaves its collection empty, so the returned
                // OrganizationDetails always receives four non-null collections.
                Collection<LocationView> locationViews = new Collection<LocationView>();
                Collection<OrganizationAddress> organizationAddresses = new Collection<OrganizationAddress>();
                Collection<OrganizationInteractionAddress> organizationInteractionAddresses = new Collection<OrganizationInteractionAddress>();
                // The first row-based table is mapped into locationViews. The loop starts at row
                // 1, so row 0 is never turned into an object. For example, a table of 4 rows
                // yields 3 LocationView entries.
                Collection<TrackerAttributeView> organizationTrackerAttributeViews = new Collection<TrackerAttributeView>();


                // Building 4 result set(s)

                //Creating result set index 1 collection for all rows.

                for (int i = (0 + 1); i < transactionData.ResultSet.Tables[curResultSet].Rows.Count; i++)
                {
                    // Create variable to store row specific data as it's read.
                    LocationView locationView = new LocationView();

                    // Get column 1 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // Each column guard is evaluated per row. A table too narrow for the
                        // mapping is therefore rejected only when it has at least one row past row
                        // 0, while a one-row table of any width passes. Id is copied as text, so
                        // an empty cell gives an empty string, not null.
                        locationView.Id = transactionData.ResultSet.Tables[curResultSet].Rows[i][0].ToString();
                        // The logged index is the table row i, which starts at 1. The entry logged
                        // as locationViews[1] ends up at position 0 of the collection.
                        TraceTopics.Tracker.note("locationViews[{}].Id = {}", i, locationView.Id);
                    }
                    else
                    {
                        // Every column guard in this method fails in the same order: reset the
                        // scope, write the error trace, record LastError with the column index and
                        // the actual column count, then throw the generic format exception.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 2 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        // Name comes from column 1 as plain text, with no trimming or null
                        // handling beyond ToString.
                        locationView.Name = transactionData.ResultSet.Tables[curResultSet].Rows[i][1].ToString();
                        TraceTopics.Tracker.note("locationViews[{}].Name = {}", i, locationView.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 3 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        // City is copied as text from column 2. An empty cell stays an empty
                        // string.
                        locationView.City = transactionData.ResultSet.Tables[curResultSet].Rows[i][2].ToString();
                        TraceTopics.Tracker.note("locationViews[{}].City = {}", i, locationView.City);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 4 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        // State is copied as text from column 3.
                        locationView.State = transactionData.ResultSet.Tables[curResultSet].Rows[i][3].ToString();
                        TraceTopics.Tracker.note("locationViews[{}].State = {}", i, locationView.State);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 5 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        // Country is the last column mapped, so the location table must have at
                        // least five columns. Extra columns beyond index 4 are ignored.
                        locationView.Country = transactionData.ResultSet.Tables[curResultSet].Rows[i][4].ToString();
                        TraceTopics.Tracker.note("locationViews[{}].Country = {}", i, locationView.Country);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Add the populated objects to the resulting list.
                    locationViews.Add(locationView);
                }

                //Done creating result set index 1.



                //Creating result set index 2 collection for all rows.

                // Skip Row Count Result Sets
                curResultSet++;
                // Moving to the address table, the cursor advances one past the location table and
                // may skip one row-count table in between. With locations at index 2 and a marker
                // at 3, addresses come from table 4.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }

                //--Range check if the number of rows is in agreement with the number of result sets generated during the actual transaction.  Table(s) may be absent in procedure RS return.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // The address loop also starts at row 1. Each address row needs at least 13
                // columns, indices 0 to 12, or the first data row throws.
                for (int i = (0 + 1); i < transactionData.ResultSet.Tables[curResultSet].Rows.Count; i++)
                {
                    // Create variable to store row specific data as it's read.
                    OrganizationAddress organizationAddress = new OrganizationAddress();

                    // Get column 1 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // AddressInstanceId is a nullable long. Empty text becomes null, and any
                        // other text must parse as a whole number. For example, "42" gives 42 and
                        // "" gives null, while "4.2" makes long.Parse throw FormatException, which
                        // propagates without the scope reset.
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][0].ToString();
                        organizationAddress.AddressInstanceId = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationAddresses[{}].AddressInstanceId = {}", i, organizationAddress.AddressInstanceId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 2 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        // AddressTypeId uses the same nullable conversion. Text outside the range
                        // of long makes long.Parse throw OverflowException rather than
                        // IceLibException.
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][1].ToString();
                        organizationAddress.AddressTypeId = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationAddresses[{}].AddressTypeId = {}", i, organizationAddress.AddressTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 3 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        // OrganizationId on each address is copied as text from column 2. It is
                        // not compared with the id argument, so rows are kept whatever value they
                        // carry.
                        organizationAddress.OrganizationId = transactionData.ResultSet.Tables[curResultSet].Rows[i][2].ToString();
                        TraceTopics.Tracker.note("organizationAddresses[{}].OrganizationId = {}", i, organizationAddress.OrganizationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 4 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        // StreetAddress is plain text from column 3. Empty cells stay empty
                        // strings, unlike the numeric fields, which become null.
                        organizationAddress.StreetAddress = transactionData.ResultSet.Tables[curResultSet].Rows[i][3].ToString();
                        TraceTopics.Tracker.note("organizationAddresses[{}].StreetAddress = {}", i, organizationAddress.StreetAddress);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 5 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        // City is copied as text from column 4.
                        organizationAddress.City = transactionData.ResultSet.Tables[curResultSet].Rows[i][4].ToString();
                        TraceTopics.Tracker.note("organizationAddresses[{}].City = {}", i, organizationAddress.City);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 6 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        // State is copied as text from column 5.
                        organizationAddress.State = transactionData.ResultSet.Tables[curResultSet].Rows[i][5].ToString();
                        TraceTopics.Tracker.note("organizationAddresses[{}].State = {}", i, organizationAddress.State);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 7 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
                    {
                        // Zip is kept as text, so leading zeros and non-digit characters are
                        // preserved exactly.
                        organizationAddress.Zip = transactionData.ResultSet.Tables[curResultSet].Rows[i][6].ToString();
                        TraceTopics.Tracker.note("organizationAddresses[{}].Zip = {}", i, organizationAddress.Zip);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 8 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 7)
                    {
                        // Country is copied as text from column 7.
                        organizationAddress.Country = transactionData.ResultSet.Tables[curResultSet].Rows[i][7].ToString();
                        TraceTopics.Tracker.note("organizationAddresses[{}].Country = {}", i, organizationAddress.Country);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 9 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 8)
                    {
                        // Only the exact text "1" makes IsDefault true. "True", "0", an empty cell
                        // and "01" all give false, so there is no null state for this flag.
                        organizationAddress.IsDefault = ((transactionData.ResultSet.Tables[curResultSet].Rows[i][8].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("organizationAddresses[{}].IsDefault = {}", i, organizationAddress.IsDefault);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 10 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 9)
                    {
                        // Same "1"-only rule as IsDefault. Any other text, including an empty
                        // cell, gives false.
                        organizationAddress.IsDefaultAddressForLocation = ((transactionData.ResultSet.Tables[curResultSet].Rows[i][9].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("organizationAddresses[{}].IsDefaultAddressForLocation = {}", i, organizationAddress.IsDefaultAddressForLocation);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 11 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 10)
                    {
                        // Same "1"-only rule for the individual-default flag in column 10.
                        organizationAddress.IsDefaultAddressForIndividual = ((transactionData.ResultSet.Tables[curResultSet].Rows[i][10].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("organizationAddresses[{}].IsDefaultAddressForIndividual = {}", i, organizationAddress.IsDefaultAddressForIndividual);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 12 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 11)
                    {
                        // SystemInsertDate is parsed with invariant culture, so the result does
                        // not depend on the thread's culture. Empty text gives null, and text
                        // DateTime.Parse cannot read throws FormatException.
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][11].ToString();
                        organizationAddress.SystemInsertDate = s != null && s != string.Empty ? (DateTime?)DateTime.Parse(s, DateTimeFormatInfo.InvariantInfo) : (DateTime?)null;
                        TraceTopics.Tracker.note("organizationAddresses[{}].SystemInsertDate = {}", i, organizationAddress.SystemInsertDate);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 13 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 12)
                    {
                        // Version is the last address column, index 12, and uses the same nullable
                        // long conversion as the id columns.
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][12].ToString();
                        organizationAddress.Version = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationAddresses[{}].Version = {}", i, organizationAddress.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Add the populated objects to the resulting list.
                    organizationAddresses.Add(organizationAddress);
                }

                //Done creating result set index 2.



                //Creating result set index 3 collection for all rows.

                //--Skip Row Count Result Sets
                curResultSet++;
                // Advancing to the interaction-address table works the same way: one step past the
                // address table, plus at most one row-count table skipped.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }

                //--Range check if the number of rows is in agreement with the number of result sets generated during the actual transaction.  Table(s) may be absent in procedure RS return.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Interaction-address rows need at least 10 columns, indices 0 to 9. Row 0 of this
                // table is again left out of the collection.
                for (int i = (0 + 1); i < transactionData.ResultSet.Tables[curResultSet].Rows.Count; i++)
                {
                    // Create variable to store row specific data as it's read.
                    OrganizationInteractionAddress organizationInteractionAddress = new OrganizationInteractionAddress();

                    // Get column 1 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // The instance id is converted to a nullable long. Empty text gives null,
                        // and non-numeric text throws from long.Parse.
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][0].ToString();
                        organizationInteractionAddress.InteractionAddressInstanceId = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].InteractionAddressInstanceId = {}", i, organizationInteractionAddress.InteractionAddressInstanceId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 2 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        // OrganizationId here is column 1, not column 2 as in the address table.
                        // Each table has its own fixed column order.
                        organizationInteractionAddress.OrganizationId = transactionData.ResultSet.Tables[curResultSet].Rows[i][1].ToString();
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].OrganizationId = {}", i, organizationInteractionAddress.OrganizationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 3 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][2].ToString();
                        // The type id is converted with the same nullable long rule as the
                        // instance id.
                        organizationInteractionAddress.InteractionAddressTypeId = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].InteractionAddressTypeId = {}", i, organizationInteractionAddress.InteractionAddressTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 4 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][3].ToString();
                        // The subtype id is a nullable long in column 3. Null and empty cells
                        // cannot be told apart once converted.
                        organizationInteractionAddress.InteractionAddressSubtypeId = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].InteractionAddressSubtypeId = {}", i, organizationInteractionAddress.InteractionAddressSubtypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 5 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        // Value is kept as raw text from column 4, with no parsing, so its format
                        // is whatever the procedure returns.
                        organizationInteractionAddress.Value = transactionData.ResultSet.Tables[curResultSet].Rows[i][4].ToString();
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].Value = {}", i, organizationInteractionAddress.Value);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 6 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        // IsDefault is true only for the text "1"; every other value gives false.
                        organizationInteractionAddress.IsDefault = ((transactionData.ResultSet.Tables[curResultSet].Rows[i][5].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].IsDefault = {}", i, organizationInteractionAddress.IsDefault);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 7 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
                    {
                        // The location-default flag follows the same "1"-only rule, read from
                        // column 6.
                        organizationInteractionAddress.IsDefaultInteractionAddressForLocation = ((transactionData.ResultSet.Tables[curResultSet].Rows[i][6].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].IsDefaultInteractionAddressForLocation = {}", i, organizationInteractionAddress.IsDefaultInteractionAddressForLocation);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 8 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 7)
                    {
                        // The individual-default flag follows the same rule, read from column 7.
                        organizationInteractionAddress.IsDefaultInteractionAddressForIndividual = ((transactionData.ResultSet.Tables[curResultSet].Rows[i][7].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].IsDefaultInteractionAddressForIndividual = {}", i, organizationInteractionAddress.IsDefaultInteractionAddressForIndividual);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 9 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 8)
                    {
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][8].ToString();
                        // The insert date is parsed with invariant culture, as in the address
                        // table. Empty text yields null.
                        organizationInteractionAddress.SystemInsertDate = s != null && s != string.Empty ? (DateTime?)DateTime.Parse(s, DateTimeFormatInfo.InvariantInfo) : (DateTime?)null;
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].SystemInsertDate = {}", i, organizationInteractionAddress.SystemInsertDate);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 10 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 9)
                    {
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][9].ToString();
                        // Version is the last interaction-address column, index 9, converted to a
                        // nullable long.
                        organizationInteractionAddress.Version = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationInteractionAddresses[{}].Version = {}", i, organizationInteractionAddress.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Add the populated objects to the resulting list.
                    organizationInteractionAddresses.Add(organizationInteractionAddress);
                }

                //Done creating result set index 3.



                //Creating result set index 4 collection for all rows.

                //--Skip Row Count Result Sets
                curResultSet++;
                // This is the fourth and final row-based table. Any tables after the one selected
                // here are never read.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }

                //--Range check if the number of rows is in agreement with the number of result sets generated during the actual transaction.  Table(s) may be absent in procedure RS return.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Tracker attribute rows need at least four columns, indices 0 to 3. Row 0 is not
                // mapped here either.
                for (int i = (0 + 1); i < transactionData.ResultSet.Tables[curResultSet].Rows.Count; i++)
                {
                    // Create variable to store row specific data as it's read.
                    TrackerAttributeView trackerAttributeView = new TrackerAttributeView();

                    // Get column 1 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // The attribute name comes first in this table, as text from column 0.
                        trackerAttributeView.Name = transactionData.ResultSet.Tables[curResultSet].Rows[i][0].ToString();
                        TraceTopics.Tracker.note("organizationTrackerAttributeViews[{}].Name = {}", i, trackerAttributeView.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 2 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][1].ToString();
                        // The attribute type id is a nullable long. An empty cell becomes null.
                        trackerAttributeView.TrackerAttributeTypeId = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationTrackerAttributeViews[{}].TrackerAttributeTypeId = {}", i, trackerAttributeView.TrackerAttributeTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 3 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        // The attribute value is kept as raw text, whatever its type id says.
                        trackerAttributeView.Value = transactionData.ResultSet.Tables[curResultSet].Rows[i][2].ToString();
                        TraceTopics.Tracker.note("organizationTrackerAttributeViews[{}].Value = {}", i, trackerAttributeView.Value);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Get column 4 value from row i.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        string s = transactionData.ResultSet.Tables[curResultSet].Rows[i][3].ToString();
                        // The attribute Version uses the same nullable long conversion as the
                        // other Version columns.
                        trackerAttributeView.Version = s != null && s != string.Empty ? (long?)long.Parse(s) : (long?)null;
                        TraceTopics.Tracker.note("organizationTrackerAttributeViews[{}].Version = {}", i, trackerAttributeView.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Add the populated objects to the resulting list.
                    organizationTrackerAttributeViews.Add(trackerAttributeView);
                }

                //Done creating result set index 4.



                //--Set output values from the output parameter result set.


                //--setting output and member values for organizationExid
                // Here is organization id when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.OrganizationId = null;

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // Each output row of table 0 is read the same way: column 2 holds a type
                        // marker compared with the matching null code, and column 3 holds the
                        // value. When the marker is StringNull, OrganizationId stays null. If the
                        // marker text is not an integer, Convert.ToInt64 throws FormatException.
                        TraceTopics.Tracker.note("organization.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.OrganizationId = transactionData.ResultSet.Tables[0].Rows[1][3].ToString();
                        // The value is taken only when column 3 has non-empty text, so an
                        // organization id is never an empty string.
                        TraceTopics.Tracker.note("organization.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", organization.OrganizationId);
                    }
                    else
                    {
                        // A non-null marker with empty text also leaves the property null. Callers
                        // cannot tell this case apart from an explicit NULL.
                        TraceTopics.Tracker.note("No Value Returned for organization.OrganizationId (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // Output rows are checked in ascending order. A table 0 with 10 rows, for
                    // example, fills rows 1 to 9 and then throws at row 10. The partly filled
                    // organization is discarded with the exception.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for orgname
                // Here is organization name when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.Name = null;

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // A StringNull marker on row 2 leaves Name null. Only this marker, not the
                        // value column, decides the null case.
                        TraceTopics.Tracker.note("organization.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        // Name is set only from non-empty text, so an empty name arrives as null.
                        TraceTopics.Tracker.note("organization.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", organization.Name);
                    }
                    else
                    {
                        // This branch is reached when the marker is not StringNull but column 3 is
                        // empty. Name stays at the null assigned above.
                        TraceTopics.Tracker.note("No Value Returned for organization.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // Fewer than three rows in table 0 ends here, after OrganizationId has already
                    // been read.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for organizationtypeid
                // Here is organizationtypeid when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.OrganizationTypeId = default(long?);

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // OrganizationTypeId compares its marker with IntegerNull, matching the
                        // Integer type of its parameter.
                        TraceTopics.Tracker.note("organization.OrganizationTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.OrganizationTypeId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        // Convert.ToInt64 is given the cell object itself, not its text, so both a
                        // numeric cell and numeric text convert. For example, "12" gives 12.
                        TraceTopics.Tracker.note("organization.OrganizationTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", organization.OrganizationTypeId);
                    }
                    else
                    {
                        // Empty text with a non-null marker leaves OrganizationTypeId null.
                        TraceTopics.Tracker.note("No Value Returned for organization.OrganizationTypeId (transactionData.ResultSet.Tables[0].Rows[3][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for isactive
                // Here is isactive when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.IsActive = default(bool?);

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // The IsActive marker is compared with IntegerNull. Any other marker falls
                        // through to the value test.
                        TraceTopics.Tracker.note("organization.IsActive:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.IsActive = (transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1") ? true : false;
                        // IsActive has three possible results: true for "1", false for any other
                        // non-empty text, and null for an empty cell or the null marker.
                        TraceTopics.Tracker.note("organization.IsActive:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", organization.IsActive);
                    }
                    else
                    {
                        // An empty value column leaves IsActive null rather than false.
                        TraceTopics.Tracker.note("No Value Returned for organization.IsActive (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    // This throw fires when table 0 has five rows or fewer, so row 4 does not
                    // exist.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for isprivate
                // Here is isprivate when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.IsPrivate = default(bool?);

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // IsPrivate uses the same IntegerNull marker test as IsActive.
                        TraceTopics.Tracker.note("organization.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.IsPrivate = (transactionData.ResultSet.Tables[0].Rows[5][3].ToString() == "1") ? true : false;
                        // As with IsActive, only "1" gives true, and other non-empty text gives
                        // false.
                        TraceTopics.Tracker.note("organization.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", organization.IsPrivate);
                    }
                    else
                    {
                        // An empty value column leaves IsPrivate null.
                        TraceTopics.Tracker.note("No Value Returned for organization.IsPrivate (transactionData.ResultSet.Tables[0].Rows[5][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for ownerid
                // Here is ownerid when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.OwnerId = null;

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // A StringNull marker on row 6 leaves OwnerId null.
                        TraceTopics.Tracker.note("organization.OwnerId:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.OwnerId = transactionData.ResultSet.Tables[0].Rows[6][3].ToString();
                        // OwnerId is copied as text without any conversion.
                        TraceTopics.Tracker.note("organization.OwnerId:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", organization.OwnerId);
                    }
                    else
                    {
                        // An empty value column also leaves OwnerId null.
                        TraceTopics.Tracker.note("No Value Returned for organization.OwnerId (transactionData.ResultSet.Tables[0].Rows[6][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for OrganizationExid
                // Here is OrganizationExid when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.ExternalId = null;

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // A StringNull marker on row 7 leaves ExternalId null.
                        TraceTopics.Tracker.note("organization.ExternalId:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.ExternalId = transactionData.ResultSet.Tables[0].Rows[7][3].ToString();
                        // ExternalId is copied as text from column 3 of row 7.
                        TraceTopics.Tracker.note("organization.ExternalId:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", organization.ExternalId);
                    }
                    else
                    {
                        // An empty value column leaves ExternalId null.
                        TraceTopics.Tracker.note("No Value Returned for organization.ExternalId (transactionData.ResultSet.Tables[0].Rows[7][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for OrganizationExidSource
                // Here is OrganizationExidSource when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.ExternalSource = null;

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // A StringNull marker on row 8 leaves ExternalSource null.
                        TraceTopics.Tracker.note("organization.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.ExternalSource = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
                        // ExternalSource is copied as text without any conversion.
                        TraceTopics.Tracker.note("organization.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", organization.ExternalSource);
                    }
                    else
                    {
                        // An empty value column leaves ExternalSource null.
                        TraceTopics.Tracker.note("No Value Returned for organization.ExternalSource (transactionData.ResultSet.Tables[0].Rows[8][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for siteid
                // Here is siteid when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 9)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.SiteId = default(long?);

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // SiteId is tested against IntegerNull, as an integer output.
                        TraceTopics.Tracker.note("organization.SiteId:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.SiteId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]);
                        // SiteId is converted from the cell object with Convert.ToInt64.
                        // Non-numeric text throws FormatException outside the IceLibException
                        // path.
                        TraceTopics.Tracker.note("organization.SiteId:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", organization.SiteId);
                    }
                    else
                    {
                        // An empty value column leaves SiteId null.
                        TraceTopics.Tracker.note("No Value Returned for organization.SiteId (transactionData.ResultSet.Tables[0].Rows[9][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for ApplicationOrganizationId
                // Here is ApplicationOrganizationId when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 10)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.ApplicationOrganizationId = null;

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // A StringNull marker on row 10 leaves ApplicationOrganizationId null.
                        TraceTopics.Tracker.note("organization.ApplicationOrganizationId:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.ApplicationOrganizationId = transactionData.ResultSet.Tables[0].Rows[10][3].ToString();
                        // ApplicationOrganizationId is kept as text even when it looks numeric.
                        TraceTopics.Tracker.note("organization.ApplicationOrganizationId:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", organization.ApplicationOrganizationId);
                    }
                    else
                    {
                        // An empty value column leaves ApplicationOrganizationId null.
                        TraceTopics.Tracker.note("No Value Returned for organization.ApplicationOrganizationId (transactionData.ResultSet.Tables[0].Rows[10][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for unknownindividualid
                // Here is unknownindividualid when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 11)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.UnknownIndividualId = null;

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // A StringNull marker on row 11 leaves UnknownIndividualId null.
                        TraceTopics.Tracker.note("organization.UnknownIndividualId:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.UnknownIndividualId = transactionData.ResultSet.Tables[0].Rows[11][3].ToString();
                        // UnknownIndividualId is copied as text from column 3 of row 11.
                        TraceTopics.Tracker.note("organization.UnknownIndividualId:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", organization.UnknownIndividualId);
                    }
                    else
                    {
                        // An empty value column leaves UnknownIndividualId null.
                        TraceTopics.Tracker.note("No Value Returned for organization.UnknownIndividualId (transactionData.ResultSet.Tables[0].Rows[11][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for modifydatetime
                // Here is modifydatetime when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 12)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.ModifyDateTime = default(DateTime?);

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.DateTimeNull)
                    {
                        // ModifyDateTime uses the DateTimeNull marker, matching the DateTime type
                        // of its parameter.
                        TraceTopics.Tracker.note("organization.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        string s = transactionData.ResultSet.Tables[0].Rows[12][3].ToString();
                        // The text is parsed with invariant culture, so the same output reads the
                        // same under any thread culture. Text that DateTime.Parse cannot read
                        // throws FormatException.
                        organization.ModifyDateTime = s != null && s != string.Empty ? (DateTime?)DateTime.Parse(s, DateTimeFormatInfo.InvariantInfo) : (DateTime?)null;
                        TraceTopics.Tracker.note("organization.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", organization.ModifyDateTime);
                    }
                    else
                    {
                        // An empty value column leaves ModifyDateTime null.
                        TraceTopics.Tracker.note("No Value Returned for organization.ModifyDateTime (transactionData.ResultSet.Tables[0].Rows[12][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                //--setting output and member values for version
                // Here is version when set.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 13)
                {
                    // Initialize the value to null so any weirdness from newly created objects gets initialized if 
                    // the query doesn't return any results.
                    organization.Version = default(long?);

                    // Check for NULL
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        // Version is the last output read. Any rows of table 0 past index 13 are
                        // ignored.
                        TraceTopics.Tracker.note("organization.Version:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)
                    {
                        // Set the object to the value in the result set.
                        organization.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]);
                        // Version is converted from the cell object with Convert.ToInt64, like
                        // OrganizationTypeId and SiteId.
                        TraceTopics.Tracker.note("organization.Version:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", organization.Version);
                    }
                    else
                    {
                        // An empty value column leaves Version null.
                        TraceTopics.Tracker.note("No Value Returned for organization.Version (transactionData.ResultSet.Tables[0].Rows[13][3])");
                    }
                }
                else
                {
                    // Fewer than 14 rows in table 0 ends here. This is the last structural check
                    // before the method succeeds.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //Success
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The scope is reset before the result is built. The constructor receives the
                // organization and the four collections in the same order their tables were read.
                return new OrganizationDetails(organization, locationViews, organizationAddresses, organizationInteractionAddresses, organizationTrackerAttributeViews);

            }
            else
            {
                // A false return from Execute skips all result parsing. The scope is still reset,
                // so the settings chosen at the start do not remain after the failure.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The exception carries only the generic execution-error string. The cause is in
                // WarningMessage.
                IceLibException transactionException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                // The trace records the warning message from transactionData so the failure reason
                // appears in the log.
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                // Unlike the format-error paths, which compose their own LastError text, this path
                // stores the warning message exactly as transactionData holds it.
                TransactionClient.LastError = transactionData.WarningMessage;
                throw transactionException;
            }
        }
        //--End output location tracker4d.xdb transaction: spintx_get_OrgDetails.

        #endregion
    }
}
