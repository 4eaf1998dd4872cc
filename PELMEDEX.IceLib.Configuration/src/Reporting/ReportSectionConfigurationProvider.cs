/*
 * Serves configuration requests for report sections locally: it turns request XML into calls on
 * the session's SectionManager and turns the results back into XML. GetObjects reads the filters
 * under "where" elements, selects the matching sections and writes one ReportSection element per
 * match, with its values under <system>. ModifyObject updates an existing section when the request
 * has a "modify" element; otherwise it adds a section and returns the new id together with the
 * caller's correlation id. DeleteObjects answers with a session message that carries a bool
 * result. Defaults and validators are empty skeletons, and function execution and watching throw
 * NotSupportedException. Each implemented operation traces any failure and rethrows it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting;
using PELMEDEX.IceLib.Reporting.Metadata;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    internal class ReportSectionConfigurationProvider : IConfigurationProvider
    {
        #region Private Fields

        /// <summary>
        /// Obtained per session in the constructor and used for every read, add, update and delete
        /// of sections.
        /// </summary>
        private readonly SectionManager _SectionManager;
	    /// <summary>
	    /// Kept to create the delete response message and to determine the read-only flag reported
	    /// by GetObjects.
	    /// </summary>
	    private readonly Session _Session;

	    #endregion

        #region Construction

        public ReportSectionConfigurationProvider(Session session)
        {
            _SectionManager = SectionManager.GetInstance(session);
	        _Session = session;
        }

        #endregion


        #region IConfigurationProvider Implementation

        
        /// <summary>
        /// The id string must parse as a Guid; otherwise the Guid constructor throws
        /// FormatException, which is traced and rethrown.
        /// </summary>
        public Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id)
        {
	        try
	        {
		        Message request = _Session.CreateMessage(168);
		        // The bool written to the payload is the SectionManager's delete result. False
		        // means no section was deleted; it does not signal an exception.
		        if (_SectionManager.DeleteReportSection(new Guid(id.Id)))
		        {
			        request.Payload.Writer.Write(true);
			        return request;
		        }
		        request.Payload.Writer.Write(false);
		        return request;
	        }
	        catch (Exception ex)
	        {
		        TraceTopics.Configuration.exception(ex);
		        throw;
	        }
        }

        /// <summary>
        /// Returns the same empty ReportSection/system skeleton for any object type or request XML,
        /// so no property gets a default.
        /// </summary>
        public string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
	        try
	        {
		        var sb = new StringBuilder();
		        sb.Append("<ReportSection><system>");
		        sb.Append("</system></ReportSection>");
		        return sb.ToString();
	        }
	        catch (Exception ex)
	        {
		        TraceTopics.Configuration.exception(ex);
		        throw;
	        }
        }

        public string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
			using (var sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Read once per call, so every section in the response reports the same ReadOnly
				// value.
				bool isReadOnly = ProviderUtilities.IsReadOnly(_Session);
				try
				{
					var doc = new XmlDocument();
					// Clearing the resolver stops LoadXml from fetching external DTDs or entities
					// that the request references.
					doc.XmlResolver = null;
					doc.LoadXml(xml);
					// Every "where" element in the request contributes filters, not only the first
					// one.
					XmlNodeList list = doc.GetElementsByTagName("where");
					List<ReportSection> sections = GetReportSections(list);

					var settings = new XmlWriterSettings {OmitXmlDeclaration = true};
					using (XmlWriter writer = XmlWriter.Create(sw, settings))
					{
						writer.WriteStartDocument();
						writer.WriteStartElement("ReportSections");
						// total_count equals the number of sections written. more_results is
						// always "false" because the whole filtered set goes out in one response.
						writer.WriteAttributeString("total_count", sections.Count.ToString());
						writer.WriteAttributeString("more_results", "false");

						foreach (ReportSection reportSection in sections)
						{
							writer.WriteStartElement("ReportSection");
							writer.WriteAttributeString("id", reportSection.Id.ToString());
							writer.WriteAttributeString("display_name", reportSection.Name);
							writer.WriteStartElement("system");

							writer.WriteStartElement("Id");
							writer.WriteElementString("value", reportSection.Id.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("ReportId");
							writer.WriteElementString("value", reportSection.ReportId.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("Name");
							writer.WriteElementString("value", reportSection.Name);
							writer.WriteEndElement();

							writer.WriteStartElement("IsVisible");
							writer.WriteElementString("value", reportSection.IsVisible.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("LastModifiedUser");
							writer.WriteElementString("value", reportSection.LastModifiedUser);
							writer.WriteEndElement();

							// Converts the timestamp to whole seconds since the Unix epoch,
							// dropping any fraction. For example, 2021-01-01 00:00:30.7 UTC gives
							// 1609459230.
							TimeSpan timeDiff = reportSection.LastModifiedDateTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
							writer.WriteStartElement("LastModifiedDateTimeUtc");
							writer.WriteElementString("value", ((int)timeDiff.TotalSeconds).ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("ReadOnly");
							writer.WriteElementString("value", isReadOnly.ToString());
							writer.WriteEndElement();

							writer.WriteStartElement("Version");
							writer.WriteElementString("value", reportSection.Version.ToString());
							writer.WriteEndElement();

							// Closes <system> and then <ReportSection>, in that order.
							writer.WriteEndElement();
							writer.WriteEndElement();
						}

						writer.WriteEndElement(); // ReportSections
						writer.WriteEndDocument();
					}
					return sw.ToString();
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex);
					throw;
				}
			}
        }

        /// <summary>
        /// Like GetObjectDefaults, returns an empty skeleton, so no validators apply to any
        /// property.
        /// </summary>
        public string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
	        try
	        {
		        var sb = new StringBuilder();
		        sb.Append("<ReportSection><system>");
		        sb.Append("</system></ReportSection>");
		        return sb.ToString();
	        }
	        catch (Exception ex)
	        {
		        TraceTopics.Configuration.exception(ex);
		        throw;
	        }
		}

        public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct
        {
            try
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);
	            // The XmlNodeList indexer returns null when the request has no "modify" element,
	            // and a null here selects the add branch.
	            XmlNode modifyNode = doc.GetElementsByTagName("modify")[0];
				if (modifyNode != null)//This is an update
				{
					UpdateReportSection(doc);
				}
				else
				{
					ReportSection section = AddReportSectionParameters(doc);
					// The correlation id comes from the add element's id attribute and is echoed
					// back so the caller can match the new section to its request. For section id
					// G and attribute c1, the result is <results><ReportSection id="G"
					// correlation_id="c1" /></results>. If the add element or its id attribute is
					// absent, this line throws NullReferenceException, which is traced and
					// rethrown.
					var correlationId = doc.GetElementsByTagName("add")[0].Attributes["id"].Value;
					var sb = new StringBuilder();
					sb.Append("<results>");
					sb.Append("<ReportSection id=\"");
					sb.Append(section.Id);
					sb.Append("\" correlation_id=\"");
					sb.Append(correlationId);
					sb.Append("\" />");
					sb.Append("</results>");
					return sb.ToString();
				}
	            // Reached only after a successful update, because UpdateReportSection throws when
	            // the id is missing or no section matched.
	            return "<ErrCode>true</ErrCode>";
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

	    #region private methods

	    /// <summary>
	    /// Builds a map from each child element name under a "where" element, such as "Name", to
	    /// its inner XML and filter_type attribute; children without filter_type are ignored. A
	    /// repeated name makes Dictionary.Add throw ArgumentException. Only display_name, Name, Id
	    /// and ReportId take effect, each as an added AND condition, and display_name and Name are
	    /// both tested against the section name. With no filters, every section is returned.
	    /// </summary>
	    private List<ReportSection> GetReportSections(XmlNodeList list)
	    {
		    Dictionary<string, KeyValuePair<string, string>> filters;
		    // Fetches all sections first, with the same false argument that UpdateReportSection
		    // uses, and then filters them in memory.
		    var allSections = _SectionManager.GetReportSections(false);
		    filters = new Dictionary<string, KeyValuePair<string, string>>();
		    for (int i = 0; i < list.Count; i++)
		    {
			    foreach (XmlNode node in list[i])
			    {
				    if ((node.Attributes != null) && (node.Attributes["filter_type"] != null))
				    {
					    filters.Add(node.Name, new KeyValuePair<string, string>(node.InnerXml, node.Attributes["filter_type"].Value));
				    }
			    }
		    }
		    return allSections.Where(reportSection => filters.ContainsKey("display_name") ? ProviderUtilities.IsMatch(filters["display_name"].Key, filters["display_name"].Value, reportSection.Name) : true)
			    .Where(reportSection => filters.ContainsKey("Name") ? ProviderUtilities.IsMatch(filters["Name"].Key, filters["Name"].Value, reportSection.Name) : true)
			    .Where(reportSection => filters.ContainsKey("Id") ? ProviderUtilities.IsMatch(filters["Id"].Key, filters["Id"].Value, reportSection.Id.ToString()) : true)
				.Where(reportSection => filters.ContainsKey("ReportId") ? ProviderUtilities.IsMatch(filters["ReportId"].Key, filters["ReportId"].Value, reportSection.ReportId.ToString()) : true)
					.ToList();
	    }

		/// <summary>
		/// Requires a "modify" element whose id attribute names an existing section. If the
		/// attribute is missing or no section matches, it logs an error and throws
		/// ArgumentException.
		/// </summary>
		private void UpdateReportSection(XmlDocument doc)
		{
			using (TraceTopics.Reporting.scope())
			{
				XmlNode modifyNode = doc.GetElementsByTagName("modify")[0];

				if (modifyNode.Attributes == null || modifyNode.Attributes["id"] == null)
				{
					TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
					throw new ArgumentException("No valid id attribute provided in XmlDocument");
				}

				//Get the section
				ReportSection retrievedSection =
				_SectionManager.GetReportSections(false).Where((s) => s.Id.Equals(new Guid(modifyNode.Attributes["id"].Value))).FirstOrDefault();

				if (retrievedSection == null)
				{
					TraceTopics.Reporting.error("Could not find Section {} to update", modifyNode.Attributes["id"].Value);
					throw new ArgumentException("Could not find Section " + modifyNode.Attributes["id"].Value + " to update");
				}

				//Pull Var
				string name = ProviderUtilities.GetTagOrDefault("Name", retrievedSection.Name, doc);
				// ReportId, IsVisible and Version, like Name above, pass the section's current
				// value as the default to GetTagOrDefault. The id in the parameters always comes
				// from the retrieved section.
				Guid reportId = ProviderUtilities.GetTagOrDefault("ReportId", retrievedSection.ReportId, doc);
				bool isVisible = ProviderUtilities.GetTagOrDefault("IsVisible", retrievedSection.IsVisible, doc);
				int version = ProviderUtilities.GetTagOrDefault("Version", retrievedSection.Version, doc);

				//UpdateReportSection
				var parameters = new UpdateReportSectionParameters(retrievedSection.Id, name, reportId, isVisible, version);

				//Update the Section
				_SectionManager.UpdateReportSection(parameters);
			}
		}

		/// <summary>
		/// Returns null without calling the SectionManager when the document has no "add" element.
		/// Otherwise it builds parameters whose defaults are an empty name, a newly generated
		/// ReportId and visible set to true.
		/// </summary>
		private ReportSection AddReportSectionParameters(XmlDocument doc)
		{
			XmlNode addNode = doc.GetElementsByTagName("add")[0];
			if (addNode == null)
			{
				return null;
			}
			string name = ProviderUtilities.GetTagOrDefault("Name", string.Empty, doc);
			Guid reportId = ProviderUtilities.GetTagOrDefault("ReportId", Guid.NewGuid(), doc);
			bool isVisible = ProviderUtilities.GetTagOrDefault("IsVisible", true, doc);
			// The value passed to the parameters is read from an "Id" tag, which is separate from
			// the add element's id attribute that ModifyObject echoes back.
			string correlationId = ProviderUtilities.GetTagOrDefault("Id", string.Empty, doc);
			var parameters = new AddReportSectionParameters(correlationId, name, reportId, isVisible);
 
			//Create a new report section with that name.
			return _SectionManager.AddReportSection(parameters);

		}
		#endregion

        /// <summary>
        /// Function execution is not available for report sections, so every call throws.
        /// </summary>
        public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This provider offers no change watching: StartWatching, UpdateWatch and StopWatching all
        /// throw NotSupportedException.
        /// </summary>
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

        #endregion
    }
}
