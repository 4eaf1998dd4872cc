/*
 * Runs the GetInheritedLocAddress procedure for one organization id and maps what it returns into
 * a new LocationAddress. The single method builds a TransactionData with one input and twelve
 * typed output parameters. It fills in any transaction scope settings the caller left at their
 * defaults, then executes the request through TransactionClient. After that it reads one
 * result-set row per output, in the same order the outputs were added. Each row is checked for
 * presence, a null code and an empty value before it is converted. A missing row or a failed
 * execution resets the scope settings, records TransactionClient.LastError and throws
 * IceLibException.
 */
using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.People;
using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;



namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// contains code specific to the PELMEDEX.IceLib.Tracker.TrackerUser class.
	/// </summary>
	public partial class TrackerUser
	{
		/// <summary>
		/// Gets the inherited location address.
		/// </summary>
		/// <param name="organizationId"></param>
		/// <returns></returns>
		LocationAddress GetInheritedLocationAddressImpl(System.String organizationId)
        {
            // Create the transaction data object
            TransactionData     transactionData;
            // A new TransactionData is built on every call, so parameters from an earlier lookup
            // never carry over. The order of its Parameters list is what the result rows further
            // down are matched against.
            transactionData = new TransactionData();

            // Set input parameters
            TransactionParameter  transactionParameter;
            
            // var_ORGANIZATIONID  char(10), 
            transactionParameter = new TransactionParameter();
            // The organization id is the only input and is added first, ahead of the twelve
            // outputs. The reading code below starts at row 1 for the first output, so the
            // position of every parameter in this list must stay in step with those row indexes.
            transactionParameter.Type = ParameterType.In;
            // A null organizationId leaves Value unassigned, so the parameter keeps whatever
            // default TransactionParameter gives it instead of failing here.
            if(organizationId != null)
            {
                transactionParameter.Value = organizationId;
            }
            // The parameter is typed as String to match the char(10) column named above. The id is
            // passed through as given, without padding or trimming.
            transactionParameter.DataType = ParameterDataType.String;
            // This Add must come before any output Add, because it fixes the row offset that every
            // later row index relies on.
            transactionData.Parameters.Add(transactionParameter);

			// ProcedureName and TransactionName are both sent with the request. TransactionName is
			// also the label written by the trace line just before execution.
			transactionData.ProcedureName = "GetInheritedLocAddress";
			transactionData.TransactionName = "spintx_get_inherited_LocAddr";

            // Set any Transaction Settings
		    if(TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
				// Each scope setting is overwritten only while it still equals its
				// TransactionSettingDefaults value. A caller who set Provider, ReadOnly, RowLimit
				// or RequestType on the scope before this call therefore keeps that choice. This
				// provider name is used only when none was chosen.
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
		    }
		    // ReadOnly is compared with its default rather than with false, so a caller's explicit
		    // value is not replaced.
		    if(TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
				// The request is marked read-only because it only fetches an address and writes
				// nothing.
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
		    }
		    if(TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
			{
				// A row limit of 1 is applied because one inherited address is expected for the
				// organization, unless the caller already set another limit.
				TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;
		    }
		    if(TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
				// Requires is used as the request type when the caller left it at the default. All
				// four settings stay on the scope until one of the Reset calls below restores
				// them.
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
		    }

            // Set output parameters
            TransactionParameter  transactionParameterO1;
			//  @var_ADDRESSINSTANCEID int OUTPUT, 
            transactionParameterO1 = new TransactionParameter();
            // Output parameters carry only a direction and a data type, with no value. Their order
            // fixes which result row each LocationAddress property is read from: the first output
            // maps to row 1 and the last to row 12.
            transactionParameterO1.Type = ParameterType.Out;
            // The address instance id is an Integer output. Its row is later converted with
            // Convert.ToInt64 into the property.
            transactionParameterO1.DataType = ParameterDataType.Integer;
            // This is the second entry in Parameters, so its value is expected in result row 1.
            transactionData.Parameters.Add(transactionParameterO1);
			
		    TransactionParameter  transactionParameterO2;
			//  @var_ADDRESSTYPEID int OUTPUT, 
            transactionParameterO2 = new TransactionParameter();
            transactionParameterO2.Type = ParameterType.Out;
            transactionParameterO2.DataType = ParameterDataType.Integer;
            // The address type id, added third, is read back from row 2.
            transactionData.Parameters.Add(transactionParameterO2);
			
		    TransactionParameter  transactionParameterO3;
			//  @var_LOCATIONID nvarchar(32) OUTPUT, 
            transactionParameterO3 = new TransactionParameter();
            // The location id and the address text fields that follow are String outputs. Their
            // rows are tested against ParameterDataType.StringNull instead of IntegerNull.
            transactionParameterO3.Type = ParameterType.Out;
            transactionParameterO3.DataType = ParameterDataType.String;
            // This is the fourth entry, so it pairs with row 3.
            transactionData.Parameters.Add(transactionParameterO3);
			
		    TransactionParameter  transactionParameterO4;
			//  @var_STREETADDRESS  nvarchar(128) OUTPUT, 
            transactionParameterO4 = new TransactionParameter();
            transactionParameterO4.Type = ParameterType.Out;
            transactionParameterO4.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameterO4);
			
		    TransactionParameter  transactionParameterO5;
			//  @var_CITY varchar(64) OUTPUT, 
            transactionParameterO5 = new TransactionParameter();
            transactionParameterO5.Type = ParameterType.Out;
            transactionParameterO5.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameterO5);
			
		    TransactionParameter  transactionParameterO6;
			//  @var_STATE  varchar(64) OUTPUT, 
            transactionParameterO6 = new TransactionParameter();
            transactionParameterO6.Type = ParameterType.Out;
            transactionParameterO6.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameterO6);
			
		    TransactionParameter  transactionParameterO8;
			//  @var_ZIP  varchar(32) OUTPUT, 
            transactionParameterO8 = new TransactionParameter();
            transactionParameterO8.Type = ParameterType.Out;
            transactionParameterO8.DataType = ParameterDataType.String;
            // The zip is declared as String, so it is returned as text rather than a number.
            transactionData.Parameters.Add(transactionParameterO8);
			
		    TransactionParameter  transactionParameterO9;
			//  @var_COUNTRY  varchar(128) OUTPUT, 
            transactionParameterO9 = new TransactionParameter();
            transactionParameterO9.Type = ParameterType.Out;
            transactionParameterO9.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameterO9);
			
		    TransactionParameter  transactionParameterO10;
			//  @var_ISDEFAULT  bit OUTPUT, 
            transactionParameterO10 = new TransactionParameter();
            transactionParameterO10.Type = ParameterType.Out;
            // The two bit outputs are declared Boolean here. On the way back, their rows are
            // tested with the IntegerNull code and turned into bools by comparing the cell text
            // with "1".
            transactionParameterO10.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(transactionParameterO10);
			
		    TransactionParameter  transactionParameterO11;
			//  @var_ISDEFAULTNDVIDUAL  bit OUTPUT, 
            transactionParameterO11 = new TransactionParameter();
            transactionParameterO11.Type = ParameterType.Out;
            transactionParameterO11.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(transactionParameterO11);
			
		    TransactionParameter  transactionParameterO12;
			//  @var_SYSTEMINSERTDATE datetime OUTPUT, 
            transactionParameterO12 = new TransactionParameter();
            transactionParameterO12.Type = ParameterType.Out;
            // The insert date is a DateTime output. Its row is checked against DateTimeNull and
            // then parsed with invariant formatting.
            transactionParameterO12.DataType = ParameterDataType.DateTime;
            transactionData.Parameters.Add(transactionParameterO12);
			
		    TransactionParameter  transactionParameterO13;
			//  @var_VERSION  int OUTPUT)
            transactionParameterO13 = new TransactionParameter();
            transactionParameterO13.Type = ParameterType.Out;
            // Version is the last parameter added, so its value is the last row read, at index 12.
            // Adding a parameter after it would need a matching row block at index 13.
            transactionParameterO13.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameterO13);
			
            // Trace the transaction parameters
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute the transaction
            if(TransactionClient.Execute(ref transactionData))
			{
				// Set the output property values
                TraceTopics.Tracker.note("Output parameters: ", new object[0]);
                // The address is created before any row is read and returned only after all twelve
                // rows are checked. If a later row is missing, the partly filled object is dropped
                // when the exception is thrown.
                LocationAddress locationAddress = new LocationAddress();

                // Every block tests Rows.Count > n before touching Rows[n], so a short result set
                // becomes an IceLibException rather than an index error. With 5 rows, for example,
                // rows 1 to 4 are mapped, then Count > 5 is false and the row-5 block throws with
                // "Row count is 5."
                if(transactionData.ResultSet.Tables[0].Rows.Count > 1)
				{
					// @var_ADDRESSINSTANCEID int OUTPUT, 
					// Checking for null
					locationAddress.AddressInstanceId = null;
					// Column 2 of each row holds a code that is compared with the
					// ParameterDataType null value for the expected type, and column 3 holds the
					// value itself. The property was just set to null, so both the null case and
					// the empty case leave it null. Only a non-empty column 3 assigns it.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("locationAddress.AddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
					{
						// Column 3 is converted with Convert.ToInt64, so a cell holding "42" sets
						// AddressInstanceId to 42.
						locationAddress.AddressInstanceId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
					    TraceTopics.Tracker.note("locationAddress.AddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", locationAddress.AddressInstanceId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.AddressInstanceId (transactionData.ResultSet.Tables[0].Rows[1][3])", new object[0]);
                    }
                }
				else
				{
                    // Reset runs before the throw so the scope settings applied above do not carry
                    // into the next transaction made through this client.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError records the failing index and the actual row count for callers.
                    // The exception itself carries only the general DataFormatErrorString text.
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    // The throw ends the method, so none of the later row blocks run once one row
                    // is missing.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                // Each later block re-reads Rows.Count for its own index, so passing the row-1
                // check says nothing about rows 2 to 12.
                if(transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					// @var_ADDRESSTYPEID int OUTPUT, 
					// Checking for null
					locationAddress.AddressTypeId = null;
					// The address type id follows the same pattern at row 2: the null code in
					// column 2, the value in column 3, converted to Int64.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("locationAddress.AddressTypeId:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
					{
						locationAddress.AddressTypeId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
					    TraceTopics.Tracker.note("locationAddress.AddressTypeId:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", locationAddress.AddressTypeId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.AddressTypeId (transactionData.ResultSet.Tables[0].Rows[2][3])", new object[0]);
                    }
                }
				else
				{
                    // Each missing-row branch repeats the same reset, trace, LastError and throw
                    // steps. Only the row index in the messages differs.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{
					// @var_LOCATIONID nvarchar(32) OUTPUT, 
					// Checking for null
					locationAddress.LocationId = null;
					// String fields use StringNull as their null code. If the code matches, the
					// column 3 text is not looked at.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("locationAddress.LocationId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
					{
						// The cell text is taken as it is, without trimming. Because an empty cell
						// skips this branch, LocationId stays null rather than becoming "".
						locationAddress.LocationId = transactionData.ResultSet.Tables[0].Rows[3][3].ToString();
					    TraceTopics.Tracker.note("locationAddress.LocationId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", locationAddress.LocationId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.LocationId (transactionData.ResultSet.Tables[0].Rows[3][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					// @var_STREETADDRESS  nvarchar(128) OUTPUT, 
					// Checking for null
					locationAddress.StreetAddress = null;
					// The street address at row 4 follows the same string rules as the location
					// id.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("locationAddress.StreetAddress:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
					{
						// A value of up to the declared nvarchar(128) width is copied unchanged
						// into StreetAddress.
						locationAddress.StreetAddress = transactionData.ResultSet.Tables[0].Rows[4][3].ToString();
					    TraceTopics.Tracker.note("locationAddress.StreetAddress:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", locationAddress.StreetAddress);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.StreetAddress (transactionData.ResultSet.Tables[0].Rows[4][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 5)
				{
					// @var_CITY varchar(64) OUTPUT, 
					// Checking for null
					locationAddress.City = null;
					// City is read from row 5 with the same StringNull test and empty-string
					// handling.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("locationAddress.City:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
					{
						locationAddress.City = transactionData.ResultSet.Tables[0].Rows[5][3].ToString();
					    TraceTopics.Tracker.note("locationAddress.City:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", locationAddress.City);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.City (transactionData.ResultSet.Tables[0].Rows[5][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 6)
				{
					// @var_STATE  varchar(64) OUTPUT, 
					// Checking for null
					locationAddress.State = null;
					// State is read from row 6 under the same rules.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("locationAddress.State:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
					{
						locationAddress.State = transactionData.ResultSet.Tables[0].Rows[6][3].ToString();
					    TraceTopics.Tracker.note("locationAddress.State:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", locationAddress.State);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.State (transactionData.ResultSet.Tables[0].Rows[6][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 7)
				{
					// @var_ZIP  varchar(32) OUTPUT, 
					// Checking for null
					locationAddress.Zip = null;
					// The zip is read from row 7 and kept as text, so a value such as "01234"
					// keeps its leading zero.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("locationAddress.Zip:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
					{
						locationAddress.Zip = transactionData.ResultSet.Tables[0].Rows[7][3].ToString();
					    TraceTopics.Tracker.note("locationAddress.Zip:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", locationAddress.Zip);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.Zip (transactionData.ResultSet.Tables[0].Rows[7][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 8)
				{
					// @var_COUNTRY  varchar(128) OUTPUT, 
					// Checking for null
					locationAddress.Country = null;
					// Country is read from row 8 and is the last of the text fields.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("locationAddress.Country:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
					{
						locationAddress.Country = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
					    TraceTopics.Tracker.note("locationAddress.Country:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", locationAddress.Country);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.Country (transactionData.ResultSet.Tables[0].Rows[8][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 9)
				{
					// @var_ISDEFAULT  bit OUTPUT, 
					// Checking for null
					locationAddress.IsDefault = null;
					// The default flag at row 9 uses IntegerNull as its null code, unlike the text
					// rows above.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("locationAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
					{
						// Only the exact text "1" yields true. Any other non-empty text, such as
						// "0" or "True", yields false.
						locationAddress.IsDefault = (transactionData.ResultSet.Tables[0].Rows[9][3].ToString() == "1" ? true : false);
					    TraceTopics.Tracker.note("locationAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", locationAddress.IsDefault);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.IsDefault (transactionData.ResultSet.Tables[0].Rows[9][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 10)
				{
					// @var_ISDEFAULTNDVIDUAL  bit OUTPUT, 
					// Checking for null
					locationAddress.IsDefaultAddressForIndividual = null;
					// Row 10 feeds IsDefaultAddressForIndividual and uses the same null code as
					// row 9.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("locationAddress.IsDefaultAddressForIndividual:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
					{
						// As with IsDefault, "1" maps to true and every other non-empty text maps
						// to false.
						locationAddress.IsDefaultAddressForIndividual = (transactionData.ResultSet.Tables[0].Rows[10][3].ToString() == "1" ? true : false);
					    TraceTopics.Tracker.note("locationAddress.IsDefaultAddressForIndividual:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", locationAddress.IsDefaultAddressForIndividual);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.IsDefaultAddressForIndividual (transactionData.ResultSet.Tables[0].Rows[10][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 11)
				{
					// @var_SYSTEMINSERTDATE datetime OUTPUT, 
                    // Checking for null
					locationAddress.SystemInsertDate = null;
					// The insert date at row 11 is tested against DateTimeNull before any parsing
					// is tried.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.DateTimeNull)
					{
						TraceTopics.Tracker.note("locationAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
					{
						// The cell text is parsed with DateTimeFormatInfo.InvariantInfo, so the
						// result does not depend on the current thread culture. Text the invariant
						// parser cannot read makes DateTime.Parse throw FormatException.
						string columnValue = transactionData.ResultSet.Tables[0].Rows[11][3].ToString();
                        // Parse the string value
						locationAddress.SystemInsertDate =  columnValue == null || columnValue == "" ? new Nullable<DateTime>() : DateTime.Parse(columnValue,System.Globalization.DateTimeFormatInfo.InvariantInfo);
					    TraceTopics.Tracker.note("locationAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", locationAddress.SystemInsertDate);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.SystemInsertDate (transactionData.ResultSet.Tables[0].Rows[11][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				
                if(transactionData.ResultSet.Tables[0].Rows.Count > 12)
				{
					// @var_VERSION  int OUTPUT)
					// Checking for null
					locationAddress.Version = null;
					// Version at row 12 is the last row read. Rows past index 12 are never read,
					// so extra rows do not cause an error.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("locationAddress.Version:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL", new object[0]);
                    }
					// Checking for empty string
                    else if(transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length > 0)
					{
						// Version is converted with Convert.ToInt64, the same way as the two ids.
						locationAddress.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][3]);
					    TraceTopics.Tracker.note("locationAddress.Version:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", locationAddress.Version);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for locationAddress.Version (transactionData.ResultSet.Tables[0].Rows[12][3])", new object[0]);
                    }
                }
				else
				{
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.", new object[0]);
                    TraceTopics.Tracker.note("Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
				

                // The success path also resets, so a normal return leaves the scope settings at
                // their defaults for the next transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // Properties whose row held the null code or an empty value are returned as null,
                // so callers must handle each field being absent.
                return locationAddress;
            }
            else
			{
                // Execute returned false. The settings are reset first, and then the transaction's
                // warning text is traced and stored.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // Throw error if failure to execute
                IceLibException e = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                // WarningMessage is read from transactionData after Execute. Because Execute
                // received it by ref, this reads whatever instance the call left in the variable.
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);

                // LastError gets the transaction's warning text, while the thrown exception
                // carries TransactionExecutionErrorString. Callers that need the detail must read
                // LastError.
                TransactionClient.LastError = transactionData.WarningMessage;
                // The exception was created before the trace, but it is thrown only after
                // LastError is set, so LastError is already updated when a caller catches it.
                throw e; 
            }
        }

	} // ---> End of class
} // ---> End of namespace
