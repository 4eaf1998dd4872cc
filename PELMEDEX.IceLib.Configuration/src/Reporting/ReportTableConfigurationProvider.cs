/*
 * Serves report-table configuration requests by turning XML request documents into calls on the
 * session's TableManager and turning the results back into XML strings or session messages. Reads
 * parse "where" filters, filter the full table list in memory, sort by sequence and write one
 * ReportTable element per table. Writes check for a "modify" element to choose between updating an
 * existing table and adding a new one. Deletion reports its outcome as a single boolean in a
 * message created from the same session.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Reporting;
using PELMEDEX.IceLib.Reporting.Metadata;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    class ReportTableConfigurationProvider : IConfigurationProvider
    {
        /// <summary>
        /// Resolved once per provider from the session and used for every read, add, update and
        /// delete.
        /// </summary>
        readonly TableManager _TableManager;
        /// <summary>
        /// Kept for creating reply messages and for the session-wide read-only check.
        /// </summary>
        readonly Session _Session;

        public ReportTableConfigurationProvider(Session session)
        {
            _TableManager = TableManager.GetInstance(session);
            _Session = session;
        }

        /// <summary>
        /// The configuration id must be a GUID string, because new Guid throws FormatException for
        /// any other text before the delete is attempted.
        /// </summary>
        public PELMEDEX.ThinBridge.Message DeleteObjects(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, ConfigurationId id)
        {
            // The message payload carries one boolean: true when the TableManager reports that it
            // deleted the table, false otherwise.
            PELMEDEX.ThinBridge.Message returnMessage = _Session.CreateMessage(168L);
            if (_TableManager.DeleteReportTable(new Guid(id.Id)))
            {
                returnMessage.Payload.Writer.Write(true);
                return returnMessage;
            }

            returnMessage.Payload.Writer.Write(false);
            return returnMessage;
        }

        /// <summary>
        /// Ignores both arguments and returns the fixed string
        /// "&lt;ReportTable&gt;&lt;system&gt;&lt;/system&gt;&lt;/ReportTable&gt;", so report tables
        /// have no default property values.
        /// </summary>
        public string GetObjectDefaults<TPropertyEnum>(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, string xml)
            where TPropertyEnum : struct
        {
            var classDefaults = new StringBuilder();
            classDefaults.Append("<ReportTable><system>");

            classDefaults.Append("</system></ReportTable>");

            return classDefaults.ToString();
        }

        public string GetObjects<TPropertyEnum>(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, string xml)
            where TPropertyEnum : struct
        {
            // The invariant culture keeps the output independent of the current thread's culture.
            using (var sw = new StringWriter(CultureInfo.InvariantCulture))
            {
                //Get read only flag
                var isReadOnly = ProviderUtilities.IsReadOnly(_Session);

                //Get Where
                var doc = new XmlDocument();
                // Clearing the resolver stops LoadXml from fetching external DTDs or entities
                // named in the request.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                // Collects "where" elements from anywhere in the request; an empty list means no
                // filters, so every table is returned.
                var whereList = doc.GetElementsByTagName("where");
                // OrderBy is lazy, so the Count call and the loop below each sort the already
                // filtered list again; the filtering itself runs once because GetReportTable
                // returns a List.
                var logicalTables = GetReportTable(whereList).OrderBy(p => p.Sequence);

                using (XmlWriter writer = XmlWriter.Create(sw, new XmlWriterSettings {OmitXmlDeclaration = true}))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ReportTables");
                    writer.WriteAttributeString("total_count", logicalTables.Count().ToString(CultureInfo.InvariantCulture));
                    // The whole filtered set goes out in one response, so the caller never has to
                    // page.
                    writer.WriteAttributeString("more_results", "false");

                    foreach (var table in logicalTables)
                    {
                        writer.WriteStartElement("ReportTable");
                        writer.WriteAttributeString("id", table.Id.ToString());
                        // display_name repeats the table name, which is also why a display_name
                        // filter in GetReportTable is matched against TableName.
                        writer.WriteAttributeString("display_name", table.TableName);

                        writer.WriteStartElement("system");

                        writer.WriteStartElement("Id");
                        writer.WriteElementString("value", table.Id.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("ReportId");
                        writer.WriteElementString("value", table.ReportId.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("TableName");
                        writer.WriteElementString("value", table.TableName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("IcDataSource");
                        writer.WriteElementString("value", table.ICDataSource);
                        writer.WriteEndElement();

                        writer.WriteStartElement("Sequence");
                        writer.WriteElementString("value", table.Sequence.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();

                        writer.WriteStartElement("Version");
                        writer.WriteElementString("value", table.Version.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();

                        writer.WriteStartElement("ReadOnly");
                        // The flag comes from the session rather than from the table, so every
                        // table in one response carries the same value.
                        writer.WriteElementString("value", isReadOnly.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();

                        writer.WriteStartElement("LastModifiedUser");
                        writer.WriteElementString("value", table.LastModifiedUser);
                        writer.WriteEndElement();

                        // Converts the timestamp to seconds since the Unix epoch; for example
                        // 1970-01-02 00:00 UTC gives 86400. DateTime subtraction ignores Kind, so
                        // the stored value is taken as already being UTC.
                        var delta = table.LastModifiedDateTimeUtc - DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);

                        writer.WriteStartElement("LastModifiedDateTimeUtc");
                        // The int cast drops fractional seconds, so 86400.9 is written as 86400.
                        writer.WriteElementString("value", ((int)(delta.TotalSeconds)).ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();

                        // Closes "system" and then "ReportTable", in that order, to match the two
                        // start elements opened above.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                    //close out
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // Read only after the XmlWriter has been disposed, because disposal flushes the
                // output it has buffered into the StringWriter.
                return sw.ToString();
            }
        }

        /// <summary>
        /// Returns "&lt;ReportTable&gt;&lt;system&gt;&lt;/system&gt;&lt;/ReportTable&gt;"
        /// regardless of input, meaning no property has validators.
        /// </summary>
        public string GetValidators<TPropertyEnum>(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, string xml)
            where TPropertyEnum : struct
        {
            var classValidators = new StringBuilder();
            classValidators.Append("<ReportTable><system>");

            classValidators.Append("</system></ReportTable>");
            return classValidators.ToString();
        }

        public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            // XmlNodeList's indexer returns null rather than throwing when the list is empty, so a
            // request without "modify" falls through to the add path.
            var modifyNode = doc.GetElementsByTagName("modify")[0];
            if (modifyNode != null)
            {
                UpdateReportTable(doc);
            }
            else
            {
                var addedTable = AddReportTable(doc);
                // The request's own id for the add element is echoed back as correlation_id so the
                // caller can pair the new server-assigned id with its request.
                var correlationId = doc.GetElementsByTagName("add")[0].Attributes["id"].Value;

                // Produces a reply of the form <results><ReportTable id="new-table-id"
                // correlation_id="request-id" /></results>.
                var results = new StringBuilder();
                results.Append("<results>");
                results.Append("<ReportTable id=\"");
                results.Append(addedTable.Id);
                results.Append("\" correlation_id=\"");
                results.Append(correlationId);
                results.Append("\" />");
                results.Append("</results>");
                return results.ToString();
            }

            // Reached only after a successful update, because UpdateReportTable throws when the id
            // is missing or no table matched.
            return "<ErrCode>true</ErrCode>";
        }

        /// <summary>
        /// Builds a map from the name of each child of every "where" element to its text and
        /// filter_type, then applies four optional filters to the complete table list. A filter
        /// whose name is absent lets every table through.
        /// </summary>
        private List<ReportTable> GetReportTable(XmlNodeList list)
        {
            var filters = new Dictionary<String, KeyValuePair<string, string>>();
            ReadOnlyCollection<ReportTable> reportTables = _TableManager.GetReportTables();

            for (var i = 0; i < list.Count; i++)
            {
                foreach (XmlNode node in list[i])
                {
                    // Nodes without attributes, such as text nodes, and elements without
                    // filter_type are skipped and add no filter.
                    if (node.Attributes != null && node.Attributes["filter_type"] != null)
                    {
                        // Dictionary.Add throws ArgumentException when the same filter name
                        // appears twice, including when it appears in two separate "where"
                        // elements.
                        filters.Add(node.Name, new KeyValuePair<string, string>(node.InnerXml, node.Attributes["filter_type"].Value));
                    }
                }
            }
            // For example, <TableName filter_type="t">Orders</TableName> gives
            // filters["TableName"] = ("Orders", "t"), and only tables for which IsMatch("Orders",
            // "t", table.TableName) is true are kept. Id and ReportId are compared through their
            // ToString forms.
            return reportTables.Where(table => filters.ContainsKey("display_name")
                ? ProviderUtilities.IsMatch(filters["display_name"].Key, filters["display_name"].Value, table.TableName)
                : true).Where(table => filters.ContainsKey("TableName")
                    ? ProviderUtilities.IsMatch(filters["TableName"].Key, filters["TableName"].Value, table.TableName)
                    : true).Where(table => filters.ContainsKey("Id")
                        ? ProviderUtilities.IsMatch(filters["Id"].Key, filters["Id"].Value, table.Id.ToString())
                        : true).Where(table => filters.ContainsKey("ReportId")
                            ? ProviderUtilities.IsMatch(filters["ReportId"].Key, filters["ReportId"].Value, table.ReportId.ToString())
                            : true).ToList();
        }

        /// <summary>
        /// Loads the stored table named by the modify element's id, merges the request's tags over
        /// its current values, and sends the result to the TableManager.
        /// </summary>
        private void UpdateReportTable(XmlDocument doc)
        {
            using (TraceTopics.Reporting.scope())
            {
                var modify = doc.GetElementsByTagName("modify")[0];
                if (modify.Attributes == null || modify.Attributes["id"] == null)
                {
                    TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
                    throw new ArgumentException("No valid id attribute provided in XmlDocument");
                }

                // The id attribute must parse as a GUID; any other text makes new Guid throw
                // FormatException.
                var table = _TableManager.GetReportTableById(new GetReportTableByIdParameters(new Guid(modify.Attributes["id"].Value)));

                if (table == null)
                {
                    TraceTopics.Reporting.error("Could not find Table {} to update", modify.Attributes["id"].Value);
                    throw new ArgumentException("Could not find Table " + modify.Attributes["id"].Value + " to update");
                }

                // Each stored value is passed as the default for GetTagOrDefault, so a request
                // that omits a tag leaves that field as it was.
                string tableName = ProviderUtilities.GetTagOrDefault("TableName", table.TableName, doc);
                Guid reportId = ProviderUtilities.GetTagOrDefault("ReportId", table.ReportId, doc);
                string icDataSource = ProviderUtilities.GetTagOrDefault("IcDataSource", table.ICDataSource, doc);
                int sequence = ProviderUtilities.GetTagOrDefault("Sequence", table.Sequence, doc);
                int version = ProviderUtilities.GetTagOrDefault("Version", table.Version, doc);
                // The Id passed on is the stored table's own Id, so the request cannot move the
                // update to a different table.
                var updateReportTableParameters = new UpdateReportTableParameters(table.Id.ToString(), reportId, tableName, icDataSource, sequence, version);
                _TableManager.UpdateReportTable(updateReportTableParameters);
            }
        }

        /// <summary>
        /// Returns null when the request holds no "add" element; otherwise it reads the new table's
        /// fields from the request and returns the table the TableManager creates.
        /// </summary>
        private ReportTable AddReportTable(XmlDocument doc)
        {
            var add = doc.GetElementsByTagName("add")[0];
            if (add == null)
            {
                return null;
            }

            // There is no stored table to fall back on here, so fixed constants are passed as the
            // defaults instead.
            string tableName = ProviderUtilities.GetTagOrDefault("TableName", string.Empty, doc);
            Guid reportId = ProviderUtilities.GetTagOrDefault("ReportId", new Guid(), doc);
            string icDataSource = ProviderUtilities.GetTagOrDefault("IcDataSource", string.Empty, doc);
            int sequence = ProviderUtilities.GetTagOrDefault("Sequence", 0, doc);
            string id = ProviderUtilities.GetTagOrDefault("Id", string.Empty, doc);

            // Unlike the update path, no Version is passed when a table is added.
            var addReportTableParameters = new AddReportTableParameters(id, reportId, tableName, icDataSource, sequence);

            return _TableManager.AddReportTable(addReportTableParameters);
        }

        public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct 
        {
            throw new NotImplementedException();
        }

        public void StartWatching(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings)
        {
            throw new NotImplementedException();
        }

        public void UpdateWatch(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings)
        {
            throw new NotImplementedException();
        }

        public void StopWatching(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType adminObjectType)
        {
            throw new NotImplementedException();
        }
    }
}
