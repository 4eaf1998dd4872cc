namespace PELMEDEX.IceLib.Reporting.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Data.TransactionBuilder;
    using PELMEDEX.IceLib.Reporting.Interactions;
    using PELMEDEX.IceLib.Reporting.Interactions.Filters;

    /// <summary>
    /// Used to support execution of queries through the I3 Database
    /// Transaction Provider API.
    /// </summary>
    internal class I3DbTranProvider
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="session">An existing authenticated active session object to use for connectivity to the database</param>
        public I3DbTranProvider(Session session)
        {
            _Session = session;
            _TransactionClient = new TransactionClient(_Session);
        }

        /// <summary>
        /// Queries the database associated with the current <see cref="Session"/> for a <see cref="InteractionSnapshot"/> object.
        /// </summary>
        /// <param name="interactionIdKey">The interaction's IDKey value.</param>
        /// <param name="siteId">The interaction's site ID.</param>
        /// <param name="sequenceNumber">The interaction's sequence number.</param>
        /// <param name="cultureInfo">The <see cref="CultureInfo"/> object to use for localizing text.</param>
        /// <returns>An <see cref="InteractionSnapshot"/> objects based on the specified input.</returns>
        internal InteractionSnapshot GetInteractionSnapshot(string interactionIdKey, int siteId, int sequenceNumber, CultureInfo cultureInfo)
        {
            TransactionData transactionData = new TransactionData{ProcedureName = "GetIntxSumDetail"};
            // The parameters are positional, so this order must match the stored procedure's
            // parameter order.
            transactionData.AddStringInParameter(interactionIdKey);
            transactionData.AddIntegerInParameter(siteId);
            transactionData.AddIntegerInParameter(sequenceNumber);
            transactionData.AddIntegerInParameter(Convert.ToInt32(LangIdHelper.GetLangIdForCultureInfo(cultureInfo)));

            // The row data is read from the second table of the result set; a result with fewer
            // tables throws here.
            DataTable dataTable = GetTranDataSet(transactionData, true).Tables[1];

            if (dataTable == null || !dataTable.Rows.OfType<DataRow>().Any())
            {
                return null;
            }

            return new InteractionSnapshot(dataTable.Rows.OfType<DataRow>().First());
        }

        /// <summary>
        /// Queries the database associated with the current <see cref="Session"/> for a collection of <see cref="InteractionSnapshot"/>
        /// objects.
        /// </summary>
        /// <param name="filters">The filters to use when querying for <see cref="InteractionSnapshot"/> objects.</param>
        /// <returns>A collection of <see cref="InteractionSnapshot"/> objects based on the specified input.</returns>
        internal InteractionSnapshotResults GetInteractionSnapshots(IEnumerable<InteractionSnapshotFilter> filters)
        {
            var interactionSnapshots = new List<InteractionSnapshot>();
            var totalRows = 0;

            // With no filters no query is sent and an empty result with a total of zero is
            // returned.
            if (filters.Count() > 0)
            {
                var missingFilters = new List<InteractionSnapshotFilter>();

                // A default row limit and site filter are added when the caller supplied none, so
                // every search is bounded and scoped to a site.
                if (!filters.Any(filter => filter is MaxRowsFilter))
                {
                    missingFilters.Add(new MaxRowsFilter());
                }

                if (!filters.Any(filter => filter is SiteIdFilter))
                {
                    missingFilters.Add(new SiteIdFilter());
                }

                if (missingFilters.Count > 0)
                {
                    // Union also removes duplicate filter instances as judged by their equality.
                    filters = filters.Union(missingFilters);
                }

                var transactionData = GetTranTransactionData(filters);
                var retrievedDataSet = GetTranDataSet(transactionData, true);

                // The second table holds the matching rows and the third a single cell with the
                // total count, which can exceed the rows returned when a row limit applies.
                IEnumerable<DataRow> dataRowList = retrievedDataSet.Tables[1].Rows.OfType<DataRow>();
                interactionSnapshots = dataRowList.Select(row => new InteractionSnapshot(row))
                    .Where(interactionSnapshot => interactionSnapshot != null)
                    .ToList();

                DataTable totalRowsDataTable = retrievedDataSet.Tables[2];
                // Throws if the count table is empty or its value is not an integer.
                totalRows = Int32.Parse(totalRowsDataTable.Rows.OfType<DataRow>().First()[0].ToString());
            }

            return new InteractionSnapshotResults(interactionSnapshots, totalRows);
        }

        /// <summary>
        /// Gets the current site's site ID associated with the current <see cref="Session"/>.
        /// </summary>
        /// <returns>The current site's site ID.</returns>
        public int GetCurrentSiteId()
        {
            Func<int> action = () =>
            {
                var transactionData = new TransactionData();
                transactionData.ProcedureName = "GetSiteID";
                transactionData.TransactionName = "GetSiteID";
                transactionData.AddOutParameter(ParameterDataType.Integer);

                var dataSet = GetTranDataSet(transactionData, false);
                // The out parameter's value is read from the fourth column of the first row of the
                // first table.
                var dataCell = dataSet.Tables[0].Rows[0][3];
                return int.Parse(dataCell.ToString());
            };

            // The site id is memoized, so the procedure runs once and later calls return the
            // cached value.
            return Memoizer.GetCachedValue(action);
        }

        #region Private fields

        private readonly Session _Session;
        private readonly TransactionClient _TransactionClient;

        #endregion

        #region Private static methods

        /// <summary>
        /// Converts a collection of <see cref="InteractionSnapshotFilter"/> objects to a
        /// <see cref="TransactionData"/> object.
        /// </summary>
        /// <param name="filters">The collection of <see cref="InteractionSnapshotFilter"/> objects to convert.</param>
        /// <returns>A <see cref="TransactionData"/> object.</returns>
        private static TransactionData GetTranTransactionData(IEnumerable<InteractionSnapshotFilter> filters)
        {
            var transactionData = new TransactionData {ProcedureName = "SearchIntxSummary"};

            // Filters are concatenated into one string with no separator, so each filter's
            // ToString must carry its own delimiters.
            var filterString = filters.Select(f => f.ToString()).Aggregate((a, b) => a + b);
            transactionData.AddStringInParameter(filterString);

            return transactionData;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Retrieves a <see cref="DataSet"/> object from the Database API.
        /// </summary>
        /// <param name="transactionData">
        /// A <see cref="TransactionData"/> object that contains the definition of the request.
        /// </param>
        /// <param name="includeMetadata">Whether the returned <see cref="DataSet"/> will include schema information.</param>
        /// <returns>A <see cref="DataSet"/> object that contains the result of the call to Database API.</returns>
        /// <exception cref="Exception">Thrown when operation does not succeed.</exception>
        private DataSet GetTranDataSet(TransactionData transactionData, bool includeMetadata)
        {
            try
            {
                return GetDataSet(transactionData, "PELMEDEX.TrackerTranProvider.1", includeMetadata);
            }
            catch (Exception e)
            {
                // Every failure, including a DataException from the provider, is wrapped in this
                // general exception with the cause kept as the inner exception.
                throw new Exception("Unable to retrieve data using the TrackerTranProvider.", e);
            }
        }

        /// <summary>
        /// Retrieves a <see cref="DataSet"/> object from the Database API.
        /// </summary>
        /// <param name="transactionData">
        /// A <see cref="TransactionData"/> object that contains the definition of the request.
        /// </param>
        /// <param name="providerName">The name of the provider to execute the transaction.</param>
        /// <param name="includeMetadata">Whether the returned <see cref="DataSet"/> will include schema information.</param>
        /// <returns>A <see cref="DataSet"/> object that contains the result of the call to Database API.</returns>
        private DataSet GetDataSet(TransactionData transactionData, String providerName, Boolean includeMetadata)
        {
            TransactionClient trans = _TransactionClient;
            // These settings live on a shared client, so concurrent calls on one provider can
            // overwrite each other's provider and metadata flags.
            trans.TransactionSettingsTransactionScope.Provider = providerName;
            trans.TransactionSettingsGlobalScope.IncludeRowSetMetadata = includeMetadata;

            bool execute = trans.Execute(ref transactionData);

            DataSet dataSet = transactionData.ResultSet;

            if (execute)
            {
                return dataSet;
            }

            // A failed execution surfaces the provider's warning message as the exception text.
            throw new DataException(transactionData.WarningMessage);
        }
        #endregion
    }
}
