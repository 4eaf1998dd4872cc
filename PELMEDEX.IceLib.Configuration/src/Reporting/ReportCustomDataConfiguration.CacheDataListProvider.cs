/*
 * Serves report custom data records to the configuration layer by translating between its XML
 * requests and responses and CustomDataManager calls. ReportCustomDataConfigurationCacheData
 * declares the ten properties a record carries and wraps itself in ReportCustomDataConfiguration,
 * while ReportCustomDataConfigurationList creates those cache objects for new entries. Both build
 * a ReportCustomDataConfigurationProvider from the configuration manager's session on first use
 * and use it as their provider. The provider reads records through GetObjects, which filters them
 * by where elements and writes each property as a child of a system element. It writes records
 * through ModifyObject, which adds or updates depending on whether the request holds a modify
 * element, and through DeleteObjects, which answers with a boolean session message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting.Metadata;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Per-record property store: the base class is handed the property table built below, and this
    /// type supplies the provider, the wrapper and cloning.
    /// </summary>
    internal class ReportCustomDataConfigurationCacheData : CacheData<ReportCustomDataConfiguration, ReportCustomDataConfiguration.Property>
    {
        /// <summary>
        /// Backing field for ConfigurationProvider and null until its first read.
        /// </summary>
        private IConfigurationProvider _Provider;

        public override IConfigurationProvider ConfigurationProvider
        {
            // Created on the first read from the manager's session at that moment, then reused for
            // the life of this object.
            get { return _Provider ?? (_Provider = new ReportCustomDataConfigurationProvider(ConfigurationManager.Session)); }
        }

        /// <summary>
        /// Builds a new dictionary on every call, so each cache object gets its own table. Each
        /// entry pairs an enum member and its name with a factory that creates an empty typed
        /// property: bool for IsEncrypted and ReadOnly, DateTime for LastModifiedDateTimeUtc, Int32
        /// for Version and string for the rest. No entry has a modify restriction. The keys are the
        /// same as the element names GetObjects writes under system, so returned XML lines up with
        /// these properties by name.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>>
                {
                    {
                        "Id", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.Id, 
                            "Id",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, string>(
                                     ReportCustomDataConfiguration.Property.Id, 
                                     "Id"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "ReportId", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.ReportId, 
                            "ReportId",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, string>(
                                     ReportCustomDataConfiguration.Property.ReportId, 
                                     "ReportId"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "Name", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.Name, 
                            "Name",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, string>(
                                     ReportCustomDataConfiguration.Property.Name, 
                                     "Name"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "Description", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.Description, 
                            "Description",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, string>(
                                     ReportCustomDataConfiguration.Property.Description, 
                                     "Description"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "IsEncrypted", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.IsEncrypted, 
                            "IsEncrypted",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, bool>(
                                     ReportCustomDataConfiguration.Property.IsEncrypted, 
                                     "IsEncrypted"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "Data", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.Data, 
                            "Data",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, string>(
                                     ReportCustomDataConfiguration.Property.Data, 
                                     "Data"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "LastModifiedUser", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.LastModifiedUser, 
                            "LastModifiedUser",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, String>(
                                     ReportCustomDataConfiguration.Property.LastModifiedUser, 
                                     "LastModifiedUser"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "LastModifiedDateTimeUtc", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.LastModifiedDateTimeUtc, 
                            "LastModifiedDateTimeUtc",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, DateTime>(
                                     ReportCustomDataConfiguration.Property.LastModifiedDateTimeUtc, 
                                     "LastModifiedDateTimeUtc"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "Version", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.Version, 
                            "Version",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, Int32>(
                                     ReportCustomDataConfiguration.Property.Version, 
                                     "Version"),
                            PropertyModifyRestrictionType.None)
                    },
                    {
                        "ReadOnly", new ConfigurationPropertyDefinition<ReportCustomDataConfiguration.Property>(
                            ReportCustomDataConfiguration.Property.ReadOnly, 
                            "ReadOnly",
                            () => new GeneralConfigurationProperty<ReportCustomDataConfiguration.Property, bool>(
                                     ReportCustomDataConfiguration.Property.ReadOnly, 
                                     "ReadOnly"),
                            PropertyModifyRestrictionType.None)
                    }
                };
        }

        /// <summary>
        /// Used for new records and starts from a freshly built property table.
        /// </summary>
        public ReportCustomDataConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        
        /// <summary>
        /// Copy constructor used by Clone, and the base class does the copying.
        /// </summary>
        public ReportCustomDataConfigurationCacheData(ReportCustomDataConfigurationCacheData copy)
            : base(copy)
        {
        }
        
        /// <summary>
        /// Each call returns a new wrapper bound to this same cache object.
        /// </summary>
        public override ReportCustomDataConfiguration GetWrapperObject()
        {
            return new ReportCustomDataConfiguration(this);
        }

        public override object Clone()
        {
            return new ReportCustomDataConfigurationCacheData(this);
        }
    }

    /// <summary>
    /// Editable list of report custom data entries, tied to the configuration manager passed to the
    /// constructor.
    /// </summary>
    public class ReportCustomDataConfigurationList : EditableConfigurationList<ReportCustomDataConfiguration, ReportCustomDataConfiguration.Property>
    {
        private ReportCustomDataConfigurationProvider _Provider;

        internal override IConfigurationProvider ConfigurationProvider
        {
            // Built on first read from the manager's session, then reused.
            get { return _Provider ?? (_Provider = new ReportCustomDataConfigurationProvider(ConfigurationManager.Session)); }
        }

        public ReportCustomDataConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// New entries start as cache objects made by the base class's Create helper from the
        /// parameterless constructor's fresh property table.
        /// </summary>
        internal override ReportCustomDataConfiguration CreateObjectImpl()
        {
            return Create<ReportCustomDataConfigurationCacheData>();
        }
    }

    /// <summary>
    /// Implements the configuration provider contract on top of CustomDataManager. Requests and
    /// responses are XML text, except for DeleteObjects, which answers with a session message.
    /// </summary>
    internal class ReportCustomDataConfigurationProvider : IConfigurationProvider
    {
        private readonly CustomDataManager _CustomDataManager;
        private readonly Session _Session;

        public ReportCustomDataConfigurationProvider(Session session)
        {
            // The manager is fetched for this session once and kept for the provider's lifetime.
            _CustomDataManager = CustomDataManager.GetInstance(session);
            _Session = session;
        }

        #region Public methods
        /// <summary>
        /// id.Id is parsed as a Guid, so an id that is not a Guid throws FormatException before
        /// anything is deleted. The message carries a single boolean: true when the manager reports
        /// the record removed, false otherwise.
        /// </summary>
        public ThinBridge.Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id)
        {
            var msg = _Session.CreateMessage(168L);
            if (_CustomDataManager.DeleteReportCustomData(new Guid(id.Id)))
            {
                msg.Payload.Writer.Write(true);
                return msg;
            }
            msg.Payload.Writer.Write(false);
            return msg;
        }

        /// <summary>
        /// Ignores its arguments and returns an empty system element, so this provider gives no
        /// property a default value.
        /// </summary>
        public string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            var response = new StringBuilder();
            response.Append("<ReportCustomData><system>");
            response.Append("</system></ReportCustomData>");

            return response.ToString();
        }

        /// <summary>
        /// Answers a query by loading the request XML, collecting the matching records and writing
        /// them under one ReportCustomDatas element. total_count is the number of records written,
        /// and more_results is the literal false, so the whole result comes back in one response.
        /// </summary>
        public string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            using (var stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                // Read once per request and written as every record's ReadOnly value, whatever the
                // stored record holds.
                var isReadOnly = ProviderUtilities.IsReadOnly(_Session);
                var doc = new XmlDocument();
                doc.LoadXml(xml);

                // Filters - foreach through all the filters, find the child named "where" to find specified properties to filter by
                var listOfWheres = doc.GetElementsByTagName("where");
                // Every where element anywhere in the request adds filters, not only the first
                // one.
                var listOfReportCustomDatas = GetReportCustomData(listOfWheres);

                //Create the content
                var xmlWriterSettings = new XmlWriterSettings
                {
                    OmitXmlDeclaration = true
                };
                // With OmitXmlDeclaration set, WriteStartDocument writes no declaration, so the
                // result starts directly with the ReportCustomDatas element.
                using (var writer = XmlWriter.Create(stringWriter, xmlWriterSettings))
                {
                    writer.WriteStartDocument();

                    //Start ReportCustomDatas element
                    writer.WriteStartElement("ReportCustomDatas");
                    writer.WriteAttributeString("total_count", listOfReportCustomDatas.Count.ToString());
                    writer.WriteAttributeString("more_results", "false");

                    //Go through each CustomData and add it to the xml
                    foreach (var customData in listOfReportCustomDatas)
                    {
                        // The id and display_name attributes repeat Id and Name for list display,
                        // and the full values follow inside system.
                        writer.WriteStartElement("ReportCustomData");
                        writer.WriteAttributeString("id", customData.Id.ToString());
                        writer.WriteAttributeString("display_name", customData.Name);

                        writer.WriteStartElement("system");

                        writer.WriteStartElement("Id");
                        // Appending an empty string converts the value with ToString.
                        writer.WriteElementString("value", customData.Id + "");
                        writer.WriteEndElement();

                        writer.WriteStartElement("ReportId");
                        writer.WriteElementString("value", customData.ReportId + "");
                        writer.WriteEndElement();

                        writer.WriteStartElement("Name");
                        writer.WriteElementString("value", customData.Name);
                        writer.WriteEndElement();

                        writer.WriteStartElement("Description");
                        writer.WriteElementString("value", customData.Description);
                        writer.WriteEndElement();

                        writer.WriteStartElement("IsEncrypted");
                        // bool.ToString writes True or False with a capital first letter.
                        writer.WriteElementString("value", customData.IsEncrypted + "");
                        writer.WriteEndElement();

                        writer.WriteStartElement("Data");
                        writer.WriteElementString("value", customData.Data);
                        writer.WriteEndElement();

                        writer.WriteStartElement("Version");
                        writer.WriteElementString("value", customData.Version + "");
                        writer.WriteEndElement();

                        writer.WriteStartElement("ReadOnly");
                        writer.WriteElementString("value", isReadOnly + "");
                        writer.WriteEndElement();

                        writer.WriteStartElement("LastModifiedUser");
                        writer.WriteElementString("value", customData.LastModifiedUser);
                        writer.WriteEndElement();

                        // Converts the UTC timestamp to seconds since the Unix epoch, and the int
                        // cast drops the fraction, so a time 90.7 seconds after the epoch is
                        // written as 90.
                        TimeSpan ts = customData.LastModifiedDateTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        writer.WriteStartElement("LastModifiedDateTimeUtc");
                        writer.WriteElementString("value", ((int)ts.TotalSeconds).ToString());
                        writer.WriteEndElement();

                        // The first of these two closes system and the second closes this record's
                        // ReportCustomData element.
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    }

                    //End ReportCustomDatas element

                    writer.WriteEndElement();


                    writer.WriteEndDocument();
                }
                // The XmlWriter has been disposed by this point, which flushes its output into
                // stringWriter before the text is read.
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Returns the same empty shape as GetObjectDefaults, so this provider supplies no
        /// validation rules.
        /// </summary>
        public string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            var response = new StringBuilder();
            response.Append("<ReportCustomData><system>");
            response.Append("</system></ReportCustomData>");

            return response.ToString();
        }

        /// <summary>
        /// A request holding a modify element is treated as an update, and anything else as an add.
        /// An update always answers &lt;ErrCode&gt;true&lt;/ErrCode&gt;, even when
        /// UpdateReportCustomData returns early because the id or the record is missing. An add
        /// answers with the new record's id and echoes the add element's id attribute as
        /// correlation_id.
        /// </summary>
        public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            // XmlNodeList's indexer returns null instead of throwing when there is no modify
            // element, and the check below relies on that.
            var modifyNode = doc.GetElementsByTagName("modify")[0];

            if (modifyNode != null)
            {
                UpdateReportCustomData(doc);
            }
            else
            {
                var reportCustomData = AddReportCustomData(doc);
                // The add element's id attribute is the caller's correlation key and is kept apart
                // from the stored record's id.
                var correlation = doc.GetElementsByTagName("add")[0].Attributes["id"].Value;

                // Submit content
                var result = new StringBuilder();
                // For record id R and correlation c1 this builds <results><ReportCustomData id="R"
                // correlation_id="c1" /></results>.
                result.Append("<results>");
                result.Append("<ReportCustomData id=\"");
                result.Append(reportCustomData.Id);
                result.Append("\" correlation_id=\"");
                result.Append(correlation);
                result.Append("\" />");
                result.Append("</results>");

                return result.ToString();
            }
            return "<ErrCode>true</ErrCode>";



        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each child of a where element that has a filter_type attribute becomes a filter keyed by
        /// the child's element name. The filter's Key is the child's inner XML, the value to match,
        /// and its Value is the filter_type. If the same child name appears twice across where
        /// elements, Dictionary.Add throws ArgumentException.
        /// </summary>
        private List<ReportCustomData> GetReportCustomData(XmlNodeList list)
        {
            // Find all objects and apply any filters
            //Apply Wheres filters
            var filters = new Dictionary<string, KeyValuePair<string, string>>();
            // Every record is loaded first and filtered in memory by the Where chain below. Only
            // four filter names take effect: display_name and Name both test the record's Name,
            // while Id and ReportId test their string forms. Filters are combined with AND, and
            // with no filters every record is returned. For example, <Name
            // filter_type="t">abc</Name> leads to IsMatch("abc", "t", name) for each record.
            var allCustomData = _CustomDataManager.GetReportCustomData();
            //search through the where clause for filter options
            for (int x = 0; x < list.Count; x++)
            {
                // Enumerating an XmlNode walks its child nodes, so the children of each where
                // element are the filter candidates.
                foreach (XmlNode node in list[x])
                {
                    // Text nodes have no attributes and are skipped, along with elements that lack
                    // filter_type.
                    if (node.Attributes != null && node.Attributes["filter_type"] != null)
                    {
                        // Value and filter types
                        filters.Add(node.Name, new KeyValuePair<string, string>(node.InnerXml, node.Attributes["filter_type"].Value));
                    }
                }
            }
            //filter CustomDatas
            return allCustomData.Where(customData =>
                                       !filters.ContainsKey("display_name") ||
                                       ProviderUtilities.IsMatch(
                                       filters["display_name"].Key,
                                       filters["display_name"].Value,
                                       customData.Name)).Where(customData =>
                                       !filters.ContainsKey("Name") || ProviderUtilities.IsMatch(
                                       filters["Name"].Key,
                                       filters["Name"].Value,
                                       customData.Name)).Where(customData =>
                                       !filters.ContainsKey("Id") || ProviderUtilities.IsMatch(
                                       filters["Id"].Key,
                                       filters["Id"].Value,
                                       customData.Id.ToString())).
                Where(customData =>
                      !filters.ContainsKey("ReportId") || ProviderUtilities.IsMatch(
                      filters["ReportId"].Key,
                      filters["ReportId"].Value,
                      customData.ReportId.ToString())
                ).ToList();
        }

        /// <summary>
        /// Loads the record named by the modify element's id attribute and overwrites only the
        /// fields the request supplies. Each tag that is left out keeps the record's current value,
        /// because that value is passed as the default. LastModifiedUser and
        /// LastModifiedDateTimeUtc are not part of the update parameters.
        /// </summary>
        private void UpdateReportCustomData(XmlDocument doc)
        {
            using (TraceTopics.Reporting.scope())
            {
                var nodeAction = doc.GetElementsByTagName("modify")[0];
                // If the modify element, its attribute list or its id attribute is missing, an
                // error is traced and nothing changes.
                if (nodeAction == null || nodeAction.Attributes == null || nodeAction.Attributes["id"] == null)
                {
                    TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
                    return;
                }

                // new Guid throws FormatException when the id attribute is not a Guid.
                var customDataToBeUpdated = _CustomDataManager.GetReportCustomDataById(new GetReportCustomDataByIdParameters(new Guid(nodeAction.Attributes["id"].Value)));
                // An unknown id is traced as an error and the update is skipped, and the caller
                // still receives the ErrCode reply.
                if (customDataToBeUpdated == null)
                {
                    TraceTopics.Reporting.error("Could not find CustomData {} to update", nodeAction.Attributes["id"].Value);
                    return;
                }
                // Get Tags
                var name = ProviderUtilities.GetTagOrDefault("Name", customDataToBeUpdated.Name, doc);
                var description = ProviderUtilities.GetTagOrDefault("Description", customDataToBeUpdated.Description, doc);
                var reportId = ProviderUtilities.GetTagOrDefault("ReportId", customDataToBeUpdated.ReportId, doc);
                var data = ProviderUtilities.GetTagOrDefault("Data", customDataToBeUpdated.Data, doc);
                var isEncrypted = ProviderUtilities.GetTagOrDefault("IsEncrypted", customDataToBeUpdated.IsEncrypted, doc);
                var version = ProviderUtilities.GetTagOrDefault("Version", customDataToBeUpdated.Version, doc);

                // Update parameters
                var parameters = new UpdateReportCustomDataParameters(customDataToBeUpdated.Id, name, description,
                                                                         reportId, data, isEncrypted, version);
                // Update in the Db
                _CustomDataManager.UpdateReportCustomData(parameters);
            }
        }

        /// <summary>
        /// Creates a record from the request. Each tag that is left out falls back to an empty
        /// string, to Guid.Empty for ReportId or to false for IsEncrypted. A missing Id tag is
        /// passed on as an empty string.
        /// </summary>
        private ReportCustomData AddReportCustomData(XmlDocument doc)
        {
            var nodeAction = doc.GetElementsByTagName("add")[0];
            // With no add element, nothing is created and null is returned.
            if (nodeAction == null)
            {
                return null;
            }

            var name = ProviderUtilities.GetTagOrDefault("Name", String.Empty, doc);
            var description = ProviderUtilities.GetTagOrDefault("Description", String.Empty, doc);
            var reportId = ProviderUtilities.GetTagOrDefault("ReportId", Guid.Empty, doc);
            var data = ProviderUtilities.GetTagOrDefault("Data", String.Empty, doc);
            var isEncrypted = ProviderUtilities.GetTagOrDefault("IsEncrypted", false, doc);
            var id = ProviderUtilities.GetTagOrDefault("Id", String.Empty, doc);

            var parameters = new AddReportCustomDataParameters(id, name, description,
                                                                  reportId, data, isEncrypted);

            // The manager returns the created record, and ModifyObject reads its Id for the
            // response.
            return _CustomDataManager.AddReportCustomData(parameters);
        }

        public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Unused methods

        public void StartWatching(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings)
        {
            throw new NotImplementedException();
        }

        public void UpdateWatch(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<String> removeWatchSettings)
        {
            throw new NotImplementedException();
        }

        public void StopWatching(InternalAdminObjectType adminObjectType)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
