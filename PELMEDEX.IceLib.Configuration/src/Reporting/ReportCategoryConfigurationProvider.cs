/*
 * Maps XML configuration requests for report categories onto the session's CategoryManager and
 * turns the results back into XML or messages. ModifyObject picks between updating an existing
 * category and adding one; an add may instead copy a category, after which
 * ReportMasterConfigurationProvider copies its reports. GetObjects applies filters from "where"
 * elements, sorts by Sequence and writes each category as name/value elements. DeleteObjects
 * removes DS keys through ReportMasterConfigurationProvider before deleting the category. Field
 * values come from ProviderUtilities.GetTagOrDefault, which reads the first element with a
 * matching tag anywhere in the document, not just under "add" or "modify".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting.Metadata;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
   internal class ReportCategoryConfigurationProvider : IConfigurationProvider
   {
      /// <summary>
      /// Obtained once in the constructor from the session and used for every category lookup, add,
      /// copy, update and delete.
      /// </summary>
      private readonly CategoryManager _CategoryManager;
      /// <summary>
      /// Kept so that nested ReportMasterConfigurationProvider instances, the read-only check and
      /// outgoing messages all use the same session.
      /// </summary>
      private readonly Session _Session;

      /// <summary>
      /// Report Category configuration provider.
      /// </summary>
      internal ReportCategoryConfigurationProvider(Session session)
      {
	      _CategoryManager = CategoryManager.GetInstance(session);
         _Session = session;
      }

      #region IConfigurationProvider Members

      public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
      {
         var doc = new XmlDocument();
         // With no resolver, external entities and DTDs referenced by the request are not fetched
         // while parsing.
         doc.XmlResolver = null;
         doc.LoadXml(xml);
         // The presence of a "modify" element anywhere in the request decides between update and
         // add; its contents are not checked here.
         var modify = doc.GetElementsByTagName("modify")[0];
         if (modify != null)
         {
            // The update reports problems only through tracing, so this branch returns the same
            // success text even when the id is missing or no category matches.
            UpdateReportCategory(doc);
         }
         else
         {
            // AddReportCategory returns null when there is no "add" element, so a request with neither
            // "modify" nor "add" fails on reportCategory.Id or on the attribute lookup below.
            var reportCategory = AddReportCategory(doc);
            // The caller's "id" on the add element is echoed back as correlation_id so it can pair
            // the new server Id with its request.
            var id = doc.GetElementsByTagName("add")[0].Attributes["id"].Value;
            var sb = new StringBuilder();
            sb.Append("<results>");
            sb.Append("<ReportCategory id=\"");
            sb.Append(reportCategory.Id);
            sb.Append("\" correlation_id=\"");
            sb.Append(id);
            sb.Append("\" />");
            sb.Append("</results>");

            return sb.ToString();
         }

         return "<ErrCode>true</ErrCode>";
      }

      public Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id)
      {
         // The message type number is passed through as given; the payload is a single boolean
         // telling whether the category delete succeeded.
         var message = _Session.CreateMessage(168L);
         // Throws FormatException if the configuration id is not Guid text.
         var guidId = new Guid(id.Id);
         var reportMasterConfigurationProvider = new ReportMasterConfigurationProvider(_Session);
         // DS keys go first and are not restored if the category delete below returns false.
         reportMasterConfigurationProvider.DeleteDsKeys(guidId);
         if (_CategoryManager.DeleteReportCategory(guidId))
         {
            message.Payload.Writer.Write(true);
            return message;
         }
         message.Payload.Writer.Write(false);
         return message;
      }

      public string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
      {
         // Returns an empty system block whatever the object type or request holds.
         var sb = new StringBuilder();
         sb.Append("<ReportCategory><system>");
         sb.Append("</system></ReportCategory>");

         return sb.ToString();
      }

      public string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
      {
         using (var stringWriter = new StringWriter(CultureInfo.InvariantCulture))
         {
            // Holds IsReadOnly's result, true when the session user's ReporterAdministrator right
            // is not in effect; it is written unchanged as every category's ReadOnly value.
            var isAdmin = ProviderUtilities.IsReadOnly(_Session);

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            var nodeList = doc.GetElementsByTagName("where");
            // Returns a materialized list, so counting and then looping over the sorted query
            // below reads it twice without refetching.
            var reportCategories = GetReportCategories(nodeList);

            var sortedList = from c in reportCategories
                             orderby c.Sequence
                             select c;

            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (var writer = XmlWriter.Create(stringWriter, settings))
            {
               writer.WriteStartDocument();
               writer.WriteStartElement("ReportCategories");
               // total_count is the number after filtering, and more_results is always "false"
               // since no paging is done.
               writer.WriteAttributeString("total_count", sortedList.Count().ToString());
               writer.WriteAttributeString("more_results", "false");
               foreach (var category in sortedList)
               {
                  // ReportCategory
                  writer.WriteStartElement("ReportCategory");
                  writer.WriteAttributeString("id", category.Id.ToString());
                  writer.WriteAttributeString("display_name", category.Name);

                  // Key value pairs
                  writer.WriteStartElement("system");
                  writer.WriteStartElement("Id");
                  writer.WriteElementString("value", category.Id.ToString());
                  writer.WriteEndElement();
                  writer.WriteStartElement("Name");
                  writer.WriteElementString("value", category.Name);
                  writer.WriteEndElement();
                  writer.WriteStartElement("NameResource");
                  writer.WriteElementString("value", category.NameResource);
                  writer.WriteEndElement();
                  writer.WriteStartElement("Description");
                  writer.WriteElementString("value", category.Description);
                  writer.WriteEndElement();
                  writer.WriteStartElement("DescriptionResource");
                  writer.WriteElementString("value", category.DescriptionResource);
                  writer.WriteEndElement();
                  writer.WriteStartElement("FriendlyKey");
                  writer.WriteElementString("value", category.FriendlyKey);
                  writer.WriteEndElement();
                  writer.WriteStartElement("IsVisible");
                  writer.WriteElementString("value", category.IsVisible.ToString());
                  writer.WriteEndElement();
                  writer.WriteStartElement("License");
                  writer.WriteElementString("value", category.License);
                  writer.WriteEndElement();
                  writer.WriteStartElement("Version");
                  writer.WriteElementString("value", category.Version.ToString());
                  writer.WriteEndElement();
                  writer.WriteStartElement("CopyGuid");
                  // CopyGuid is always sent empty; a client fills it in on an add request to make
                  // the add a copy.
                  writer.WriteElementString("value", string.Empty);
                  writer.WriteEndElement();
                  writer.WriteStartElement("ReadOnly");
                  writer.WriteElementString("value", isAdmin.ToString());
                  writer.WriteEndElement();
                  writer.WriteStartElement("Sequence");
                  writer.WriteElementString("value", category.Sequence.ToString());
                  writer.WriteEndElement();
                  writer.WriteStartElement("LastModifiedUser");
                  writer.WriteElementString("value", category.LastModifiedUser);
                  writer.WriteEndElement();
                  
                  // Converts the timestamp to whole seconds since the Unix epoch; for example 90.7
                  // seconds past midnight on 1 January 1970 is written as "90".
                  TimeSpan t = category.LastModifiedDateTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                  writer.WriteStartElement("LastModifiedDateTimeUtc");
                  writer.WriteElementString("value", ((int)t.TotalSeconds).ToString());
                  writer.WriteEndElement();
                  
                  // The first end closes "system" and the second closes "ReportCategory".
                  writer.WriteEndElement();
                  writer.WriteEndElement();
               }
               writer.WriteEndElement();
               writer.WriteEndDocument();
            }
            return stringWriter.ToString();
         }
      }

      /// <summary>
      /// Method not written
      /// </summary>
      public string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
      {
         // Like GetObjectDefaults, this only returns an empty system block.
         var sb = new StringBuilder();
         sb.Append("<ReportCategory><system>");
         sb.Append("</system></ReportCategory>");

         return sb.ToString();
      }

      /// <summary>
      /// Gets report categories using the xml node list and fills a list for filtering.
      /// </summary>
      private IEnumerable<ReportCategory> GetReportCategories(XmlNodeList list)
      {
         var filters = new Dictionary<string, KeyValuePair<string, string>>();
         // RefreshCache is always true, so the category manager is asked for fresh data on each
         // call.
         ReadOnlyCollection<ReportCategory> reportCategories = _CategoryManager.GetReportCategoriesShallow(ProviderUtilities.RefreshCache);

         for (int i = 0; i < list.Count; i++)
         {
            // Enumerating an XmlNode walks its child nodes, so each child element of a "where"
            // element is a candidate filter.
            foreach (var node in list[i])
            {
               var element = node as XmlElement;
               if (element != null && (element.Attributes != null && element.Attributes["filter_type"] != null))
               {
                  // The key is the element name, the value pairs the InnerXml text with
                  // filter_type; a child without filter_type is skipped, and a repeated name
                  // throws ArgumentException from Dictionary.Add.
                  filters.Add((element).Name, new KeyValuePair<string, string>(element.InnerXml, element.Attributes["filter_type"].Value));
               }
            }
         }

         // Only the display_name, Name and Id filters take effect, and both display_name and Name
         // test the category Name; with IsMatch, type "0" is a starts-with test, "2" contains and
         // "3" equals, all case-insensitive, so Name "sal" with type "0" keeps "Sales". Any other
         // filter_type drops every category.
         var returnedQuery = from reportCategory in reportCategories
                             where (!filters.ContainsKey("display_name") || ProviderUtilities.IsMatch(filters["display_name"].Key, filters["display_name"].Value, reportCategory.Name))
                             where (!filters.ContainsKey("Name") || ProviderUtilities.IsMatch(filters["Name"].Key, filters["Name"].Value, reportCategory.Name))
                             where (!filters.ContainsKey("Id") || ProviderUtilities.IsMatch(filters["Id"].Key, filters["Id"].Value, reportCategory.Id.ToString()))
                             select reportCategory;
         
         return returnedQuery.ToList();
      }

      private ReportCategory AddReportCategory(XmlDocument doc)
      {
         var addNode = doc.GetElementsByTagName("add")[0];
         if (addNode == null)
         {
            return null;
         }
         var copyGuidNode = doc.GetElementsByTagName("CopyGuid")[0];
         var name = ProviderUtilities.GetTagOrDefault("Name", string.Empty, doc);
         // A non-empty CopyGuid selects the copy path and skips all the other fields below.
         if (copyGuidNode != null && !String.IsNullOrEmpty(copyGuidNode.FirstChild.InnerText))
         {
            // An empty Name is passed as null so the copy is not renamed to an empty string.
            var reportNameForCopy = !string.IsNullOrEmpty(name) ? name : null;
            var guid = new Guid(copyGuidNode.FirstChild.InnerText);
            var newReportCategory = _CategoryManager.CopyReportCategory(new CopyReportCategoryParameters(guid, true, reportNameForCopy));
            var reportMasterConfigurationProvider = new ReportMasterConfigurationProvider(_Session);
            // Reports are copied from the source category to the new one only after the category
            // copy has returned its new Id.
            reportMasterConfigurationProvider.CopyReports(guid, newReportCategory.Id);
            return newReportCategory;
         }
         var nameResource = ProviderUtilities.GetTagOrDefault("NameResource", string.Empty, doc);
         var description = ProviderUtilities.GetTagOrDefault("Description", string.Empty, doc);
         var descriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", string.Empty, doc);
         var friendlyKey = ProviderUtilities.GetTagOrDefault("FriendlyKey", string.Empty, doc);
         // IsVisible is true only for the exact text "true"; a missing tag or empty text gives the
         // default true, and any other text, including "True", gives false.
         var isVisible = ProviderUtilities.GetTagOrDefault("IsVisible", true, doc);
         var license = ProviderUtilities.GetTagOrDefault("License", string.Empty, doc);
         // The request's Id tag is passed to the new category's parameters as a correlation id,
         // not used as the category's key.
         var correlationId = ProviderUtilities.GetTagOrDefault("Id", string.Empty, doc);
         var addReportCategoryParameters = new AddReportCategoryParameters(correlationId, name, nameResource, description, descriptionResource, friendlyKey, isVisible, license);
         return _CategoryManager.AddReportCategory(addReportCategoryParameters);
      }

      /// <summary>
      /// Updates the current ReportCategory
      /// </summary>
      private void UpdateReportCategory(XmlDocument doc)
      {
         using (var trace = TraceTopics.Reporting.scope())
         {
            var modifyNode = doc.GetElementsByTagName("modify")[0];
            // Without an id attribute the update cannot find its target, so it is logged and
            // abandoned with no error returned to the caller.
            if (modifyNode.Attributes == null || modifyNode.Attributes["id"] == null)
            {
               TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
               return;
            }

            // Throws FormatException if the id attribute is not Guid text.
            var currentReport = _CategoryManager.GetReportCategoryById(new GetReportCategoryByIdParameters(new Guid(modifyNode.Attributes["id"].Value), ProviderUtilities.RefreshCache));
            if (currentReport == null)
            {
               TraceTopics.Reporting.error("Could not find Category {} to update", modifyNode.Attributes["id"].Value);
               return;
            }

            // Each field falls back to the stored value, so tags left out of the request leave
            // those properties unchanged.
            var name = ProviderUtilities.GetTagOrDefault("Name", currentReport.Name, doc);
            var nameResource = ProviderUtilities.GetTagOrDefault("NameResource", currentReport.NameResource, doc);
            var description = ProviderUtilities.GetTagOrDefault("Description", currentReport.Description, doc);
            var descriptionResource = ProviderUtilities.GetTagOrDefault("DescriptionResource", currentReport.DescriptionResource, doc);
            var friendlyKey = ProviderUtilities.GetTagOrDefault("FriendlyKey", currentReport.FriendlyKey, doc);
            var isVisible = ProviderUtilities.GetTagOrDefault("IsVisible", currentReport.IsVisible, doc);
            var license = ProviderUtilities.GetTagOrDefault("License", currentReport.License, doc);

            // Sequence and Version fall back to the stored values in the same way and are sent
            // along with the other fields in the update parameters.
            var sequence = ProviderUtilities.GetTagOrDefault("Sequence", currentReport.Sequence, doc);
            var version = ProviderUtilities.GetTagOrDefault("Version", currentReport.Version, doc);

            var updateReportCategoryParameters = new UpdateReportCategoryParameters(currentReport.Id, name, nameResource, description, descriptionResource, friendlyKey, isVisible, license, sequence, version);
            _CategoryManager.UpdateReportCategory(updateReportCategoryParameters);
         }
      }

      #endregion

      public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct
      {
         // Function execution and all three watch methods throw NotSupportedException.
         throw new NotSupportedException();
      }

      public void StartWatching(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings)
      {
         throw new NotSupportedException();
      }

      public void UpdateWatch(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings)
      {
         throw new NotSupportedException();
      }

      public void StopWatching(InternalAdminObjectType adminObjectType)
      {
         throw new NotSupportedException();
      }

   }
}
