/*
 * Serves report master records as XML through the IConfigurationProvider members, backed by a
 * per-session ReportManager for the records and a HistoricalReportConfigurationList whose entry
 * ids are report DSKeys written as invariant-culture numbers. Reads fetch report masters, filter
 * them by the request's where clauses and write one ReportMaster element per record. Writes parse
 * an incoming document and either update an existing record or add a new one, which may be a copy.
 * Every add or copy first picks the next DSKey as one more than the largest historical entry id,
 * then commits a historical entry under that key and creates the report master with the same key.
 * Deletes and renames look up the historical entry by the report's DSKey so both sides stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting.Metadata;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Provides configuration access to report masters.
    /// </summary>
    internal class ReportMasterConfigurationProvider : IConfigurationProvider
    {
        /// <summary>
        /// Per-session report manager from ReportManager.GetInstance; the report master reads,
        /// adds, copies, updates and deletes in this class go through it.
        /// </summary>
        private readonly ReportManager _ReportManager;
        /// <summary>
        /// Session used to build response messages, check read-only state, load localized strings
        /// and reach the session-scoped managers.
        /// </summary>
        private readonly Session _Session;
        /// <summary>
        /// Historical report entries whose configuration ids are DSKey numbers as strings; the add,
        /// copy, delete and rename paths call RefreshWatch on it before each lookup so that entries
        /// committed moments earlier are seen.
        /// </summary>
        private readonly HistoricalReportConfigurationList _HistoricalReportConfigurationList;

        /// <summary>
        /// Initializes a new instance with Session.
        /// </summary>
        public ReportMasterConfigurationProvider(Session session)
        {
            // Both managers are fetched for the session passed here, and the session is kept, so
            // one provider instance is tied to that single session.
            _ReportManager = ReportManager.GetInstance(session);
            _Session = session;
            _HistoricalReportConfigurationList = new HistoricalReportConfigurationList(ConfigurationManager.GetInstance(_Session));
            // Watching starts here, once per provider, because the later RefreshWatch and
            // GetConfigurationList calls rely on it; the provider's own StartWatching member
            // throws instead of starting anything.
            _HistoricalReportConfigurationList.StartWatching();
        }
        /// <summary>
        /// Deletes object(s).
        /// </summary>
        public Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id)
        {
            // The response payload receives exactly one boolean: true when the manager deleted the
            // report master, false otherwise.
            Message response = _Session.CreateMessage(168L);

            // get reportMaster for DSKey
            var reportMaster = _ReportManager.GetReportMasterById(new GetReportMasterByIdParameters(new Guid(id.Id), ProviderUtilities.RefreshCache));

            // The report master was read before the delete so its DSKey is still known afterwards;
            // id.Id must be Guid text or new Guid throws FormatException before anything is
            // deleted.
            if (_ReportManager.DeleteReportMaster(new Guid(id.Id)))
            {
                // Only after a successful delete is the historical entry with the same DSKey
                // removed; when the manager returns false the historical list is left untouched
                // and false is written.
                DeleteDsKey(reportMaster.DSKey);
                response.Payload.Writer.Write(true);
                return response;
            }
            response.Payload.Writer.Write(false);
            return response;
        }
        /// <summary>
        /// Delete DSKeys.
        /// </summary>
        public void DeleteDsKeys(Guid categoryId)
        {
            // Matches report masters on CategoryId alone and removes only their historical
            // entries, not the report masters, with one list refresh and lookup per matching
            // report.
            var reportMasters = _ReportManager.GetReportMasters().Where(r => r.CategoryId.Equals(categoryId));
            foreach (var reportMaster in reportMasters)
            {
                DeleteDsKey(reportMaster.DSKey);
            }
        }
        /// <summary>
        /// Gets the defaults for objects.
        /// </summary>
        public string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct 
        {
            // The only default supplied is the system-wide TimeoutPeriod from the reporting
            // settings; objectType and xml are not read.
            int timeoutPeriod = ReportingSystemSettingsManager.GetInstance(_Session).GetReportingSystemSettings(true).TimeoutPeriod;
            var sb = new StringBuilder();
            sb.Append("<ReportMaster><system>");
            sb.Append("<TimeoutPeriod><value>");
            // For example a system timeout of 300 yields
            // <ReportMaster><system><TimeoutPeriod><value>300</value></TimeoutPeriod></system></ReportMaster>.
            sb.Append(timeoutPeriod);
            sb.Append("</value></TimeoutPeriod>");
            sb.Append("</system></ReportMaster>");
            return sb.ToString();
        }
        /// <summary>
        /// Gets objects.
        /// </summary>
        public string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            // Output goes to an invariant-culture StringWriter, and numeric fields below are
            // formatted with the invariant culture, so the text does not change with the server's
            // locale.
            using (var sw = new StringWriter(CultureInfo.InvariantCulture))
            {
                // Read-only state is taken once for the session and repeated in every
                // ReportMaster's ReadOnly element rather than decided per report.
                var readOnly = ProviderUtilities.IsReadOnly(_Session);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                // Every where element in the request is passed on; with none, GetReportMasters
                // builds no filters and returns every shallow report master.
                XmlNodeList where = doc.GetElementsByTagName("where");

                List<ReportMaster> reportMasters = GetReportMasters(where);

                // Omitting the declaration keeps the returned string free of an <?xml ...?> header
                // even though WriteStartDocument is called below.
                var xmlWriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true };

                using (XmlWriter writer = XmlWriter.Create(sw, xmlWriterSettings))
                {
                    // Unix epoch in UTC; the two date fields are sent as whole seconds since this
                    // instant.
                    DateTime epochTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                    writer.WriteStartDocument();
                    writer.WriteStartElement("ReportMasters");
                    // total_count is the size of the filtered list and more_results is always
                    // false, since every matching report master is written in this one response
                    // without paging.
                    writer.WriteAttributeString("total_count", reportMasters.Count.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("more_results", "false");
                    foreach (var c in reportMasters)
                    {
                        // Each report master becomes a ReportMaster element with id and
                        // display_name attributes and a system child holding one element per
                        // property, each value wrapped in its own value element.
                        writer.WriteStartElement("ReportMaster");
                            writer.WriteAttributeString("id", c.Id.ToString());
                            writer.WriteAttributeString("display_name", c.Name);
                            writer.WriteStartElement("system");
                                writer.WriteStartElement("Id");
                                    writer.WriteElementString("value", c.Id.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("CategoryId");
                                    writer.WriteElementString("value", c.CategoryId.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("DSKey");
                                    // DSKey is the same integer used as the historical entry's
                                    // configuration id, written in invariant form.
                                    writer.WriteElementString("value", c.DSKey.ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                                writer.WriteStartElement("Name");
                                    writer.WriteElementString("value", c.Name);
                                writer.WriteEndElement();
                                writer.WriteStartElement("NameResource");
                                    writer.WriteElementString("value", c.NameResource);
                                writer.WriteEndElement();
                                writer.WriteStartElement("Description");
                                    writer.WriteElementString("value", c.Description);
                                writer.WriteEndElement();
                                writer.WriteStartElement("DescriptionResource");
                                    writer.WriteElementString("value", c.DescriptionResource);
                                writer.WriteEndElement();
                                writer.WriteStartElement("SubTitle");
                                    writer.WriteElementString("value", c.SubTitle);
                                writer.WriteEndElement();
                                writer.WriteStartElement("SubTitleResource");
                                    writer.WriteElementString("value", c.SubTitleResource);
                                writer.WriteEndElement();
                                writer.WriteStartElement("FriendlyKey");
                                    writer.WriteElementString("value", c.FriendlyKey);
                                writer.WriteEndElement();
                                writer.WriteStartElement("LinkedReportFriendlyKey");
                                    writer.WriteElementString("value", c.LinkedReportFriendlyKey);
                                writer.WriteEndElement();
                                writer.WriteStartElement("AssemblyName");
                                    writer.WriteElementString("value", c.AssemblyName);
                                writer.WriteEndElement();
                                writer.WriteStartElement("ClassName");
                                    writer.WriteElementString("value", c.ClassName);
                                writer.WriteEndElement();
                                writer.WriteStartElement("ReportXml");
                                    writer.WriteElementString("value", c.ReportXml);
                                writer.WriteEndElement();
                                writer.WriteStartElement("LogoFile");
                                    writer.WriteElementString("value", c.LogoFile);
                                writer.WriteEndElement();
                                writer.WriteStartElement("Orientation");
                                    // Enum and bool properties use ToString, so they appear as
                                    // names such as Portrait or True and False rather than as
                                    // numbers.
                                    writer.WriteElementString("value", c.Orientation.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("MaxRows");
                                    writer.WriteElementString("value", c.MaxRows.ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                                writer.WriteStartElement("LastRunDateTimeUtc");
                                // Times at or before the epoch, including DateTime.MinValue, are
                                // written as 0; later times become seconds since the epoch, so a
                                // last run exactly one day after the epoch gives 86400.
                                if (c.LastRunDateTimeUtc > epochTime)
                                {
                                    // The difference is taken against a fresh epoch value equal to
                                    // epochTime, and the cast to int drops fractional seconds, so
                                    // 90.7 seconds is written as 90.
                                    var diff = c.LastRunDateTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                    writer.WriteElementString("value", ((int)diff.TotalSeconds).ToString(CultureInfo.InvariantCulture));
                                }
                                else
                                {
                                    writer.WriteElementString("value",0.ToString(CultureInfo.InvariantCulture));
                                }
                                writer.WriteEndElement();
                                writer.WriteStartElement("LastRunUserId");
                                    writer.WriteElementString("value", c.LastRunUserId);
                                writer.WriteEndElement();
                                writer.WriteStartElement("RunCount");
                                    writer.WriteElementString("value", c.RunCount.ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                                writer.WriteStartElement("IsLocked");
                                    writer.WriteElementString("value", c.IsLocked.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("IsVisible");
                                    writer.WriteElementString("value", c.IsVisible.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("ICDataSource");
                                    writer.WriteElementString("value", c.ICDataSource);
                                writer.WriteEndElement();
                                writer.WriteStartElement("StoredProcedure");
                                    writer.WriteElementString("value", c.StoredProcedure);
                                writer.WriteEndElement();
                                writer.WriteStartElement("StoredProcedureCount");
                                    writer.WriteElementString("value", c.StoredProcedureCount);
                                writer.WriteEndElement();
                                writer.WriteStartElement("StoredProcedureSample");
                                    writer.WriteElementString("value", c.StoredProcedureSample);
                                writer.WriteEndElement();
                                writer.WriteStartElement("ReportType");
                                    writer.WriteElementString("value", c.ReportType.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("License");
                                    writer.WriteElementString("value", c.License);
                                writer.WriteEndElement();
                                writer.WriteStartElement("ParameterPageHelpId");
                                    writer.WriteElementString("value", c.ParameterPageHelpId);
                                writer.WriteEndElement();
                                writer.WriteStartElement("ReportPageHelpId");
                                    writer.WriteElementString("value", c.ReportPageHelpId);
                                writer.WriteEndElement();
                                writer.WriteStartElement("AllowParameterEdit");
                                    writer.WriteElementString("value", c.AllowParameterEdit.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("AllowCount");
                                    writer.WriteElementString("value", c.AllowCount.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("RequireAcl");
                                    writer.WriteElementString("value", c.RequireAcl.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("IsReleased");
                                    writer.WriteElementString("value", c.IsReleased.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("Sequence");
                                    writer.WriteElementString("value", c.Sequence.ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                                writer.WriteStartElement("Notes");
                                    writer.WriteElementString("value", c.Notes);
                                writer.WriteEndElement();
                                writer.WriteStartElement("TimeoutPeriod");
                                    writer.WriteElementString("value", c.TimeoutPeriod.ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                                writer.WriteStartElement("Version");
                                    writer.WriteElementString("value", c.Version.ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                                writer.WriteStartElement("FileName");
                                    writer.WriteElementString("value", c.FileName);
                                writer.WriteEndElement();
                                writer.WriteStartElement("CopyGuid");
                                    // Always sent empty; on an add request AddReportMaster reads
                                    // CopyGuid and CopyReportGuid and, when both hold text, copies
                                    // an existing report instead of building one from the fields.
                                    writer.WriteElementString("value", string.Empty);
                                writer.WriteEndElement();
                                writer.WriteStartElement("CopyReportGuid");
                                    writer.WriteElementString("value", string.Empty);
                                writer.WriteEndElement();
                                writer.WriteStartElement("ReadOnly");
                                    writer.WriteElementString("value", readOnly.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("LastModifiedUser");
                                    writer.WriteElementString("value", c.LastModifiedUser);
                                writer.WriteEndElement();
                                // Unlike LastRunDateTimeUtc this value has no epoch check, so a
                                // time before the epoch is written as a negative number of
                                // seconds.
                                var lastModifiedSpan = c.LastModifiedDateTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                writer.WriteStartElement("LastModifiedDateTimeUtc");
                                    writer.WriteElementString("value", ((int)lastModifiedSpan.TotalSeconds).ToString(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                            writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    // Closes ReportMasters; WriteEndDocument then closes anything still open.
                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                }
                // Read only after the writer's using block ends, because disposing the XmlWriter
                // flushes its buffered output into sw.
                return sw.ToString();
            }
        }
        /// <summary>
        /// Gets validators.
        /// </summary>
        public string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            // Returns an empty system section, so no validators are declared for any report master
            // property; objectType and xml are not read.
            var sb = new StringBuilder();
            sb.Append("<ReportMaster><system>");
            sb.Append("</system></ReportMaster>");
            return sb.ToString();
        }
        /// <summary>
        /// Modifies object.
        /// </summary>
        public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            // The request is either a modify document for an existing report master or an add
            // document for a new one; a modify element anywhere in the document selects the update
            // path.
            var document = new XmlDocument();
            document.LoadXml(xml);

            // XmlNodeList's indexer yields null instead of throwing when no modify element exists,
            // and that null is what sends control to the add path.
            XmlNode treeLeafNode = document.GetElementsByTagName("modify")[0];
            if (treeLeafNode != null)
            {
                // This path always ends with <ErrCode>true</ErrCode>, including when
                // UpdateReportMaster returns early because the id attribute is absent or names no
                // report master.
                UpdateReportMaster(document);
            }
            else
            {
                // Adds or copies a report master together with its historical entry; the returned
                // object supplies the new Guid for the response.
                ReportMaster rm = AddReportMaster(document);

                XmlAttributeCollection attributes = document.GetElementsByTagName("add")[0].Attributes;
                if (attributes != null)
                {
                    // The add element's id attribute is echoed back as correlation_id beside the
                    // new Guid, for example an add with id tmp1 returns <results><ReportMaster
                    // id="new guid" correlation_id="tmp1" /></results>.
                    string correlationId = attributes["id"].Value;
                    var sb = new StringBuilder();
                    sb.Append("<results>");
                    sb.Append("<ReportMaster id=\"");
                    sb.Append(rm.Id.ToString());
                    sb.Append("\" correlation_id=\"");
                    sb.Append(correlationId);
                    sb.Append("\" />");
                    sb.Append("</results>");
                    return sb.ToString();
                }
            }
            // Reached after every update request.
            return "<ErrCode>true</ErrCode>";
        }

        /// <summary>
        /// Copies all reports from one category to another.
        /// </summary>
        public void CopyReports(Guid originalCategoryId, Guid newCategoryId)
        {
            // Copies report masters from the original category one at a time, pairing each copy
            // with a new historical entry keyed by the next free DSKey, and waits for each commit
            // before starting the next.
            try
            {
                var reportMasters = _ReportManager.GetReportMasters().Where(r => r.CategoryId.Equals(originalCategoryId));
                foreach (var reportMaster in reportMasters)
                {
                    HistoricalReportConfiguration newHistoricalReportConfiguration = _HistoricalReportConfigurationList.CreateObject();
                    // GetNextDSKey refreshes the list and takes the largest committed id plus one,
                    // for example committed ids 5, 9 and 12 give 13.
                    var newDsKey = GetNextDSKey();

                    // We need to set the new ID before we commit as there is no call to our provider where dsKey/ID is passed.
                    // Here we use the deterministic DSKEY-is-ID pattern.
                    newHistoricalReportConfiguration.SetConfigurationId(newDsKey.ToString(CultureInfo.InvariantCulture));
                    // The copy goes into newCategoryId under the new DSKey; a null name is passed,
                    // so the copy's name comes from the report master the manager returns.
                    ReportMaster newReportMaster = _ReportManager.CopyReportMaster(new CopyReportMasterParameters(reportMaster.Id, newCategoryId, newDsKey, null, true));

                    // The display name is the original entry's display name plus " [Copy]", so
                    // "Sales" becomes "Sales [Copy]"; only when the original DSKey has no
                    // historical entry does the copied report master's Name serve instead.
                    var copyName = GetCopyName(reportMaster.DSKey);
                    if (string.IsNullOrEmpty(copyName)) copyName = newReportMaster.Name;

                    newHistoricalReportConfiguration.SetDisplayName(copyName);

                    TraceTopics.Reporting.note("Commiting report with ID {}", newDsKey.ToString(CultureInfo.InvariantCulture));
                    // Publishes the historical entry under newDsKey so the next iteration's
                    // GetNextDSKey can count it.
                    newHistoricalReportConfiguration.Commit(); 
                    // Up to four checks with three 500 ms sleeps between them, about 1.5 s at
                    // most; the loop continues even if the key has not appeared by then.
                    WaitForNewReportCommitComplete(newDsKey, 3, 500);
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown unchanged; reports copied in earlier iterations stay copied.
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }
        /// <summary>
        /// Updates ReportMaster.
        /// </summary>
        /// <param name="doc">XmlDocument</param>
        private void UpdateReportMaster(XmlDocument doc)
        {
            // Runs inside a Reporting trace scope; each property is read through GetTagOrDefault
            // with the stored report master's value passed as the default.
            using (TraceTopics.Reporting.scope())
            {
                XmlNode treeLeafNode = doc.GetElementsByTagName("modify")[0];
                // A modify element without an id attribute only logs an error and returns, and the
                // caller still reports <ErrCode>true</ErrCode>.
                if (treeLeafNode.Attributes == null || treeLeafNode.Attributes["id"] == null)
                {
                    TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
                    return;
                }

                // Text that is not a Guid throws FormatException out of this method before any
                // lookup.
                Guid id = new Guid(treeLeafNode.Attributes["id"].Value);
                // Looked up in the full report master list; an unknown Guid is logged and the
                // update is skipped.
                var reportMaster = _ReportManager.GetReportMasters().FirstOrDefault(r => r.Id.Equals(id));
                if (reportMaster == null)
                {
                    TraceTopics.Reporting.error("Could not find ReportMaster {} to update", treeLeafNode.Attributes["id"].Value);
                    return;
                }
                Guid categoryId = ProviderUtilities.GetTagOrDefault("CategoryId", reportMaster.CategoryId, doc);
                // The name is checked against every other report master before anything is
                // written; a clash throws IceLibException and neither the record nor the
                // historical entry changes.
                string name = ExtractAndValidateName(doc, reportMaster.Name, id);
                string nameResource = ProviderUtilities.GetTagOrDefault("NameResource", reportMaster.NameResource, doc);
                string description = ProviderUtilities.GetTagOrDefault("Description", reportMaster.Description, doc);
                string descriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", reportMaster.DescriptionResource, doc);
                string subTitle = ProviderUtilities.GetTagOrDefault("SubTitle", reportMaster.SubTitle, doc);
                string subTitleResource = ProviderUtilities.GetTagOrDefault("SubTitleResource", reportMaster.SubTitleResource, doc);
                string friendlyKey = ProviderUtilities.GetTagOrDefault("FriendlyKey", reportMaster.FriendlyKey, doc);
                string linkedReportFriendlyKey = ProviderUtilities.GetTagOrDefault("LinkedReportFriendlyKey", reportMaster.LinkedReportFriendlyKey, doc);
                string assemblyName = ProviderUtilities.GetTagOrDefault("AssemblyName", reportMaster.AssemblyName, doc);
                string className = ProviderUtilities.GetTagOrDefault("ClassName", reportMaster.ClassName, doc);
                string reportXml = ProviderUtilities.GetTagOrDefault("ReportXml", reportMaster.ReportXml, doc);
                string logoFile = ProviderUtilities.GetTagOrDefault("LogoFile", reportMaster.LogoFile, doc);
                Orientation orientation = ProviderUtilities.GetTagOrDefault("Orientation", reportMaster.Orientation, doc);
                int maxRows = ProviderUtilities.GetTagOrDefault("MaxRows", reportMaster.MaxRows, doc);
                DateTime lastRunDateTimeUtc = ProviderUtilities.GetTagOrDefault("LastRunDateTimeUtc", reportMaster.LastRunDateTimeUtc, doc);
                string lastRunUserId = ProviderUtilities.GetTagOrDefault("LastRunUserId", reportMaster.LastRunUserId, doc);
                int runCount = ProviderUtilities.GetTagOrDefault("RunCount", reportMaster.RunCount, doc);
                bool isLocked = ProviderUtilities.GetTagOrDefault("IsLocked", reportMaster.IsLocked, doc);
                bool isVisible = ProviderUtilities.GetTagOrDefault("IsVisible", reportMaster.IsVisible, doc);
                string icDataSource = ProviderUtilities.GetTagOrDefault("ICDataSource", reportMaster.ICDataSource, doc);
                string storedProcedure = ProviderUtilities.GetTagOrDefault("StoredProcedure", reportMaster.StoredProcedure, doc);
                string storedProcedureCount = ProviderUtilities.GetTagOrDefault("StoredProcedureCount", reportMaster.StoredProcedureCount, doc);
                string storedProcedureSample = ProviderUtilities.GetTagOrDefault("StoredProcedureSample", reportMaster.StoredProcedureSample, doc);
                ReportType reportType = ProviderUtilities.GetTagOrDefault("ReportType", reportMaster.ReportType, doc);
                string license = ProviderUtilities.GetTagOrDefault("License", reportMaster.License, doc);
                string parameterPageHelpId = ProviderUtilities.GetTagOrDefault("ParameterPageHelpId", reportMaster.ParameterPageHelpId, doc);
                string reportPageHelpId = ProviderUtilities.GetTagOrDefault("ReportPageHelpId", reportMaster.ReportPageHelpId, doc);
                bool allowParameterEdit = ProviderUtilities.GetTagOrDefault("AllowParameterEdit", reportMaster.AllowParameterEdit, doc);
                bool allowCount = ProviderUtilities.GetTagOrDefault("AllowCount", reportMaster.AllowCount, doc);
                bool requireAcl = ProviderUtilities.GetTagOrDefault("RequireAcl", reportMaster.RequireAcl, doc);
                int sequence = ProviderUtilities.GetTagOrDefault("Sequence", reportMaster.Sequence, doc);
                string notes = ProviderUtilities.GetTagOrDefault("Notes", reportMaster.Notes, doc);
                bool isReleased = ProviderUtilities.GetTagOrDefault("IsReleased", reportMaster.IsReleased, doc);
                int version = ProviderUtilities.GetTagOrDefault("Version", reportMaster.Version, doc);
                int timeoutPeriod = ProviderUtilities.GetTagOrDefault("TimeoutPeriod", reportMaster.TimeoutPeriod, doc);
                string fileName = ProviderUtilities.GetTagOrDefault("FileName", reportMaster.FileName, doc);

                // Id and DSKey always come from the stored report master, so the document cannot
                // change them; CategoryId and the other listed fields are taken from the document
                // or the stored values.
                var parameters = new UpdateReportMasterParameters(reportMaster.Id, categoryId, reportMaster.DSKey, 
                                                                    name, nameResource, description, descriptionResource, 
                                                                    subTitle, subTitleResource, friendlyKey,
                                                                    linkedReportFriendlyKey, assemblyName, className, 
                                                                    reportXml, logoFile, orientation, 
                                                                    maxRows, lastRunDateTimeUtc, lastRunUserId,
                                                                    runCount, isLocked, isVisible,
                                                                    icDataSource, storedProcedure, storedProcedureCount,
                                                                    storedProcedureSample, reportType, license,
                                                                    parameterPageHelpId, reportPageHelpId, allowParameterEdit,
                                                                    allowCount, requireAcl, sequence,
                                                                    notes, isReleased, version,
                                                                    timeoutPeriod, fileName);

                // The report master is saved first, then the historical entry with the same DSKey
                // receives the new name, so both places show the same display name.
                _ReportManager.UpdateReportMaster(parameters);
                UpdateName(parameters.DSKey, parameters.Name);
            }
        }
        /// <summary>
        /// Extract and validate name from the document.
        /// </summary>
        /// <param name="document">XmlDocument</param>
        /// <param name="defaultName">string</param>
        /// <param name="id">Guid - provide or GUID.Empty if no id available</param>
        /// <returns>string - valid name</returns>
        private string ExtractAndValidateName(XmlDocument document, string defaultName, Guid id)
        {
            // Name falls back to defaultName, which is the stored name on update and string.Empty
            // on add.
            var name = ProviderUtilities.GetTagOrDefault("Name", defaultName, document);
            // With Guid.Empty, as on add, any report master already holding the name is a clash;
            // with a real id that report's own record is skipped.
            if (!IsReportNameUnique(id, name))
            {
                // The localized format string receives the rejected name, and the exception is
                // traced before it is thrown.
                var ex = new IceLibException(string.Format(Localization.LoadString(_Session, "REPORT_NAME_NOT_UNIQUE_ERROR"), name));
                TraceTopics.Configuration.exception(ex);
                throw ex;
            }
            return name;
        }
        /// <summary>
        /// Get DSKEY for Report Master.
        /// </summary>
        /// <returns>int - DSKEY</returns>
        private int GetNextDSKey()
        {
            try
            {
                // Refreshed before reading so entries committed just before this call are counted
                // in the maximum.
                _HistoricalReportConfigurationList.RefreshWatch();
                // Every entry id must parse as an int, and Max on an empty list throws
                // InvalidOperationException; either failure is traced and rethrown. Example: ids
                // 3, 7 and 10 give 11.
                return _HistoricalReportConfigurationList.GetConfigurationList().Max(r => int.Parse(r.ConfigurationId.Id)) + 1;
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }
        /// <summary>
        /// Adds a report master based on an XmlDocument.
        /// </summary>
        /// <param name="doc">XmlDocument</param>
        /// <returns>ReportMaster - newly created ReportMaster</returns>
        private ReportMaster AddReportMaster(XmlDocument doc)
        {
            // Returns null when there is no add element, before any historical entry is created or
            // any key is picked.
            XmlNode addNode = doc.GetElementsByTagName("add")[0];
            if (addNode == null) return null;
            // Refreshed here and again inside GetNextDSKey before the maximum is read.
            _HistoricalReportConfigurationList.RefreshWatch();
            var newHistoricalReportConfiguration = _HistoricalReportConfigurationList.CreateObject();
            int newDsKey = GetNextDSKey();

            // We need to set the new ID before we commit as there is no call to our provider where dsKey/ID is passed.
            // Here we use the deterministic DSKEY-is-ID pattern.
            newHistoricalReportConfiguration.SetConfigurationId(newDsKey.ToString(CultureInfo.InvariantCulture));

            // CopyReportGuid is passed in the same argument position as the source report id in
            // CopyReports, and CopyGuid in the position of the target category.
            XmlNode copyNode = doc.GetElementsByTagName("CopyGuid")[0];
            XmlNode copyGuidNode = doc.GetElementsByTagName("CopyReportGuid")[0];
            XmlNode nameNode = doc.GetElementsByTagName("Name")[0];
            // Uses the Name element's first child text as the copy's name; a missing Name, missing
            // child or empty text gives null.
            string newReportName = nameNode != null && nameNode.FirstChild != null && !string.IsNullOrEmpty(nameNode.FirstChild.InnerText) ? nameNode.FirstChild.InnerText : null;

            ReportMaster newReportMaster;
            // Both copy elements need non-empty text for the copy path; otherwise a new report is
            // built from the fields, and copy text that is not a Guid throws FormatException.
            if (copyNode != null && copyNode.FirstChild != null && !string.IsNullOrEmpty(copyNode.FirstChild.InnerText) 
                    && copyGuidNode != null && copyGuidNode.FirstChild != null && !string.IsNullOrEmpty(copyGuidNode.FirstChild.InnerText))
            {
                newReportMaster = _ReportManager.CopyReportMaster(new CopyReportMasterParameters(new Guid(copyGuidNode.FirstChild.InnerText), new Guid(copyNode.FirstChild.InnerText), newDsKey, newReportName));

                // The historical display name follows the name on the report master the manager
                // returns for the copy.
                newHistoricalReportConfiguration.SetDisplayName(newReportMaster.Name);
                // On the copy path the historical entry is committed after the report master is
                // copied, while the path below commits it before adding.
                newHistoricalReportConfiguration.Commit();

                return newReportMaster;
            }
            // Guid.Empty means no report is excluded from the name check, so any existing report
            // with this name throws before the historical entry is committed.
            var name = ExtractAndValidateName(doc, string.Empty, Guid.Empty);
            Guid categoryId = ProviderUtilities.GetTagOrDefault("CategoryId", Guid.Empty, doc);
            string nameResource = ProviderUtilities.GetTagOrDefault("NameResource", string.Empty, doc);
            string description = ProviderUtilities.GetTagOrDefault("Description", string.Empty, doc);
            string descriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", string.Empty, doc);
            string subTitle = ProviderUtilities.GetTagOrDefault("SubTitle", string.Empty, doc);
            string subTitleResource = ProviderUtilities.GetTagOrDefault("SubTitleResource", string.Empty, doc);
            string friendlyKey = ProviderUtilities.GetTagOrDefault("FriendlyKey", string.Empty, doc);
            string linkedReportFriendlyKey = ProviderUtilities.GetTagOrDefault("LinkedReportFriendlyKey", string.Empty, doc);
            string assemblyName = ProviderUtilities.GetTagOrDefault("AssemblyName", string.Empty, doc);
            string className = ProviderUtilities.GetTagOrDefault("ClassName", string.Empty, doc);
            string reportXml = ProviderUtilities.GetTagOrDefault("ReportXml", string.Empty, doc);
            string logoFile = ProviderUtilities.GetTagOrDefault("LogoFile", string.Empty, doc);
            // Literal defaults passed for new reports include Portrait orientation, Web report
            // type, locked, visible, counting allowed and the current local time as the last run.
            Orientation orientation = ProviderUtilities.GetTagOrDefault("Orientation", Orientation.Portrait, doc);
            int maxRows = ProviderUtilities.GetTagOrDefault("MaxRows", 0, doc);
            DateTime lastRunDateTimeUtc = ProviderUtilities.GetTagOrDefault("LastRunDateTimeUtc", DateTime.Now, doc);
            string lastRunUserId = ProviderUtilities.GetTagOrDefault("LastRunUserId", string.Empty, doc);
            int runCount = ProviderUtilities.GetTagOrDefault("RunCount", 0, doc);
            bool isLocked = ProviderUtilities.GetTagOrDefault("IsLocked", true, doc);
            bool isVisible = ProviderUtilities.GetTagOrDefault("IsVisible", true, doc);
            string icDataSource = ProviderUtilities.GetTagOrDefault("ICDataSource", string.Empty, doc);
            string storedProcedure = ProviderUtilities.GetTagOrDefault("StoredProcedure", string.Empty, doc);
            string storedProcedureCount = ProviderUtilities.GetTagOrDefault("StoredProcedureCount", string.Empty, doc);
            string storedProcedureSample = ProviderUtilities.GetTagOrDefault("StoredProcedureSample", string.Empty, doc);
            ReportType reportType = ProviderUtilities.GetTagOrDefault("ReportType", ReportType.Web, doc);
            string license = ProviderUtilities.GetTagOrDefault("License", string.Empty, doc);
            string parameterPageHelpId = ProviderUtilities.GetTagOrDefault("ParameterPageHelpId", string.Empty, doc);
            string reportPageHelpId = ProviderUtilities.GetTagOrDefault("ReportPageHelpId", string.Empty, doc);
            bool allowParameterEdit = ProviderUtilities.GetTagOrDefault("AllowParameterEdit", false, doc);
            bool allowCount = ProviderUtilities.GetTagOrDefault("AllowCount", true, doc);
            bool requireAcl = ProviderUtilities.GetTagOrDefault("RequireAcl", false, doc);
            bool isReleased = ProviderUtilities.GetTagOrDefault("IsReleased", false, doc);
            string notes = ProviderUtilities.GetTagOrDefault("Notes", string.Empty, doc);
            int timeoutPeriod = ProviderUtilities.GetTagOrDefault("TimeoutPeriod", 0, doc);
            // Id is read as text and handed to AddReportMasterParameters unchanged.
            string id = ProviderUtilities.GetTagOrDefault("Id", string.Empty, doc);
            string fileName = ProviderUtilities.GetTagOrDefault("FileName", string.Empty, doc);

            // The new report master shares newDsKey with the historical entry created above.
            var parameters = new AddReportMasterParameters(id, categoryId, newDsKey, 
                                                           name, nameResource, description, descriptionResource, 
                                                           subTitle, subTitleResource, friendlyKey,
                                                           linkedReportFriendlyKey, assemblyName,  className, 
                                                           reportXml, logoFile, orientation, 
                                                           maxRows, lastRunDateTimeUtc, lastRunUserId,
                                                           runCount, isLocked, isVisible,
                                                           icDataSource, storedProcedure, storedProcedureCount,
                                                           storedProcedureSample, reportType, license,
                                                           parameterPageHelpId, reportPageHelpId, allowParameterEdit,
                                                           allowCount, requireAcl, notes, 
                                                           timeoutPeriod, isReleased, fileName);

            newHistoricalReportConfiguration.SetDisplayName(name);
            // Committed before AddReportMaster runs, so if the add throws, the historical entry
            // already exists under newDsKey.
            newHistoricalReportConfiguration.Commit();

            // The returned report master supplies the Guid that ModifyObject sends back.
            return _ReportManager.AddReportMaster(parameters);
        }
        /// <summary>
        /// Delete DSKEY from ICP
        /// </summary>
        /// <param name="dsKey">string of the DSKEY</param>
        private void DeleteDsKey(int dsKey)
        {
            // Entries are matched by comparing their id string to the DSKey in invariant form, so
            // 42 matches id "42"; when no entry matches, nothing is deleted and no error is
            // raised.
            _HistoricalReportConfigurationList.RefreshWatch();
            var reportList = _HistoricalReportConfigurationList.GetConfigurationList();
            var report = reportList.FirstOrDefault(r => r.ConfigurationId.Id.Equals(dsKey.ToString(CultureInfo.InvariantCulture)));
            if (report != null && !string.IsNullOrEmpty(report.ConfigurationId.DisplayName))
            {  // Only deletes the key if the Display Name is not null or empty
                report.Delete();
            }
        }
        /// <summary>
        /// Update the name
        /// </summary>
        /// <param name="dsKey">string of the DSKEY</param>
        /// <param name="name">string the name to set</param>
        private void UpdateName(int dsKey, string name)
        {
            _HistoricalReportConfigurationList.RefreshWatch();
            var reportList = _HistoricalReportConfigurationList.GetConfigurationList();
            var report = reportList.FirstOrDefault(r => r.ConfigurationId.Id.Equals(dsKey.ToString(CultureInfo.InvariantCulture)));
            // When no historical entry has this DSKey the report master is still renamed and this
            // method does nothing.
            if (report != null)
            {
                // The entry is put into edit mode before its display name is set, then committed.
                report.PrepareForEdit();
                report.SetDisplayName(name);
                report.Commit();
            }
        }
        /// <summary>
        /// Get the name for a new report that was just copied from the original.
        /// </summary>
        /// <param name="dsKey">The DSKEY of the original report we are copying.</param>
        /// <returns>The display name of the original report with [Copy] at the end.
        /// If we are unable to determine the display name then we return an empty string.</returns>
        private string GetCopyName(int dsKey)
        {
            // An entry whose display name is empty still yields " [Copy]", which is not empty, so
            // CopyReports keeps it rather than falling back to the report master's Name.
            _HistoricalReportConfigurationList.RefreshWatch();
                var reportList = _HistoricalReportConfigurationList.GetConfigurationList();
                var report = reportList.FirstOrDefault(r => r.ConfigurationId.Id.Equals(dsKey.ToString(CultureInfo.InvariantCulture)));
                if (report != null)
                    return report.ConfigurationId.DisplayName + " [Copy]";
                else
                    return String.Empty;
        }
        /// <summary>
        /// Retrieve HistoricalReports based on the parameters sent in.
        /// </summary>
        /// <param name="list">XmlNodeList</param>
        /// <returns>List of filtered HistoricalReports.</returns>
        private List<ReportMaster> GetReportMasters(XmlNodeList list)
        {
            // Filters are keyed by element name, each holding the element's inner XML as the match
            // text and its filter_type attribute as the match mode.
            var filters = new Dictionary<string, KeyValuePair<string, string>>();
            // Shallow report masters are fetched with ProviderUtilities' cache refresh setting and
            // then filtered in memory.
            var reportMasters = _ReportManager.GetReportMastersShallow(ProviderUtilities.RefreshCache);

            for (var i = 0; i < list.Count; i++)
            {
                // Children of every where element go into one dictionary, so the same element name
                // in two where elements makes Dictionary.Add throw ArgumentException.
                foreach (XmlNode node in list[i])
                {
                    if (node.Attributes != null && node.Attributes["filter_type"] != null) // nodes like <order_by_ascending>
                    {                                                                       // would end up in here, so discard for now.
                        filters.Add(node.Name, new KeyValuePair<string, string>(node.InnerXml, node.Attributes["filter_type"].Value));
                    }
                }
            }
             
            // Only display_name, Name, Id and CategoryId filters affect the result, joined as AND;
            // display_name and Name both test the report's Name, and Guids are matched against
            // their ToString text, lowercase with hyphens.
            return reportMasters
                .Where(reportMaster => !filters.ContainsKey("display_name") || ProviderUtilities.IsMatch(filters["display_name"].Key, filters["display_name"].Value, reportMaster.Name))
                .Where(reportMaster => !filters.ContainsKey("Name") || ProviderUtilities.IsMatch(filters["Name"].Key, filters["Name"].Value, reportMaster.Name))
                .Where(reportMaster => !filters.ContainsKey("Id") || ProviderUtilities.IsMatch(filters["Id"].Key, filters["Id"].Value, reportMaster.Id.ToString()))
                .Where(reportMaster => !filters.ContainsKey("CategoryId") || ProviderUtilities.IsMatch(filters["CategoryId"].Key, filters["CategoryId"].Value, reportMaster.CategoryId.ToString()))
                .ToList();
        }
        /// <summary>
        /// Whether a report name is unique.
        /// </summary>
        /// <param name="reportId">Report ID</param>
        /// <param name="name">Name</param>
        /// <returns>Whether the name is unique</returns>
        private bool IsReportNameUnique(Guid reportId, string name)
        {
            // Name comparison uses string.Equals, which is ordinal and case-sensitive, so "Sales"
            // and "sales" do not clash.
            return !_ReportManager.GetReportMasters().Any(r => r.Name.Equals(name) && (reportId.Equals(Guid.Empty) || !r.Id.Equals(reportId)));
        }
        /// <summary>
        /// Returns whether the commit of a new report is complete.
        /// The id of the new report must already be set prior to commit.
        /// </summary>
        /// <remarks>Uses deterministic DSKEY-is-ID pattern.</remarks>
        /// <param name="dsKey">DSKey of new report</param>
        /// <returns>Whether commit of new report is complete</returns>
        private bool IsNewReportCommitComplete(int dsKey)
        {
            // A commit counts as complete once, after a refresh, an entry whose id equals the
            // DSKey in invariant form appears.
            _HistoricalReportConfigurationList.RefreshWatch();
            var reportList = _HistoricalReportConfigurationList.GetConfigurationList();
            return reportList.Any(r => r.ConfigurationId.Id.Equals(dsKey.ToString(CultureInfo.InvariantCulture)));
        }
        /// <summary>
        /// Waits for the commit of a new report to complete.  This is necessary
        /// because we need the HistoricalReportConfigurationList to be up to date
        /// in cases where we copy multiple reports.  If we copy 2 reports in a row 
        /// and do not wait for the commit to complete, we will not see the first
        /// new report's ID in HistoricalReportConfigurationList when copying the 
        /// second report and thus a conflict is raised when trying to create the 
        /// new report (UNIQUE constraint).
        /// </summary>
        /// <remarks>Uses deterministic DSKEY-is-ID pattern.</remarks>
        /// <param name="dsKey">DSKey of report.</param>
        /// <param name="maxWaits">Number of wait-then-check-again.  Wait-and-check-again
        /// algorithm is necessary because a new report is not immediately visible in
        /// the HistoricalReportConfigurationList after commit.</param>
        /// <param name="waitTimeMs">Number of milliseconds to wait between attempts.</param>
        private void WaitForNewReportCommitComplete(int dsKey, int maxWaits, int waitTimeMs)
        {
            // x runs from 0 to maxWaits inclusive, so maxWaits 3 gives four checks and at most
            // three sleeps; at 500 ms that is about 1.5 s of waiting.
            for (int x = 0; x <= maxWaits; x++)
            {
                if (IsNewReportCommitComplete(dsKey))
                {
                    TraceTopics.Reporting.note("Report with ID {} commited successfully.", dsKey.ToString(CultureInfo.InvariantCulture));
                    return;
                }
                else
                {
                    // After the last failed check it logs an error and returns normally, so the
                    // caller carries on without an exception.
                    if (x == maxWaits)
                    {
                        TraceTopics.Reporting.error("Commit wait failed after {} wait attempt(s).  Report has not been commited successfully.", x.ToString());
                        return;
                    }
                    else
                    {
                        TraceTopics.Reporting.warning("Commit wait failed after {} wait attempt(s).  Next attempt in {} ms.", x.ToString(), waitTimeMs.ToString());
                        // Blocks the calling thread for the full wait before the next check.
                        Thread.Sleep(waitTimeMs);
                    }
                }
            }
        }

        /// <summary>
        /// Always throws NotSupportedException; no functions are run through this provider.
        /// </summary>
        public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws NotSupportedException; the watch on the historical list is started in the
        /// constructor instead.
        /// </summary>
        public void StartWatching(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws NotSupportedException; watch settings cannot be changed through this
        /// provider.
        /// </summary>
        public void UpdateWatch(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws NotSupportedException; the historical list's watch is not stopped through
        /// this member.
        /// </summary>
        public void StopWatching(InternalAdminObjectType adminObjectType)
        {
            throw new NotSupportedException();
        }
    }
}
