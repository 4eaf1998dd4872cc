/*
 * Runs the GetInheritedIndivAddress transaction for a location id and an organization id and turns
 * its result into an IndividualAddress. The method fills in any transaction scope settings still
 * at their defaults, registers two input parameters and then eleven output parameters, and passes
 * the data to TransactionClient.Execute. On success it walks rows 2 to 12 of the first result
 * table in the same order the outputs were added. For each row it reads a null marker from column
 * 2 and the value from column 3. Each return or throw in the method is preceded by a Reset of the
 * transaction scope, and failures are reported through both LastError and an IceLibException.
 */
using System;
using System.Data;
using System.Globalization;

using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser
	{
        /// <summary>
        /// Returns a new IndividualAddress on success and never returns null. It throws
        /// IceLibException when Execute reports failure or when the first result table has too few
        /// rows. Either id may be null, in which case its parameter is sent with no value.
        /// </summary>
        private IndividualAddress GetInheritedIndividualAddressImpl(string locationId, string organizationId)
		{
			//Set and Initialize variables
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "GetInheritedIndivAddress";
			// The transaction name set here is also what the verbose trace before Execute prints.
			transactionData.TransactionName = "spintx_get_inherited_IndivAddr";

			//If any transaction settings were left unset, set some that are particular to this transaction that we know the correct values of
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
			{
                // Each override below applies only when the setting still equals its
                // TransactionSettingDefaults value, so a caller who set a non-default value on the
                // scope beforehand keeps it. The overrides are written to the client's shared
                // scope object, not to transactionData.
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			}

            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
			{
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
			}

            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
			{
                // A row limit of 1 fits the single IndividualAddress this method returns.
                this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;
			}

            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
			{
                this.TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires ;
			}

			//Add the input parameters to the transaction data object
			TransactionParameter param;
			// Parameters are positional: the two inputs take positions 0 and 1 and the eleven
			// outputs follow, and the row indexes read after Execute match that sequence. Adding,
			// removing or reordering a parameter therefore shifts every row index used below.
			param = new TransactionParameter();
			param.Type = ParameterType.In;
			// A null locationId leaves Value unset, but the parameter is still added so the
			// positions of the later parameters do not shift.
			if(locationId != null)
			{
				param.Value = locationId.ToString();
			}
			
			param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);
			
			
			// The organization id takes position 1, with the same rule: when it is null, Value
			// stays unset and the parameter is still added.
			param = new TransactionParameter();
			param.Type = ParameterType.In;
			if(organizationId != null)
			{
				param.Value = organizationId.ToString();
			}
			
			param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);


			//Add the output parameters to the transaction data object
			param = new TransactionParameter();
			// The first two outputs, at positions 2 and 3, are integers and match rows 2 and 3,
			// which are read as AddressInstanceId and AddressTypeId.
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(param);


			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(param);


			// Outputs at positions 4 to 9 are strings and match rows 4 to 9: IndividualId,
			// StreetAddress, City, State, Zip and Country.
			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);


			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);

			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);

			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);


			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);


			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(param);


			// The Boolean output at position 10 matches row 10, which is read below as IsDefault.
			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.Boolean;
			transactionData.Parameters.Add(param);


			// The DateTime output at position 11 matches row 11, which is read below as
			// SystemInsertDate.
			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.DateTime;
			transactionData.Parameters.Add(param);


			// The last Integer output at position 12 matches row 12, which is read below as
			// Version.
			param = new TransactionParameter();
			param.Type = ParameterType.Out;
            param.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(param);
			
			

			// The full transaction data is traced at verbose level before execution, so a later
			// failure can be matched with the exact parameters sent.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
			// Execute takes the data by ref and reports success as a bool. ResultSet and
			// WarningMessage are read from transactionData only after this call.
			if(this.TransactionClient.Execute(ref transactionData))
			{
				TraceTopics.Tracker.note("Output parameters: " );
				// The address is filled field by field and returned only once all eleven rows have
				// been read. A throw partway through discards it.
				IndividualAddress individualAddress = new IceLib.Tracker.IndividualAddress();
			

				// Each row has its own count check. For example, a table with 8 rows fills
				// AddressInstanceId through State from rows 2 to 7, then fails at the row 8 check
				// with a message naming index 8.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
                    // Each field is first set to null so that both the NULL-marker branch and the
                    // empty-value branch leave it null; only the middle branch assigns a value.
                    individualAddress.AddressInstanceId = null;
					// Column 2 holds a code that is compared with the null marker for the row's
					// kind. It is parsed with Convert.ToInt64, so non-numeric text in that column
					// throws a FormatException straight out of this method.
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualAddress.AddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length  > 0)
					{
                        // Convert.ToInt64 turns the column 3 value into a long, so the text 42
                        // becomes 42. Text that is not an integer throws.
                        individualAddress.AddressInstanceId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][3]);
                        TraceTopics.Tracker.note("individualAddress.AddressInstanceId:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", individualAddress.AddressInstanceId);
					}
					else
					{
						// An empty column 3 with a non-null marker is logged apart from a NULL
						// marker, though both leave the field null.
						TraceTopics.Tracker.note("No Value Returned for individualAddress.AddressInstanceId (transactionData.ResultSet.Tables[0].Rows[2][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					// On a short table the scope is reset first. The error is then traced,
					// LastError gets the detailed row-count message, and the exception carries
					// only the client's generic DataFormatErrorString.
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					// The exception message is the same for every missing row, so a caller needing
					// the row index and the count must read LastError.
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// Row 3 fills AddressTypeId with the same three-way handling as row 2: NULL
				// marker, non-empty integer text, or empty.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{
                    individualAddress.AddressTypeId = null;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualAddress.AddressTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length  > 0)
					{
                        individualAddress.AddressTypeId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
                        TraceTopics.Tracker.note("individualAddress.AddressTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", individualAddress.AddressTypeId);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.AddressTypeId (transactionData.ResultSet.Tables[0].Rows[3][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// Rows 4 to 9 are string outputs checked against StringNull. Their column 3 text
				// is copied as it is, with no trimming or conversion.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					individualAddress.IndividualId = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualAddress.IndividualId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length  > 0)
					{
						individualAddress.IndividualId = transactionData.ResultSet.Tables[0].Rows[4][3].ToString();
						TraceTopics.Tracker.note("individualAddress.IndividualId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", individualAddress.IndividualId);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.IndividualId (transactionData.ResultSet.Tables[0].Rows[4][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// For StreetAddress on row 5, an empty value from the transaction ends up as null,
				// not as an empty string.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 5)
				{
					individualAddress.StreetAddress = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualAddress.StreetAddress:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length  > 0)
					{
                        individualAddress.StreetAddress = transactionData.ResultSet.Tables[0].Rows[5][3].ToString();
						TraceTopics.Tracker.note("individualAddress.StreetAddress:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", individualAddress.StreetAddress);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.StreetAddress (transactionData.ResultSet.Tables[0].Rows[5][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// City comes from row 6 and follows the same string handling as the rows before
				// it.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 6)
				{
					individualAddress.City = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualAddress.City:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length  > 0)
					{
						individualAddress.City = transactionData.ResultSet.Tables[0].Rows[6][3].ToString();
						TraceTopics.Tracker.note("individualAddress.City:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", individualAddress.City);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.City (transactionData.ResultSet.Tables[0].Rows[6][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// State comes from row 7; a NULL marker and empty text both leave it null.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 7)
				{
					individualAddress.State = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualAddress.State:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length  > 0)
					{
						individualAddress.State = transactionData.ResultSet.Tables[0].Rows[7][3].ToString();
						TraceTopics.Tracker.note("individualAddress.State:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", individualAddress.State);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.State (transactionData.ResultSet.Tables[0].Rows[7][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// Zip is kept as text, so any leading zeros in column 3 survive.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 8)
				{
					individualAddress.Zip = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualAddress.Zip:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length  > 0)
					{
						individualAddress.Zip = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
						TraceTopics.Tracker.note("individualAddress.Zip:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", individualAddress.Zip);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.Zip (transactionData.ResultSet.Tables[0].Rows[8][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// Country, on row 9, is the last string row; its count check needs at least 10
				// rows in the table.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 9)
				{
					individualAddress.Country = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("individualAddress.Country:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length  > 0)
					{
						individualAddress.Country = transactionData.ResultSet.Tables[0].Rows[9][3].ToString();
						TraceTopics.Tracker.note("individualAddress.Country:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", individualAddress.Country);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.Country (transactionData.ResultSet.Tables[0].Rows[9][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// Row 10 holds the Boolean output, but its null marker is compared with
				// IntegerNull, the same marker used by the integer rows.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 10)
				{
					individualAddress.IsDefault = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length  > 0)
					{
                        // Only the exact text 1 yields true; any other non-empty value, such as 0
                        // or True, yields false.
                        individualAddress.IsDefault = (transactionData.ResultSet.Tables[0].Rows[10][3].ToString() == "1") ;
                        TraceTopics.Tracker.note("individualAddress.IsDefault:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", individualAddress.IsDefault);
					}
					else
					{
                        TraceTopics.Tracker.note("No Value Returned for individualAddress.IsDefault (transactionData.ResultSet.Tables[0].Rows[10][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count );
					this.TransactionClient.LastError = "Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// Row 11 is checked against DateTimeNull rather than one of the integer or string
				// markers.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 11)
				{
					individualAddress.SystemInsertDate = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.DateTimeNull)
					{
						TraceTopics.Tracker.note("individualAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length  > 0)
					{
                        String systemInsertDate = transactionData.ResultSet.Tables[0].Rows[11][3].ToString();
                        // Parsing uses the invariant culture, so the result does not depend on the
                        // machine's regional settings. Text that DateTime.Parse cannot read throws
                        // a FormatException.
                        individualAddress.SystemInsertDate = (systemInsertDate == null || systemInsertDate == "") ? (DateTime?)null : DateTime.Parse(systemInsertDate, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        TraceTopics.Tracker.note("individualAddress.SystemInsertDate:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", individualAddress.SystemInsertDate);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.SystemInsertDate (transactionData.ResultSet.Tables[0].Rows[11][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// Version is the last row read, so a successful call needs at least 13 rows in the
				// first table, at indexes 0 to 12.
				if(transactionData.ResultSet.Tables[0].Rows.Count > 12)
				{
					individualAddress.Version = null ;
					if(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("individualAddress.Version:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
					}
					else if(transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length  > 0)
					{
                        // Version is read from column 3 with Convert.ToInt64, like the two id
                        // rows, so non-integer text throws here.
                        individualAddress.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][3]);
                        TraceTopics.Tracker.note("individualAddress.Version:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", individualAddress.Version);
					}
					else
					{
						TraceTopics.Tracker.note("No Value Returned for individualAddress.Version (transactionData.ResultSet.Tables[0].Rows[12][3])");
					}
				}
				else
				{
					//Check the result set DataTable for the value in the row/cell returned, exit and throw an exception if the value doesn't exist
					this.TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception." );
					TraceTopics.Tracker.note("Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					this.TransactionClient.LastError = "Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(this.TransactionClient.DataFormatErrorString);
				}


				// This Reset on the success path matches the one on each failure path, so the
				// scope settings written at the top reach Reset whichever way the method leaves
				// through its own return or throw statements.
				this.TransactionClient.TransactionSettingsTransactionScope.Reset();

				// At this point every field is either null or the value parsed from its row.
				return individualAddress;
			}
			else
			{
				// When Execute returns false, no result table is read at all.
				this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException ex = new IceLibException(this.TransactionClient.TransactionExecutionErrorString) ;
				// WarningMessage is both traced and stored in LastError, while the exception
				// carries only the generic TransactionExecutionErrorString.
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage );
                this.TransactionClient.LastError = transactionData.WarningMessage ;
                throw ex;
			}
		} // GetInheritedIndividualAddressImpl()

    }
}
