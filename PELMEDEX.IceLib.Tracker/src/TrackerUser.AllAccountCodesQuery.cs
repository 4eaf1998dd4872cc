/*
 * Fetches every multipart account code through one read-only transaction and turns each data row
 * into a MultipartAccountCodeExtended. The method builds a fresh TransactionData, adjusts the
 * provider and ReadOnly settings on the shared
 * TransactionClient.TransactionSettingsTransactionScope, executes it, finds the data table that
 * follows an optional row-count table, and then reads 44 fixed column positions per row. It
 * touches two pieces of shared state. The transaction scope is reset before the method returns or
 * throws IceLibException, and TransactionClient.LastError receives the detail text of every
 * IceLibException raised here. Row mapping is all or nothing: any failing row ends the call with
 * no collection returned.
 */
using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Directories;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser 
	{
		/// <summary>
		/// Runs the read-only transaction that lists every multipart account code and maps each
		/// data row into one MultipartAccountCodeExtended. The data table must have at least 44
		/// columns (indexes 0 to 43). Before every return and every IceLibException thrown here,
		/// TransactionClient.TransactionSettingsTransactionScope.Reset is called.
		/// </summary>
		private Collection<PELMEDEX.IceLib.Tracker.MultipartAccountCodeExtended> GetAllMultipartAccountCodesImpl()
		{
			// A fresh TransactionData per call keeps any ResultSet or WarningMessage from an
			// earlier call out of this one. No parameters are added to it anywhere below, so every
			// call sends the same request and the method needs no arguments.
			TransactionData transactionData = new TransactionData();
			// Both the procedure name and the transaction name are set on the same request. The
			// trace before execution reports only the transaction name.
			transactionData.ProcedureName = "GetFullAccountCodeInfo";
			// Both names are fixed strings. The result therefore depends only on what Execute
			// returns for this request and on the provider and ReadOnly values placed on the scope
			// next.
			transactionData.TransactionName = "spintx_GetAllMultipartAccountCodes";
			// The provider is replaced only while the shared scope still holds the default value.
			// A provider a caller put on the scope before this call is kept and used. Reset is
			// called at each exit below.
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				// From this assignment until one of the Reset calls below, this provider string
				// stays on the shared scope, so the Execute call further down runs with it.
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}
			// Same rule as the provider: ReadOnly is forced only when it still equals the default.
			// bool.Parse("True") yields true.
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				// Worked case: if TransactionSettingDefaults.ReadOnly is false, a scope still at
				// false becomes true. If the default is itself true, this branch writes true over
				// true and nothing changes.
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = bool.Parse("True");
			}
			// This trace comes after both scope settings are applied and just before Execute, so
			// it is the last trace before the transaction runs.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
			// Execute takes the data by ref, so ResultSet and WarningMessage are read from
			// whatever the variable holds afterwards. A false result goes to the else branch at
			// the end, which uses WarningMessage as the recorded error.
			if (TransactionClient.Execute(ref transactionData))
			{
				// This note opens the success-path trace. Each mapped row then adds 44 field
				// notes, plus a warning whenever column 10 is empty. For example, 4 rows give 3
				// records and 132 field notes.
				TraceTopics.Tracker.note("Result Sets: ");
				// Table 0 is never read, because the index is raised to 1 before any table is
				// looked at. Table 1 is the data table unless it passes the row-count test that
				// follows.
				int curResultSet = 0;
				// Table 1 is skipped only if it has exactly one column and at least one row, and
				// its first cell parses to 2. The && checks short-circuit, so Rows[0][0] is read
				// only once the table and a row exist. If that cell is not an integer, including
				// "" from a DBNull, long.Parse throws FormatException instead of IceLibException.
				// Example: tables [t0, {one column, "2"}, data] put the data at index 2. Tables
				// [t0, data] leave it at index 1.
				curResultSet++;
				//DataRowCount
				if ((transactionData.ResultSet.Tables.Count > curResultSet) && (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1)
					&& (transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1) && (long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
				{
					// curResultSet has been raised only once when this runs, so the index in this
					// note is always 1.
					TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
					// The data table is expected right after the skipped row-count table.
					curResultSet++;
				}
				// The index can run past the tables in two cases: only table 0 came back (Count 1,
				// index 1), or table 1 was skipped with nothing after it (Count 2, index 2). The
				// message reports Count - 1, the highest valid index, as the number of result
				// sets. With 2 tables it says "(1)".
				if (curResultSet >= transactionData.ResultSet.Tables.Count)
				{
					// The reset comes before the traces and the throw, so this call's provider and
					// ReadOnly settings do not stay on the shared scope after the failure.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
					// The first {} in the note receives curResultSet and the second receives
					// Tables.Count - 1, in the same order as the LastError text built next.
					TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
					// LastError is written after Reset and before the throw, so a caller that
					// catches the IceLibException can read this index detail from
					// TransactionClient.LastError straight away.
					TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[]." + "";
					// The exception carries only the generic DataFormatErrorString. The index
					// detail is available only through the trace and TransactionClient.LastError.
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// This collection is returned even when no row is mapped. The caller gets an empty
				// collection rather than null.
				Collection<PELMEDEX.IceLib.Tracker.MultipartAccountCodeExtended> multipartAccountCode = new Collection<PELMEDEX.IceLib.Tracker.MultipartAccountCodeExtended>();
				// Row 0 of the data table is never mapped, because the loop starts at 1. Example:
				// 4 rows give 3 records, built from rows 1 to 3. A table with 0 or 1 rows returns
				// an empty collection. In that case none of the column checks below run, so a
				// table with too few columns is not reported.
				for (int i = 1; i < transactionData.ResultSet.Tables[curResultSet].Rows.Count; i++)
				{
					// A new record is made for each row. It is added only after all 44 columns
					// have been read, so a row that fails never reaches the collection. The throw
					// also discards the records already gathered.
					PELMEDEX.IceLib.Tracker.MultipartAccountCodeExtended multipartAccountCodeT = new PELMEDEX.IceLib.Tracker.MultipartAccountCodeExtended();
					// Every DataRow in a table shares the table's column count. A table that is
					// too narrow therefore fails on row 1, at the first missing index.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
					{
						// Column 0 is the work item id, as in GetIndividualMultipartAccountCodes,
						// taken as text like the other id columns.
						string stringField = transactionData.ResultSet.Tables[curResultSet].Rows[i][0].ToString();
						// stringField is used only for column 0. Every later column assigns the
						// cell's ToString directly to its property, with the same effect.
						multipartAccountCodeT.WorkItemId = stringField;
						// The traced index is the row index i, which is one more than the record's
						// position in the returned collection. Row 1 becomes item 0.
						TraceTopics.Tracker.note("accountCodes[{}].WorkItemId = {}", i, multipartAccountCodeT.WorkItemId);
					}
					else
					{
						// Every missing-column branch follows the same order: reset the scope,
						// trace the error, store the detail in LastError, then throw with the
						// generic DataFormatErrorString. The detail text names the missing column
						// index and the actual column count.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						// Reaching this branch means Columns.Count is 0. The loop body runs only
						// when there are at least two rows, so a table with no columns and two or
						// more rows fails here on row 1 before any property is set.
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						// The detail names Tables[curResultSet] as literal text, not by its value.
						// This note and the LastError below therefore carry the column count but
						// not the table index.
						TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						// Example: with no columns at all, LastError names column index (0) and
						// ends with "Column count is 0.".
						TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Without this guard, Rows[i][1] on a one-column table would throw
					// IndexOutOfRangeException from the DataRow indexer and skip both Reset and
					// LastError. Each guard sends that case down the IceLibException path instead.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
					{
						// String fields take the cell's ToString. A DBNull cell gives "" rather
						// than null, and this holds for every string column mapped below.
						multipartAccountCodeT.AccountCode = transactionData.ResultSet.Tables[curResultSet].Rows[i][1].ToString();
						// The note reads the property back after it is set rather than reading the
						// cell, so the trace shows what the record holds.
						TraceTopics.Tracker.note("accountCodes[{}].AccountCode = {}", i, multipartAccountCodeT.AccountCode);
					}
					else
					{
						// Only a one-column data table gets here. At index 1, such a table must
						// have a first cell that parses to an integer other than the row-count
						// marker, or the test before the loop would have skipped it or thrown. At
						// index 2, any content reaches this point.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						// Here LastError ends with "Column count is 1.", which pairs the failed
						// index (1) with the width that caused the failure.
						TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// The guards run in column order, so the first guard to fail is the one whose
					// index equals Columns.Count. Example: a two-column table sets WorkItemId and
					// AccountCode on row 1 and then fails here.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
					{
						// Columns 2 to 4 are UserCode1 to UserCode3, and columns 5 to 7 are
						// Description1 to Description3, in that order.
						multipartAccountCodeT.UserCode1 = transactionData.ResultSet.Tables[curResultSet].Rows[i][2].ToString();
						// User codes are copied as text with no trimming or parsing. An integer
						// cell holding 5 is stored as "5".
						TraceTopics.Tracker.note("accountCodes[{}].UserCode1 = {}", i, multipartAccountCodeT.UserCode1);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Count > 3 means at least four columns, enough for indexes 0 to 3. Each guard
					// raises the bound by one as the index grows.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
					{
						multipartAccountCodeT.UserCode2 = transactionData.ResultSet.Tables[curResultSet].Rows[i][3].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].UserCode2 = {}", i, multipartAccountCodeT.UserCode2);
					}
					else
					{
						// Example: a three-column table fails here after UserCode1 is set, and
						// LastError names column index (3) with a count of 3.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Example: a table with exactly four columns passes indexes 0 to 3 and fails
					// here, so LastError names column index (4) and ends with "Column count is
					// 4.".
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
					{
						multipartAccountCodeT.UserCode3 = transactionData.ResultSet.Tables[curResultSet].Rows[i][4].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].UserCode3 = {}", i, multipartAccountCodeT.UserCode3);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Description1 at 5 sits three places after UserCode1 at 2. The same gap of
					// three holds for the pairs at 3 and 6 and at 4 and 7.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
					{
						multipartAccountCodeT.Description1 = transactionData.ResultSet.Tables[curResultSet].Rows[i][5].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].Description1 = {}", i, multipartAccountCodeT.Description1);
					}
					else
					{
						// Example: five columns fill the three user codes and stop here, with
						// Description1 as the first missing field.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
					{
						multipartAccountCodeT.Description2 = transactionData.ResultSet.Tables[curResultSet].Rows[i][6].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].Description2 = {}", i, multipartAccountCodeT.Description2);
					}
					else
					{
						// Example: six columns fail here with Description1 set and Description2
						// missing.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Description3 at 7 ends the first run of eight text fields, indexes 0 to 7.
					// None of them is parsed or validated.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 7)
					{
						multipartAccountCodeT.Description3 = transactionData.ResultSet.Tables[curResultSet].Rows[i][7].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].Description3 = {}", i, multipartAccountCodeT.Description3);
					}
					else
					{
						// A seven-column table fails here on row 1. By then seven properties have
						// been set on a record that the throw then drops.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 8)
					{
						// Columns 8 and 9 hold the disposition code and its description.
						multipartAccountCodeT.DispositionCode = transactionData.ResultSet.Tables[curResultSet].Rows[i][8].ToString();
						// The disposition code is stored as the cell's text, with no lookup or
						// conversion.
						TraceTopics.Tracker.note("accountCodes[{}].DispositionCode = {}", i, multipartAccountCodeT.DispositionCode);
					}
					else
					{
						// Example: an eight-column table holds the whole first group, indexes 0 to
						// 7, and fails at the disposition code.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// DispositionDescription is copied as text independently of DispositionCode.
					// Nothing checks that one is present when the other is.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 9)
					{
						multipartAccountCodeT.DispositionDescription = transactionData.ResultSet.Tables[curResultSet].Rows[i][9].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].DispositionDescription = {}", i, multipartAccountCodeT.DispositionDescription);
					}
					else
					{
						// Example: nine columns give DispositionCode but not
						// DispositionDescription, and LastError names index (9).
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Column 10 is the only source of WorkItemCodeId. An empty value leaves it null
					// and logs a warning. Example: column 10 "7" gives 7.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 10)
					{
						// A DBNull cell's ToString gives "", so DBNull takes the warning branch
						// and never reaches long.Parse. A cell of only spaces is not empty and
						// goes to long.Parse, while " 7 " parses to 7 because surrounding white
						// space is accepted.
						if ((transactionData.ResultSet.Tables[curResultSet].Rows[i][10].ToString() == null) || (transactionData.ResultSet.Tables[curResultSet].Rows[i][10].ToString() == ""))
						{
							// Nothing assigns WorkItemCodeId on this path. It keeps the value a
							// new MultipartAccountCodeExtended starts with, and the note after the
							// branch traces that value.
							TraceTopics.Tracker.warning("accountCodes[{}].WorkItemCodeId was NOT set from result set.  It's value was null or empty.", i);
						}
						else
						{
							// long.Parse here throws FormatException or OverflowException when the
							// text is not an in-range integer. Neither is turned into
							// IceLibException, and neither path calls Reset.
							multipartAccountCodeT.WorkItemCodeId	 = long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[i][10].ToString());
						}
						// This trace shows the final WorkItemCodeId, as column 10 gave it.
						TraceTopics.Tracker.note("accountCodes[{}].WorkItemCodeId = {}", i, multipartAccountCodeT.WorkItemCodeId);
					}
					else
					{
						// A ten-column table fails here. By then the first eight text fields and
						// the disposition pair have been set on row 1's record.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 11)
					{
						// Column 11 is the work item code description and is taken as text.
						multipartAccountCodeT.WorkItemCodeDescription = transactionData.ResultSet.Tables[curResultSet].Rows[i][11].ToString();
						// Unlike WorkItemCodeId at 10, the description at 11 is not parsed, so an
						// empty cell here raises no warning.
						TraceTopics.Tracker.note("accountCodes[{}].WorkItemCodeDescription = {}", i, multipartAccountCodeT.WorkItemCodeDescription);
					}
					else
					{
						// An eleven-column table fails here. Column 10 has already been parsed by
						// this point, so a bad number there would surface as a parse exception
						// before this message could appear.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 12)
					{
						// Columns 12 to 27 describe the internal individual. The order is: id,
						// first, middle and last name, street, city, state, zip, country, then
						// organization name, street, city, state, zip, country and default
						// interaction address.
						multipartAccountCodeT.InternalIndividualId = transactionData.ResultSet.Tables[curResultSet].Rows[i][12].ToString();
						// long.Parse at column 10 is the only conversion the loop performs. Every
						// cell from here to column 43 is copied as text.
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualId = {}", i, multipartAccountCodeT.InternalIndividualId);
					}
					else
					{
						// Example: a twelve-column table holds indexes 0 to 11 and fails here, so
						// InternalIndividualId is the first field such a table lacks.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 13)
					{
						multipartAccountCodeT.InternalIndividualFirstName = transactionData.ResultSet.Tables[curResultSet].Rows[i][13].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualFirstName = {}", i, multipartAccountCodeT.InternalIndividualFirstName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// The name parts go into three separate properties. Nothing here joins them or
					// requires any of them to be non-empty.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 14)
					{
						multipartAccountCodeT.InternalIndividualMiddleName = transactionData.ResultSet.Tables[curResultSet].Rows[i][14].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualMiddleName = {}", i, multipartAccountCodeT.InternalIndividualMiddleName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 15)
					{
						multipartAccountCodeT.InternalIndividualLastName = transactionData.ResultSet.Tables[curResultSet].Rows[i][15].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualLastName = {}", i, multipartAccountCodeT.InternalIndividualLastName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// curResultSet does not change inside the loop, so every guard and every
					// Rows[i] lookup through Tables[curResultSet] reaches the same table.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 16)
					{
						multipartAccountCodeT.InternalIndividualStreetAddress = transactionData.ResultSet.Tables[curResultSet].Rows[i][16].ToString();
						// The street address is one text field. Whatever the cell holds, including
						// several lines, is stored as is.
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualStreetAddress = {}", i, multipartAccountCodeT.InternalIndividualStreetAddress);
					}
					else
					{
						// Example: sixteen columns cover indexes 0 to 15, which include all three
						// name parts, and fail at the street address.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 17)
					{
						multipartAccountCodeT.InternalIndividualCity = transactionData.ResultSet.Tables[curResultSet].Rows[i][17].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualCity = {}", i, multipartAccountCodeT.InternalIndividualCity);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 18)
					{
						// The state at 18 is stored as given, with no check against any set of
						// valid values.
						multipartAccountCodeT.InternalIndividualState = transactionData.ResultSet.Tables[curResultSet].Rows[i][18].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualState = {}", i, multipartAccountCodeT.InternalIndividualState);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 19)
					{
						// The zip is kept as text, so a cell holding the string 01234 keeps its
						// leading zero; no numeric conversion runs on it.
						multipartAccountCodeT.InternalIndividualZip = transactionData.ResultSet.Tables[curResultSet].Rows[i][19].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualZip = {}", i, multipartAccountCodeT.InternalIndividualZip);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Example: a 20-column table reaches index 19, the zip, and fails here.
					// LastError names column index (20) with a count of 20.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 20)
					{
						// The country at 20 ends the individual's own address. Index 21 begins the
						// organization data.
						multipartAccountCodeT.InternalIndividualCountry = transactionData.ResultSet.Tables[curResultSet].Rows[i][20].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualCountry = {}", i, multipartAccountCodeT.InternalIndividualCountry);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (20) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (20) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 21)
					{
						// The organization fields from 21 to 27 belong to the same internal block,
						// so one record carries the individual's own address and an organization
						// address side by side.
						multipartAccountCodeT.InternalIndividualOrganizationName = transactionData.ResultSet.Tables[curResultSet].Rows[i][21].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualOrganizationName = {}", i, multipartAccountCodeT.InternalIndividualOrganizationName);
					}
					else
					{
						// Example: 21 columns end at the internal country and fail at the first
						// organization field.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (21) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (21) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 22)
					{
						multipartAccountCodeT.InternalIndividualOrganizationStreetAddress = transactionData.ResultSet.Tables[curResultSet].Rows[i][22].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualOrganizationStreetAddress = {}", i, multipartAccountCodeT.InternalIndividualOrganizationStreetAddress);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (22) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (22) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 23)
					{
						multipartAccountCodeT.InternalIndividualOrganizationCity = transactionData.ResultSet.Tables[curResultSet].Rows[i][23].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualOrganizationCity = {}", i, multipartAccountCodeT.InternalIndividualOrganizationCity);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (23) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (23) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 24)
					{
						multipartAccountCodeT.InternalIndividualOrganizationState = transactionData.ResultSet.Tables[curResultSet].Rows[i][24].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualOrganizationState = {}", i, multipartAccountCodeT.InternalIndividualOrganizationState);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (24) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (24) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 25)
					{
						// The organization zip at 25 is text like the personal zip at 19, six
						// columns earlier, and keeps leading zeros in the same way.
						multipartAccountCodeT.InternalIndividualOrganizationZip = transactionData.ResultSet.Tables[curResultSet].Rows[i][25].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualOrganizationZip = {}", i, multipartAccountCodeT.InternalIndividualOrganizationZip);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (25) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (25) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 26)
					{
						multipartAccountCodeT.InternalIndividualOrganizationCountry = transactionData.ResultSet.Tables[curResultSet].Rows[i][26].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualOrganizationCountry = {}", i, multipartAccountCodeT.InternalIndividualOrganizationCountry);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (26) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (26) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 27)
					{
						// The default interaction address at 27 closes the internal block of 16
						// columns, indexes 12 through 27.
						multipartAccountCodeT.InternalIndividualOrganizationDefaultInteractionAddress = transactionData.ResultSet.Tables[curResultSet].Rows[i][27].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].InternalIndividualOrganizationDefaultInteractionAddress = {}", i, multipartAccountCodeT.InternalIndividualOrganizationDefaultInteractionAddress);
					}
					else
					{
						// A 27-column table fails here at the last check of the internal block,
						// before the external block is reached.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (27) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (27) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 28)
					{
						// Columns 28 to 43 describe the external individual with the same 16-field
						// layout, shifted by 16. For example, internal city is at 17 and external
						// city at 33.
						multipartAccountCodeT.ExternalIndividualId = transactionData.ResultSet.Tables[curResultSet].Rows[i][28].ToString();
						// ExternalIndividualId is text, like InternalIndividualId. Of the id
						// columns at 0, 10, 12 and 28, only column 10 is converted to a number.
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualId = {}", i, multipartAccountCodeT.ExternalIndividualId);
					}
					else
					{
						// Example: a table of exactly 28 columns fills the whole internal block on
						// row 1 and fails at this first external field.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (28) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (28) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 29)
					{
						multipartAccountCodeT.ExternalIndividualFirstName = transactionData.ResultSet.Tables[curResultSet].Rows[i][29].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualFirstName = {}", i, multipartAccountCodeT.ExternalIndividualFirstName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (29) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (29) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 30)
					{
						multipartAccountCodeT.ExternalIndividualMiddleName = transactionData.ResultSet.Tables[curResultSet].Rows[i][30].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualMiddleName = {}", i, multipartAccountCodeT.ExternalIndividualMiddleName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (30) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (30) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 31)
					{
						multipartAccountCodeT.ExternalIndividualLastName = transactionData.ResultSet.Tables[curResultSet].Rows[i][31].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualLastName = {}", i, multipartAccountCodeT.ExternalIndividualLastName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (31) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (31) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 32)
					{
						multipartAccountCodeT.ExternalIndividualStreetAddress = transactionData.ResultSet.Tables[curResultSet].Rows[i][32].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualStreetAddress = {}", i, multipartAccountCodeT.ExternalIndividualStreetAddress);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (32) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (32) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 33)
					{
						multipartAccountCodeT.ExternalIndividualCity = transactionData.ResultSet.Tables[curResultSet].Rows[i][33].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualCity = {}", i, multipartAccountCodeT.ExternalIndividualCity);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (33) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (33) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 34)
					{
						multipartAccountCodeT.ExternalIndividualState = transactionData.ResultSet.Tables[curResultSet].Rows[i][34].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualState = {}", i, multipartAccountCodeT.ExternalIndividualState);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (34) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (34) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 35)
					{
						// The external zip at 35 is kept as text and keeps leading zeros in the
						// same way as the zips at 19 and 25.
						multipartAccountCodeT.ExternalIndividualZip = transactionData.ResultSet.Tables[curResultSet].Rows[i][35].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualZip = {}", i, multipartAccountCodeT.ExternalIndividualZip);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (35) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (35) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// A 36-column table reaches index 35 and fails here. LastError names column
					// index (36) and ends with "Column count is 36.".
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 36)
					{
						multipartAccountCodeT.ExternalIndividualCountry = transactionData.ResultSet.Tables[curResultSet].Rows[i][36].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualCountry = {}", i, multipartAccountCodeT.ExternalIndividualCountry);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (36) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (36) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 37)
					{
						// The external block starts right after column 27. If the internal block
						// grows or shrinks, every external index from 28 to 43 shifts with it.
						multipartAccountCodeT.ExternalIndividualOrganizationName = transactionData.ResultSet.Tables[curResultSet].Rows[i][37].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualOrganizationName = {}", i, multipartAccountCodeT.ExternalIndividualOrganizationName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (37) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (37) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 38)
					{
						multipartAccountCodeT.ExternalIndividualOrganizationStreetAddress = transactionData.ResultSet.Tables[curResultSet].Rows[i][38].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualOrganizationStreetAddress = {}", i, multipartAccountCodeT.ExternalIndividualOrganizationStreetAddress);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (38) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (38) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 39)
					{
						multipartAccountCodeT.ExternalIndividualOrganizationCity = transactionData.ResultSet.Tables[curResultSet].Rows[i][39].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualOrganizationCity = {}", i, multipartAccountCodeT.ExternalIndividualOrganizationCity);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (39) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (39) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 40)
					{
						multipartAccountCodeT.ExternalIndividualOrganizationState = transactionData.ResultSet.Tables[curResultSet].Rows[i][40].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualOrganizationState = {}", i, multipartAccountCodeT.ExternalIndividualOrganizationState);
					}
					else
					{
						// Example: 40 columns fail here, with the external organization city at 39
						// as the last field set.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (40) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (40) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 41)
					{
						multipartAccountCodeT.ExternalIndividualOrganizationZip = transactionData.ResultSet.Tables[curResultSet].Rows[i][41].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualOrganizationZip = {}", i, multipartAccountCodeT.ExternalIndividualOrganizationZip);
					}
					else
					{
						// Example: 41 columns stop here, with the external organization zip at 41
						// as the first missing field.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (41) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (41) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 42)
					{
						multipartAccountCodeT.ExternalIndividualOrganizationCountry = transactionData.ResultSet.Tables[curResultSet].Rows[i][42].ToString();
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualOrganizationCountry = {}", i, multipartAccountCodeT.ExternalIndividualOrganizationCountry);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (42) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (42) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 43)
					{
						// Column 43 is the last one read. A table needs Columns.Count of at least
						// 44, and any columns beyond index 43 are ignored.
						multipartAccountCodeT.ExternalIndividualOrganizationDefaultInteractionAddress = transactionData.ResultSet.Tables[curResultSet].Rows[i][43].ToString();
						// Once this note runs, every guard has passed. The record is complete,
						// apart from a WorkItemCodeId left unset by an empty column 10.
						TraceTopics.Tracker.note("accountCodes[{}].ExternalIndividualOrganizationDefaultInteractionAddress = {}", i, multipartAccountCodeT.ExternalIndividualOrganizationDefaultInteractionAddress);
					}
					else
					{
						// Only a table of exactly 43 columns fails here, the last possible
						// column-count failure. At 44 or more columns no guard throws.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (43) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (43) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}
					// Add runs once for each row that passes all 44 guards and the column 10
					// parse, so the items stay in table row order.
					multipartAccountCode.Add(multipartAccountCodeT);
				}

				// On success the scope is reset only after every row has been mapped, just before
				// the collection is returned.
				TransactionClient.TransactionSettingsTransactionScope.Reset();

				// A collection returned from a 10-row table always has 9 items, with item k coming
				// from row k + 1, because any row that fails ends the call with an exception
				// instead.
				return multipartAccountCode;
			}
			else
			{
				// The failure path also resets the scope first, so the forced provider and
				// ReadOnly values do not carry over to later transactions.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				// The exception holds only the generic TransactionExecutionErrorString. The
				// transaction's own WarningMessage is traced and stored in
				// TransactionClient.LastError before the throw.
				IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
				// WarningMessage is read from the transactionData that Execute handed back through
				// ref, so the trace shows whatever Execute left there.
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				TransactionClient.LastError = transactionData.WarningMessage;
				// The exception is created before the trace and the LastError write but thrown
				// only after both, so LastError already holds the warning text when a caller
				// catches it.
				throw iceLibException;
			}
		}
	}
}
