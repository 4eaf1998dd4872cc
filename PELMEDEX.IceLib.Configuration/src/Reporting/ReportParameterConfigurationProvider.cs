using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Reporting.Metadata;
using PELMEDEX.ThinBridge;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    internal class ReportParameterConfigurationProvider : IConfigurationProvider
    {
        private readonly PELMEDEX.IceLib.Reporting.Metadata.ParameterManager _ParameterManager;
        private readonly Session _Session;

        public ReportParameterConfigurationProvider(Session session)
        {
            _ParameterManager = ParameterManager.GetInstance(session);
            _Session = session;
        }

        #region IConfigurationProvider Members
        public Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id)
        {
            var result = _Session.CreateMessage(168L);
            
            if (_ParameterManager.DeleteReportParameter(new Guid(id.Id)))
            {
                result.Payload.Writer.Write(true);
                return result;
            }

            result.Payload.Writer.Write(false);
            return result;
        }

        public string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            var sb = new StringBuilder();

            sb.Append("<ReportParameter><system>");
            sb.Append("<ParameterType><value>SqlFilter</value></ParameterType>");
            sb.Append("</system></ReportParameter>");
            
            return sb.ToString();
        }

        public string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            using (var sw = new StringWriter(CultureInfo.InvariantCulture))
            {
                bool isReadOnly = ProviderUtilities.IsReadOnly(_Session);
                
                var xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(xml);
                var list = xmlDocument.GetElementsByTagName("where");

                var result = GetReportParameters(list).OrderBy(p => p.Sequence);

                var settings = new XmlWriterSettings
                {
                    OmitXmlDeclaration = true
                };

                using (var writer = XmlWriter.Create(sw, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ReportParameters");
                    writer.WriteAttributeString("total_count", result.Count().ToString());
                    writer.WriteAttributeString("more_results", "false");

                    foreach (ReportParameter reportParameter in result)
                    {
                        writer.WriteStartElement("ReportParameter");
                        writer.WriteAttributeString("id", reportParameter.Id.ToString());
                        writer.WriteAttributeString("display_name", reportParameter.Name);
                        writer.WriteStartElement("system");

                        writer.WriteStartElement("Id");
                        writer.WriteElementString("value", reportParameter.Id.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("ReportId");
                        writer.WriteElementString("value", reportParameter.ReportId.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("Sequence");
                        writer.WriteElementString("value", reportParameter.Sequence.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("Name");
                        writer.WriteElementString("value", reportParameter.Name);
                        writer.WriteEndElement();

                        writer.WriteStartElement("NameResource");
                        writer.WriteElementString("value", reportParameter.NameResource);
                        writer.WriteEndElement();

                        writer.WriteStartElement("Description");
                        writer.WriteElementString("value", reportParameter.Description);
                        writer.WriteEndElement();

                        writer.WriteStartElement("DescriptionResource");
                        writer.WriteElementString("value", reportParameter.DescriptionResource);
                        writer.WriteEndElement();

                        writer.WriteStartElement("FriendlyKey");
                        writer.WriteElementString("value", reportParameter.FriendlyKey);
                        writer.WriteEndElement();

                        writer.WriteStartElement("AssemblyName");
                        writer.WriteElementString("value", reportParameter.AssemblyName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("ClassName");
                        writer.WriteElementString("value", reportParameter.ClassName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("UserControlAssemblyName");
                        writer.WriteElementString("value", reportParameter.UserControlAssemblyName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("UserControlClassName");
                        writer.WriteElementString("value", reportParameter.UserControlClassName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("Source");
                        writer.WriteElementString("value", reportParameter.Source.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("DataType");
                        writer.WriteElementString("value", reportParameter.DataType.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("DefaultValue");
                        writer.WriteElementString("value", reportParameter.DefaultValue);
                        writer.WriteEndElement();

                        writer.WriteStartElement("IsVisible");
                        writer.WriteElementString("value", reportParameter.IsVisible.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("IsRequired");
                        writer.WriteElementString("value", reportParameter.IsRequired.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("DisplayByDefault");
                        writer.WriteElementString("value", reportParameter.DisplayByDefault.ToString());
                        writer.WriteEndElement();


                        writer.WriteStartElement("ColumnName");
                        writer.WriteElementString("value", reportParameter.ColumnName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("ColumnName2");
                        writer.WriteElementString("value", reportParameter.ColumnName2);
                        writer.WriteEndElement();

                        writer.WriteStartElement("ConvertDateToGmt");
                        writer.WriteElementString("value", reportParameter.ConvertDateToGmt.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("ParameterType");
                        writer.WriteElementString("value", reportParameter.ParameterType.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("License");
                        writer.WriteElementString("value", reportParameter.License);
                        writer.WriteEndElement();

                        writer.WriteStartElement("CustomData1");
                        writer.WriteElementString("value", reportParameter.CustomData1);
                        writer.WriteEndElement();

                        writer.WriteStartElement("CustomData2");
                        writer.WriteElementString("value", reportParameter.CustomData2);
                        writer.WriteEndElement();

                        writer.WriteStartElement("CustomData3");
                        writer.WriteElementString("value", reportParameter.CustomData3);
                        writer.WriteEndElement();


                        writer.WriteStartElement("AllowSample");
                        writer.WriteElementString("value", reportParameter.AllowSample.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("AllowOr");
                        writer.WriteElementString("value", reportParameter.AllowOr.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("AllowAnd");
                        writer.WriteElementString("value", reportParameter.AllowAnd.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("Version");
                        writer.WriteElementString("value", reportParameter.Version.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement("LastModifiedUser");
                        writer.WriteElementString("value", reportParameter.LastModifiedUser);
                        writer.WriteEndElement();

                        writer.WriteStartElement("ReadOnly");
                        writer.WriteElementString("value", isReadOnly.ToString());
                        writer.WriteEndElement();

                        var offset = reportParameter.LastModifiedDateTimeUtc - DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
                        writer.WriteStartElement("LastModifiedDateTimeUtc");
                        writer.WriteElementString("value", ((int)offset.TotalSeconds).ToString());
                        writer.WriteEndElement();


                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement(); // ReportParameters
                    writer.WriteEndDocument();
                }

                return sw.ToString();
            }
        }

        private IEnumerable<ReportParameter> GetReportParameters(XmlNodeList list)
        {
            var filters = new Dictionary<string, KeyValuePair<string, string>>();
            var result = _ParameterManager.GetReportParameters(false);

            for (int i = 0; i < list.Count; ++i)
            {
                foreach (XmlNode xmlNode in list[i])
                {
                    if (xmlNode.Attributes != null && xmlNode.Attributes["filter_type"] != null)
                        filters.Add(xmlNode.Name, new KeyValuePair<string, string>(xmlNode.InnerXml, xmlNode.Attributes["filter_type"].Value));
                }
            }

            return result.Where(reportParameter => !filters.ContainsKey("display_name") || ProviderUtilities.IsMatch(filters["display_name"].Key, filters["display_name"].Value, reportParameter.Name))
                                    .Where(reportParameter => !filters.ContainsKey("Name") || ProviderUtilities.IsMatch(filters["Name"].Key, filters["Name"].Value, reportParameter.Name))
                                    .Where(reportParameter => !filters.ContainsKey("Id") || ProviderUtilities.IsMatch(filters["Id"].Key, filters["Id"].Value, reportParameter.Id.ToString()))
                                    .Where(reportParameter => !filters.ContainsKey("ReportId") || ProviderUtilities.IsMatch(filters["ReportId"].Key, filters["ReportId"].Value, reportParameter.ReportId.ToString()))
                                    .ToList();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is generated code")]
        public string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            var sb = new StringBuilder();

            sb.Append("<ReportParameter><system>");
            sb.Append("</system></ReportParameter>");

            return sb.ToString();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is generated code")]
        public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xml);
            var isModify = (xmlDocument.GetElementsByTagName("modify")[0]) != null ? true : false;

            if (isModify)
            {
                UpdateReportParameter(xmlDocument);
            }
            else
            {
                var reportParameter = (AddReportParameter(xmlDocument));

                var correlationId = xmlDocument.GetElementsByTagName("add")[0].Attributes["id"].Value;
                var xmlHeader = new StringBuilder();
                xmlHeader.Append("<results>");
                xmlHeader.Append("<ReportParameter id=\"");
                xmlHeader.Append(reportParameter.Id);
                xmlHeader.Append("\" correlation_id=\"");
                xmlHeader.Append(correlationId);
                xmlHeader.Append("\" />");
                xmlHeader.Append("</results>");
                return xmlHeader.ToString();
            }
            
            return "<ErrCode>true</ErrCode>";
        }

#if INCLUDE_TRACING
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is generated code")]
#endif
        private void UpdateReportParameter(XmlDocument doc)
        {
            using (PELMEDEX.IceLib.Internal.TraceTopics.Reporting.scope())
            {
                var parameters = doc.GetElementsByTagName("modify")[0];
                if ((parameters.Attributes == null) || (parameters.Attributes["id"] == null))
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
                    return;
                }
                
                Guid id = new Guid(parameters.Attributes["id"].Value);
                var item = (from p in _ParameterManager.GetReportParameters(false)
                            where p.Id.Equals(id)
                            select p).FirstOrDefault();

                if (item == null)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Reporting.error("Could not find Category {} to update", parameters.Attributes["id"].Value);
                    return;
                }


                Guid ReportId;
                int Sequence;
                string Name, NameResource, Description, DescriptionResource, FriendlyKey, AssemblyName, ClassName, UserControlAssemblyName, UserControlClassName, DefaultValue, ColumnName, ColumnName2, License, CustomData1, CustomData2, CustomData3;
                ParameterSource Source;
                ReportingParameterDataType DataType;
                ReportingParameterTypes ParameterType;
                bool IsVisible, IsRequired, DisplayByDefault, ConvertDateToGmt, AllowSample, AllowOr, AllowAnd;
                int Version;
                ReportId = ProviderUtilities.GetTagOrDefault("ReportId", item.ReportId, doc);
                Sequence = ProviderUtilities.GetTagOrDefault("Sequence", item.Sequence, doc);
                Name = ProviderUtilities.GetTagOrDefault("Name", item.Name, doc);
                NameResource = ProviderUtilities.GetTagOrDefault("NameResource", item.NameResource, doc);
                Description = ProviderUtilities.GetTagOrDefault("Description", item.Description, doc);
                DescriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", item.DescriptionResource, doc);
                FriendlyKey = ProviderUtilities.GetTagOrDefault("FriendlyKey", item.FriendlyKey, doc);
                AssemblyName = ProviderUtilities.GetTagOrDefault("AssemblyName", item.AssemblyName, doc);
                ClassName = ProviderUtilities.GetTagOrDefault("ClassName", item.ClassName, doc);
                UserControlAssemblyName = ProviderUtilities.GetTagOrDefault("UserControlAssemblyName", item.UserControlAssemblyName, doc);
                UserControlClassName = ProviderUtilities.GetTagOrDefault("UserControlClassName", item.UserControlClassName, doc);
                Source = ProviderUtilities.GetTagOrDefault("Source", item.Source, doc);
                DataType = ProviderUtilities.GetTagOrDefault("DataType", item.DataType, doc);
                DefaultValue = ProviderUtilities.GetTagOrDefault("DefaultValue", item.DefaultValue, doc);
                IsVisible = ProviderUtilities.GetTagOrDefault("IsVisible", item.IsVisible, doc);
                IsRequired = ProviderUtilities.GetTagOrDefault("IsRequired", item.IsRequired, doc);
                DisplayByDefault = ProviderUtilities.GetTagOrDefault("DisplayByDefault", item.DisplayByDefault, doc);
                ColumnName = ProviderUtilities.GetTagOrDefault("ColumnName", item.ColumnName, doc);
                ColumnName2 = ProviderUtilities.GetTagOrDefault("ColumnName2", item.ColumnName2, doc);
                ConvertDateToGmt = ProviderUtilities.GetTagOrDefault("ConvertDateToGmt", item.ConvertDateToGmt, doc);
                ParameterType = ProviderUtilities.GetTagOrDefault("ParameterType", item.ParameterType, doc);
                License = ProviderUtilities.GetTagOrDefault("License", item.License, doc);
                CustomData1 = ProviderUtilities.GetTagOrDefault("CustomData1", item.CustomData1, doc);
                CustomData2 = ProviderUtilities.GetTagOrDefault("CustomData2", item.CustomData2, doc);
                CustomData3 = ProviderUtilities.GetTagOrDefault("CustomData3", item.CustomData3, doc);
                AllowSample = ProviderUtilities.GetTagOrDefault("AllowSample", item.AllowSample, doc);
                AllowOr = ProviderUtilities.GetTagOrDefault("AllowOr", item.AllowOr, doc);
                AllowAnd = ProviderUtilities.GetTagOrDefault("AllowAnd", item.AllowAnd, doc);
                Version = ProviderUtilities.GetTagOrDefault("Version", item.Version, doc);
                var parameter = new UpdateReportParameterParameters(item.Id, ReportId, Sequence, Name, NameResource, Description, DescriptionResource, FriendlyKey, AssemblyName, ClassName, UserControlAssemblyName, UserControlClassName, Source, DataType, DefaultValue, IsVisible, IsRequired, DisplayByDefault, ColumnName, ColumnName2, ConvertDateToGmt, ParameterType, License, CustomData1, CustomData2, CustomData3, AllowSample, AllowOr, AllowAnd, Version);
                _ParameterManager.UpdateReportParameter(parameter);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is generated code")]
        private ReportParameter AddReportParameter(XmlDocument doc)
        {
            var add = doc.GetElementsByTagName("add")[0];
            if (add == null)
                return null;

            Guid ReportId;
            int Sequence;
            string Name, NameResource, Description, DescriptionResource, FriendlyKey, AssemblyName, ClassName, UserControlAssemblyName, UserControlClassName, DefaultValue, ColumnName, ColumnName2, License, CustomData1, CustomData2, CustomData3, Id;
            ParameterSource Source;
            ReportingParameterDataType DataType;
            ReportingParameterTypes ParameterType;
            bool IsVisible, IsRequired, DisplayByDefault, ConvertDateToGmt, AllowSample, AllowOr, AllowAnd;

            ReportId = ProviderUtilities.GetTagOrDefault("ReportId", Guid.Empty, doc);
            Sequence = ProviderUtilities.GetTagOrDefault("Sequence", 0, doc);
            Name = ProviderUtilities.GetTagOrDefault("Name", string.Empty, doc);
            NameResource = ProviderUtilities.GetTagOrDefault("NameResource", string.Empty, doc);
            Description = ProviderUtilities.GetTagOrDefault("Description", string.Empty, doc);
            DescriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", string.Empty, doc);
            FriendlyKey = ProviderUtilities.GetTagOrDefault("FriendlyKey", string.Empty, doc);
            AssemblyName = ProviderUtilities.GetTagOrDefault("AssemblyName", string.Empty, doc);
            ClassName = ProviderUtilities.GetTagOrDefault("ClassName", string.Empty, doc);
            UserControlAssemblyName = ProviderUtilities.GetTagOrDefault("UserControlAssemblyName", string.Empty, doc);
            UserControlClassName = ProviderUtilities.GetTagOrDefault("UserControlClassName", string.Empty, doc);
            Source = ProviderUtilities.GetTagOrDefault("Source", ParameterSource.UserSupplied, doc);
            DataType = ProviderUtilities.GetTagOrDefault("DataType", ReportingParameterDataType.String, doc);
            DefaultValue = ProviderUtilities.GetTagOrDefault("DefaultValue", string.Empty, doc);
            IsVisible = ProviderUtilities.GetTagOrDefault("IsVisible", true, doc);
            IsRequired = ProviderUtilities.GetTagOrDefault("IsRequired", false, doc);
            DisplayByDefault = ProviderUtilities.GetTagOrDefault("DisplayByDefault", false, doc);
            ColumnName = ProviderUtilities.GetTagOrDefault("ColumnName", string.Empty, doc);
            ColumnName2 = ProviderUtilities.GetTagOrDefault("ColumnName2", string.Empty, doc);
            ConvertDateToGmt = ProviderUtilities.GetTagOrDefault("ConvertDateToGmt", true, doc);
            ParameterType = ProviderUtilities.GetTagOrDefault("ParameterType", ReportingParameterTypes.User, doc);
            License = ProviderUtilities.GetTagOrDefault("License", string.Empty, doc);
            CustomData1 = ProviderUtilities.GetTagOrDefault("CustomData1", string.Empty, doc);
            CustomData2 = ProviderUtilities.GetTagOrDefault("CustomData2", string.Empty, doc);
            CustomData3 = ProviderUtilities.GetTagOrDefault("CustomData3", string.Empty, doc);
            AllowSample = ProviderUtilities.GetTagOrDefault("AllowSample", true, doc);
            AllowOr = ProviderUtilities.GetTagOrDefault("AllowOr", true, doc);
            AllowAnd = ProviderUtilities.GetTagOrDefault("AllowAnd", true, doc);
            Id = ProviderUtilities.GetTagOrDefault("Id", string.Empty, doc);

            var parameter = new AddReportParameterParameters(Id, ReportId, Name, NameResource, Description, DescriptionResource, FriendlyKey, AssemblyName, ClassName, UserControlAssemblyName, UserControlClassName, Source, DataType, DefaultValue, IsVisible, IsRequired, DisplayByDefault, ColumnName, ColumnName2, ConvertDateToGmt, ParameterType, License, CustomData1, CustomData2, CustomData3, AllowSample, AllowOr, AllowAnd);
            return _ParameterManager.AddReportParameter(parameter);
        }

        public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct
        {
            throw new NotImplementedException();
        }

        public void StartWatching(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings)
        {
            throw new NotImplementedException();
        }

        public void UpdateWatch(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings)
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
