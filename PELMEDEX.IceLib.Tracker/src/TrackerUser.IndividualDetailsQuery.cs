using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Interactions;
using System.Globalization;
using PELMEDEX;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// A representation of a Tracker user.
    /// </summary>
    public partial class TrackerUser
    {
        /// <summary>
        /// Builds and runs the transaction once, then parses the result in two phases. The three
        /// lists come first, from Tables[1] onward, and the scalar fields come afterwards from
        /// Tables[0]. So a malformed Tables[0] is only noticed after every list row has been
        /// parsed, and all of that work is discarded when the exception escapes. A null
        /// individualId still runs the transaction; the input parameter just never gets a Value
        /// assigned. Conversion failures inside long.Parse, DateTime.Parse or Convert.ToInt64
        /// surface as those methods' own exceptions, not as IceLibException.
        /// </summary>
        private IndividualDetails GetIndividualDetailsImpl(string individualId)
        {
            //  Create Transaction Data Object
            TransactionData transactionData = new TransactionData();

            //  Set the Name of the Procedure and the Name of the Transaction
            transactionData.ProcedureName = "GetIndivDetails";
            // ProcedureName and TransactionName select the server-side call. Every table index,
            // row index and column index used below is tied to the result layout of this one
            // transaction, so changing either name means rechecking all of those positions.
            transactionData.TransactionName = "spintx_get_IndivDetails";

            //  Set the Transaction's parameter settings
			if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				// This provider string is only the fallback used when nobody has set a provider on
				// the shared scope. If a caller already put a non-default provider on
				// TransactionSettingsTransactionScope before calling, the check above keeps the
				// caller's value.
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}
			// The same rule applies here: a ReadOnly value that differs from
			// TransactionSettingDefaults.ReadOnly is left alone, and a value equal to the default
			// counts as unset.
			if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				// This query only reads, so a read-only transaction is requested unless the caller
				// already chose otherwise on the scope.
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
			}
			// The request type follows the same "replace only while at default" rule as the two
			// settings above it.
			if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
				// TransactionRequestType.Requires is the request type used when the scope still
				// holds its default. All three overrides made here stay on the shared scope until
				// one of the Reset calls further down clears them.
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
			}

            //  Create the transaction's parameters and add them to the transaction data
            TransactionParameter parameter0 = new TransactionParameter();
            // parameter0 is the only input and is added first, so it sits at index 0. Every Add
            // below takes the next index, ending with parameter28 at index 28. The reading code
            // uses matching positions: the row number it reads from Tables[0] for each field
            // equals the index of the output parameter of the same data type.
            parameter0.Type = ParameterType.In;

            // When individualId is null, Value is never assigned and keeps whatever a new
            // TransactionParameter starts with; the method does not reject the null and still
            // executes the transaction.
            if (individualId != null)
            {
                // Calling ToString on a string returns that same string, so this just copies the
                // id into the parameter's Value.
                parameter0.Value = individualId.ToString();
            }
            // The id is sent as a string input, which matches the string-typed IndividualId that
            // Tables[0] row 1 returns further down.
            parameter0.DataType = ParameterDataType.String;
            // The parameter list is built purely by position. Inserting, removing or reordering an
            // Add anywhere below shifts the index of every later parameter, so the matching
            // Tables[0] row numbers in the reading code would have to move with it.
            transactionData.Parameters.Add(parameter0);
            // parameter1, a String output, lines up with Tables[0] row 1. That row is read as
            // individual.IndividualId and checked against ParameterDataType.StringNull.
            TransactionParameter parameter1 = new TransactionParameter();
            parameter1.Type = ParameterType.Out;
            parameter1.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter1);

            // parameter2 is the first Integer output. Its row, Tables[0] row 2, is read as
            // IndividualTypeId and checked against ParameterDataType.IntegerNull rather than
            // StringNull.
            TransactionParameter parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.Out;
            parameter2.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter2);

            // parameter3, also Integer, lines up with row 3, which is read as TitleId with the
            // same IntegerNull check and the same Convert.ToInt64 conversion.
            TransactionParameter parameter3 = new TransactionParameter();
            parameter3.Type = ParameterType.Out;
            parameter3.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter3);

            // parameter4 through parameter14 are eleven consecutive String outputs. Rows 4 to 14
            // are read in that order as LastName, FirstName, MiddleName, Department, Company,
            // JobTitle, AssistantName, IndividualImage, IndividualUrl, WebLogin and WebPassword,
            // each checked against StringNull.
            TransactionParameter parameter4 = new TransactionParameter();
            parameter4.Type = ParameterType.Out;
            parameter4.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter4);

            TransactionParameter parameter5 = new TransactionParameter();
            parameter5.Type = ParameterType.Out;
            parameter5.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter5);

            TransactionParameter parameter6 = new TransactionParameter();
            parameter6.Type = ParameterType.Out;
            parameter6.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter6);

            TransactionParameter parameter7 = new TransactionParameter();
            parameter7.Type = ParameterType.Out;
            parameter7.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter7);

            TransactionParameter parameter8 = new TransactionParameter();
            parameter8.Type = ParameterType.Out;
            parameter8.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter8);

            TransactionParameter parameter9 = new TransactionParameter();
            parameter9.Type = ParameterType.Out;
            parameter9.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter9);

            TransactionParameter parameter10 = new TransactionParameter();
            parameter10.Type = ParameterType.Out;
            parameter10.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter10);

            TransactionParameter parameter11 = new TransactionParameter();
            parameter11.Type = ParameterType.Out;
            parameter11.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter11);

            TransactionParameter parameter12 = new TransactionParameter();
            parameter12.Type = ParameterType.Out;
            parameter12.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter12);

            TransactionParameter parameter13 = new TransactionParameter();
            parameter13.Type = ParameterType.Out;
            parameter13.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter13);

            TransactionParameter parameter14 = new TransactionParameter();
            parameter14.Type = ParameterType.Out;
            parameter14.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter14);

            // parameter15 is the only DateTime output. Row 15 is the only row tested against
            // ParameterDataType.DateTimeNull, and it is parsed into ModifyDateTime with the
            // invariant culture.
            TransactionParameter parameter15 = new TransactionParameter();
            parameter15.Type = ParameterType.Out;
            parameter15.DataType = ParameterDataType.DateTime;
            transactionData.Parameters.Add(parameter15);

            // parameter16 is a String output; row 16 becomes OrganizationId.
            TransactionParameter parameter16 = new TransactionParameter();
            parameter16.Type = ParameterType.Out;
            parameter16.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter16);

            // parameter17 and parameter18 are declared Boolean. Their rows, 17 and 18, are tested
            // against IntegerNull, and their text is turned into a bool by comparing it with "1"
            // (IsActive and IsPrivate).
            TransactionParameter parameter17 = new TransactionParameter();
            parameter17.Type = ParameterType.Out;
            parameter17.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(parameter17);

            TransactionParameter parameter18 = new TransactionParameter();
            parameter18.Type = ParameterType.Out;
            parameter18.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(parameter18);

            // parameter19 is a String output; row 19 becomes LocationId.
            TransactionParameter parameter19 = new TransactionParameter();
            parameter19.Type = ParameterType.Out;
            parameter19.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter19);

            // parameter20 is an Integer output; row 20 becomes SiteId through the IntegerNull
            // check and Convert.ToInt64.
            TransactionParameter parameter20 = new TransactionParameter();
            parameter20.Type = ParameterType.Out;
            parameter20.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter20);
            // parameter21 through parameter25 are String outputs. Rows 21 to 25 are read as
            // ICUserId, OwnerId, ExternalId, ExternalSource and ApplicationIndividualId.
            TransactionParameter parameter21 = new TransactionParameter();
            parameter21.Type = ParameterType.Out;
            parameter21.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter21);
            TransactionParameter parameter22 = new TransactionParameter();
            parameter22.Type = ParameterType.Out;
            parameter22.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter22);
            TransactionParameter parameter23 = new TransactionParameter();
            parameter23.Type = ParameterType.Out;
            parameter23.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter23);
            TransactionParameter parameter24 = new TransactionParameter();
            parameter24.Type = ParameterType.Out;
            parameter24.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter24);
            TransactionParameter parameter25 = new TransactionParameter();
            parameter25.Type = ParameterType.Out;
            parameter25.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter25);
            // parameter26 is the last Integer output; row 26 becomes individual.Version.
            TransactionParameter parameter26 = new TransactionParameter();
            parameter26.Type = ParameterType.Out;
            parameter26.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter26);
            // parameter27 is not stored on the Individual. Row 27 goes into the local
            // organizationName, which is passed separately to the IndividualDetails constructor.
            TransactionParameter parameter27 = new TransactionParameter();
            parameter27.Type = ParameterType.Out;
            parameter27.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter27);
            // parameter28 is the final parameter, and row 28 goes into locationName. Reading it
            // requires Tables[0] to have at least 29 rows (indexes 0 through 28), or the row check
            // near the end throws.
            TransactionParameter parameter28 = new TransactionParameter();
            parameter28.Type = ParameterType.Out;
            parameter28.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter28);

            // The {} placeholders are filled in order, first with the transaction name and then
            // with the full ToString of the transaction data. At verbose level the whole parameter
            // list is logged before anything is sent.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // transactionData is passed by ref, so Execute may replace the object. Every read
            // below goes through the variable after the call, never through an earlier copy. A
            // false return skips all parsing and goes straight to the error branch at the bottom.
            if (TransactionClient.Execute(ref transactionData))
            {
                //  Get data out of the transaction
                TraceTopics.Tracker.note("Result Sets: ");
                // i is the index of the table currently being parsed. It starts at 0 only so the
                // next line can step past Tables[0], which holds the output-parameter rows and is
                // read last, after the three list tables.
                int i = 0;
                // Starting from i = 1, each list section advances i by one, plus one more when a
                // row-count table sits in front of it. With no row-count tables, the lists come
                // from Tables 1, 2 and 3. With one before each list, they come from Tables 2, 4
                // and 6.
                i++;
                // A table counts as a row-count table only when all three tests hold: it has at
                // least one row, it has exactly one column, and its first cell parses to
                // ResultSetTypes.RowCount. Because && short-circuits, long.Parse runs only on
                // single-column tables that have a row. Tables[i] is indexed here before the range
                // check below is reached.
                if ((transactionData.ResultSet.Tables[i].Rows.Count >= 1)
                    && (transactionData.ResultSet.Tables[i].Columns.Count == 1)
                    && (long.Parse(transactionData.ResultSet.Tables[i].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
                {
                    // The skip is logged with the index of the table that was skipped, not the one
                    // that will be parsed next.
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", i);
                    // At most one row-count table is skipped at each position. If two came in a
                    // row, the second one would be parsed as address data.
                    i++;
                }

                // This catches the case where skipping a row-count table moved i past the last
                // table. For example, with two tables where Tables[1] is a row count, i becomes 2,
                // and 2 >= 2 throws.
                if (i >= transactionData.ResultSet.Tables.Count)
                {
                    // Reset runs before the throw so that the provider, read-only and request-type
                    // values written onto the shared scope at the top of the method do not carry
                    // over into the next transaction made through TransactionClient.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // The second number printed is Tables.Count - 1, which is the highest valid
                    // index, not the count. With i = 2 and two tables, the note reads index (2)
                    // against (1).
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", i, transactionData.ResultSet.Tables.Count - 1);
                    // LastError carries the detailed reason, while the exception carries only the
                    // generic DataFormatErrorString. A caller that needs to know which check
                    // failed has to read TransactionClient.LastError after catching.
                    TransactionClient.LastError = "The current result set index (" + i + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // The Individual is created here but filled only after all three lists have been
                // parsed. Each of its properties is then set to null at the start of its row
                // block, before a value may replace it.
                Individual individual = new Individual();
                // organizationName and locationName start as string.Empty, not null. Unlike the
                // Individual's properties, they are never set to null, so a row marked null or
                // left empty hands the constructor an empty string.
                string organizationName = string.Empty;
                string locationName = string.Empty;
                // The three collections are filled in table order and passed as they are to the
                // IndividualDetails constructor. Nothing here sorts them or removes duplicates, so
                // rows come through in the order the table holds them.
                Collection<IndividualAddress> individualAddresses = new Collection<IndividualAddress>();
                Collection<IndividualInteractionAddress> individualInteractionAddresses = new Collection<IndividualInteractionAddress>();
                Collection<TrackerAttributeView> individualTrackerAttributeViews = new Collection<TrackerAttributeView>();

                // j starts at 1, so row 0 of the table never becomes an address. A table with 3
                // rows yields 2 addresses (j = 1 and 2). A table with 0 or 1 row yields an empty
                // collection, and none of the column checks inside the loop run at all.
                for (int j = 1; j < transactionData.ResultSet.Tables[i].Rows.Count; j++)
                {
                    // A new object is created for each row, so no values carry over between rows.
                    // A column that fails its check stops the whole method rather than leaving a
                    // partly filled address behind.
                    IndividualAddress individualAddress = new IndividualAddress();
                    // The column-count checks sit inside the row loop, so they run once per data
                    // row. Between them they require at least 11 columns (0 to 10). A 9-column
                    // table fills columns 0 to 8 of row 1 and then throws at the check for column
                    // 9.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 0)
                    {
                        //  individualAddresses[j].AddressInstanceId
                        string val = transactionData.ResultSet.Tables[i].Rows[j][0].ToString();
                        // An empty string becomes null; otherwise long.Parse must succeed. For
                        // example, "42" gives 42, "" gives null, and "4a" makes long.Parse throw
                        // FormatException, which is not turned into IceLibException.
                        individualAddress.AddressInstanceId = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualAddresses[{}].AddressInstanceId = {}", j, individualAddress.AddressInstanceId);
                    }
                    else
                    {
                        // This branch is reached only when the table has no columns at all. It
                        // uses the same reset, log, LastError and throw sequence as every other
                        // format check.
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // AddressTypeId uses the same rule as column 0: empty text becomes null, and
                    // any other text must be a valid long.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 1)
                    {
                        //  individualAddresses[j].AddressTypeId
                        string val = transactionData.ResultSet.Tables[i].Rows[j][1].ToString();
                        // The nullable cast on the null arm is what lets the conditional
                        // expression produce a long? instead of failing to pick a common type.
                        individualAddress.AddressTypeId = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualAddresses[{}].AddressTypeId = {}", j, individualAddress.AddressTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // IndividualId is copied as text with no null mapping, so an empty cell gives
                    // "" rather than null. That differs from the numeric columns around it.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 2)
                    {
                        //  individualAddresses[j].IndividualId
                        individualAddress.IndividualId = transactionData.ResultSet.Tables[i].Rows[j][2].ToString();
                        TraceTopics.Tracker.note("individualAddresses[{}].IndividualId = {}", j, individualAddress.IndividualId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // StreetAddress, and the City, State, Zip and Country columns that follow, are
                    // copied as raw text. Only their column positions, 3 to 7, are checked.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 3)
                    {
                        //  individualAddresses[j].StreetAddress
                        individualAddress.StreetAddress = transactionData.ResultSet.Tables[i].Rows[j][3].ToString();
                        TraceTopics.Tracker.note("individualAddresses[{}].StreetAddress = {}", j, individualAddress.StreetAddress);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // City comes from column 4. As with every column here, the count check must
                    // pass before the cell is read.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 4)
                    {
                        //  individualAddresses[j].City
                        individualAddress.City = transactionData.ResultSet.Tables[i].Rows[j][4].ToString();
                        TraceTopics.Tracker.note("individualAddresses[{}].City = {}", j, individualAddress.City);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // State is read from column 5 as text and logged per row.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 5)
                    {
                        //  individualAddresses[j].State
                        individualAddress.State = transactionData.ResultSet.Tables[i].Rows[j][5].ToString();
                        TraceTopics.Tracker.note("individualAddresses[{}].State = {}", j, individualAddress.State);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Zip is kept as text, so leading zeros and any letters survive unchanged.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 6)
                    {
                        //  individualAddresses[j].Zip
                        individualAddress.Zip = transactionData.ResultSet.Tables[i].Rows[j][6].ToString();
                        TraceTopics.Tracker.note("individualAddresses[{}].Zip = {}", j, individualAddress.Zip);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Country at column 7 is the last plain-text column of the address layout.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 7)
                    {
                        //  individualAddresses[j].Country
                        individualAddress.Country = transactionData.ResultSet.Tables[i].Rows[j][7].ToString();
                        TraceTopics.Tracker.note("individualAddresses[{}].Country = {}", j, individualAddress.Country);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Only the exact string "1" makes IsDefault true. Values such as "0", "",
                    // "true" or " 1" all give false, so an empty cell cannot be told apart from an
                    // explicit false.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 8)
                    {
                        //  individualAddresses[j].IsDefault
                        individualAddress.IsDefault = ((transactionData.ResultSet.Tables[i].Rows[j][8].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("individualAddresses[{}].IsDefault = {}", j, individualAddress.IsDefault);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // SystemInsertDate is nullable. An empty cell gives null, and any other text
                    // must parse as a date.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 9)
                    {
                        //  individualAddresses[j].SystemInsertDate
                        string val = transactionData.ResultSet.Tables[i].Rows[j][9].ToString();
                        // DateTimeFormatInfo.InvariantInfo makes the parse independent of the
                        // current thread culture, so the same text is read the same way on every
                        // machine.
                        individualAddress.SystemInsertDate = (val != null && val != "") ? System.DateTime.Parse(val, DateTimeFormatInfo.InvariantInfo) : (System.DateTime?)null;
                        TraceTopics.Tracker.note("individualAddresses[{}].SystemInsertDate = {}", j, individualAddress.SystemInsertDate);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Version, at column 10, is the highest column index the address table must
                    // have.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 10)
                    {
                        //  individualAddresses[j].Version
                        string val = transactionData.ResultSet.Tables[i].Rows[j][10].ToString();
                        // The same empty-to-null rule applies. A non-numeric version makes
                        // long.Parse throw, just as for the ids in columns 0 and 1.
                        individualAddress.Version = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualAddresses[{}].Version = {}", j, individualAddress.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // The address is added only after all 11 columns have passed. Entries keep the
                    // table's row order, starting from row 1.
                    individualAddresses.Add(individualAddress);
                }

                // Moves on to the table after the address table. The row-count test that follows
                // repeats the one applied before the address table.
                i++;
                if ((transactionData.ResultSet.Tables[i].Rows.Count >= 1)
                    && (transactionData.ResultSet.Tables[i].Columns.Count == 1)
                    && (long.Parse(transactionData.ResultSet.Tables[i].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", i);
                    i++;
                }

                // Same range guard as before the address table, now protecting the
                // interaction-address table that comes next.
                if (i >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", i, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + i + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // This table's rows also start at j = 1. Its column checks require at least 8
                // columns (0 to 7), and they are checked only when a data row exists.
                for (int j = 1; j < transactionData.ResultSet.Tables[i].Rows.Count; j++)
                {
                    // Each row becomes its own IndividualInteractionAddress. Its column layout
                    // differs from the address table's, so indexes must not be copied from one
                    // loop to the other.
                    IndividualInteractionAddress interactionAddress = new IndividualInteractionAddress();

                    if (transactionData.ResultSet.Tables[i].Columns.Count > 0)
                    {
                        //  interactionAddresses[j].InteractionAddressInstanceId
                        string val = transactionData.ResultSet.Tables[i].Rows[j][0].ToString();
                        // InteractionAddressInstanceId uses the empty-to-null, otherwise
                        // long.Parse rule.
                        interactionAddress.InteractionAddressInstanceId = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].InteractionAddressInstanceId = {}", j, interactionAddress.InteractionAddressInstanceId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Here IndividualId sits at column 1, while in the address table it sits at
                    // column 2. It is copied as text, so an empty cell stays "".
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 1)
                    {
                        //  interactionAddresses[j].IndividualId
                        interactionAddress.IndividualId = transactionData.ResultSet.Tables[i].Rows[j][1].ToString();
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].IndividualId = {}", j, interactionAddress.IndividualId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 2)
                    {
                        //  interactionAddresses[j].InteractionAddressTypeId
                        string val = transactionData.ResultSet.Tables[i].Rows[j][2].ToString();
                        // InteractionAddressTypeId at column 2 is a nullable long with the same
                        // parse rule as the other id columns.
                        interactionAddress.InteractionAddressTypeId = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].InteractionAddressTypeId = {}", j, interactionAddress.InteractionAddressTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 3)
                    {
                        //  interactionAddresses[j].InteractionAddressSubtypeId
                        string val = transactionData.ResultSet.Tables[i].Rows[j][3].ToString();
                        // The subtype id at column 3 follows the same rule. A blank subtype gives
                        // null, not zero.
                        interactionAddress.InteractionAddressSubtypeId = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].InteractionAddressSubtypeId = {}", j, interactionAddress.InteractionAddressSubtypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Value is copied as raw text with no trimming or null mapping.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 4)
                    {
                        //  interactionAddresses[j].Value
                        interactionAddress.Value = transactionData.ResultSet.Tables[i].Rows[j][4].ToString();
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].Value = {}", j, interactionAddress.Value);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // As in the address table, only the exact string "1" yields true. Here the
                    // flag sits at column 5 instead of column 8.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 5)
                    {
                        //  interactionAddresses[j].IsDefault
                        interactionAddress.IsDefault = ((transactionData.ResultSet.Tables[i].Rows[j][5].ToString() == "1") ? true : false);
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].IsDefault = {}", j, interactionAddress.IsDefault);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 6)
                    {
                        //  interactionAddresses[j].SystemInsertDate
                        string val = transactionData.ResultSet.Tables[i].Rows[j][6].ToString();
                        // Parsed with the invariant culture; empty text gives null.
                        interactionAddress.SystemInsertDate = (val != null && val != "") ? System.DateTime.Parse(val, DateTimeFormatInfo.InvariantInfo) : (System.DateTime?)null;
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].SystemInsertDate = {}", j, interactionAddress.SystemInsertDate);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 7)
                    {
                        //  interactionAddresses[j].Version
                        string val = transactionData.ResultSet.Tables[i].Rows[j][7].ToString();
                        // Version at column 7 is the last column this table must have.
                        interactionAddress.Version = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualInteractionAddresses[{}].Version = {}", j, interactionAddress.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Added only after all 8 columns have been read, in row order starting from
                    // row 1.
                    individualInteractionAddresses.Add(interactionAddress);
                }
                // Moves on to the attribute-view table, again skipping at most one row-count table
                // in front of it.
                i++;
                if ((transactionData.ResultSet.Tables[i].Rows.Count >= 1)
                    && (transactionData.ResultSet.Tables[i].Columns.Count == 1)
                    && (long.Parse(transactionData.ResultSet.Tables[i].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", i);
                    i++;
                }

                // This range guard is the last one. Once the attribute table is reached, any
                // tables after it are never read.
                if (i >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", i, transactionData.ResultSet.Tables.Count - 1);
                    TransactionClient.LastError = "The current result set index (" + i + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                // Attribute rows need at least 4 columns (0 to 3). A table holding only row 0
                // yields an empty collection and no column checks.
                for (int j = 1; j < transactionData.ResultSet.Tables[i].Rows.Count; j++)
                {
                    TrackerAttributeView individualTrackerAttributeView = new TrackerAttributeView();

                    // Name is taken from column 0 as text, so an empty cell gives "".
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 0)
                    {
                        //  individualTrackerAttributeViews[j].Name
                        individualTrackerAttributeView.Name = transactionData.ResultSet.Tables[i].Rows[j][0].ToString();
                        TraceTopics.Tracker.note("individualTrackerAttributeViews[{}].Name = {}", j, individualTrackerAttributeView.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // TrackerAttributeTypeId follows the nullable-long rule: "" gives null, and
                    // non-numeric text throws from long.Parse.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 1)
                    {
                        //  individualTrackerAttributeViews[j].TrackerAttributeTypeId
                        string val = transactionData.ResultSet.Tables[i].Rows[j][1].ToString();
                        individualTrackerAttributeView.TrackerAttributeTypeId = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualTrackerAttributeViews[{}].TrackerAttributeTypeId = {}", j, individualTrackerAttributeView.TrackerAttributeTypeId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // The attribute Value is copied as text whatever its type id says. No
                    // conversion depends on TrackerAttributeTypeId.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 2)
                    {
                        //  individualTrackerAttributeViews[j].Value
                        individualTrackerAttributeView.Value = transactionData.ResultSet.Tables[i].Rows[j][2].ToString();
                        TraceTopics.Tracker.note("individualTrackerAttributeViews[{}].Value = {}", j, individualTrackerAttributeView.Value);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Version at column 3 is the last column read for attribute views.
                    if (transactionData.ResultSet.Tables[i].Columns.Count > 3)
                    {
                        //  individualTrackerAttributeViews[j].Version
                        string val = transactionData.ResultSet.Tables[i].Rows[j][3].ToString();
                        individualTrackerAttributeView.Version = (val != null && val != "") ? long.Parse(val) : (long?)null;
                        TraceTopics.Tracker.note("individualTrackerAttributeViews[{}].Version = {}", j, individualTrackerAttributeView.Version);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[i].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[i].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // The attribute loop is the last use of i. From here on, only Tables[0] is
                    // read, by fixed row numbers.
                    individualTrackerAttributeViews.Add(individualTrackerAttributeView);
                }

                //   individual.IndividualId = transactionData.ResultSet.Tables[0].Rows[1][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Each row k of Tables[0] is read the same way. Column 2 holds a numeric code,
                    // which is compared with a ParameterDataType null marker, and column 3 holds
                    // the value. The property is cleared first, so it stays null unless a
                    // non-empty, non-null value is found. For example, a row whose code equals
                    // StringNull leaves IndividualId null whatever column 3 contains.
                    individual.IndividualId = null;
                    // The code cell is converted with Convert.ToInt64 on its text, so a blank or
                    // non-numeric code throws FormatException. StringNull is used because
                    // parameter1 is a String output; integer rows below use IntegerNull instead.
                    if (System.Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.IndividualId:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // A non-empty value is copied as text. An empty value falls through to the
                        // branch below and leaves the property null.
                        individual.IndividualId = transactionData.ResultSet.Tables[0].Rows[1][3].ToString();
                        TraceTopics.Tracker.note("individual.IndividualId:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", individual.IndividualId);
                    }
                    else
                    {
                        // An empty value and an explicit null marker both leave the property null.
                        // Only the trace message shows which case happened.
                        TraceTopics.Tracker.note("No Value Returned for individual.IndividualId (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // Because the row checks run in order and any throw discards all results, a
                    // Tables[0] with fewer than 29 rows always ends in an IceLibException. For
                    // example, with 10 rows, fields 1 to 9 are filled and then row 10's check
                    // throws.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.IndividualTypeId = transactionData.ResultSet.Tables[0].Rows[2][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    individual.IndividualTypeId = null;
                    // IndividualTypeId is compared with IntegerNull, matching parameter2's Integer
                    // type. Using StringNull here would change which code counts as null.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("individual.IndividualTypeId:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Convert.ToInt64 is given the cell object itself, not its text. A cell
                        // holding "7" or the number 7 both give 7, and non-numeric text throws.
                        individual.IndividualTypeId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
                        TraceTopics.Tracker.note("individual.IndividualTypeId:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", individual.IndividualTypeId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.IndividualTypeId (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.TitleId = transactionData.ResultSet.Tables[0].Rows[3][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    individual.TitleId = null;
                    // TitleId uses the same IntegerNull test as row 2.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("individual.TitleId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        // Converts the cell object the same way as IndividualTypeId. The value is
                        // only read when column 3 is non-empty.
                        individual.TitleId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3])
;
                        TraceTopics.Tracker.note("individual.TitleId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", individual.TitleId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.TitleId (transactionData.ResultSet.Tables[0].Rows[3][3])");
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

                //   individual.LastName = transactionData.ResultSet.Tables[0].Rows[4][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    individual.LastName = null;
                    // LastName is the first of the eleven consecutive string rows (4 to 14). Each
                    // is checked against StringNull and copied as text.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.LastName:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        // The value is stored as returned, with no trimming, so surrounding spaces
                        // are kept.
                        individual.LastName = transactionData.ResultSet.Tables[0].Rows[4][3].ToString();
                        TraceTopics.Tracker.note("individual.LastName:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", individual.LastName);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.LastName (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.FirstName = transactionData.ResultSet.Tables[0].Rows[5][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    individual.FirstName = null;
                    // FirstName, from row 5, uses the same StringNull-or-empty rule.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.FirstName:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        individual.FirstName = transactionData.ResultSet.Tables[0].Rows[5][3].ToString();
                        TraceTopics.Tracker.note("individual.FirstName:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", individual.FirstName);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.FirstName (transactionData.ResultSet.Tables[0].Rows[5][3])");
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

                //   individual.MiddleName = transactionData.ResultSet.Tables[0].Rows[6][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    individual.MiddleName = null;
                    // MiddleName at row 6 is commonly blank; both a null marker and an empty value
                    // give null.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.MiddleName:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                    {
                        individual.MiddleName = transactionData.ResultSet.Tables[0].Rows[6][3].ToString();
                        TraceTopics.Tracker.note("individual.MiddleName:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", individual.MiddleName);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.MiddleName (transactionData.ResultSet.Tables[0].Rows[6][3])");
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

                //   individual.Department = transactionData.ResultSet.Tables[0].Rows[7][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    individual.Department = null;
                    // Department at row 7 is read like the other string rows.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.Department:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
                    {
                        individual.Department = transactionData.ResultSet.Tables[0].Rows[7][3].ToString();
                        TraceTopics.Tracker.note("individual.Department:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", individual.Department);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.Department (transactionData.ResultSet.Tables[0].Rows[7][3])");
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

                //   individual.Company = transactionData.ResultSet.Tables[0].Rows[8][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
                {
                    individual.Company = null;
                    // Company at row 8 is copied as text. It is separate from organizationName,
                    // which comes from row 27.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.Company:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
                    {
                        individual.Company = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
                        TraceTopics.Tracker.note("individual.Company:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", individual.Company);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.Company (transactionData.ResultSet.Tables[0].Rows[8][3])");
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

                //   individual.JobTitle = transactionData.ResultSet.Tables[0].Rows[9][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 9)
                {
                    individual.JobTitle = null;
                    // JobTitle, from row 9, follows the same pattern.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.JobTitle:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
                    {
                        individual.JobTitle = transactionData.ResultSet.Tables[0].Rows[9][3].ToString();
                        TraceTopics.Tracker.note("individual.JobTitle:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", individual.JobTitle);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.JobTitle (transactionData.ResultSet.Tables[0].Rows[9][3])");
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

                //   individual.AssistantName = transactionData.ResultSet.Tables[0].Rows[10][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 10)
                {
                    individual.AssistantName = null;
                    // AssistantName at row 10 is copied as text when present.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.AssistantName:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
                    {
                        individual.AssistantName = transactionData.ResultSet.Tables[0].Rows[10][3].ToString();
                        TraceTopics.Tracker.note("individual.AssistantName:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", individual.AssistantName);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.AssistantName (transactionData.ResultSet.Tables[0].Rows[10][3])");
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

                //   individual.IndividualImage = transactionData.ResultSet.Tables[0].Rows[11][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 11)
                {
                    individual.IndividualImage = null;
                    // IndividualImage is read as a string like the other text rows. Nothing here
                    // decodes or checks its contents.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.IndividualImage:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
                    {
                        individual.IndividualImage = transactionData.ResultSet.Tables[0].Rows[11][3].ToString();
                        TraceTopics.Tracker.note("individual.IndividualImage:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", individual.IndividualImage);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.IndividualImage (transactionData.ResultSet.Tables[0].Rows[11][3])");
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

                //   individual.IndividualUrl = transactionData.ResultSet.Tables[0].Rows[12][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 12)
                {
                    individual.IndividualUrl = null;
                    // IndividualUrl at row 12 is copied unvalidated.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.IndividualUrl:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length > 0)
                    {
                        individual.IndividualUrl = transactionData.ResultSet.Tables[0].Rows[12][3].ToString();
                        TraceTopics.Tracker.note("individual.IndividualUrl:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", individual.IndividualUrl);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.IndividualUrl (transactionData.ResultSet.Tables[0].Rows[12][3])");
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

                //   individual.WebLogin = transactionData.ResultSet.Tables[0].Rows[13][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 13)
                {
                    individual.WebLogin = null;
                    // WebLogin at row 13 is stored as text and logged in full at note level.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.WebLogin:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)
                    {
                        individual.WebLogin = transactionData.ResultSet.Tables[0].Rows[13][3].ToString();
                        TraceTopics.Tracker.note("individual.WebLogin:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", individual.WebLogin);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.WebLogin (transactionData.ResultSet.Tables[0].Rows[13][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.WebPassword = transactionData.ResultSet.Tables[0].Rows[14][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 14)
                {
                    individual.WebPassword = null;
                    // WebPassword, at row 14, is stored on the Individual like the other strings.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[14][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.WebPassword:  transactionData.ResultSet.Tables[0].Rows[14][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[14][3].ToString().Length > 0)
                    {
                        individual.WebPassword = transactionData.ResultSet.Tables[0].Rows[14][3].ToString();
                        // Unlike every other field, the trace prints a fixed mask instead of the
                        // value.
                        TraceTopics.Tracker.note("individual.WebPassword:  transactionData.ResultSet.Tables[0].Rows[14][3] = ********");
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.WebPassword (transactionData.ResultSet.Tables[0].Rows[14][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (14) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (14) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.ModifyDateTime = transactionData.ResultSet.Tables[0].Rows[15][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 15)
                {
                    individual.ModifyDateTime = null;
                    // Row 15 is the one row tested against DateTimeNull, matching parameter15, the
                    // only DateTime output.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[15][2].ToString()) == (long)ParameterDataType.DateTimeNull)
                    {
                        TraceTopics.Tracker.note("individual.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[15][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[15][3].ToString().Length > 0)
                    {
                        string val = transactionData.ResultSet.Tables[0].Rows[15][3].ToString();
                        // The text is parsed with the invariant culture, so the result does not
                        // depend on the thread's culture; unparseable text throws FormatException.
                        individual.ModifyDateTime = (val != null && val != "") ? System.DateTime.Parse(val, DateTimeFormatInfo.InvariantInfo) : (System.DateTime?)null;
                        TraceTopics.Tracker.note("individual.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[15][3] = {}", individual.ModifyDateTime);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.ModifyDateTime (transactionData.ResultSet.Tables[0].Rows[15][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (15) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (15) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.OrganizationId = transactionData.ResultSet.Tables[0].Rows[16][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 16)
                {
                    individual.OrganizationId = null;
                    // OrganizationId at row 16 is a string id. The organization's display name
                    // comes separately from row 27.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[16][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[16][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[16][3].ToString().Length > 0)
                    {
                        individual.OrganizationId = transactionData.ResultSet.Tables[0].Rows[16][3].ToString();
                        TraceTopics.Tracker.note("individual.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[16][3] = {}", individual.OrganizationId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.OrganizationId (transactionData.ResultSet.Tables[0].Rows[16][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (16) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (16) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.IsActive = transactionData.ResultSet.Tables[0].Rows[17][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 17)
                {
                    individual.IsActive = null;
                    // IsActive is tested against IntegerNull even though parameter17 was declared
                    // Boolean. A code matching BooleanNull, if one exists, would not be treated as
                    // null here.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[17][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("individual.IsActive:  transactionData.ResultSet.Tables[0].Rows[17][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[17][3].ToString().Length > 0)
                    {
                        string val = transactionData.ResultSet.Tables[0].Rows[17][3].ToString();
                        // This gives three outcomes: null when the row is marked null or empty,
                        // true for exactly "1", and false for any other text such as "0" or
                        // "True".
                        individual.IsActive = ((val == "1" ? true : false));
                        TraceTopics.Tracker.note("individual.IsActive:  transactionData.ResultSet.Tables[0].Rows[17][3] = {}", individual.IsActive);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.IsActive (transactionData.ResultSet.Tables[0].Rows[17][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (17) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (17) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.IsPrivate = transactionData.ResultSet.Tables[0].Rows[18][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 18)
                {
                    individual.IsPrivate = null;
                    // IsPrivate follows the same IntegerNull test as IsActive.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[18][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("individual.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[18][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[18][3].ToString().Length > 0)
                    {
                        string val = transactionData.ResultSet.Tables[0].Rows[18][3].ToString();
                        // Only exact "1" means true, so IsPrivate ends up null, true or false by
                        // the same rule as IsActive.
                        individual.IsPrivate = ((val == "1" ? true : false));
                        TraceTopics.Tracker.note("individual.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[18][3] = {}", individual.IsPrivate);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.IsPrivate (transactionData.ResultSet.Tables[0].Rows[18][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (18) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (18) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.LocationId = transactionData.ResultSet.Tables[0].Rows[19][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 19)
                {
                    individual.LocationId = null;
                    // LocationId at row 19 is a string id. The location's name comes from row 28.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[19][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.LocationId:  transactionData.ResultSet.Tables[0].Rows[19][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[19][3].ToString().Length > 0)
                    {
                        individual.LocationId = transactionData.ResultSet.Tables[0].Rows[19][3].ToString();
                        TraceTopics.Tracker.note("individual.LocationId:  transactionData.ResultSet.Tables[0].Rows[19][3] = {}", individual.LocationId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.LocationId (transactionData.ResultSet.Tables[0].Rows[19][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (19) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (19) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.SiteId = transactionData.ResultSet.Tables[0].Rows[20][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 20)
                {
                    individual.SiteId = null;
                    // SiteId is one of the four Integer rows (2, 3, 20, 26) and so uses
                    // IntegerNull.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[20][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("individual.SiteId:  transactionData.ResultSet.Tables[0].Rows[20][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[20][3].ToString().Length > 0)
                    {
                        // The cell object is converted directly, as for the other integer rows.
                        individual.SiteId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[20][3])
;
                        TraceTopics.Tracker.note("individual.SiteId:  transactionData.ResultSet.Tables[0].Rows[20][3] = {}", individual.SiteId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.SiteId (transactionData.ResultSet.Tables[0].Rows[20][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (20) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (20) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.ICUserId = transactionData.ResultSet.Tables[0].Rows[21][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 21)
                {
                    individual.ICUserId = null;
                    // ICUserId at row 21 is copied as text when non-empty.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[21][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.ICUserId:  transactionData.ResultSet.Tables[0].Rows[21][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[21][3].ToString().Length > 0)
                    {
                        individual.ICUserId = transactionData.ResultSet.Tables[0].Rows[21][3].ToString();
                        TraceTopics.Tracker.note("individual.ICUserId:  transactionData.ResultSet.Tables[0].Rows[21][3] = {}", individual.ICUserId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.ICUserId (transactionData.ResultSet.Tables[0].Rows[21][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (21) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (21) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.OwnerId = transactionData.ResultSet.Tables[0].Rows[22][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 22)
                {
                    individual.OwnerId = null;
                    // OwnerId at row 22 follows the StringNull-or-empty rule.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[22][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.OwnerId:  transactionData.ResultSet.Tables[0].Rows[22][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[22][3].ToString().Length > 0)
                    {
                        individual.OwnerId = transactionData.ResultSet.Tables[0].Rows[22][3].ToString();
                        TraceTopics.Tracker.note("individual.OwnerId:  transactionData.ResultSet.Tables[0].Rows[22][3] = {}", individual.OwnerId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.OwnerId (transactionData.ResultSet.Tables[0].Rows[22][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (22) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (22) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.ExternalId = transactionData.ResultSet.Tables[0].Rows[23][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 23)
                {
                    individual.ExternalId = null;
                    // ExternalId at row 23 is stored as text.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[23][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.ExternalId:  transactionData.ResultSet.Tables[0].Rows[23][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[23][3].ToString().Length > 0)
                    {
                        individual.ExternalId = transactionData.ResultSet.Tables[0].Rows[23][3].ToString();
                        TraceTopics.Tracker.note("individual.ExternalId:  transactionData.ResultSet.Tables[0].Rows[23][3] = {}", individual.ExternalId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.ExternalId (transactionData.ResultSet.Tables[0].Rows[23][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (23) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (23) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.ExternalSource = transactionData.ResultSet.Tables[0].Rows[24][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 24)
                {
                    individual.ExternalSource = null;
                    // ExternalSource at row 24 follows the same string pattern.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[24][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[24][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[24][3].ToString().Length > 0)
                    {
                        individual.ExternalSource = transactionData.ResultSet.Tables[0].Rows[24][3].ToString();
                        TraceTopics.Tracker.note("individual.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[24][3] = {}", individual.ExternalSource);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.ExternalSource (transactionData.ResultSet.Tables[0].Rows[24][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (24) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (24) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.ApplicationIndividualId = transactionData.ResultSet.Tables[0].Rows[25][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 25)
                {
                    individual.ApplicationIndividualId = null;
                    // ApplicationIndividualId at row 25 is the last string field on the Individual
                    // itself.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[25][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("individual.ApplicationIndividualID:  transactionData.ResultSet.Tables[0].Rows[25][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[25][3].ToString().Length > 0)
                    {
                        individual.ApplicationIndividualId = transactionData.ResultSet.Tables[0].Rows[25][3].ToString();
                        TraceTopics.Tracker.note("individual.ApplicationIndividualId:  transactionData.ResultSet.Tables[0].Rows[25][3] = {}", individual.ApplicationIndividualId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.ApplicationIndividualId (transactionData.ResultSet.Tables[0].Rows[25][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (25) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (25) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   individual.Version = transactionData.ResultSet.Tables[0].Rows[26][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 26)
                {
                    individual.Version = null;
                    // Version at row 26 uses IntegerNull, matching parameter26.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[26][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("individual.Version:  transactionData.ResultSet.Tables[0].Rows[26][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[26][3].ToString().Length > 0)
                    {
                        // The cell is converted with Convert.ToInt64; non-numeric content throws
                        // FormatException rather than IceLibException.
                        individual.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[26][3])
;
                        TraceTopics.Tracker.note("individual.Version:  transactionData.ResultSet.Tables[0].Rows[26][3] = {}", individual.Version);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individual.Version (transactionData.ResultSet.Tables[0].Rows[26][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (26) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (26) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   organizationName = transactionData.ResultSet.Tables[0].Rows[27][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 27)
                {
                    // organizationName is not reset to null first, so a null marker or an empty
                    // value leaves it as the string.Empty it was given at the start.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[27][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("organizationName:  transactionData.ResultSet.Tables[0].Rows[27][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[27][3].ToString().Length > 0)
                    {
                        // Only a non-empty value replaces the empty default.
                        organizationName = transactionData.ResultSet.Tables[0].Rows[27][3].ToString();
                        TraceTopics.Tracker.note("organizationName:  transactionData.ResultSet.Tables[0].Rows[27][3] = {}", organizationName);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for organizationName (transactionData.ResultSet.Tables[0].Rows[27][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (27) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (27) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //   locationName = transactionData.ResultSet.Tables[0].Rows[28][3]
                if (transactionData.ResultSet.Tables[0].Rows.Count > 28)
                {
                    // locationName works like organizationName: it is never set to null and
                    // defaults to an empty string.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[28][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("locationName:  transactionData.ResultSet.Tables[0].Rows[28][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[28][3].ToString().Length > 0)
                    {
                        locationName = transactionData.ResultSet.Tables[0].Rows[28][3].ToString();
                        TraceTopics.Tracker.note("locationName:  transactionData.ResultSet.Tables[0].Rows[28][3] = {}", locationName);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationName (transactionData.ResultSet.Tables[0].Rows[28][3])");
                    }
                }
                else
                {
                    // This is the final row check. Passing it means Tables[0] has at least 29
                    // rows; any rows beyond index 28 are ignored.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (28) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (28) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // The shared scope is reset on success too, before the result is built, so
                // settings applied at the top of the method are cleared for the next transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // Bundles the parsed individual, the two names and the three collections.
                return new IndividualDetails(individual, organizationName, locationName, individualAddresses, individualInteractionAddresses, individualTrackerAttributeViews);
            }
            else
            {
                // This branch runs when Execute returns false. The scope is reset first, so the
                // settings from the top of the method are cleared before the exception leaves.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The exception carries only the generic TransactionExecutionErrorString. The
                // server's warning text goes into the trace and into LastError instead.
                IceLibException error = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                // LastError receives WarningMessage from the transaction data as Execute left it.
                // This is the only path that fills LastError with server text instead of a locally
                // built format message.
                TransactionClient.LastError = transactionData.WarningMessage;
                throw error;
            }
        }
    }
}
