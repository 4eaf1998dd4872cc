using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting.Metadata;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Reporting {
	/// <summary>
	/// Handles communications to and from the server for <see cref="ReportSystemSettingConfiguration"/> objects and lists.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Class loully models the underlying service(s).")]
	internal class ReportSystemSettingConfigurationProvider : IConfigurationProvider {
		private readonly ReportingSystemSettingsManager _ReportSystemSettingManager;
		private readonly Session _Session;


		/// <summary>
		/// Provider constructor, sets protocol id and connection.
		/// </summary>
		/// <param name="session"><see cref="Session"/> object to use to send and receive messages.</param>
		public ReportSystemSettingConfigurationProvider(Session session) {
			// The manager is obtained per session, so this provider only talks to the server
			// through the session it was given.
			_ReportSystemSettingManager = ReportingSystemSettingsManager.GetInstance(session);
			_Session = session;
		}

		/// <summary>
		/// Gets the report system setting objects.
		/// </summary>
		/// <param name="list">List of rept system settings.</param>
		/// <returns>The matching list of report system setting objects.</returns>
		public List<ReportingSystemSettings> GetReportSystemSettings(XmlNodeList list) {
			// The where nodes are ignored. The result always holds exactly one entry, the single
			// global settings object, so filtering has no effect.
			return new List<ReportingSystemSettings> { _ReportSystemSettingManager.GetReportingSystemSettings(ProviderUtilities.RefreshCache) };
		}

		/// <summary>
		/// Deletes one of the report system setting objects.
		/// </summary>
		/// <param name="objectType">Report system setting <see cref="InternalAdminObjectType"/> type.</param>
		/// <param name="id">The report system setting id for this object.</param>
		/// <returns>Normal request <see cref="Message"/> object that can be used to make normal requests to the server.</returns>
		public Message DeleteObjects(InternalAdminObjectType objectType, ConfigurationId id) {
			// NOTE: Can't delete...
			Message request = _Session.CreateMessage(168);
			// The message is only built and returned, not sent here. The single false it carries
			// is the whole payload.
			request.Payload.Writer.Write(false);
			return request;
		}

		/// <summary>
		/// Gets the specified report system setting objects.
		/// </summary> 
		/// <typeparam name="TPropertyEnum">Type of <see cref="ReportSystemSettingConfiguration.Property"/> object to update.</typeparam>
		/// <param name="objectType">Report system setting <see cref="InternalAdminObjectType"/> type.</param>
		/// <param name="xml">Xml specifiying the report system setting to get.</param>
		/// <returns>Xml with the report system setting properties and values.</returns>
		public string GetObjects<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct {
			// The invariant culture keeps the writer's output independent of the thread culture.
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture)) {
				// Kludge to determine if user is aliased to read only.  There isn't any good way to see this in the protocol.
				bool isReadOnly = ProviderUtilities.IsReadOnly(_Session);

				// Create the result message.
				XmlDocument doc = new XmlDocument();
				// Clearing the resolver stops the parser from fetching external entities or DTDs
				// named in the request.
				doc.XmlResolver = null;
				doc.LoadXml(xml);
				// Only the where elements are collected, and GetReportSystemSettings does not use
				// them.
				XmlNodeList list = doc.GetElementsByTagName("where");

				// Get the report system setting
				List<ReportingSystemSettings> reportSystemSettingList = GetReportSystemSettings(list);

				// Create resulting XmlDocument
				XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
				using (XmlWriter writer = XmlWriter.Create(stringWriter, settings)) {
					// This is the Unix epoch as UTC; it is the base for the LastModifiedDateTime
					// seconds value below.
					DateTime datetime70 = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
					writer.WriteStartDocument();
						writer.WriteStartElement("ReportSystemSettings");
					
							// Count is always 1, so total_count is "1" and more_results is fixed
							// to false.
							writer.WriteAttributeString("total_count", reportSystemSettingList.Count.ToString());
							writer.WriteAttributeString("more_results", "false");

							foreach (ReportingSystemSettings report in reportSystemSettingList) {
								writer.WriteStartElement("ReportSystemSetting");
									writer.WriteAttributeString("id", report.Id.ToString());
									// display_name reuses the id, because the settings object has
									// no name of its own.
									writer.WriteAttributeString("display_name", report.Id.ToString());
									writer.WriteStartElement("system");
										writer.WriteStartElement("Id");
											writer.WriteElementString("value", report.Id.ToString());
										writer.WriteEndElement();
										writer.WriteStartElement("SystemLogoFile");
											writer.WriteElementString("value", report.SystemLogoFile);
										writer.WriteEndElement();
										writer.WriteStartElement("FirstDayOfWeek");
											writer.WriteElementString("value", report.FirstDayOfWeek.ToString());
										writer.WriteEndElement();
										writer.WriteStartElement("TimeoutPeriod");
											writer.WriteElementString("value", report.TimeoutPeriod.ToString());
										writer.WriteEndElement();
										writer.WriteStartElement("LastModifiedUser");
											writer.WriteElementString("value", report.LastModifiedUser);
										writer.WriteEndElement();
										writer.WriteStartElement("LastModifiedDateTime");
											// Times at or before the epoch are written as 0. Later
											// times are written as whole seconds since the epoch,
											// truncated to int; for example 1970-01-02 00:00:30
											// gives 86430.
											if (report.LastModifiedDateTime > datetime70) {
												TimeSpan span = report.LastModifiedDateTime - DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
												writer.WriteElementString("value", ((int)span.TotalSeconds).ToString());
											} else {
												writer.WriteElementString("value", 0.ToString());
											}
										writer.WriteEndElement();
										writer.WriteStartElement("ReadOnly");
											// ReadOnly reflects the session's read-only status,
											// not a value stored on the settings object.
											writer.WriteElementString("value", isReadOnly.ToString());
										writer.WriteEndElement();
										writer.WriteStartElement("Version");
											writer.WriteElementString("value", report.Version.ToString());
										writer.WriteEndElement();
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
		/// Gets the default report system setting objects.
		/// </summary>
		/// <typeparam name="TPropertyEnum">Type of <see cref="ReportSystemSettingConfiguration.Property"/> object to update.</typeparam>
		/// <param name="objectType">Report system setting <see cref="InternalAdminObjectType"/> type.</param>
		/// <param name="xml">The xml specifying the report system setting.</param>
		/// <returns>Xml with the report system setting properties and values.</returns>
		public string GetObjectDefaults<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct {
			// Default values are fixed and do not depend on the request; only the id is given, set
			// to -1.
			StringBuilder sb = new StringBuilder();
			sb.Append("<ReportSystemSetting><system>");
			sb.Append("<ReportSystemSettingId><value>-1</value></ReportSystemSettingId>");
			sb.Append("</system></ReportSystemSetting>"); 
			return sb.ToString();
		}

		/// <summary>
		/// Gets a validators list for the fields on this object.
		/// </summary>
		/// <typeparam name="TPropertyEnum">Type of <see cref="ReportSystemSettingConfiguration.Property"/> object to update.</typeparam>
		/// <param name="objectType">Report system setting <see cref="InternalAdminObjectType"/> type.</param>
		/// <param name="xml">Xml string that specifies the report system setting</param>
		/// <returns>A validators list for the fields on this report system setting object.</returns>
		public string GetValidators<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct {
			// The validator list is empty, so no field-level validation is offered for this
			// object.
			StringBuilder sb = new StringBuilder();
			sb.Append("<ReportSystemSetting><system>");
			sb.Append("<ReportSystemSettingId><validators></validators></ReportSystemSettingId>");
			sb.Append("</system></ReportSystemSetting>"); 
			return sb.ToString();
		}

		/// <summary>
		/// Modifies the specified report system settings  object.
		/// </summary>
		/// <typeparam name="TPropertyEnum">Type of <see cref="ReportSystemSettingConfiguration.Property"/> object to update.</typeparam>
		/// <param name="objectType">Report system setting <see cref="InternalAdminObjectType"/> type.</param>
		/// <param name="xml">The xml that specifies the report system setting object.</param>
		/// <returns>Xml with the results of the report system setting object.</returns>
		public string ModifyObject<TPropertyEnum>(InternalAdminObjectType objectType, string xml) where TPropertyEnum : struct {
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(xml);
			// Indexing the node list returns null when there is no modify element, and that null
			// is what selects the add branch.
			XmlNode modifyNode = xmlDocument.GetElementsByTagName("modify")[0];
			if (modifyNode != null) {
				UpdateReportingSystemSetting(xmlDocument);
			} else {
				// "add" node, change to modify.
				string addId = xmlDocument.GetElementsByTagName("add")[0].Attributes["id"].Value;
				// An add is not sent to the server. It is answered by echoing the requested id as
				// both id and correlation_id, so the caller sees the add as done.
				StringBuilder sb = new StringBuilder();
				sb.Append("<results>");
					sb.Append(@"<ReportSystemSetting id=""");
						sb.Append(addId);
						sb.Append(@""" correlation_id=""");
						sb.Append(addId);
					sb.Append(@""" />");
				sb.Append("</results>");
				return sb.ToString(); // Done.
			}


			// Don't really need the return.
			return "<ErrCode>true</ErrCode>";
		}

		public string ExecuteFunction<TPropertyEnum>(string xml) where TPropertyEnum : struct {
			throw new NotImplementedException();
		}

		public void StartWatching(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> watchSettings) {
			throw new NotImplementedException();
		}

		public void StopWatching(InternalAdminObjectType adminObjectType) {
			throw new NotImplementedException();
		}

		public void UpdateWatch(InternalAdminObjectType adminObjectType, List<ConfigurationWatchSettings> addWatchSettings, List<string> removeWatchSettings) {
			throw new NotImplementedException();
		}

		private void UpdateReportingSystemSetting(XmlDocument doc) {
			using (TraceTopics.Reporting.scope()) {
				// The id attribute is only checked for presence. The update always targets the
				// existing settings' own id.
				var modify = doc.GetElementsByTagName("modify")[0];
				if (modify.Attributes == null || modify.Attributes["id"] == null) {
					TraceTopics.Reporting.error("No valid id attribute provided in XmlDocument");
					return;
				}

				var oldSetting = _ReportSystemSettingManager.GetReportingSystemSettings(ProviderUtilities.RefreshCache);
				// Failures are traced and the method returns without throwing, so the caller is
				// not told.
				if (oldSetting == null) {
					TraceTopics.Reporting.error("Could not find Reporting System Settings to update");
					return;
				}

				// Each tag that is absent from the request keeps the current server value, so a
				// partial modify only changes the fields it names.
				var systemLogoFile = ProviderUtilities.GetTagOrDefault("SystemLogoFile", oldSetting.SystemLogoFile, doc);
				var firstDayOfWeek = ProviderUtilities.GetTagOrDefault("FirstDayOfWeek", oldSetting.FirstDayOfWeek, doc);
				var version = ProviderUtilities.GetTagOrDefault("Version", oldSetting.Version, doc);
				var timeoutPeriod = ProviderUtilities.GetTagOrDefault("TimeoutPeriod", oldSetting.TimeoutPeriod, doc);
				
				// The last modified user and time are not sent; only these four values plus the id
				// go to the server.
				var param = new UpdateReportingSystemSettingsParameters(oldSetting.Id, systemLogoFile, firstDayOfWeek, version, timeoutPeriod);
				_ReportSystemSettingManager.UpdateReportingSystemSettings(param);
			}
		}
	}
}
