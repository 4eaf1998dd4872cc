/*
 * Holds the checked values for a full report definition update: roughly forty fields, each checked
 * against the report table's column limits and then copied into read-only properties. The
 * constructor runs every check before any assignment, so it either returns a fully filled instance
 * or throws. Failures are traced under the reporting topic and rethrown unchanged. Name must be
 * present, and most other strings are optional and checked only when non-empty.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class UpdateReportMasterParameters
	{
        /// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportMasterParameters"/> class.
		/// </summary>
		/// <exception cref="ArgumentException">
        ///   <para><paramref name="id"/> is <see langword="null"/>.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is <see langword="null"/>.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is an empty <see cref="String"/>.</para>
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
        ///   <para><paramref name="timeoutPeriod"/> is less than zero.</para>
		///   <para>- or -</para>
        ///   <para><paramref name="version"/> is less than zero.</para>
		/// </exception>
        public UpdateReportMasterParameters(Guid id, Guid categoryId, int dsKey, string name, string nameResource,
            string description, string descriptionResource, string subTitle, string subTitleResource,
			string friendlyKey, string linkedReportFriendlyKey, string assemblyName, string className, string reportXml,
			string logoFile,
            Orientation orientation, int maximumRows, DateTime lastRunDateTimeUtc, string lastRunUserId, int runCount,
            bool islLocked, bool isVisible, string icDataSource, string storedProcedure, string storedProcedureCount,
            string storedProcedureSample, ReportType reportType, string license, string parameterPageHelpId,
            string reportPageHelpId, bool allowParameterEdit, bool allowCount, bool requireAcl, int sequence, string notes,
            bool isReleased, int version, int timeoutPeriod, string reportFilename)
        {
            try
			{
				Guard.ArgumentNotNull(Id, "id");
				Guard.ArgumentNotNull(categoryId, "categoryId");
				// Name must be non-empty before its length is read on the next line, so a null
				// name fails here rather than on .Length.
				Guard.ArgumentNotNullOrEmptyString(name, "name");
				Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.ReportTable.NameMaxLength);
				// Each optional text field follows the same pattern. Null or "" skips the check
				// and is stored as given; otherwise the length is checked against that column's
				// maximum.
				if (!string.IsNullOrEmpty(nameResource))
				{
					Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.ReportTable.NameResourceMaxLength);
				}
				if (!string.IsNullOrEmpty(description))
				{
					Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.ReportTable.DescriptionMaxLength);
				}
				if (!string.IsNullOrEmpty(descriptionResource))
				{
					Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.ReportTable.DescriptionResourceMaxLength);
				}
				if (!string.IsNullOrEmpty(subTitle))
				{
					Guard.ArgumentAtMost(subTitle.Length, "subTitle", ReportingDatabaseConstants.ReportTable.SubtitleMaxLength);
				}
				if (!string.IsNullOrEmpty(subTitleResource))
				{
					Guard.ArgumentAtMost(subTitleResource.Length, "subTitleResource", ReportingDatabaseConstants.ReportTable.SubtitleResourceMaxLength);
				}
				if (!string.IsNullOrEmpty(friendlyKey))
				{
					Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ReportTable.FriendlyKeyMaxLength);
				}
				if (!string.IsNullOrEmpty(linkedReportFriendlyKey))
				{
					Guard.ArgumentAtMost(linkedReportFriendlyKey.Length, "linkedReportFriendlyKey", ReportingDatabaseConstants.ReportTable.LinkedReportFriendlyKeyMaxLength);
				}
				// assemblyName, className and icDataSource are measured with no emptiness test, so
				// they must be non-null. A null one throws from .Length, which the catch below
				// traces and rethrows. An empty string passes because its length is zero.
				Guard.ArgumentAtMost(assemblyName.Length, "assemblyName", ReportingDatabaseConstants.ReportTable.AssemblyNameMaxLength);
				Guard.ArgumentAtMost(className.Length, "className", ReportingDatabaseConstants.ReportTable.ClassNameMaxLength);
				if (!string.IsNullOrEmpty(reportXml))
				{
					Guard.ArgumentAtMost(reportXml.Length, "reportXml", ReportingDatabaseConstants.ReportTable.ReportXmlMaxLength);
				}
				if (!string.IsNullOrEmpty(logoFile))
				{
					Guard.ArgumentAtMost(logoFile.Length, "logoFile", ReportingDatabaseConstants.ReportTable.LogoFileMaxLength);
				}
				// This uses the same LastRunUserIdMaxLength limit that
				// UpdateReportMasterLastRunParameters applies to the same field, so both update
				// paths accept the same user ids.
				if (!string.IsNullOrEmpty(lastRunUserId))
				{
					Guard.ArgumentAtMost(lastRunUserId.Length, "lastRunUserId", ReportingDatabaseConstants.ReportTable.LastRunUserIdMaxLength);
				}
                Guard.ArgumentAtMost(icDataSource.Length, "icDataSource", ReportingDatabaseConstants.ReportTable.IcDatasourceMaxLength);
				if (!string.IsNullOrEmpty(storedProcedure))
				{
					Guard.ArgumentAtMost(storedProcedure.Length, "storedProcedure", ReportingDatabaseConstants.ReportTable.StoredProcedureMaxLength);
				}
				if (!string.IsNullOrEmpty(storedProcedureCount))
				{
					Guard.ArgumentAtMost(storedProcedureCount.Length, "storedProcedureCount", ReportingDatabaseConstants.ReportTable.StoredProcedureCountMaxLength);
				}
				if (!string.IsNullOrEmpty(storedProcedureSample))
				{
					Guard.ArgumentAtMost(storedProcedureSample.Length, "storedProcedureSample", ReportingDatabaseConstants.ReportTable.StoredProcedureSampMaxLength);
				}
				if (!string.IsNullOrEmpty(license))
				{
					Guard.ArgumentAtMost(license.Length, "license", ReportingDatabaseConstants.ReportTable.LicenseMaxLength);
				}
				if (!string.IsNullOrEmpty(parameterPageHelpId))
				{
					Guard.ArgumentAtMost(parameterPageHelpId.Length, "parameterPageHelpId", ReportingDatabaseConstants.ReportTable.ParamPageHelpIdMaxLength);
				}
				if (!string.IsNullOrEmpty(reportPageHelpId))
				{
					Guard.ArgumentAtMost(reportPageHelpId.Length, "reportPageHelpId", ReportingDatabaseConstants.ReportTable.ReportPageHelpIdMaxLength);
				}
				if (!string.IsNullOrEmpty(notes))
				{
					Guard.ArgumentAtMost(notes.Length, "notes", ReportingDatabaseConstants.ReportTable.NotesMaxLength);
				}
				// Only version and timeoutPeriod are range-checked. maximumRows, runCount,
				// sequence and dsKey are stored with no check, so negative values pass through
				// unchanged.
				Guard.ArgumentIsNonNegative(version, "version");
				Guard.ArgumentIsNonNegative(timeoutPeriod, "timeoutPeriod");
				// reportFilename is checked after the numeric guards. An over-long filename
				// combined with a negative version therefore fails on version first.
				if (!string.IsNullOrEmpty(reportFilename))
				{
					Guard.ArgumentAtMost(reportFilename.Length, "reportFilename", ReportingDatabaseConstants.ReportTable.FilenameMaxLength);
				}

                // Assignment starts only after every check passes. Some arguments land under other
                // names: maximumRows becomes MaxRows, islLocked becomes IsLocked, icDataSource
                // becomes ICDataSource and reportFilename becomes FileName.
                Id = id;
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
				MaxRows = maximumRows;
                // LastRunDateTimeUtc is a plain DateTime here, unlike the nullable one in the
                // last-run parameters, so this update always carries a time value.
                LastRunDateTimeUtc = lastRunDateTimeUtc;
                LastRunUserId = lastRunUserId;
                RunCount = runCount;
                IsLocked = islLocked;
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
                Sequence = sequence;
                Notes = notes;
                TimeoutPeriod = timeoutPeriod;
                IsReleased = isReleased;
				Version = version;
				FileName = reportFilename;
            }
			catch (Exception e)
			{
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		#region Public Properties

		public bool AllowCount
		{
			get; private set;
		}

		public bool AllowParameterEdit
		{
			get;
			private set;
		}

		public string AssemblyName
		{
			get; private set;
		}

        public Guid CategoryId
		{
			get; private set;
		}

		public string ClassName
		{
			get; private set;
		}

		public int DSKey
		{
			get; private set;
		}
		
		public string Description
		{
			get; private set;
		}

		public string DescriptionResource
		{
			get; private set;
		}

		/// <summary>
		/// Set from reportFilename, which is length-checked against FilenameMaxLength only when
		/// non-empty.
		/// </summary>
		public string FileName
		{
			get; private set;
		}

		public string FriendlyKey
		{
			get; private set;
		}

		public string LinkedReportFriendlyKey
		{
			get; private set;
		}

		/// <summary>
		/// Set from icDataSource, which must be non-null for construction to succeed.
		/// </summary>
		public string ICDataSource
		{
			get; private set;
		}

		public Guid Id
		{
			get; private set;
		}

		public DateTime LastRunDateTimeUtc
		{
			get; private set;
		}

		public string LastRunUserId
		{
			get; private set;
		}

		public string License
		{
			get; private set; 
		}
		
		public bool IsLocked
		{
			get; private set;
		}
		
		public bool IsReleased
		{
			get; private set;
		}

		public string LogoFile
		{
			get; private set;
		}

		public int MaxRows
		{
			get; private set;
		}

		public string Name
		{
			get; private set;
		}

		public string NameResource
		{
			get; private set;
		}
		
		public string Notes
		{
			get; private set;
		}

		public Orientation Orientation
		{
			get; private set;
		}
		
		public string ParameterPageHelpId
		{
			get; private set;
		}
		
		public string ReportPageHelpId
		{
			get; private set;
		}

		public ReportType ReportType
		{
			get; private set;
		}

		public string ReportXml
		{
			get; private set;
		}
		
		public bool RequireAcl
		{
			get; private set;
		}

		public int RunCount
		{
			get; private set;
		}

		public int Sequence
		{
			get; private set;
		}
		
		public string StoredProcedure
		{
			get; private set;
		}
		
		public string StoredProcedureCount
		{
			get; private set;
		}
		
		public string StoredProcedureSample
		{
			get; private set;
		}
		
		public string SubTitle
		{
			get; private set;
		}

		public string SubTitleResource
		{
			get; private set;
		}

		/// <summary>
		/// Guaranteed zero or more by the constructor, so 0 is a valid stored value.
		/// </summary>
		public int TimeoutPeriod
		{
			get; private set;
		}
		
		public bool IsVisible
		{
			get; private set;
		}
		
		public int Version
		{
			get; private set;
		}

		public override string ToString()
		{
            // Only Id, CategoryId and Name appear in the text form; the many other fields are left
            // out.
            return string.Format("UpdateReportMasterParameters: Id={0}, CategoryId={1}, Name={2}", Id, CategoryId, Name);
		}
		
		#endregion
	}
}
