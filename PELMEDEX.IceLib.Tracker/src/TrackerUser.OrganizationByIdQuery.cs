/*
 * Fetches one organization record by its id through a stored-procedure transaction and turns the
 * returned output parameters into an Organization. GetOrganizationByIdImpl builds a
 * TransactionData with one input parameter followed by thirteen typed output parameters. It
 * adjusts the shared TransactionSettingsTransactionScope only where that scope still holds its
 * defaults, then hands the data to TransactionClient.Execute. On success it walks rows 1 to 13 of
 * the first result table, one row per output parameter in the order they were added, reading a
 * null indicator from column 2 and the value text from column 3. The scope is reset before each
 * explicit return or throw, and failures also record a message in TransactionClient.LastError
 * before an IceLibException is raised.
 */
using System;
using System.Globalization;
using System.Linq;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Directories;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        /// <summary>
        /// Gets an Organization object by the id specified
        /// </summary>
        private Organization GetOrganizationByIdImpl(String id)
        {
            // The procedure and transaction names identify what Execute runs; the parameters added
            // below must line up with that procedure's parameter list, because the result rows are
            // read back purely by position.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetOrganizationByID";
            transactionData.TransactionName = "spintx_get_Organization_by_id";

            // Each of these three settings is overwritten only when it still equals
            // TransactionSettingDefaults. A caller that set its own provider, read-only flag or
            // row limit on the scope before calling keeps that value. The scope is shared through
            // TransactionClient, which is why every exit path below calls Reset.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = @"PELMEDEX.I3DBTranSPProvider.1";
            // This marks the call as read-only unless a caller has already chosen a non-default
            // value.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            // Only one organization is expected per id, so a default row limit is narrowed to 1. A
            // caller-supplied limit other than the default is left untouched.
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;

            // The input parameter is added first, so it occupies position 0 in Parameters. That is
            // why the output values below start at result row 1 rather than row 0.
            TransactionParameter idParameter = new TransactionParameter();
            idParameter.Type = ParameterType.In;
            // When id is null, Value is never assigned, so the parameter goes out with whatever
            // Value a fresh TransactionParameter holds. Otherwise the string itself is used.
            if (id != null) idParameter.Value = id.ToString();
            idParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(idParameter);

            // From here on each output parameter is added in a fixed order: ID, Name,
            // OrganizationTypeID, IsActive, IsPrivate, OwnerID, ExternalID, ExternalSource,
            // SiteID, ApplicationOrganizationID, UnknownIndividualID, ModifyDateTime, Version.
            // Result rows 1 to 13 are read back in that same order. Inserting, removing or
            // reordering a parameter here shifts every row index used below.
            TransactionParameter IDParamParam = new TransactionParameter();
            IDParamParam.Type = ParameterType.Out;
            IDParamParam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(IDParamParam);

            TransactionParameter NameParamParam = new TransactionParameter();
            NameParamParam.Type = ParameterType.Out;
            NameParamParam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(NameParamParam);

            // Integer outputs such as this one are later read with Convert.ToInt64 into a nullable
            // long property.
            TransactionParameter OrganizationTypeIDParamParam = new TransactionParameter();
            OrganizationTypeIDParamParam.Type = ParameterType.Out;
            OrganizationTypeIDParamParam.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(OrganizationTypeIDParamParam);

            // Boolean outputs are later read as text and treated as true only when that text is
            // exactly "1".
            TransactionParameter IsActiveParamParam = new TransactionParameter();
            IsActiveParamParam.Type = ParameterType.Out;
            IsActiveParamParam.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(IsActiveParamParam);

            TransactionParameter IsPrivateParamParam = new TransactionParameter();
            IsPrivateParamParam.Type = ParameterType.Out;
            IsPrivateParamParam.DataType = ParameterDataType.Boolean;
            transactionData.Parameters.Add(IsPrivateParamParam);

            TransactionParameter OwnerIDParamParam = new TransactionParameter();
            OwnerIDParamParam.Type = ParameterType.Out;
            OwnerIDParamParam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(OwnerIDParamParam);

            TransactionParameter ExternalIDParamParam = new TransactionParameter();
            ExternalIDParamParam.Type = ParameterType.Out;
            ExternalIDParamParam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(ExternalIDParamParam);

            TransactionParameter ExternalSourceParamParam = new TransactionParameter();
            ExternalSourceParamParam.Type = ParameterType.Out;
            ExternalSourceParamParam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(ExternalSourceParamParam);

            TransactionParameter SiteIDParamParam = new TransactionParameter();
            SiteIDParamParam.Type = ParameterType.Out;
            SiteIDParamParam.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(SiteIDParamParam);

            TransactionParameter ApplicationOrganizationIDParamParam = new TransactionParameter();
            ApplicationOrganizationIDParamParam.Type = ParameterType.Out;
            ApplicationOrganizationIDParamParam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(ApplicationOrganizationIDParamParam);

            TransactionParameter UnknownIndividualIDParamParam = new TransactionParameter();
            UnknownIndividualIDParamParam.Type = ParameterType.Out;
            UnknownIndividualIDParamParam.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(UnknownIndividualIDParamParam);

            // The DateTime output comes back as text and is parsed with the invariant culture at
            // row 12 below.
            TransactionParameter ModifyDateTimeParamParam = new TransactionParameter();
            ModifyDateTimeParamParam.Type = ParameterType.Out;
            ModifyDateTimeParamParam.DataType = ParameterDataType.DateTime;
            transactionData.Parameters.Add(ModifyDateTimeParamParam);

            // Version is the last output parameter, which makes row 13 the highest row index the
            // reader requires.
            TransactionParameter VersionParamParam = new TransactionParameter();
            VersionParamParam.Type = ParameterType.Out;
            VersionParamParam.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(VersionParamParam);

            // The verbose trace dumps the whole transaction data before execution, which includes
            // the id value passed in.
            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by ref, and the code after it reads ResultSet and
            // WarningMessage from that same variable. A false result sends control to the else
            // branch at the end, which resets the scope and throws.
            if (TransactionClient.Execute(ref transactionData))
            {
                Internal.TraceTopics.Tracker.note("Output parameters: ");
                // Each property is filled in row order. If any later row is missing, the method
                // throws and this partially filled object is dropped rather than returned.
                Organization organization;
                organization = new Organization();
                
                // Rows.Count > 1 is the guard that row index 1 exists. With a count of 1, for
                // example, only the input row came back, so the else branch throws before anything
                // is read. Each later block applies the same test for its own index, so a table of
                // n rows passes the checks for rows 1 through n-1 and then fails at row n.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // The property is cleared first, so it stays null both when column 2 holds the
                    // StringNull marker and when column 3 holds empty text. The only difference
                    // between those two cases is the trace message.
                    organization.OrganizationId = null;
                    // Column 2 is converted to a long and compared against the null marker for
                    // this parameter's type. Text there that is not a number makes Convert.ToInt64
                    // throw a FormatException, which leaves the method without going through the
                    // error branch.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.StringNull)
                        Internal.TraceTopics.Tracker.note("organization.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0) {
                        // Column 3 holds the value as text. Only non-empty text reaches this
                        // assignment, so an empty string never becomes the id.
                        organization.OrganizationId = (transactionData.ResultSet.Tables[0].Rows[1][3].ToString());
                        Internal.TraceTopics.Tracker.note("organization.OrganizationId:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", organization.OrganizationId);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.OrganizationId (transactionData.ResultSet.Tables[0].Rows[1][3])");
                }
                else
                {
                    // The shared scope is reset before throwing, so the provider, read-only flag
                    // and row limit adjusted above do not carry into the next transaction.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    // LastError gets a plain-text description with the actual row count. For
                    // example, a table of 1 row yields "Row index (1) out of range for
                    // transactionData.ResultSet.Tables[0].Rows.Count.  Row count is 1.".
                    TransactionClient.LastError = String.Concat("Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    // The exception carries only the client's generic data-format message. The
                    // specific row detail is available from LastError and the trace note above.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // Name follows the same pattern as the id: cleared to null, then set only when the
                // indicator is not StringNull and the text is non-empty.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    organization.Name = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
                        Internal.TraceTopics.Tracker.note("organization.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0) {
                        organization.Name = (transactionData.ResultSet.Tables[0].Rows[2][3].ToString());
                        Internal.TraceTopics.Tracker.note("organization.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", organization.Name);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // OrganizationTypeId needs a row count of at least 4. An IntegerNull indicator, or
                // empty text, leaves it null.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    organization.OrganizationTypeId = null;
                    // The null test uses the marker for the declared integer type. String and
                    // DateTime rows are checked against their own markers.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        Internal.TraceTopics.Tracker.note("organization.OrganizationTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0) {
                        // Convert.ToInt64 is applied to the cell object itself rather than to its
                        // text, for example a cell holding "42" gives 42. Text that is not numeric
                        // throws a FormatException out of the method.
                        organization.OrganizationTypeId = (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]));
                        Internal.TraceTopics.Tracker.note("organization.OrganizationTypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", organization.OrganizationTypeId);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.OrganizationTypeId (transactionData.ResultSet.Tables[0].Rows[3][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // IsActive is declared as a Boolean output, and its row needs a count of at least
                // 5.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    organization.IsActive = null;
                    // For this Boolean row the indicator is compared against IntegerNull, and a
                    // match leaves IsActive null.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        Internal.TraceTopics.Tracker.note("organization.IsActive:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0) {
                        // Only the exact text "1" yields true. Any other non-empty text, such as
                        // "0", "True" or " 1", yields false.
                        organization.IsActive = (transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1" ? true : false);
                        Internal.TraceTopics.Tracker.note("organization.IsActive:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", organization.IsActive);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.IsActive (transactionData.ResultSet.Tables[0].Rows[4][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // IsPrivate is read exactly like IsActive, one row further on: null on an
                // IntegerNull indicator or on empty text, true only for "1", otherwise false.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    organization.IsPrivate = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        Internal.TraceTopics.Tracker.note("organization.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0) {
                        organization.IsPrivate = (transactionData.ResultSet.Tables[0].Rows[5][3].ToString() == "1" ? true : false);
                        Internal.TraceTopics.Tracker.note("organization.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", organization.IsPrivate);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.IsPrivate (transactionData.ResultSet.Tables[0].Rows[5][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // OwnerId is read as text from row 6 and stays null on a StringNull indicator or
                // on empty text.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    organization.OwnerId = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.StringNull)
                        Internal.TraceTopics.Tracker.note("organization.OwnerId:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0) {
                        organization.OwnerId = (transactionData.ResultSet.Tables[0].Rows[6][3].ToString());
                        Internal.TraceTopics.Tracker.note("organization.OwnerId:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", organization.OwnerId);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.OwnerId (transactionData.ResultSet.Tables[0].Rows[6][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // ExternalId is read as text from row 7, with the same null and empty handling as
                // the other string fields.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    organization.ExternalId = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.StringNull)
                        Internal.TraceTopics.Tracker.note("organization.ExternalId:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0) {
                        organization.ExternalId = (transactionData.ResultSet.Tables[0].Rows[7][3].ToString());
                        Internal.TraceTopics.Tracker.note("organization.ExternalId:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", organization.ExternalId);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.ExternalId (transactionData.ResultSet.Tables[0].Rows[7][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // ExternalSource is read as text from row 8. A table of exactly 8 rows fails here,
                // after the seven earlier fields have already been filled.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
                {
                    organization.ExternalSource = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
                        Internal.TraceTopics.Tracker.note("organization.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0) {
                        organization.ExternalSource = (transactionData.ResultSet.Tables[0].Rows[8][3].ToString());
                        Internal.TraceTopics.Tracker.note("organization.ExternalSource:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", organization.ExternalSource);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.ExternalSource (transactionData.ResultSet.Tables[0].Rows[8][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // SiteId is read from row 9 into a nullable long, using the same integer handling
                // as OrganizationTypeId.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 9)
                {
                    organization.SiteId = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        Internal.TraceTopics.Tracker.note("organization.SiteId:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0) {
                        // As with OrganizationTypeId, the cell object itself goes through
                        // Convert.ToInt64, and a non-numeric value throws a FormatException.
                        organization.SiteId = (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]));
                        Internal.TraceTopics.Tracker.note("organization.SiteId:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", organization.SiteId);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.SiteId (transactionData.ResultSet.Tables[0].Rows[9][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // ApplicationOrganizationId is read as text from row 10, with the same null and
                // empty handling as the other string fields.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 10)
                {
                    organization.ApplicationOrganizationId = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.StringNull)
                        Internal.TraceTopics.Tracker.note("organization.ApplicationOrganizationId:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0) {
                        organization.ApplicationOrganizationId = (transactionData.ResultSet.Tables[0].Rows[10][3].ToString());
                        Internal.TraceTopics.Tracker.note("organization.ApplicationOrganizationId:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", organization.ApplicationOrganizationId);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.ApplicationOrganizationId (transactionData.ResultSet.Tables[0].Rows[10][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // UnknownIndividualId is read as text from row 11, with the same null and empty
                // handling as the other string fields.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 11)
                {
                    organization.UnknownIndividualId = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.StringNull)
                        Internal.TraceTopics.Tracker.note("organization.UnknownIndividualId:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0) {
                        organization.UnknownIndividualId = (transactionData.ResultSet.Tables[0].Rows[11][3].ToString());
                        Internal.TraceTopics.Tracker.note("organization.UnknownIndividualId:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", organization.UnknownIndividualId);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.UnknownIndividualId (transactionData.ResultSet.Tables[0].Rows[11][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // ModifyDateTime comes from row 12, so the table must hold at least 13 rows to get
                // past this check.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 12)
                {
                    organization.ModifyDateTime = null;
                    // The DateTime row uses its own DateTimeNull marker for the null test.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.DateTimeNull)
                        Internal.TraceTopics.Tracker.note("organization.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length > 0) {
                        // The text is captured once so that the same string is both tested and
                        // parsed.
                        string modifyDateTimeText = transactionData.ResultSet.Tables[0].Rows[12][3].ToString();
                        // By this point the text is known to be non-empty, so the parse branch is
                        // the one taken. DateTime.Parse with DateTimeFormatInfo.InvariantInfo
                        // interprets the text the same way whatever the thread's culture is, and
                        // text it cannot parse throws a FormatException out of the method.
                        organization.ModifyDateTime=(modifyDateTimeText == null || modifyDateTimeText == String.Empty ? null : (DateTime?)DateTime.Parse(modifyDateTimeText, DateTimeFormatInfo.InvariantInfo));
                        Internal.TraceTopics.Tracker.note("organization.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", organization.ModifyDateTime);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.ModifyDateTime (transactionData.ResultSet.Tables[0].Rows[12][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // Version is the final required row, index 13, so a successful read needs a table
                // of at least 14 rows. Any rows beyond index 13 are ignored.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 13)
                {
                    organization.Version = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        Internal.TraceTopics.Tracker.note("organization.Version:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0) {
                        // Version is converted from the cell object into a nullable long, the same
                        // way as SiteId.
                        organization.Version = (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]));
                        Internal.TraceTopics.Tracker.note("organization.Version:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", organization.Version);
                    }
                    else
                        Internal.TraceTopics.Tracker.note("No Value Returned for organization.Version (transactionData.ResultSet.Tables[0].Rows[13][3])");
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = String.Concat("Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is ", transactionData.ResultSet.Tables[0].Rows.Count, ".");
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }
                
                // The reset happens only after every row has been read. Each row-format failure
                // above already reset the scope on its own path, so no exit leaves the adjusted
                // settings in place.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                            
                // Fields whose rows carried a null marker or empty text come back as null, so
                // callers must expect any property of the returned Organization to be null.
                return organization;
            }
            else
            {
                // This branch runs when Execute returns false. The scope is reset here as well,
                // because the settings were changed before Execute was called.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The exception is built with the client's generic execution-error message. The
                // server's own text is kept separately in WarningMessage.
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                // LastError receives the transaction's WarningMessage, so callers can read the
                // underlying reason after catching the exception.
                TransactionClient.LastError = transactionData.WarningMessage;
                // The exception is created before the trace and LastError updates but thrown only
                // after them, so both are in place by the time a caller catches it.
                throw iceLibException;
            }
        }
    }
}
