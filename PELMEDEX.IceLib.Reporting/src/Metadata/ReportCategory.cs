using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// A Report Category is a grouping of Reports. They are defined and saved in the IC database.
    /// </summary>
    internal class ReportCategory : ICloneable
    {
        /// <summary>
        /// Created lazily and stays null until ReportList is first read or a report is first added,
        /// so code inside this class must allow for null here.
        /// </summary>
        List<ReportMaster> _ReportList;

        /// <summary>
        /// Builds a category and checks each argument against the database column limits first, so
        /// a value too long to store fails here with an argument exception instead of at save time.
        /// </summary>
        internal ReportCategory(Guid id, String name, String nameResource, String description, String descriptionResource, String friendlyKey, bool isVisible,
                                        String license, Int32 sequence, Int32 version, String lastModifiedUser, DateTime lastModifiedDateTimeUtc)
        {
            try
            {
                // Validate Arguments
                Guard.ArgumentNotNull(id, "id");
                // Name is the only required string; null or empty throws, and its length is capped
                // at CategoryTable.NameMaxLength (50).
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.CategoryTable.NameMaxLength);
                // Optional strings: a null or empty value skips the length check and is stored as
                // given, so these properties may be null.
                if (!String.IsNullOrEmpty(nameResource))
                {
                    Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.CategoryTable.NameResourceMaxLength);
                }
                if (!String.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.CategoryTable.DescriptionMaxLength);
                }
                if (!String.IsNullOrEmpty(descriptionResource))
                {
                    Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.CategoryTable.DescriptionResourceMaxLength);
                }
                if (!String.IsNullOrEmpty(friendlyKey))
                {
                    Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.CategoryTable.FriendlyKeyMaxLength);
                }
                if (!String.IsNullOrEmpty(license))
                {
                    Guard.ArgumentAtMost(license.Length, "license", ReportingDatabaseConstants.CategoryTable.LicenseMaxLength);
                }
                // Zero is accepted for sequence and version; only negative values throw.
                Guard.ArgumentIsNonNegative(sequence, "sequence");
                Guard.ArgumentIsNonNegative(version, "version");
                if (!String.IsNullOrEmpty(lastModifiedUser))
                {
                    Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
                }

                // Properties are assigned only after every check has passed, so a failing guard
                // never leaves a partly filled category behind.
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
                LastModifiedUser = lastModifiedUser;
                LastModifiedDateTimeUtc = lastModifiedDateTimeUtc;
            }
            catch (Exception e)
            {
                // Each failure is traced and then rethrown with a bare throw, which keeps the
                // original exception and its stack trace for the caller.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the Category description.
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// Gets the Category description resource.
        /// </summary>
        public String DescriptionResource { get; private set; }

        /// <summary>
        /// Gets the Friendly Key of the Category.
        /// </summary>
        public String FriendlyKey { get; private set; }

        /// <summary>
        /// Gets the Id of the Category.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the IceLib license of the Category.
        /// </summary>
        public String License { get; private set; }

        /// <summary>
        /// Gets the Category name.
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// Gets the Category name resource.
        /// </summary>
        public String NameResource { get; private set; }

        /// <summary>
        /// Gets the sequence of the Category.
        /// </summary>
        public Int32 Sequence { get; private set; }

        /// <summary>
        /// Gets the visiblility of the Category.
        /// </summary>
        public bool IsVisible { get; private set; }

        /// <summary>
        /// Gets the ReportList.
        /// </summary>
        public ReadOnlyCollection<ReportMaster> ReportList
        {
            get
            {
                // Reading the list creates it when empty, so this getter never returns null; a
                // category without reports yields an empty collection.
                if (_ReportList == null)
                {
                    _ReportList = new List<ReportMaster>();
                }
                // A new read-only wrapper is made on each call, but it wraps the live list, so
                // callers cannot change it yet do see later AddToReportList or SetReportList
                // calls.
                return new ReadOnlyCollection<ReportMaster>(_ReportList);
            }
        }

        /// <summary>
        /// Gets the LastModifiedDateTimeUtc.
        /// </summary>
        public DateTime LastModifiedDateTimeUtc { get; internal set; }

        /// <summary>
        /// Gets the LastModifiedUser.
        /// </summary>
        public String LastModifiedUser { get; private set; }

        /// <summary>
        /// Gets the category version.
        /// </summary>
        public Int32 Version { get; private set; }

        /// <summary>
        /// Adds a report to the report list in the category.
        /// </summary>
        /// <param name="reportMaster">Reports to add.</param>
        internal void AddToReportList(ReportMaster reportMaster)
        {
            try
            {
                // A null report throws before the list is touched, so the list never holds null
                // entries added through this method.
                Guard.ArgumentNotNull(reportMaster, "reportMaster");

                if (_ReportList == null)
                {
                    _ReportList = new List<ReportMaster>();
                }

                // No duplicate check is made; the same report can be added twice, and the order of
                // the list is the order of the calls.
                _ReportList.Add(reportMaster);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Sets the report list in the category.
        /// </summary>
        /// <param name="reportMasters">The report masters to set.</param>
        internal void SetReportList(ICollection<ReportMaster> reportMasters)
        {
            try
            {
                Guard.ArgumentNotNull(reportMasters, "reportMasters");

                // Copies the given collection into a new list, so later changes to the caller's
                // collection do not reach this category; the ReportMaster objects themselves are
                // shared, not copied.
                _ReportList = new List<ReportMaster>(reportMasters);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Used to create a copy of the current ReportCategory.
        /// </summary>
        /// <returns>A copy of the current ReportCategory.</returns>
        public object Clone()
        {
            using (TraceTopics.Reporting.scope())
            {

                // The copy goes through the full constructor, so it runs the same argument checks;
                // values already held by this instance pass them again.
                ReportCategory category = new ReportCategory(Id, Name, NameResource, Description, DescriptionResource,
                                                                FriendlyKey, IsVisible, License, Sequence, Version, LastModifiedUser, LastModifiedDateTimeUtc);

                if (ReportList != null)
                {
                    // The copy's report list holds the same ReportMaster instances as this one;
                    // only the list itself is new.
                    category.SetReportList(ReportList);
                }

                return category;
            }
        }

        #endregion
    }
}
