using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Holds checked input for a flexible column update. Every check runs before any property is
	/// assigned.
	/// </summary>
	internal class UpdateReportFlexibleColumnParameters
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateReportFlexibleColumnParameters"/> class.
        /// </summary>
        /// <exception cref="ArgumentException">
        ///   <para><paramref name="id"/> is <see langword="null"/>.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is <see langword="null"/>.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is an empty <see cref="String"/>.</para>
        ///   <para>- or -</para>
		///   <para><paramref name="columnName"/> is <see langword="null" />.</para>
		///   <para>- or -</para>
		///   <para><paramref name="columnName"/> is an empty <see cref="String"/>.</para>
        /// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		///   <para><paramref name="version"/> is less than zero.</para>
		/// </exception>
        public UpdateReportFlexibleColumnParameters(Guid id, string name, string nameResource, string description, string descriptionResource, Guid reportId,
            string columnName, int version)
        {
            try
            {
				Guard.ArgumentNotNull(id, "id");
				// Name is required. It must be non-empty and within the flexible column name
				// limit.
				Guard.ArgumentNotNullOrEmptyString(name, "name");
				Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.FlexibleColumnTable.NameMaxLength);
				// Resource and description strings are optional. A null or empty value skips the
				// length check.
				if (!string.IsNullOrEmpty(nameResource))
				{
					Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.FlexibleColumnTable.NameResourceMaxLength);
				}
                if (!string.IsNullOrEmpty(description))
				{
					Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.FlexibleColumnTable.DescriptionMaxLength);
				}
				if (!string.IsNullOrEmpty(descriptionResource))
				{
					Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.FlexibleColumnTable.DescriptionResourceMaxLength);
				}
                // Unlike the description fields, the column name is required and must be
                // non-empty. It has its own length limit.
                Guard.ArgumentNotNullOrEmptyString(columnName, "columnName");
                Guard.ArgumentAtMost(columnName.Length, "columnName", ReportingDatabaseConstants.FlexibleColumnTable.FlexibleColumnNameMaxLength);
                // Zero is a valid version. Only negative values throw.
                Guard.ArgumentIsNonNegative(version, "version");
                
                Id = id;
                Name = name;
				NameResource = nameResource;
				Description = description;
                DescriptionResource = descriptionResource;
                ReportId = reportId;
                ColumnName = columnName;
                Version = version;
            }
			catch (Exception e)
			{
				// Logs to the reporting trace and rethrows the original exception unchanged.
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}
		
		#region Public Properties

		public string ColumnName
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

		public Guid Id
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

		public Guid ReportId
		{
			get; private set;
		}

		public int Version
		{
			get; private set;
		}

		public override string ToString()
		{
            return string.Format("UpdateReportFlexibleColumnParameters: Id={0}, ReportId={1}, Name={2}", Id, ReportId, Name);
		}

		#endregion
	}
}
