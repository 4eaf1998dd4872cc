/*
 * Holds the checked field values for a report category update. Each value is compared against the
 * category table's column limits before any property is set. The constructor runs every check
 * first and assigns afterwards, so it either returns a fully filled instance or throws. Properties
 * have private setters, so the values cannot change once built. Any failure is traced under the
 * reporting topic and rethrown unchanged.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class UpdateReportCategoryParameters
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateReportCategoryParameters"/> class.
        /// </summary>
        /// <exception cref="ArgumentException">
        ///   <para><paramref name="id"/> is <see langword="null" />.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is <see langword="null" />.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="name"/> is an empty <see cref="String"/>.</para>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <para><paramref name="sequence"/> is less than zero.</para>
        ///   <para>- or -</para>
        ///   <para><paramref name="version"/> is less than zero.</para>
        /// </exception>
        public UpdateReportCategoryParameters(Guid id,
			string name, string nameResource, string description, string descriptionResource, string friendlyKey,
			bool isVisible, string license, int sequence, int version)
        {
        	try
        	{
				Guard.ArgumentNotNull(id, "id");
				// Name is the only required string. It must be non-empty before its length is read
				// on the next line, so these two checks must stay in this order.
				Guard.ArgumentNotNullOrEmptyString(name, "name");
				Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.CategoryTable.NameMaxLength);
				// Optional strings are measured only when non-empty. Null and "" both skip the
				// length check and are stored exactly as given.
				if (!string.IsNullOrEmpty(nameResource))
				{
					Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.CategoryTable.NameResourceMaxLength);
				}
				if (!string.IsNullOrEmpty(description))
				{
					Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.CategoryTable.DescriptionMaxLength);
				}
				if (!string.IsNullOrEmpty(descriptionResource))
				{
					Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.CategoryTable.DescriptionResourceMaxLength);
				}
				if (!string.IsNullOrEmpty(friendlyKey))
				{
					Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.CategoryTable.FriendlyKeyMaxLength);
				}
				if (!string.IsNullOrEmpty(license))
				{
					Guard.ArgumentAtMost(license.Length, "license", ReportingDatabaseConstants.CategoryTable.LicenseMaxLength);
				}
				// Sequence and version must be zero or more. For example, sequence 0 passes, while
				// sequence -1 fails here and nothing below is assigned.
				Guard.ArgumentIsNonNegative(sequence, "sequence");
				Guard.ArgumentIsNonNegative(version, "version");

				// Assignments come only after all checks. If any check throws, the constructor
				// never completes and no instance reaches the caller.
				Id = id;
				Name = name;
				NameResource = nameResource;
				Description = description;
				DescriptionResource = descriptionResource;
				FriendlyKey = friendlyKey;
				IsVisible = isVisible;
				License = license;
				Sequence = sequence;
				Version = version;
        	}
			catch (Exception e)
			{
				// A bare throw rethrows the original exception with its stack trace intact, after
				// it has been traced.
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		#region Public Properties

		public string Description
		{
			get; private set;
		}

		public string DescriptionResource
		{
			get; private set;
		}

		public string FriendlyKey
		{
			get; private set;
		}

		public Guid Id
		{
			get; private set;
		}

		public string License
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

		public int Sequence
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
			// Only Id and Name appear in the text form; the other fields are left out.
			return string.Format("UpdateReportCategoryParameters: Id={0}, Name={1}", Id, Name);
		}

		#endregion
	}
}
