/*
 * Static helpers for reporting metadata. A cached property yields the library's major.minor
 * release string. A group of tolerant converters turns raw database cell values into bool,
 * DateTime, int, string or Guid, returning a fallback value instead of throwing. ExtractDateTime,
 * by contrast, reads one DateTime cell from a transaction result set and throws when it cannot.
 * The remaining converters map stored integer codes to the metadata enums, and those enums to
 * their Internal counterparts, with every unmatched value falling back to None.
 */
using System;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class Utilities
    {
        #region Release version members
        /// <summary>
        /// Lazily filled by ReleaseVersion and shared by every caller in the process.
        /// </summary>
        private static string _ReleaseVersion;
        #endregion

        #region Release version properties
        /// <summary>
        /// The first read computes the value through GetVersion and caches it; later reads return
        /// the cached string. Because the test is IsNullOrEmpty, an empty result would be
        /// recomputed on every read.
        /// </summary>
        public static string ReleaseVersion
        {
            get
            {
                if (string.IsNullOrEmpty(_ReleaseVersion))
                {
                    _ReleaseVersion = GetVersion();
                }
                return _ReleaseVersion;
            }
        }
        #endregion

        #region Release version methods
        /// <summary>
        /// Keeps only the first two dot-separated parts of the file version, so four parts a.b.c.d
        /// become "a.b". The string must contain at least one dot; otherwise splitValue[1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string GetVersion()
        {
            string fileVersion = VersionInformation.FileVersion;
            char testChar = '.';
            string[] splitValue = fileVersion.Split(new [] { testChar });
            fileVersion = splitValue[0] + testChar + splitValue[1];   //Only want [major].[minor]
            return fileVersion;
        }
        #endregion

        #region Utilities public methods
        /// <summary>
        /// Helper method to convert a database value into a boolean.
        /// </summary>
        /// <param name="valueIn"></param>
        /// <returns>Boolean, recognizes 0, '0', null, 1, '1', 'true', 'True', 'false', 'False'. Returns false if none of those are mapped.</returns>
        public static bool DataRowValueToBoolean(object valueIn)
        {
            // The trace scope is disposed on every return path, because each return sits inside
            // the using block.
            using (TraceTopics.Reporting.scope())
            {
                // Null, DBNull and values whose text is empty all count as false, and each such
                // case is logged as an error.
                if (valueIn == null || valueIn == DBNull.Value || valueIn.ToString() == String.Empty)
                {
                    TraceTopics.Reporting.error("Error executing DataRowValueToBoolean. Provided value is {}.", valueIn == null || valueIn == DBNull.Value ? "null" : "an empty string");
                    return false;
                }

                Int32 intVal;
                // Integer text is tried first, so "0" gives false and any other integer gives
                // true; for example "2" and "-1" both give true.
                if (Int32.TryParse(valueIn.ToString(), out intVal))
                {
                    return intVal != 0;
                }
                else
                {
                    bool boolVal;
                    // Boolean.TryParse accepts "true" and "false" in any letter case. Text that is
                    // neither an integer nor a boolean, such as "yes", falls through to false
                    // without logging.
                    if (Boolean.TryParse(valueIn.ToString(), out boolVal))
                    {
                        return boolVal;
                    }
                }

                // Default to false
                return false;
            }
        }

        /// <summary>
        /// Helper method to convert a database value into a date/time.
        /// </summary>
        /// <param name="valueIn"></param>
        /// <returns>DateTime. Default value is DateTime.Now.</returns>
        public static DateTime DataRowValueToDateTime(object valueIn)
        {
            using (TraceTopics.Reporting.scope())
            {
                // A missing value yields the current local time rather than an error, and this
                // case is not logged.
                if (valueIn == null || valueIn == DBNull.Value || valueIn.ToString() == String.Empty)
                {
                    return DateTime.Now;
                }

                DateTime tempDateTime;
                // Parsing uses the current culture, so the same text can give different dates, or
                // fail, on machines with different regional settings.
                if (DateTime.TryParse(valueIn.ToString(), out tempDateTime))
                {
                    return tempDateTime;
                }

                TraceTopics.Reporting.error("Error executing DataRowValueToDateTime. Provided value is {}.", valueIn == null || valueIn == DBNull.Value ? "null" : "an empty string");
                // An unparseable value also yields the current local time, after an error is
                // logged; callers cannot tell this apart from a real timestamp.
                return DateTime.Now;
            }
        }

        public static int DataRowValueToInteger(object valueIn)
        {

            using (TraceTopics.Reporting.scope())
            {
                // Null, DBNull and empty text give 0 after logging, so a stored 0 and a missing
                // value look the same to the caller.
                if (valueIn == null || valueIn == DBNull.Value || valueIn.ToString() == String.Empty)
                {
                    TraceTopics.Reporting.error("Error executing DataRowValueToInteger. Provided value is {}.", valueIn == null || valueIn == DBNull.Value ? "null" : "an empty string");
                    return 0;
                }


                Int32 intVal;
                // Only whole numbers within Int32 range parse. Text such as "3.5", or a value
                // larger than Int32.MaxValue, returns 0 on the next path without any log entry.
                if (Int32.TryParse(valueIn.ToString(), out intVal))
                {
                    return intVal;
                }

                return 0;
            }
        }

        public static string DataRowValueToString(object valueIn)
        {
            using (TraceTopics.Reporting.scope())
            {
                // Unlike the other converters, only null and DBNull are treated as missing here;
                // an empty string passes straight through as itself.
                if (valueIn == null || valueIn == DBNull.Value)
                {
                    TraceTopics.Reporting.error("Error executing DataRowValueToString. Provided value is null.");
                    return String.Empty;
                }

                // Any other object is returned as its ToString text, for example a boxed number as
                // its digits.
                return valueIn.ToString();
            }
        }

        public static Guid DataRowValueToGuid(object valueIn)
        {
            using (TraceTopics.Reporting.scope())
            {
                try
                {
                    // Missing or empty values give Guid.Empty after logging, so a stored empty
                    // Guid is indistinguishable from a missing one.
                    if (valueIn == null || valueIn == DBNull.Value || valueIn.ToString() == String.Empty)
                    {
                        TraceTopics.Reporting.error("Error executing DataRowValueToGuid. Provided value is {}.", valueIn == null || valueIn == DBNull.Value ? "null" : "an empty string");
                        return Guid.Empty;
                    }

                    // Guid's string constructor throws FormatException on malformed text; the
                    // catch turns that into Guid.Empty and logs the exception instead of
                    // propagating it.
                    return new Guid(valueIn.ToString());
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    return Guid.Empty;
                }
            }
        }
        #endregion

        #region Extraction methods
        /// <summary>
        /// Unlike the DataRowValueTo helpers, this one throws instead of falling back. The column
        /// index is range-checked against the current result set, and the row must already exist
        /// because Rows[rowIndex] is indexed directly.
        /// </summary>
        public static DateTime ExtractDateTime(TransactionData transactionData, int currentResultSet, int rowIndex, int columnIndex,
            string collectionName, TransactionClient transactionClient, TopicTracer topicTracer)
        {
            if (transactionData.ResultSet.Tables[currentResultSet].Columns.Count > columnIndex)
            {
                // A DBNull cell converts to empty text, which fails TryParse and so reaches the
                // throwing path below.
                string tempString = transactionData.ResultSet.Tables[currentResultSet].Rows[rowIndex][columnIndex].ToString();
                DateTime returnValue;

                if (DateTime.TryParse(tempString, out returnValue))
                {
                    return returnValue;
                }
            }
            // The exception carries the client's DataFormatErrorString, while the detailed text is
            // stored in LastError on the transaction client and written to the trace before the
            // exception is thrown.
            var exception = new IceLibException(transactionClient.DataFormatErrorString);
            transactionClient.LastError = string.Format("Column index ({0}) out of range for transactionData.ResultSet.Tables[{1}].Columns.Count.  Column count is {2}.", columnIndex, currentResultSet, transactionData.ResultSet.Tables[currentResultSet].Columns.Count);
            TraceTopics.Reporting.exception(exception, "Error executing transaction. Message: {}", transactionClient.LastError);
            throw exception;
        }
        #endregion

        #region Conversion methods
        /// <summary>
        /// Only 1 (Portrait) and 2 (Landscape) are recognised; 0, negative values and anything
        /// above 2 all give None.
        /// </summary>
        public static Orientation ConvertToOrientation(int value)
        {
            // Set default value
            Orientation returnValue = Orientation.None;

            // Convert
            switch (value)
            {
                case 1:
                    returnValue = Orientation.Portrait;
                    break;
                case 2:
                    returnValue = Orientation.Landscape;
                    break;
            }
            
            // Done
            return returnValue;
        }

        /// <summary>
        /// Maps by member name; None, and any undefined value cast to Orientation, yield
        /// InternalOrientation.None.
        /// </summary>
        public static InternalOrientation ConvertToInternalOrientation(Orientation value)
        {
            // Set default value
            InternalOrientation returnValue = InternalOrientation.None;

            // Convert
            switch (value)
            {
                case Orientation.Portrait:
                    returnValue = InternalOrientation.Portrait;
                    break;
                case Orientation.Landscape:
                    returnValue = InternalOrientation.Landscape;
                    break;
            }

            // Done
            return returnValue;
        }

        /// <summary>
        /// Only codes 1 and 2 are recognised. The Internal and Script members are never produced
        /// from an integer here, so a code of 3 or 4 gives None.
        /// </summary>
        public static ParameterSource ConvertToParameterSource(int value)
        {
            // Set default value
            ParameterSource returnValue = ParameterSource.None;

            // Convert
            switch (value)
            {
                case 1:
                    returnValue = ParameterSource.FixedToDefault;
                    break;
                case 2:
                    returnValue = ParameterSource.UserSupplied;
                    break;
            }

            // Done
            return returnValue;
        }

        /// <summary>
        /// InternalParameterSource has no Internal or Script member, so those two sources, like
        /// None, map to InternalParameterSource.None.
        /// </summary>
        public static InternalParameterSource ConvertToInternalParameterSource(ParameterSource value)
        {
            // Set default value
            InternalParameterSource returnValue = InternalParameterSource.None;

            // Convert
            switch (value)
            {
                case ParameterSource.FixedToDefault:
                    returnValue = InternalParameterSource.FixedToDefault;
                    break;
                case ParameterSource.UserSupplied:
                    returnValue = InternalParameterSource.UserSupplied;
                    break;
            }

            // Done
            return returnValue;
        }

        /// <summary>
        /// Codes 1 through 14 map in declaration order, from Boolean up to OrderClauseString; for
        /// example 12 gives CrystalString. Any other integer, including codes that would line up
        /// with Int32 or the array types, gives None.
        /// </summary>
        public static ReportingParameterDataType ConvertToReportingParameterDataType(int value)
        {
            // Set default value
            ReportingParameterDataType returnValue = ReportingParameterDataType.None;

            // Convert
            switch (value)
            {
                case 1:
                    returnValue = ReportingParameterDataType.Boolean;
                    break;
                case 2:
                    returnValue = ReportingParameterDataType.Date;
                    break;
                case 3:
                    returnValue = ReportingParameterDataType.ICWorkflowName;
                    break;
                case 4:
                    returnValue = ReportingParameterDataType.Number;
                    break;
                case 5:
                    returnValue = ReportingParameterDataType.String;
                    break;
                case 6:
                    returnValue = ReportingParameterDataType.Time;
                    break;
                case 7:
                    returnValue = ReportingParameterDataType.User;
                    break;
                case 8:
                    returnValue = ReportingParameterDataType.DistributionQueue;
                    break;
                case 9:
                    returnValue = ReportingParameterDataType.Role;
                    break;
                case 10:
                    returnValue = ReportingParameterDataType.Guid;
                    break;
                case 11:
                    returnValue = ReportingParameterDataType.Duration;
                    break;
                case 12:
                    returnValue = ReportingParameterDataType.CrystalString;
                    break;
                case 13:
                    returnValue = ReportingParameterDataType.WhereClauseString;
                    break;
                case 14:
                    returnValue = ReportingParameterDataType.OrderClauseString;
                    break;
            }

            // Done
            return returnValue;
        }

        /// <summary>
        /// The fourteen members that both enums share are mapped by name. Int32, Int64, Single,
        /// Double, DateTime and all of the array types have no internal counterpart and map to
        /// None.
        /// </summary>
        public static InternalReportingParameterDataType ConvertToInternalReportingParameterDataType(ReportingParameterDataType value)
        {
            // Set default value
            InternalReportingParameterDataType returnValue = InternalReportingParameterDataType.None;

            // Convert
            switch (value)
            {
                case ReportingParameterDataType.Boolean:
                    returnValue = InternalReportingParameterDataType.Boolean;
                    break;
                case ReportingParameterDataType.Date:
                    returnValue = InternalReportingParameterDataType.Date;
                    break;
                case ReportingParameterDataType.ICWorkflowName:
                    returnValue = InternalReportingParameterDataType.ICWorkflowName;
                    break;
                case ReportingParameterDataType.Number:
                    returnValue = InternalReportingParameterDataType.Number;
                    break;
                case ReportingParameterDataType.String:
                    returnValue = InternalReportingParameterDataType.String;
                    break;
                case ReportingParameterDataType.Time:
                    returnValue = InternalReportingParameterDataType.Time;
                    break;
                case ReportingParameterDataType.User:
                    returnValue = InternalReportingParameterDataType.User;
                    break;
                case ReportingParameterDataType.DistributionQueue:
                    returnValue = InternalReportingParameterDataType.DistributionQueue;
                    break;
                case ReportingParameterDataType.Role:
                    returnValue = InternalReportingParameterDataType.Role;
                    break;
                case ReportingParameterDataType.Guid:
                    returnValue = InternalReportingParameterDataType.Guid;
                    break;
                case ReportingParameterDataType.Duration:
                    returnValue = InternalReportingParameterDataType.Duration;
                    break;
                case ReportingParameterDataType.CrystalString:
                    returnValue = InternalReportingParameterDataType.CrystalString;
                    break;
                case ReportingParameterDataType.WhereClauseString:
                    returnValue = InternalReportingParameterDataType.WhereClauseString;
                    break;
                case ReportingParameterDataType.OrderClauseString:
                    returnValue = InternalReportingParameterDataType.OrderClauseString;
                    break;
            }

            // Done
            return returnValue;
        }

        /// <summary>
        /// Codes 1 to 3 give ActiveReport, LiveGraph and CrystalReport; every other integer gives
        /// None, so StandardReport, ReportChart, CallLog and Web are never produced here.
        /// </summary>
        public static ReportType ConvertToReportType(int value)
        {
            // Set default value
            ReportType returnValue = ReportType.None;

            // Convert
            switch (value)
            {
                case 1:
                    returnValue = ReportType.ActiveReport;
                    break;
                case 2:
                    returnValue = ReportType.LiveGraph;
                    break;
                case 3:
                    returnValue = ReportType.CrystalReport;
                    break;
            }

            // Done
            return returnValue;
        }

        /// <summary>
        /// InternalReportType has only the first three report kinds, so StandardReport,
        /// ReportChart, CallLog and Web all map to InternalReportType.None.
        /// </summary>
        public static InternalReportType ConvertToInternalReportType(ReportType value)
        {
            // Set default value
            InternalReportType returnValue = InternalReportType.None;

            // Convert
            switch (value)
            {
                case ReportType.ActiveReport:
                    returnValue = InternalReportType.ActiveReport;
                    break;
                case ReportType.LiveGraph:
                    returnValue = InternalReportType.LiveGraph;
                    break;
                case ReportType.CrystalReport:
                    returnValue = InternalReportType.CrystalReport;
                    break;
            }

            // Done
            return returnValue;
        }
        #endregion
    }
}
