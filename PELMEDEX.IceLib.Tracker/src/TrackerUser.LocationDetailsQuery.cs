/*
 * Fetches one location tracker record by its instance id through a stored-procedure transaction
 * and turns the output into a LocationDetails object. The method builds a TransactionData with one
 * input and fourteen typed output parameters, adjusts the shared TransactionClient scope settings,
 * and runs it through TransactionClient.Execute. On success it reads three data tables in order,
 * each optionally preceded by a row-count table that it skips, into collections of addresses,
 * interaction addresses and attribute views. It then reads the scalar values from fixed rows of
 * table 0 into a Location and an organization name. Each failure it detects resets the shared
 * scope, writes detail to TransactionClient.LastError and the trace, and throws IceLibException.
 */
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using Trace = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Provides access to a user's tracking history.
	/// </summary>
	public partial class TrackerUser
	{
        /// <summary>
        /// Gets the details of a location tracker indicated by the id.
        /// </summary>
        /// <param name="id">The Instance Id of the location tracker to retrieve.</param>
        /// <returns>A LocationDetails object containing the details of the indicated location tracker instance.</returns>
        private LocationDetails GetLocationDetailsImpl(string id)
        {
            // Scratch holder for the text of one cell before it is parsed. It is reused for every
            // table and every nullable numeric or date column, so its value is only meaningful
            // between the assignment and the parse that directly follows it.
            string wStringValue;
            // Index into transactionData.ResultSet.Tables. Table 0 is set aside for the scalar
            // values read at the end, so the data tables are walked from index 1 upward, moving
            // one step per table plus one more for each row-count table skipped.
            int curTable;
            // Filled only from rows 1 to 13 of table 0. Each field read there is first set to
            // null, so a field ends up null whenever its type code marks it as null or its value
            // cell is empty.
            Location retLocation = new Location();
            // Starts as string.Empty and is only replaced by a non-empty cell text from row 14 of
            // table 0. It is never set to null, so the LocationDetails built at the end always
            // receives a string, empty when no name came back.
            string organizationName = string.Empty;
            // Gets one entry per data row of the first data table, in row order. If that table has
            // only its column-name row, the loop adds nothing and the collection stays empty, with
            // no error.
            Collection<LocationAddress> retLocationAddresses = new Collection<LocationAddress>();
            // Gets one entry per data row of the second data table, in row order, and stays empty
            // when that table has no data rows.
            Collection<LocationInteractionAddress> retLocationInteractionAddresses = new Collection<LocationInteractionAddress>();
            // Gets one entry per data row of the third data table, in row order, and stays empty
            // when that table has no data rows.
            Collection<TrackerAttributeView> retLocationTrackerAttributeViews = new Collection<TrackerAttributeView>();

            // Create the transactionData.
            TransactionData transactionData = new TransactionData();
            // The procedure name and the transaction name are both sent with the request. The
            // transaction name also appears in the verbose trace written just before execution.
            transactionData.ProcedureName = "GetLocDetails";
            transactionData.TransactionName = "spintx_get_LocDetails";

            // The provider is replaced only while it still holds its default value. A caller that
            // has already set a non-default provider on the shared scope keeps that choice.
            // Because this scope belongs to TransactionClient and not to this call, every exit
            // this method raises itself calls Reset on it.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";

            // The same rule applies here: read-only is forced to true only when the setting is
            // still at its default. A non-default value set earlier by the caller is left
            // unchanged.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;

            // Input parameter {1}:  @instid
            TransactionParameter instIdParameter = new TransactionParameter();
            instIdParameter.Type = ParameterType.In;
            // When id is null the Value is simply not assigned. The parameter is still added and
            // sent, so a null id does not fail here; whatever happens next depends on what
            // TransactionParameter holds by default and on how the procedure handles it.
            if (id != null) instIdParameter.Value = id.ToString();
            instIdParameter.DataType = ParameterDataType.String;
            // Parameters are added by position, and the {n} in each comment is that position.
            // Moving, inserting or removing an Add call changes which parameter lines up with
            // which procedure argument.
            transactionData.Parameters.Add(instIdParameter);
            // Output variable {2}:  @owner
            TransactionParameter ownerParameter = new TransactionParameter();
            ownerParameter.Type = ParameterType.Out;
            ownerParameter.DataType = ParameterDataType.String;
            // Output parameters are declared with a direction and a data type only. After Execute
            // this method never reads these objects back. It reads every output value from rows of
            // result table 0 instead.
            transactionData.Parameters.Add(ownerParameter);
            // Output variable {3}:  @islocation
            TransactionParameter isLocationParameter = new TransactionParameter();
            isLocationParameter.Type = ParameterType.Out;
            isLocationParameter.DataType = ParameterDataType.String;
            // Every output is declared the same way: direction Out, a data type, and then added in
            // order. The local variable names here are not used again after each Add.
            transactionData.Parameters.Add(isLocationParameter);
            // Output variable {4}:  @phonenumb
            TransactionParameter externalIdParameter = new TransactionParameter();
            externalIdParameter.Type = ParameterType.Out;
            externalIdParameter.DataType = ParameterDataType.String;
            // Like the other outputs, this one is given only a type and an Out direction. Its
            // value is taken later by row position in table 0, not through this object.
            transactionData.Parameters.Add(externalIdParameter);
            // Output variable {5}:  @phonetype
            TransactionParameter externalSourceParameter = new TransactionParameter();
            externalSourceParameter.Type = ParameterType.Out;
            externalSourceParameter.DataType = ParameterDataType.String;
            // Declared as a string output. Later the code reads table 0 by row index, not by
            // parameter name, so the order of these Add calls and the row layout the reading code
            // expects have to change together.
            transactionData.Parameters.Add(externalSourceParameter);
            // Output variable {6}:  @sitenumb
            TransactionParameter siteidParameter = new TransactionParameter();
            siteidParameter.Type = ParameterType.Out;
            siteidParameter.DataType = ParameterDataType.String;
            // Declared as a string output, while the reading code for SiteId converts the returned
            // cell with Convert.ToInt64.
            transactionData.Parameters.Add(siteidParameter);
            // Output variable {7}:  @appnumb
            TransactionParameter appLocIdParameter = new TransactionParameter();
            appLocIdParameter.Type = ParameterType.Out;
            appLocIdParameter.DataType = ParameterDataType.String;
            // String output. Like the others, it only sets up what the procedure is asked to
            // return.
            transactionData.Parameters.Add(appLocIdParameter);
            // Output variable {8}:  @unknownid
            TransactionParameter unknownIndividualParameter = new TransactionParameter();
            unknownIndividualParameter.Type = ParameterType.Out;
            unknownIndividualParameter.DataType = ParameterDataType.String;
            // String output. Its value is read back later as text, not parsed.
            transactionData.Parameters.Add(unknownIndividualParameter);
            // Output variable {9}:  @modifydt
            TransactionParameter modifyDateParameter = new TransactionParameter();
            modifyDateParameter.Type = ParameterType.Out;
            modifyDateParameter.DataType = ParameterDataType.String;
            // Declared as a string output, while the reading code for ModifyDateTime parses the
            // returned text with DateTime.Parse under the invariant culture.
            transactionData.Parameters.Add(modifyDateParameter);
            // Output variable {10}:  @version
            TransactionParameter versionParameter = new TransactionParameter();
            versionParameter.Type = ParameterType.Out;
            versionParameter.DataType = ParameterDataType.Integer;
            // This and the outputs at positions 13 and 14 are the only ones not declared as
            // String. Here the type is Integer.
            transactionData.Parameters.Add(versionParameter);
            // Output variable {11}:  @locationname
            TransactionParameter locationNameParameter = new TransactionParameter();
            locationNameParameter.Type = ParameterType.Out;
            locationNameParameter.DataType = ParameterDataType.String;
            // String output. Like every output here, it gets no initial Value.
            transactionData.Parameters.Add(locationNameParameter);
            // Output variable {12}:  @orgname
            TransactionParameter orgnameParameter = new TransactionParameter();
            orgnameParameter.Type = ParameterType.Out;
            orgnameParameter.DataType = ParameterDataType.String;
            // String output. The value used for organizationName is taken from row 14 of table 0.
            transactionData.Parameters.Add(orgnameParameter);
            // Output variable {13}:  @active
            TransactionParameter isActiveParameter = new TransactionParameter();
            isActiveParameter.Type = ParameterType.Out;
            isActiveParameter.DataType = ParameterDataType.Boolean;
            // Declared with the Boolean data type. The reading code for IsActive turns the
            // returned text into a bool by testing for "1".
            transactionData.Parameters.Add(isActiveParameter);
            // Output variable {14}:  @private
            TransactionParameter isPrivateParameter = new TransactionParameter();
            isPrivateParameter.Type = ParameterType.Out;
            isPrivateParameter.DataType = ParameterDataType.Integer;
            // Declared with the Integer data type. The reading code for IsPrivate also turns the
            // returned text into a bool by testing for "1".
            transactionData.Parameters.Add(isPrivateParameter);
            // Output variable {15}:  @insertdt
            TransactionParameter insertDateTimeParameter = new TransactionParameter();
            insertDateTimeParameter.Type = ParameterType.Out;
            insertDateTimeParameter.DataType = ParameterDataType.String;
            // This is the last parameter, at position 15. Together with the input there are
            // fifteen parameters in total.
            transactionData.Parameters.Add(insertDateTimeParameter);

            // Writes the full transaction data, including the id, to the verbose trace before the
            // call. This lets a failed request be matched to what was sent.
            Trace.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by ref, so it may hand back a different object. Everything
            // below therefore reads ResultSet and WarningMessage only through transactionData. A
            // false return skips all result reading and falls through to the execution-error path
            // at the end.
            if (TransactionClient.Execute(ref transactionData))
            {
                Trace.Tracker.note("Result Sets: ");
                // Set to 0 and then incremented, so the first table examined is index 1. Table 0
                // is not walked here; it is read last, row by row, for the scalar values.
                curTable = 0;
                curTable++;
                // Spots a row-count table: at least one row, exactly one column, and a row 0 cell
                // equal to ResultSetTypes.RowCount. The && order matters, because long.Parse runs
                // only after the row and column tests pass. For example, if table 1 is such a
                // table, curTable moves to 2 and the addresses are read from table 2.
                if (transactionData.ResultSet.Tables[curTable].Rows.Count >= 1 && transactionData.ResultSet.Tables[curTable].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curTable].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    // At most one row-count table is skipped at this position. A second one in a
                    // row would be treated as the address table.
                    Trace.Tracker.note("Result set {} is a row count result set.  Skipping.", curTable);
                    // Increment curTable
                    curTable++;
                }
                // Checked after a possible skip. For example, with 2 tables where table 1 is a
                // row-count table, curTable becomes 2, which equals Tables.Count, so the method
                // fails here instead of indexing past the end.
                if (curTable >= transactionData.ResultSet.Tables.Count)
                {
                    // The shared scope is reset before the throw, so the provider and read-only
                    // changes made at the top are not left in place by this exit.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // The figure shown as the number of result sets is Tables.Count - 1, which is
                    // the highest valid index. With 3 tables and curTable 3, the text reads index
                    // 3 against 2.
                    Trace.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curTable, transactionData.ResultSet.Tables.Count - 1);
                    // The index detail goes into LastError and the trace only. The exception
                    // itself carries the generic DataFormatErrorString, so callers who need the
                    // cause must read LastError.
                    TransactionClient.LastError = "The current result set index (" + curTable + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    // Every data-format failure in this method throws this same exception type
                    // with this same message. Only LastError and the trace tell the failures
                    // apart.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Since the first row of the resultset contains the column names, start at row "index" = 1.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curTable].Rows.Count; curRow++)
                {
                    // A new object is built for each data row and filled from columns 0 to 11. It
                    // is added to the collection only after all twelve columns are read, so a row
                    // that fails part-way never appears in the result.
                    LocationAddress locationAddress = new LocationAddress();
                    // column {1} maps to LocationAddress.AddressInstanceId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 0)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][0].ToString();
                        // An empty cell becomes a null id. Text that is not a valid integer makes
                        // long.Parse throw, and that exception leaves this method as it is, not as
                        // an IceLibException. For example, "42" gives 42 and "" gives null.
                        locationAddress.AddressInstanceId = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationAddresses[{}].AddressInstanceId = {}", curRow, locationAddress.AddressInstanceId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        // The message names the column index that was missing and the actual
                        // column count. For example, a 1-column table reports index 1 against a
                        // count of 1 at the next guard down.
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 0, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 0 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        // Same pattern as every column guard: reset the shared scope, trace, set
                        // LastError, then throw the generic data-format exception.
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {2} maps to LocationAddress.AddressTypeId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 1)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][1].ToString();
                        // The type id follows the same empty-to-null rule as column 0, so a
                        // missing type comes back as null, not as 0.
                        locationAddress.AddressTypeId = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationAddresses[{}].AddressTypeId = {}", curRow, locationAddress.AddressTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 1, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 1 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {3} maps to LocationAddress.LocationId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 2)
                    {
                        // String columns are copied as their cell text with no empty-to-null step.
                        // An empty cell therefore gives "" here, unlike the numeric columns, which
                        // give null.
                        locationAddress.LocationId = transactionData.ResultSet.Tables[curTable].Rows[curRow][2].ToString();
                        Trace.Tracker.note("locationAddresses[{}].LocationId = {}", curRow, locationAddress.LocationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 2, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 2 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {4} maps to LocationAddress.StreetAddress
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 3)
                    {
                        // The street address is copied as text, and the trace logs it at note
                        // level for each row.
                        locationAddress.StreetAddress = transactionData.ResultSet.Tables[curTable].Rows[curRow][3].ToString();
                        Trace.Tracker.note("locationAddresses[{}].StreetAddress = {}", curRow, locationAddress.StreetAddress);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 3, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 3 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {5} maps to LocationAddress.City
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 4)
                    {
                        // The city is copied as text. An empty cell stays "".
                        locationAddress.City = transactionData.ResultSet.Tables[curTable].Rows[curRow][4].ToString();
                        Trace.Tracker.note("locationAddresses[{}].City = {}", curRow, locationAddress.City);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 4, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 4 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {6} maps to LocationAddress.State
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 5)
                    {
                        // The state is copied as text with no trimming or checking.
                        locationAddress.State = transactionData.ResultSet.Tables[curTable].Rows[curRow][5].ToString();
                        Trace.Tracker.note("locationAddresses[{}].State = {}", curRow, locationAddress.State);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 5, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 5 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {7} maps to LocationAddress.Zip
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 6)
                    {
                        // The zip is copied as text. It is kept as a string, so leading zeros
                        // survive.
                        locationAddress.Zip = transactionData.ResultSet.Tables[curTable].Rows[curRow][6].ToString();
                        Trace.Tracker.note("locationAddresses[{}].Zip = {}", curRow, locationAddress.Zip);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 6, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 6 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {8} maps to LocationAddress.Country
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 7)
                    {
                        // The country is copied as text. It is the last plain string column of
                        // this table.
                        locationAddress.Country = transactionData.ResultSet.Tables[curTable].Rows[curRow][7].ToString();
                        Trace.Tracker.note("locationAddresses[{}].Country = {}", curRow, locationAddress.Country);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 7, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 7 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {9} maps to LocationAddress.IsDefault
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 8)
                    {
                        // Only the exact text "1" gives true. "0", "", "True" or any other value
                        // gives false, so this flag is never null.
                        locationAddress.IsDefault = transactionData.ResultSet.Tables[curTable].Rows[curRow][8].ToString() == "1" ? true : false;
                        Trace.Tracker.note("locationAddresses[{}].IsDefault = {}", curRow, locationAddress.IsDefault);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 8, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 8 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {10} maps to LocationAddress.IsDefaultAddressForIndividual
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 9)
                    {
                        // Same "1"-only rule as IsDefault: every other cell text, empty included,
                        // yields false.
                        locationAddress.IsDefaultAddressForIndividual = transactionData.ResultSet.Tables[curTable].Rows[curRow][9].ToString() == "1" ? true : false;
                        Trace.Tracker.note("locationAddresses[{}].IsDefaultAddressForIndividual = {}", curRow, locationAddress.IsDefaultAddressForIndividual);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 9, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 9 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {11} maps to LocationAddress.SystemInsertDate
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 10)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][10].ToString();
                        // An empty cell gives null. Other text is parsed with the invariant format
                        // info, so the result does not depend on the thread's culture. Text that
                        // cannot be parsed throws out of the method as the parse exception.
                        locationAddress.SystemInsertDate = (wStringValue == null || wStringValue == "") ? (DateTime?)null : DateTime.Parse(wStringValue, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        Trace.Tracker.note("locationAddresses[{}].SystemInsertDate = {}", curRow, locationAddress.SystemInsertDate);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 10, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 10 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {12} maps to LocationAddress.Version
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 11)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][11].ToString();
                        // The version follows the empty-to-null rule. A non-numeric value throws
                        // from long.Parse.
                        locationAddress.Version = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationAddresses[{}].Version = {}", curRow, locationAddress.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 11, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 11 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // The object is added only after all twelve columns succeed, so the collection
                    // holds complete rows in the same order as the table.
                    retLocationAddresses.Add(locationAddress);
                }
                // Increment curTable
                curTable++;
                // The same row-count test is run on the table after the address table. Note that
                // Tables[curTable] is read here before the range check below, so the check only
                // guards the index reached after a skip.
                if (transactionData.ResultSet.Tables[curTable].Rows.Count >= 1 && transactionData.ResultSet.Tables[curTable].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curTable].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    Trace.Tracker.note("Result set {} is a row count result set.  Skipping.", curTable);
                    // Increment curTable
                    curTable++;
                }
                // If the skip moved past the last table, this fails with the same index message as
                // the first check. curTable equal to Tables.Count is out of range.
                if (curTable >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // As before, the figure shown is Tables.Count - 1, the highest valid index,
                    // not the count.
                    Trace.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curTable, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curTable + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Since the first row of the resultset contains the column names, start at row "index" = 1.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curTable].Rows.Count; curRow++)
                {
                    // Each data row of the second data table becomes one interaction address
                    // filled from columns 0 to 8, nine in all. The column layout differs from the
                    // address table, so indexes cannot be copied between the two loops.
                    LocationInteractionAddress locationInteractionAddress = new LocationInteractionAddress();
                    // column {1} maps to LocationInteractionAddress.InteractionAddressInstanceId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 0)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][0].ToString();
                        // Column 0 is the instance id. An empty cell gives null, and non-numeric
                        // text throws from long.Parse.
                        locationInteractionAddress.InteractionAddressInstanceId = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationInteractionAddresses[{}].InteractionAddressInstanceId = {}", curRow, locationInteractionAddress.InteractionAddressInstanceId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 0, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 0 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {2} maps to LocationInteractionAddress.LocationId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 1)
                    {
                        // Here LocationId is column 1, while in the address table it is column 2.
                        // Each loop follows its own table's layout.
                        locationInteractionAddress.LocationId = transactionData.ResultSet.Tables[curTable].Rows[curRow][1].ToString();
                        Trace.Tracker.note("locationInteractionAddresses[{}].LocationId = {}", curRow, locationInteractionAddress.LocationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 1, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 1 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {3} maps to LocationInteractionAddress.InteractionAddressTypeId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 2)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][2].ToString();
                        // The type id uses the empty-to-null rule. For example, "" gives null and
                        // "3" gives 3.
                        locationInteractionAddress.InteractionAddressTypeId = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationInteractionAddresses[{}].InteractionAddressTypeId = {}", curRow, locationInteractionAddress.InteractionAddressTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 2, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 2 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {4} maps to LocationInteractionAddress.InteractionAddressSubtypeId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 3)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][3].ToString();
                        // The subtype id is parsed the same way as the type id, so both can be
                        // null independently.
                        locationInteractionAddress.InteractionAddressSubtypeId = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationInteractionAddresses[{}].InteractionAddressSubtypeId = {}", curRow, locationInteractionAddress.InteractionAddressSubtypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 3, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 3 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {5} maps to LocationInteractionAddress.Value
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 4)
                    {
                        // The value is copied as raw text with no parsing. An empty cell gives ""
                        // rather than null.
                        locationInteractionAddress.Value = transactionData.ResultSet.Tables[curTable].Rows[curRow][4].ToString();
                        Trace.Tracker.note("locationInteractionAddresses[{}].Value = {}", curRow, locationInteractionAddress.Value);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 4, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 4 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {6} maps to LocationInteractionAddress.IsDefault
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 5)
                    {
                        // Only "1" is true, and all other text is false, so the flag is never null
                        // even when the cell is empty.
                        locationInteractionAddress.IsDefault = transactionData.ResultSet.Tables[curTable].Rows[curRow][5].ToString() == "1" ? true : false;
                        Trace.Tracker.note("locationInteractionAddresses[{}].IsDefault = {}", curRow, locationInteractionAddress.IsDefault);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 5, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 5 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {7} maps to LocationInteractionAddress.IsDefaultAddressForIndividual
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 6)
                    {
                        // Same "1"-only rule. A value such as "true" would read as false.
                        locationInteractionAddress.IsDefaultAddressForIndividual = transactionData.ResultSet.Tables[curTable].Rows[curRow][6].ToString() == "1" ? true : false;
                        Trace.Tracker.note("locationInteractionAddresses[{}].IsDefaultAddressForIndividual = {}", curRow, locationInteractionAddress.IsDefaultAddressForIndividual);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 6, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 6 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {8} maps to LocationInteractionAddress.SystemInsertDate
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 7)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][7].ToString();
                        // Parsed with invariant formatting. An empty cell gives a null date, and
                        // unparseable text throws from DateTime.Parse.
                        locationInteractionAddress.SystemInsertDate = (wStringValue == null || wStringValue == "") ? (DateTime?)null : DateTime.Parse(wStringValue, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        Trace.Tracker.note("locationInteractionAddresses[{}].SystemInsertDate = {}", curRow, locationInteractionAddress.SystemInsertDate);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 7, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 7 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {9} maps to LocationInteractionAddress.Version
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 8)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][8].ToString();
                        // The version column is the last of the nine columns. Empty gives null,
                        // and non-numeric text throws.
                        locationInteractionAddress.Version = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationInteractionAddresses[{}].Version = {}", curRow, locationInteractionAddress.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 8, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 8 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // The entry is added only after all nine columns are read, so partial rows
                    // never reach the collection.
                    retLocationInteractionAddresses.Add(locationInteractionAddress);
                }
                // Increment curTable
                curTable++;
                // The third row-count test looks at the table after the interaction address table,
                // with the same single-skip rule.
                if (transactionData.ResultSet.Tables[curTable].Rows.Count >= 1 && transactionData.ResultSet.Tables[curTable].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curTable].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    Trace.Tracker.note("Result set {} is a row count result set.  Skipping.", curTable);
                    // Increment curTable
                    curTable++;
                }
                // Fails when no table remains for the attribute views, for example when only three
                // tables came back and both earlier data tables used their positions.
                if (curTable >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // The message again reports Tables.Count - 1 as the limit. The full text also
                    // goes to LastError below.
                    Trace.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curTable, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + curTable + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Since the first row of the resultset contains the column names, start at row "index" = 1.
                for (int curRow = 1; curRow < transactionData.ResultSet.Tables[curTable].Rows.Count; curRow++)
                {
                    // Each data row of the third data table becomes one attribute view read from
                    // columns 0 to 3. Extra columns beyond index 3 are ignored.
                    TrackerAttributeView trackerAttributeView = new TrackerAttributeView();
                    // column {1} maps to TrackerAttributeView.Name
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 0)
                    {
                        // The name is copied as text. An empty cell gives "" rather than null.
                        trackerAttributeView.Name = transactionData.ResultSet.Tables[curTable].Rows[curRow][0].ToString();
                        Trace.Tracker.note("locationTrackerAttributeViews[{}].Name = {}", curRow, trackerAttributeView.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 0, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 0 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {2} maps to TrackerAttributeView.TrackerAttributeTypeId
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 1)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][1].ToString();
                        // The attribute type id is empty-to-null, and non-numeric text throws from
                        // long.Parse.
                        trackerAttributeView.TrackerAttributeTypeId = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationTrackerAttributeViews[{}].TrackerAttributeTypeId = {}", curRow, trackerAttributeView.TrackerAttributeTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 1, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 1 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {3} maps to TrackerAttributeView.Value
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 2)
                    {
                        // The value is kept as raw text. It is not parsed, whatever the attribute
                        // type is.
                        trackerAttributeView.Value = transactionData.ResultSet.Tables[curTable].Rows[curRow][2].ToString();
                        Trace.Tracker.note("locationTrackerAttributeViews[{}].Value = {}", curRow, trackerAttributeView.Value);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 2, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 2 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // column {4} maps to TrackerAttributeView.Version
                    if (transactionData.ResultSet.Tables[curTable].Columns.Count > 3)
                    {
                        wStringValue = transactionData.ResultSet.Tables[curTable].Rows[curRow][3].ToString();
                        // The version is empty-to-null, like the versions of the other two tables.
                        trackerAttributeView.Version = (wStringValue == null || wStringValue == "") ? (long?)null : long.Parse(wStringValue);
                        Trace.Tracker.note("locationTrackerAttributeViews[{}].Version = {}", curRow, trackerAttributeView.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Trace.Tracker.note("Error Details:  Column index ({}) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", 3, transactionData.ResultSet.Tables[curTable].Columns.Count);
                        TransactionClient.LastError = "Column index (" + 3 + ") out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curTable].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Added after its four columns are read. Once this loop ends, all three
                    // collections are complete and no further data tables are examined, even if
                    // more exist.
                    retLocationTrackerAttributeViews.Add(trackerAttributeView);
                }
                // Table 0 holds the scalar values, one per row from row 1 to row 14. Column 2 of
                // each row is a type code and column 3 is the value. Each row is checked and read
                // in order, so a table with 5 rows (0 to 4) sets LocationId, OrganizationId, Name
                // and IsActive and then fails on the check for row 5.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Cleared first so that both the null-type-code branch and the empty-value
                    // branch leave null. Only a non-empty value cell assigns a string.
                    retLocation.LocationId = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        // Reached when column 2 converts to the StringNull code. Convert.ToInt64
                        // on column 2 runs before any value test, so a non-numeric type code
                        // throws here as a conversion error.
                        Trace.Tracker.note("location.LocationId:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Copied as text only when column 3 is non-empty. The value is not trimmed
                        // or checked against the id that was passed in.
                        retLocation.LocationId = transactionData.ResultSet.Tables[0].Rows[1][3].ToString();
                        Trace.Tracker.note("location.LocationId:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", retLocation.LocationId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.LocationId (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // Table 0 has no row 1, so nothing could be read. This throws with the same
                    // generic message and with LastError giving the row count.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    // Cleared first, then set only from a non-null, non-empty row 2 value.
                    retLocation.OrganizationId = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("location.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Copied as text from row 2, column 3.
                        retLocation.OrganizationId = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        Trace.Tracker.note("location.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", retLocation.OrganizationId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.OrganizationId (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // Row 2 is missing. Any field already set on retLocation is discarded with the
                    // exception.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    // Row 3 feeds the name. It is cleared first, so an empty cell yields null
                    // rather than "".
                    retLocation.Name = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("location.Name:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        // Copied as text. The trace records the returned name at note level.
                        retLocation.Name = transactionData.ResultSet.Tables[0].Rows[3][3].ToString();
                        Trace.Tracker.note("location.Name:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", retLocation.Name);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.Name (transactionData.ResultSet.Tables[0].Rows[3][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // Cleared first. The null test for this row compares column 2 with
                    // IntegerNull.
                    retLocation.IsActive = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("location.IsActive:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        // Only "1" gives true, and any other non-empty text gives false. A null
                        // type code or an empty cell leaves null, so this flag has three possible
                        // states.
                        retLocation.IsActive = transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1" ? true : false;
                        Trace.Tracker.note("location.IsActive:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", retLocation.IsActive);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.IsActive (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    // Row 5 feeds IsPrivate. It is cleared first and tested against IntegerNull,
                    // like IsActive.
                    retLocation.IsPrivate = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("location.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        // Same three-state result: "1" is true, other non-empty text is false, and
                        // otherwise null.
                        retLocation.IsPrivate = transactionData.ResultSet.Tables[0].Rows[5][3].ToString() == "1" ? true : false;
                        Trace.Tracker.note("location.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", retLocation.IsPrivate);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.IsPrivate (transactionData.ResultSet.Tables[0].Rows[5][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    // Row 6 feeds the owner id. It is cleared first and checked against the
                    // StringNull code.
                    retLocation.OwnerId = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("location.OwnerId:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                    {
                        // Copied as text from row 6, column 3.
                        retLocation.OwnerId = transactionData.ResultSet.Tables[0].Rows[6][3].ToString();
                        Trace.Tracker.note("location.OwnerId:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", retLocation.OwnerId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.OwnerId (transactionData.ResultSet.Tables[0].Rows[6][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    // Row 7 feeds ExternalId. It is cleared first, then set only from non-empty
                    // text.
                    retLocation.ExternalId = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("location.ExternalId:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
                    {
                        // Copied as text. It is not parsed, even if it looks numeric.
                        retLocation.ExternalId = transactionData.ResultSet.Tables[0].Rows[7][3].ToString();
                        Trace.Tracker.note("location.ExternalId:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", retLocation.ExternalId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.ExternalId (transactionData.ResultSet.Tables[0].Rows[7][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
                {
                    // Row 8 feeds ExternalSource, with the same clear-then-fill rule.
                    retLocation.ExternalSource = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("location.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
                    {
                        // Copied as text from row 8, column 3.
                        retLocation.ExternalSource = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
                        Trace.Tracker.note("location.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", retLocation.ExternalSource);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.ExternalSource (transactionData.ResultSet.Tables[0].Rows[8][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 9)
                {
                    // Row 9 feeds SiteId. It is tested against IntegerNull and cleared first.
                    retLocation.SiteId = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("location.SiteId:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
                    {
                        // Convert.ToInt64 is applied to the cell object itself, not to its text,
                        // so the result depends on the cell's stored type. Text that is not a
                        // valid integer throws a conversion error.
                        retLocation.SiteId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]);
                        Trace.Tracker.note("location.SiteId:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", retLocation.SiteId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.SiteId (transactionData.ResultSet.Tables[0].Rows[9][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 10)
                {
                    // Row 10 feeds ApplicationLocationId, with the same clear-then-fill rule as
                    // the other string fields.
                    retLocation.ApplicationLocationId = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("location.ApplicationLocationId:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
                    {
                        // Copied as text from row 10, column 3.
                        retLocation.ApplicationLocationId = transactionData.ResultSet.Tables[0].Rows[10][3].ToString();
                        Trace.Tracker.note("location.ApplicationLocationId:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", retLocation.ApplicationLocationId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.ApplicationLocationId (transactionData.ResultSet.Tables[0].Rows[10][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 11)
                {
                    // Row 11 feeds UnknownIndividualId. It is cleared first and checked against
                    // StringNull.
                    retLocation.UnknownIndividualId = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("location.UnknownIndividualId:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
                    {
                        // Copied as text. It stays null when the row carries the null code or an
                        // empty value.
                        retLocation.UnknownIndividualId = transactionData.ResultSet.Tables[0].Rows[11][3].ToString();
                        Trace.Tracker.note("location.UnknownIndividualId:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", retLocation.UnknownIndividualId);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.UnknownIndividualId (transactionData.ResultSet.Tables[0].Rows[11][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 12)
                {
                    // Row 12 feeds ModifyDateTime. It is cleared first and tested against the
                    // DateTimeNull code.
                    retLocation.ModifyDateTime = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.DateTimeNull)
                    {
                        Trace.Tracker.note("location.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length > 0)
                    {
                        wStringValue = transactionData.ResultSet.Tables[0].Rows[12][3].ToString();
                        // Parsed with the invariant format info, so the result does not depend on
                        // culture. The outer length test already rules out an empty string here,
                        // and unparseable text throws from DateTime.Parse.
                        retLocation.ModifyDateTime = (wStringValue == null || wStringValue == "") ? (DateTime?)null : DateTime.Parse(wStringValue, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        Trace.Tracker.note("location.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", retLocation.ModifyDateTime);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.ModifyDateTime (transactionData.ResultSet.Tables[0].Rows[12][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                if (transactionData.ResultSet.Tables[0].Rows.Count > 13)
                {
                    // Row 13 feeds Version, tested against IntegerNull.
                    retLocation.Version = null;
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("location.Version:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)
                    {
                        // Like SiteId, this converts the raw cell object with Convert.ToInt64, so
                        // both a numeric cell and numeric text are accepted.
                        retLocation.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]);
                        Trace.Tracker.note("location.Version:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", retLocation.Version);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for location.Version (transactionData.ResultSet.Tables[0].Rows[13][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Row 14 feeds the local organizationName, not a Location field. There is no reset
                // to null, so a null code or an empty cell leaves the initial string.Empty in
                // place.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 14)
                {
                    // Result set value is null or type doesn't match, therefore we will return a NULL value to calling application.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[14][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        Trace.Tracker.note("organizationName:  transactionData.ResultSet.Tables[0].Rows[14][3] = NULL");
                    }
                    // Convert returned value here.
                    else if (transactionData.ResultSet.Tables[0].Rows[14][3].ToString().Length > 0)
                    {
                        // Replaced only with non-empty text, which keeps organizationName non-null
                        // on every path that returns.
                        organizationName = transactionData.ResultSet.Tables[0].Rows[14][3].ToString();
                        Trace.Tracker.note("organizationName:  transactionData.ResultSet.Tables[0].Rows[14][3] = {}", organizationName);
                    }
                    else
                    {
                        Trace.Tracker.note("No Value Returned for organizationName (transactionData.ResultSet.Tables[0].Rows[14][3])");
                    }
                }
                else
                {
                    // Even this last row is required. A table 0 with exactly 14 rows (0 to 13)
                    // fails here after every Location field has been read.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (14) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (14) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // The success path also resets the shared scope, just before building the result,
                // so the next transaction starts from default settings.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // Bundles the Location, the organization name and the three collections. The
                // collections are handed over as the same objects that were filled above.
                return new LocationDetails(retLocation, organizationName, retLocationAddresses, retLocationInteractionAddresses, retLocationTrackerAttributeViews);
            }
            // Reached only when Execute returned false. The scope is reset before anything else is
            // done.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            // The exception carries the generic TransactionExecutionErrorString. The server's
            // WarningMessage goes only to the trace and to LastError.
            IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            Trace.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
            // LastError is set to the warning text, so a caller catching the exception can read
            // what the server reported.
            TransactionClient.LastError = transactionData.WarningMessage;
            // Thrown after LastError is set, so by the time a caller sees the exception, LastError
            // already describes this failure.
            throw ex;
        }
    }
}
