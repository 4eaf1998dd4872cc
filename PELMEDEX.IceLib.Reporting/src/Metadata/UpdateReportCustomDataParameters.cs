/*
 * Holds the checked values for updating a report's custom data entry. Name is required,
 * description and data are length-checked against the custom-data table limits when present, and
 * version must be zero or more. All checks run before any property is set, and failures are traced
 * and rethrown. Other code can read the properties but cannot change them.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class UpdateReportCustomDataParameters
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateReportCustomDataParameters"/> class.
        /// </summary>
        /// <exception cref="ArgumentException">
        ///   <para><paramref name="id"/> is <see langword="null"/>.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is <see langword="null"/>.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is an empty <see cref="String"/>.</para>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <para><paramref name="version"/> is less than zero.</para>
        /// </exception>
        public UpdateReportCustomDataParameters(Guid id, string name, string description, Guid reportId,
            string data, bool isEncrypted, int version)
        {
            try
            {
				Guard.ArgumentNotNull(id, "id");
                // Name must be non-empty before its length is read on the next line, so a null
                // name fails here rather than on .Length.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.CustomDataTable.NameMaxLength);
                if (!string.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.CustomDataTable.DescriptionMaxLength);
                }
                // Data is measured only when non-empty, so null or "" passes and is stored as
                // given. IsEncrypted is only carried along; nothing here inspects or transforms
                // the data.
                if (!string.IsNullOrEmpty(data))
                {
                    Guard.ArgumentAtMost(data.Length, "data", ReportingDatabaseConstants.CustomDataTable.DataMaxLength);
                }
                Guard.ArgumentIsNonNegative(version, "version");
                
                Id = id;
                Name = name;
                Description = description;
				// reportId gets no check in this constructor and is stored as passed.
				ReportId = reportId;
                Data = data;
                IsEncrypted = isEncrypted;
                Version = version;
            }
			catch (Exception e)
			{
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		#region Public Properties

		public string Data
		{
			get; private set;
		}

		public string Description
		{
			get; private set;
		}

		public bool IsEncrypted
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
			// The text form includes ReportId along with Id and Name, so log lines can tie an
			// entry to its report.
			return string.Format("UpdateReportCustomDataParameters: Id={0}, ReportId={1}, Name={2}", Id, ReportId, Name);
		}

		#endregion
	}
}
