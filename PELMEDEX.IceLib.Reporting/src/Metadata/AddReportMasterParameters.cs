using System;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains parameters used to add a <see cref="ReportMaster"/> to the server.
    /// </summary>
    internal class AddReportMasterParameters
    {
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="AddReportMasterParameters"/> instance,
        /// which specifies the parameters used to add a <see cref="ReportMaster"/>.
        /// </summary>
        public AddReportMasterParameters(string id, Guid categoryId, int dsKey, 
            string name, string nameResource, string description, string descriptionResource, string subTitle, string subTitleResource, 
            string friendlyKey, string linkedReportFriendlyKey, string assemblyName, string className, 
            string reportXml, string logoFile, Orientation orientation, int maximumRows, DateTime lastRunDateTimeUtc, 
            string lastRunUserId, int runCount, bool isLocked, bool isVisible, string icDataSource, 
            string storedProcedure, string storedProcedureCount, string storedProcedureSample, ReportType reportType, 
            string license, string parameterPageHelpId, string reportPageHelpId, bool allowParameterEdit, 
            bool allowCount, bool requireAcl, string notes, int timeoutPeriod, bool isReleased, string reportFilename)
        {
            // Every length is checked before any property is set, so a rejected argument leaves no
            // half-filled instance behind.
            try
            {
                // Name is the one required text field here; the other optional strings are only
                // checked when they are non-empty.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.ReportTable.NameMaxLength);
                // Null or empty optional values pass unchecked and are stored as given, so the
                // server may receive either null or an empty string.
                if (!String.IsNullOrEmpty(nameResource)) 
                    Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.ReportTable.NameResourceMaxLength);
                if (!String.IsNullOrEmpty(description))
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.ReportTable.DescriptionMaxLength);
                if (!String.IsNullOrEmpty(descriptionResource))
                    Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.ReportTable.DescriptionResourceMaxLength);
                if (!String.IsNullOrEmpty(subTitle))
                    Guard.ArgumentAtMost(subTitle.Length, "subTitle", ReportingDatabaseConstants.ReportTable.SubtitleMaxLength);
                if (!String.IsNullOrEmpty(subTitleResource))
                    Guard.ArgumentAtMost(subTitleResource.Length, "subTitleResource", ReportingDatabaseConstants.ReportTable.SubtitleResourceMaxLength);
                if (!String.IsNullOrEmpty(friendlyKey))
                    Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ReportTable.FriendlyKeyMaxLength);
                if (!String.IsNullOrEmpty(linkedReportFriendlyKey))
                    Guard.ArgumentAtMost(linkedReportFriendlyKey.Length, "linkedReportFriendlyKey", ReportingDatabaseConstants.ReportTable.LinkedReportFriendlyKeyMaxLength);

                // assemblyName, className and icDataSource have no empty check before their length
                // is read, so each must be non-null; an empty string passes.
                Guard.ArgumentAtMost(assemblyName.Length, "assemblyName", ReportingDatabaseConstants.ReportTable.AssemblyNameMaxLength);
                Guard.ArgumentAtMost(className.Length, "className", ReportingDatabaseConstants.ReportTable.ClassNameMaxLength);
                if (!String.IsNullOrEmpty(reportXml))
                    Guard.ArgumentAtMost(reportXml.Length, "reportXml", ReportingDatabaseConstants.ReportTable.ReportXmlMaxLength);
                if (!String.IsNullOrEmpty(logoFile))
                    Guard.ArgumentAtMost(logoFile.Length, "logoFile", ReportingDatabaseConstants.ReportTable.LogoFileMaxLength);
                if (!String.IsNullOrEmpty(lastRunUserId))
                    Guard.ArgumentAtMost(lastRunUserId.Length, "lastRunUserId", ReportingDatabaseConstants.ReportTable.LastRunUserIdMaxLength);
                // Note the mixed casing between this argument and the IcDatasourceMaxLength
                // constant it is checked against.
                Guard.ArgumentAtMost(icDataSource.Length, "icDataSource", ReportingDatabaseConstants.ReportTable.IcDatasourceMaxLength);
                if (!String.IsNullOrEmpty(storedProcedure))
                    Guard.ArgumentAtMost(storedProcedure.Length, "storedProcedure", ReportingDatabaseConstants.ReportTable.StoredProcedureMaxLength);
                if (!String.IsNullOrEmpty(storedProcedureCount))
                    Guard.ArgumentAtMost(storedProcedureCount.Length, "storedProcedureCount", ReportingDatabaseConstants.ReportTable.StoredProcedureCountMaxLength);
                if (!String.IsNullOrEmpty(storedProcedureSample))
                    Guard.ArgumentAtMost(storedProcedureSample.Length, "storedProcedureSample", ReportingDatabaseConstants.ReportTable.StoredProcedureSampMaxLength);
                if (!String.IsNullOrEmpty(license))
                    Guard.ArgumentAtMost(license.Length, "license", ReportingDatabaseConstants.ReportTable.LicenseMaxLength);
                if (!String.IsNullOrEmpty(parameterPageHelpId))
                    Guard.ArgumentAtMost(parameterPageHelpId.Length, "parameterPageHelpId", ReportingDatabaseConstants.ReportTable.ParamPageHelpIdMaxLength);
                if (!String.IsNullOrEmpty(reportPageHelpId))
                    Guard.ArgumentAtMost(reportPageHelpId.Length, "reportPageHelpId", ReportingDatabaseConstants.ReportTable.ReportPageHelpIdMaxLength);
                if (!String.IsNullOrEmpty(notes))
                    Guard.ArgumentAtMost(notes.Length, "notes", ReportingDatabaseConstants.ReportTable.NotesMaxLength);

                // Zero passes this check; only negative timeouts are refused.
                Guard.ArgumentIsNonNegative(timeoutPeriod, "timeoutPeriod");

                // The filename argument is stored in the FileName property below.
                if (!String.IsNullOrEmpty(reportFilename))
                    Guard.ArgumentAtMost(reportFilename.Length, "reportFilename", ReportingDatabaseConstants.ReportTable.FilenameMaxLength);

                // An empty or null id makes a new Guid here, so every instance has an Id. A
                // non-empty id must parse as a Guid; otherwise the Guid constructor throws
                // FormatException, which is traced and rethrown below.
                Id = String.IsNullOrEmpty(id) ? Guid.NewGuid() : new Guid(id);
                // Category, key and the remaining scalar values are copied without range checks.
                CategoryId = categoryId;
                DSKey = dsKey;

                Name = name;
                NameResource = nameResource;
                Description = description;
                DescriptionResource = descriptionResource;
                SubTitle = subTitle;
                SubTitleResource = subTitleResource;
                FriendlyKey = friendlyKey;
                LinkedReportFriendlyKey = linkedReportFriendlyKey;
                AssemblyName = assemblyName;
                ClassName = className;
                ReportXml = reportXml;
                LogoFile = logoFile;
                Orientation = orientation;
                // The maximumRows argument is stored in the MaxRows property.
                MaxRows = maximumRows;
                // The value is stored exactly as passed; its DateTimeKind is neither checked nor
                // converted.
                LastRunDateTimeUtc = lastRunDateTimeUtc;
                LastRunUserId = lastRunUserId;
                RunCount = runCount;
                IsLocked = isLocked;
                IsVisible = isVisible;
                ICDataSource = icDataSource;
                StoredProcedure = storedProcedure;
                StoredProcedureCount = storedProcedureCount;
                StoredProcedureSample = storedProcedureSample;
                ReportType = reportType;
                License = license;
                ParameterPageHelpId = parameterPageHelpId;
                ReportPageHelpId = reportPageHelpId;
                AllowParameterEdit = allowParameterEdit;
                AllowCount = allowCount;
                RequireAcl = requireAcl;
                Notes = notes;
                TimeoutPeriod = timeoutPeriod;
                IsReleased = isReleased;
                FileName = reportFilename;
            }
            catch (Exception e)
            {
                // Traces validation and Guid parse failures, then rethrows them unchanged to the
                // caller.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the 'AllowCount' property.
        /// </summary>
        public bool AllowCount { get; private set; }

        /// <summary>
        /// Gets the 'AllowParameterEdit' property.
        /// </summary>
        public bool AllowParameterEdit { get; private set; }

        /// <summary>
        /// Gets the 'AssemblyName' property.
        /// </summary>
        public string AssemblyName { get; private set; }

        /// <summary>
        /// Gets the 'CategoryId' property.
        /// </summary>
        public Guid CategoryId { get; private set; }

        /// <summary>
        /// Gets the 'ClassName' property.
        /// </summary>
        public string ClassName { get; private set; }

        /// <summary>
        /// Gets the 'DSKey' property.
        /// </summary>
        public int DSKey { get; private set; }

        /// <summary>
        /// Gets the 'Description' property.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the 'DescriptionResource' property.
        /// </summary>
        public string DescriptionResource { get; private set; }

        /// <summary>
        /// Gets the 'FileName' property.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the 'FriendlyKey' property.
        /// </summary>
        public string FriendlyKey { get; private set; }

        /// <summary>
        /// Gets the 'LinkedReportFriendlyKey' property.
        /// </summary>
        public string LinkedReportFriendlyKey { get; private set; }

        /// <summary>
        /// Gets the 'ICDataSource' property.
        /// </summary>
        public string ICDataSource { get; private set; }

        /// <summary>
        /// Gets the 'Id' property.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the 'LastRunDateTimeUtc' property.
        /// </summary>
        public DateTime LastRunDateTimeUtc { get; private set; }

        /// <summary>
        /// Gets the 'LastRunUserId' property.
        /// </summary>
        public string LastRunUserId { get; private set; }

        /// <summary>
        /// Gets the 'License' property.
        /// </summary>
        public string License { get; private set; }

        /// <summary>
        /// Gets the 'IsLocked' property.
        /// </summary>
        public bool IsLocked { get; private set; }

        /// <summary>
        /// Gets the 'IsReleased' property.
        /// </summary>
        public bool IsReleased { get; private set; }

        /// <summary>
        /// Gets the 'LogoFile' property.
        /// </summary>
        public string LogoFile { get; private set; }

        /// <summary>
        /// Gets the 'MaxRows' property.
        /// </summary>
        public int MaxRows { get; private set; }

        /// <summary>
        /// Gets the 'Name' property.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the 'NameResource' property.
        /// </summary>
        public string NameResource { get; private set; }

        /// <summary>
        /// Gets the 'Notes' property.
        /// </summary>
        public string Notes { get; private set; }

        /// <summary>
        /// Gets the 'Orientation' property.
        /// </summary>
        public Orientation Orientation { get; private set; }

        /// <summary>
        /// Gets the 'ParameterPageHelpId' property.
        /// </summary>
        public string ParameterPageHelpId { get; private set; }

        /// <summary>
        /// Gets the 'ReportPageHelpId' property.
        /// </summary>
        public string ReportPageHelpId { get; private set; }

        /// <summary>
        /// Gets the 'ReportType' property.
        /// </summary>
        public ReportType ReportType { get; private set; }

        /// <summary>
        /// Gets the 'ReportXml' property.
        /// </summary>
        public string ReportXml { get; private set; }

        /// <summary>
        /// Gets the 'RequireAcl' property.
        /// </summary>
        public bool RequireAcl { get; private set; }

        /// <summary>
        /// Gets the 'RunCount' property.
        /// </summary>
        public int RunCount { get; private set; }

        /// <summary>
        /// Gets the 'StoredProcedure' property.
        /// </summary>
        public string StoredProcedure { get; private set; }

        /// <summary>
        /// Gets the 'StoredProcedureCount' property.
        /// </summary>
        public string StoredProcedureCount { get; private set; }

        /// <summary>
        /// Gets the 'StoredProcedureSample' property.
        /// </summary>
        public string StoredProcedureSample { get; private set; }

        /// <summary>
        /// Gets the 'SubTitle' property.
        /// </summary>
        public string SubTitle { get; private set; }

        /// <summary>
        /// Gets the 'SubTitleResource' property.
        /// </summary>
        public string SubTitleResource { get; private set; }

        /// <summary>
        /// Gets the 'TimeoutPeriod' property.
        /// </summary>
        public int TimeoutPeriod { get; private set; }

        /// <summary>
        /// Gets the 'IsVisible' property. 
        /// </summary>
        public bool IsVisible { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a string that represents the current <see cref="AddReportMasterParameters"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> object.</returns>
        public override string ToString()
        {
            // Only the identifying fields are shown, which keeps long values such as ReportXml out
            // of trace output.
            return string.Format("AddReportMasterParameters: Id={0}, CategoryId={1}, Name={2}",
                Id, CategoryId, Name);
        }

        #endregion
    }
}
