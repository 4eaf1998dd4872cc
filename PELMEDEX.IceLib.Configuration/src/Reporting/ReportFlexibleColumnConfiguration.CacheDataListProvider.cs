/*
 * Bridges the generic configuration framework to the reporting flexible-column metadata store.
 * `ReportFlexibleColumnConfigurationCacheData` holds one column's property values, keyed by the
 * definitions built in `LazyInitializePropertyCollection`. `ReportFlexibleColumnConfigurationList`
 * creates new cache-backed wrappers. Both lazily build a
 * `ReportFlexibleColumnConfigurationProvider` from `ConfigurationManager.Session`. The provider
 * turns the framework's XML requests into calls on `FlexibleColumnManager`: `GetObjects` reads
 * "where" filters, filters all columns in memory and writes XML back; `ModifyObject` branches on a
 * "modify" or "add" element; `DeleteObjects` answers with a boolean message payload. Function
 * execution and watching are not supported and throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
using System.IO;

using PELMEDEX.IceLib.Configuration.Reporting;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.Validators;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Per-object property store for one flexible column; the base class gets its property
    /// definitions from `LazyInitializePropertyCollection` and reaches the store through
    /// `ConfigurationProvider`.
    /// </summary>
    internal class ReportFlexibleColumnConfigurationCacheData : CacheData<ReportFlexibleColumnConfiguration, ReportFlexibleColumnConfiguration.Property>
    {
        /// <summary>
        /// Provider for this cache instance, built on first read of `ConfigurationProvider` and
        /// reused afterwards.
        /// </summary>
        private IConfigurationProvider _Provider;

        /// <summary>
        /// Gets the cache specific <see cref="IConfigurationProvider"/>
        /// </summary>
        public override IConfigurationProvider ConfigurationProvider
        {
            // The first read binds the provider to whatever `ConfigurationManager.Session` returns
            // at that moment; every later read returns that stored instance without consulting the
            // session again.
            get { return _Provider ?? (_Provider = new ReportFlexibleColumnConfigurationProvider(ConfigurationManager.Session)); }
        }

        /// <summary>
        /// Builds a new dictionary on every call, so each cache instance owns its own definitions.
        /// There are eleven entries, and each key matches an element name that `GetObjects` writes
        /// under "system". Each entry pairs the enum value and name with a factory for a typed
        /// property: string for most, `DateTime` for `LastModifiedDateTimeUtc`, int for Version and
        /// bool for `ReadOnly`. None carries a modify restriction.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>>
                       {
                           { "Id", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.Id, "Id", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.Id, "Id"), PropertyModifyRestrictionType.None) },
                           { "ReportId", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.ReportId, "ReportId", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.ReportId, "ReportId"), PropertyModifyRestrictionType.None) },
                           { "Name", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.Name, "Name", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.Name, "Name"), PropertyModifyRestrictionType.None) },
                           { "NameResource", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.NameResource, "NameResource", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.NameResource, "NameResource"), PropertyModifyRestrictionType.None) },
                           { "Description", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None) },
                           { "DescriptionResource", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.DescriptionResource, "DescriptionResource", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.DescriptionResource, "DescriptionResource"), PropertyModifyRestrictionType.None) },
                           { "ColumnName", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.ColumnName, "ColumnName", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.ColumnName, "ColumnName"), PropertyModifyRestrictionType.None) },
                           { "LastModifiedUser", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.LastModifiedUser, "LastModifiedUser", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, string>(ReportFlexibleColumnConfiguration.Property.LastModifiedUser, "LastModifiedUser"), PropertyModifyRestrictionType.None) },
                           { "LastModifiedDateTimeUtc", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, DateTime>(ReportFlexibleColumnConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc"), PropertyModifyRestrictionType.None) },
                           { "Version", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.Version, "Version", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, int>(ReportFlexibleColumnConfiguration.Property.Version, "Version"), PropertyModifyRestrictionType.None) },
                           { "ReadOnly", new ConfigurationPropertyDefinition<ReportFlexibleColumnConfiguration.Property>(ReportFlexibleColumnConfiguration.Property.ReadOnly, "ReadOnly", () => new GeneralConfigurationProperty<ReportFlexibleColumnConfiguration.Property, bool>(ReportFlexibleColumnConfiguration.Property.ReadOnly, "ReadOnly"), PropertyModifyRestrictionType.None) },
                       };
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReportFlexibleColumnConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportFlexibleColumnConfigurationCacheData"/> class.
        /// </summary>
        /// <param name="copy">The configuration to copy.</param>
        public ReportFlexibleColumnConfigurationCacheData(ReportFlexibleColumnConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Returns the associated wrapper object.
        /// </summary>
        /// <returns>The wrapping <see cref="ReportFlexibleColumnConfiguration"/></returns>
        public override ReportFlexibleColumnConfiguration GetWrapperObject()
        {
            // The wrapper is built around this very cache instance, so values read through the
            // wrapper come from this object.
            return new ReportFlexibleColumnConfiguration(this);
        }

        /// <summary>
        /// Returns a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Delegates to the copy constructor, which passes the source to the base copy
            // constructor; the clone gets no provider of its own until its `ConfigurationProvider`
            // is first read.
            return new ReportFlexibleColumnConfigurationCacheData(this);
        }

    }

    /// <summary>
    /// Class ReportFlexibleColumnConfigurationList.
    /// </summary>
    /// <seealso cref="EditableConfigurationList{ReportFlexibleColumnConfiguration, Property}" />
    public class ReportFlexibleColumnConfigurationList : EditableConfigurationList<ReportFlexibleColumnConfiguration, ReportFlexibleColumnConfiguration.Property>
    {
        /// <summary>
        /// Held as the concrete provider type; this list and each cache data object build separate
        /// provider instances, each resolving the manager through `GetInstance`.
        /// </summary>
        private ReportFlexibleColumnConfigurationProvider _Provider;
        internal override IConfigurationProvider ConfigurationProvider
        {
            // Same lazy pattern as the cache data: the provider is created on first access from
            // the current session and kept for the life of the list.
            get { return _Provider ?? (_Provider = new ReportFlexibleColumnConfigurationProvider(ConfigurationManager.Session)); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configurationManager">The configuration manager associated with this list.</param>
        public ReportFlexibleColumnConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates a new wrapper object tied to a cache object.
        /// </summary>
        /// <returns>The new wrapper object.</returns>
        internal override ReportFlexibleColumnConfiguration CreateObjectImpl()
        {
            // New wrappers are backed by a fresh `ReportFlexibleColumnConfigurationCacheData`,
            // which is what gives them the eleven property definitions above.
            return Create<ReportFlexibleColumnConfigurationCacheData>();
        }
    }
    /// <summary>
    /// Implements `IConfigurationProvider` by parsing the framework's request XML and calling
    /// `FlexibleColumnManager` for the session. It answers with XML strings or a message, and
    /// throws `NotSupportedException` for functions and watches.
    /// </summary>
    internal class ReportFlexibleColumnConfigurationProvider : IConfigurationProvider
    {
        private readonly PELMEDEX.IceLib.Reporting.Metadata.FlexibleColumnManager _FlexibleColumnManager;
        private readonly PELMEDEX.IceLib.Connection.Session _Session;

        public ReportFlexibleColumnConfigurationProvider(PELMEDEX.IceLib.Connection.Session session)
        {

            // The manager is resolved once per provider from the session and used by every read,
            // add, update and delete below.
            _FlexibleColumnManager = PELMEDEX.IceLib.Reporting.Metadata.FlexibleColumnManager.GetInstance(session);
            _Session = session;
        }

        /// <summary>
        /// `objectType` is ignored, and `id.Id` must be a GUID string, since `new Guid` throws
        /// `FormatException` otherwise. The reply message carries one bool: true when the manager
        /// reports the column deleted, false when it does not.
        /// </summary>
        public PELMEDEX.ThinBridge.Message DeleteObjects(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, PELMEDEX.IceLib.Configuration.ConfigurationId id)
        {
            // The reply message is created before the delete runs, so it exists whichever way the
            // delete turns out.
            PELMEDEX.ThinBridge.Message retMessage = _Session.CreateMessage(168L);
            if (_FlexibleColumnManager.DeleteReportFlexibleColumn(new Guid(id.Id)))
            {
                retMessage.Payload.Writer.Write(true);
                return retMessage;
            }
            else
            {
                retMessage.Payload.Writer.Write(false);
                return retMessage;
            }
        }

        /// <summary>
        /// Ignores both arguments and returns an empty "system" element, so the framework receives
        /// no default property values for a new column.
        /// </summary>
        public string GetObjectDefaults<TPropertyEnum>(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            System.Text.StringBuilder resultBuilder = new System.Text.StringBuilder();
            resultBuilder.Append("<ReportFlexibleColumn><system>");
            resultBuilder.Append("</system></ReportFlexibleColumn>");

            // Return the xml as a string
            return resultBuilder.ToString();
        }

        /// <summary>
        /// Loads the request, collects the "where" elements, filters the manager's columns through
        /// `GetReportFlexibleColumns` and writes each match as a `ReportFlexibleColumn` element.
        /// Each element holds one child per property, each wrapping a "value" element.
        /// </summary>
        public string GetObjects<TPropertyEnum>(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            // Setup the XML Writer
            using (StringWriter writeStream = new StringWriter(CultureInfo.InvariantCulture))
            {
                // Computed once per call from the session, not per column; every returned column
                // gets the same `ReadOnly` value.
                bool readOnly = ProviderUtilities.IsReadOnly(_Session);
                // Convert the xml in string to xmlDocuemnt to get the "where" tag
                XmlDocument doc = new XmlDocument();
                // Clearing the resolver stops `LoadXml` from fetching external DTDs or entities
                // referenced by the request text.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                // Finds "where" elements at any depth of the request; with none present the list
                // is empty and no filter applies, so every column is returned.
                XmlNodeList list = doc.GetElementsByTagName("where");
                List<PELMEDEX.IceLib.Reporting.Metadata.ReportFlexibleColumn> reportFlexibleColumns = GetReportFlexibleColumns(list);
                // `total_count` is the count after filtering, and `more_results` is always "false"
                // because the whole filtered set is written in one response.
                int resultCount = reportFlexibleColumns.Count;

                XmlWriterSettings settings = new XmlWriterSettings();
                // Without this the output would start with an XML declaration; with it the string
                // begins directly at the `ReportFlexibleColumns` element.
                settings.OmitXmlDeclaration = true;
                using (XmlWriter writer = XmlWriter.Create(writeStream, settings))
                {

                    writer.WriteStartDocument();
                    writer.WriteStartElement("ReportFlexibleColumns");
                    writer.WriteAttributeString("total_count", resultCount.ToString());
                    writer.WriteAttributeString("more_results", "false");

                    foreach (PELMEDEX.IceLib.Reporting.Metadata.ReportFlexibleColumn reportFlexibleColumn in reportFlexibleColumns)
                    {
                        writer.WriteStartElement("ReportFlexibleColumn");
                        writer.WriteAttributeString("id", reportFlexibleColumn.Id.ToString());
                        // `display_name` repeats the column's Name, which is also what a
                        // "display_name" filter is compared against in `GetReportFlexibleColumns`.
                        writer.WriteAttributeString("display_name", reportFlexibleColumn.Name);

                        writer.WriteStartElement("system");
                        // id
                        writer.WriteStartElement("Id");
                        writer.WriteElementString("value", reportFlexibleColumn.Id.ToString());
                        writer.WriteEndElement();
                        // ReportId
                        writer.WriteStartElement("ReportId");
                        writer.WriteElementString("value", reportFlexibleColumn.ReportId.ToString());
                        writer.WriteEndElement();
                        // Name
                        writer.WriteStartElement("Name");
                        writer.WriteElementString("value", reportFlexibleColumn.Name);
                        writer.WriteEndElement();
                        // NameResource
                        writer.WriteStartElement("NameResource");
                        writer.WriteElementString("value", reportFlexibleColumn.NameResource);
                        writer.WriteEndElement();
                        // Description
                        writer.WriteStartElement("Description");
                        writer.WriteElementString("value", reportFlexibleColumn.Description);
                        writer.WriteEndElement();
                        // DescriptionResource
                        writer.WriteStartElement("DescriptionResource");
                        writer.WriteElementString("value", reportFlexibleColumn.DescriptionResource);
                        writer.WriteEndElement();
                        // ColumnName
                        writer.WriteStartElement("ColumnName");
                        writer.WriteElementString("value", reportFlexibleColumn.ColumnName);
                        writer.WriteEndElement();
                        // Version
                        writer.WriteStartElement("Version");
                        writer.WriteElementString("value", reportFlexibleColumn.Version.ToString());
                        writer.WriteEndElement();
                        // ReadOnly
                        writer.WriteStartElement("ReadOnly");
                        // Comes from the session-level flag computed above, not from the column
                        // itself.
                        writer.WriteElementString("value", readOnly.ToString());
                        writer.WriteEndElement();
                        // LastModifiedUser
                        writer.WriteStartElement("LastModifiedUser");
                        writer.WriteElementString("value", reportFlexibleColumn.LastModifiedUser);
                        writer.WriteEndElement();
                        // LastModifiedDateTimeUtc
                        var diff = reportFlexibleColumn.LastModifiedDateTimeUtc - DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
                        writer.WriteStartElement("LastModifiedDateTimeUtc");
                        writer.WriteElementString("value", ((int)diff.TotalSeconds).ToString());
                        writer.WriteEndElement();

                        // Closes "system"; the element order here does not follow the definition
                        // order in `LazyInitializePropertyCollection`.
                        writer.WriteEndElement(); // system

                        writer.WriteEndElement(); // End ReportFlexibleColumn
                        
                    }
                    writer.WriteEndElement(); // End ReportFlexibleColumns
                    writer.WriteEndDocument();
                }
                // Read only after the inner using has disposed the `XmlWriter`, because disposal
                // flushes the remaining output into the `StringWriter`.
                return writeStream.ToString();
            }
        }

        /// <summary>
        /// Like `GetObjectDefaults`, ignores its arguments and returns an empty "system" element,
        /// so no validators are declared for any property.
        /// </summary>
        public string GetValidators<TPropertyEnum>(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            System.Text.StringBuilder resultBuilder = new System.Text.StringBuilder();
            resultBuilder.Append("<ReportFlexibleColumn><system>");
            resultBuilder.Append("</system></ReportFlexibleColumn>");
            // Return the xml as a string
            return resultBuilder.ToString();
        }

        /// <summary>
        /// A "modify" element anywhere in the request selects the update path; otherwise the
        /// request is handled as an add. Indexing an empty `XmlNodeList` yields null rather than
        /// throwing, which is what makes the null check work.
        /// </summary>
        public string ModifyObject<TPropertyEnum>(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
           
            var modifyNode = doc.GetElementsByTagName("modify")[0];
            if (modifyNode != null)
            {
                // After an update the fixed "<ErrCode>true</ErrCode>" reply is returned, including
                // when `UpdateReportFlexibleColumn` logged an error and returned early.
                UpdateReportFlexibleColumn(doc);
            }
            else
            {
                // The add path replies with the new column's id alongside the "add" element's id
                // attribute as `correlation_id`, so the caller can match its pending object to the
                // stored one.
                var newObject = AddReportFlexibleColumn(doc);
                string correlationId = doc.GetElementsByTagName("add")[0].Attributes["id"].Value;

                StringBuilder returnString = new StringBuilder();

                returnString.Append("<results>");
                returnString.Append("<ReportFlexibleColumn id=\"");
                returnString.Append(newObject.Id.ToString());
                returnString.Append("\" correlation_id=\"");
                returnString.Append(correlationId);
                returnString.Append("\" />");
                returnString.Append("</results>");

                return returnString.ToString();
            }

            return "<ErrCode>true</ErrCode>";
        }

        private PELMEDEX.IceLib.Reporting.Metadata.ReportFlexibleColumn AddReportFlexibleColumn(XmlDocument doc)
        {
            // Returns null when the request has no "add" element; `ModifyObject` calls this only
            // when no "modify" element was found.
            XmlNode addReportFlexibleColumn = doc.GetElementsByTagName("add")[0];
            if (addReportFlexibleColumn == null)
                return null;

            // Every field is read through `ProviderUtilities.GetTagOrDefault` from the whole
            // document, with `string.Empty` as the fallback for text fields and `Guid.Empty` for
            // `ReportId`.
            string name = ProviderUtilities.GetTagOrDefault("Name", string.Empty, doc);
            string nameResource = ProviderUtilities.GetTagOrDefault("NameResource", string.Empty, doc);
            string description = ProviderUtilities.GetTagOrDefault("Description", string.Empty, doc);
            string descriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", string.Empty, doc);
            Guid reportId = ProviderUtilities.GetTagOrDefault("ReportId", Guid.Empty, doc);
            string columnName = ProviderUtilities.GetTagOrDefault("ColumnName", string.Empty, doc);
            // The requested Id is passed through as a string; Version, `ReadOnly` and the
            // last-modified fields are not read on add.
            var id = ProviderUtilities.GetTagOrDefault("Id", string.Empty, doc);
            
            var addParams = new PELMEDEX.IceLib.Reporting.Metadata.AddReportFlexibleColumnParameters(id, name, nameResource, description, descriptionResource, reportId, columnName);
            return _FlexibleColumnManager.AddReportFlexibleColumn(addParams);
        }

        /// <summary>
        /// Fetches every column from the manager first, then builds filters from the direct
        /// children of each "where" element that carry a `filter_type` attribute. Each filter is
        /// keyed by the child's element name and holds its inner XML as the match value and
        /// `filter_type` as the match kind. `Dictionary.Add` throws `ArgumentException` if the same
        /// element name appears twice, even across different "where" elements.
        /// </summary>
        private List<PELMEDEX.IceLib.Reporting.Metadata.ReportFlexibleColumn> GetReportFlexibleColumns(XmlNodeList list)
        {
            Dictionary<string, KeyValuePair<string, string>> filters = new Dictionary<string, KeyValuePair<string, string>>();

            var allReportFlexibleColumns = _FlexibleColumnManager.GetReportFlexibleColumns();
            for (int whereNumber = 0; whereNumber < list.Count; whereNumber++)
            {
                foreach (XmlNode node in list[whereNumber])
                {
                    if (node.Attributes != null && node.Attributes["filter_type"] != null)
                    {
                        filters.Add(node.Name, new KeyValuePair<string, string>(node.InnerXml, node.Attributes["filter_type"].Value));
                    }
                }
            }

            // Applies up to four filters in sequence, each only when its key is present. Both
            // "display_name" and "Name" test the column's Name; "Id" and "ReportId" test the
            // GUID's default string form. Filters under any other element name are collected but
            // have no effect. For example, a filter keyed "ReportId" keeps only columns whose
            // `ReportId` text satisfies `ProviderUtilities.IsMatch` with that filter's value and
            // type.
            return allReportFlexibleColumns.Where(reportFlexibleColumn =>
                    !filters.ContainsKey("display_name") || ProviderUtilities.IsMatch(filters["display_name"].Key, filters["display_name"].Value, reportFlexibleColumn.Name)).Where(reportFlexibleColumn =>
                        !filters.ContainsKey("Name") || ProviderUtilities.IsMatch(filters["Name"].Key, filters["Name"].Value, reportFlexibleColumn.Name)).Where(reportFlexibleColumn =>
                            !filters.ContainsKey("Id") || ProviderUtilities.IsMatch(filters["Id"].Key, filters["Id"].Value, reportFlexibleColumn.Id.ToString())).Where(reportFlexibleColumn =>
                                !filters.ContainsKey("ReportId") || ProviderUtilities.IsMatch(filters["ReportId"].Key, filters["ReportId"].Value, reportFlexibleColumn.ReportId.ToString())).ToList();
        }


        /// <summary>
        /// Runs inside a reporting trace scope; a missing id attribute or an unknown id is logged
        /// as an error and the method returns without updating or throwing.
        /// </summary>
        private void UpdateReportFlexibleColumn(XmlDocument doc)
        {
            using (PELMEDEX.IceLib.Internal.TraceTopics.Reporting.scope())
            {
                XmlNode modifyReportFlexibleColumn = doc.GetElementsByTagName("modify")[0];
                if (modifyReportFlexibleColumn.Attributes == null || modifyReportFlexibleColumn.Attributes["id"] == null)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
                    return;
                }

                // The id attribute must parse as a GUID; `new Guid` throws `FormatException`
                // otherwise, and nothing here catches it.
                var existingFlexibleColumn = _FlexibleColumnManager.GetReportFlexibleColumnById(new PELMEDEX.IceLib.Reporting.Metadata.GetReportFlexibleColumnByIdParameters(new Guid(modifyReportFlexibleColumn.Attributes["id"].Value)));
                if (existingFlexibleColumn == null)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Reporting.error("Could not find FlexibleColumn {} to update", modifyReportFlexibleColumn.Attributes["id"].Value);
                    return;
                }

                // Each field falls back to the stored column's current value, so a request that
                // omits a tag leaves that property unchanged.
                string name = ProviderUtilities.GetTagOrDefault("Name", existingFlexibleColumn.Name, doc);
                string nameResource = ProviderUtilities.GetTagOrDefault("NameResource", existingFlexibleColumn.NameResource, doc);
                string description = ProviderUtilities.GetTagOrDefault("Description", existingFlexibleColumn.Description, doc);
                string descriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", existingFlexibleColumn.DescriptionResource, doc);
                Guid reportId = ProviderUtilities.GetTagOrDefault("ReportId", existingFlexibleColumn.ReportId, doc);
                string columnName = ProviderUtilities.GetTagOrDefault("ColumnName", existingFlexibleColumn.ColumnName, doc);

                // The Version from the request, or the stored one when absent, is passed to the
                // manager together with the other values in the update parameters.
                int version = ProviderUtilities.GetTagOrDefault("Version", existingFlexibleColumn.Version, doc);
                var parameters = new PELMEDEX.IceLib.Reporting.Metadata.UpdateReportFlexibleColumnParameters(existingFlexibleColumn.Id, name, nameResource, description, descriptionResource, reportId, columnName, version);
                _FlexibleColumnManager.UpdateReportFlexibleColumn(parameters);
            }
        }

        /// <summary>
        /// Function execution is not offered for flexible columns; any call throws.
        /// </summary>
        public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// No change notifications are available from this provider, so starting, updating or
        /// stopping a watch each throws `NotSupportedException`.
        /// </summary>
        public void StartWatching(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType adminObjectType, List<PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationWatchSettings> watchSettings)
        {
            throw new NotSupportedException();
        }

        public void UpdateWatch(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType adminObjectType, List<PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings)
        {
            throw new NotSupportedException();
        }

        public void StopWatching(PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType adminObjectType)
        {
            throw new NotSupportedException();
        }
    }
}
