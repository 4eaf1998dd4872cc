/*
 * Holds one report's settings plus five child lists: custom data, flexible columns, parameters,
 * sections and tables. Loaders fill the lists through the Add and Set methods. The constructor
 * checks required and length-bounded values against ReportingDatabaseConstants limits before it
 * stores anything, and traces and rethrows any failure. Child lists are created on first use and
 * are exposed only as read-only wrappers. Clone rebuilds the settings through the same constructor
 * and copies each list into the new instance, while the child objects themselves are shared.
 */
namespace PELMEDEX.IceLib.Reporting.Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Stores the ReportMaster data while being pulled from or written to the hdb.
    /// </summary>
    internal class ReportMaster : ICloneable
    {
        #region Fields

        /// <summary>
        /// These five backing lists stay null until a getter, Add method or Set method first needs
        /// them, so code inside the class must not assume they exist.
        /// </summary>
        private List<ReportCustomData> _CustomDataList;
        private List<ReportFlexibleColumn> _FlexibleColumnList;
        private List<ReportParameter> _ParameterList;
        private List<ReportSection> _SectionList;
        private List<ReportTable> _TableList;

        #endregion //Fields

        #region Construction

        /// <summary>
        /// Only name must be non-empty. The other strings may be null or empty, which skips their
        /// length check, except assemblyName, className and icDataSource (see below). The enum,
        /// bool and DateTime arguments are stored without checks.
        /// </summary>
        public ReportMaster(
            Guid id,
            Guid categoryId,
            int dsKey,
            string name,
            string nameResource,
            string description,
            string descriptionResource,
            string subTitle,
            string subTitleResource,
            string friendlyKey,
            string linkedReportFriendlyKey,
            string assemblyName,
            string className,
            string reportXml,
            string logoFile,
            Orientation orientation,
            int maximumRows,
            DateTime lastRunDateTimeUtc,
            string lastRunUserId,
            int runCount,
            bool isLocked,
            bool isVisible,
            string icDataSource,
            string storedProcedure,
            string storedProcedureCount,
            string storedProcedureSample,
            ReportType reportType,
            string license,
            string parameterPageHelpId,
            string reportPageHelpId,
            bool allowParameterEdit,
            bool allowCount,
            bool requireAcl,
            int sequence,
            string notes,
            bool isReleased,
            int version,
            string lastModifiedUser,
            DateTime lastModifiedDateTimeUtc,
            int timeoutPeriod,
            string reportFilename) 
        {
            // Every check runs before the first property assignment, so a rejected argument fails
            // before any state is stored. The catch block is only for tracing: it logs the
            // exception and lets it continue to the caller.
            try
            {
                // Guard arguments
                Guard.ArgumentNotNull(Id, "id");
                Guard.ArgumentNotNull(categoryId, "categoryId");
                // name is the only string that must be non-empty. Its length is then bounded by
                // the report table's name limit.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.ReportTable.NameMaxLength);

                // Optional text fields all follow one pattern: null or "" skips the check, and any
                // other value must fit its column limit. For example, a nameResource of length 0
                // is stored as given, while one longer than NameResourceMaxLength throws.
                if (!string.IsNullOrEmpty(nameResource))
                {
                    Guard.ArgumentAtMost(
                        nameResource.Length, "nameResource", ReportingDatabaseConstants.ReportTable.NameResourceMaxLength);
                }

                if (!string.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(
                        description.Length, "description", ReportingDatabaseConstants.ReportTable.DescriptionMaxLength);
                }

                if (!string.IsNullOrEmpty(descriptionResource))
                {
                    Guard.ArgumentAtMost(
                        descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.ReportTable.DescriptionResourceMaxLength);
                }

                if (!string.IsNullOrEmpty(subTitle))
                {
                    Guard.ArgumentAtMost(
                        subTitle.Length, "subTitle", ReportingDatabaseConstants.ReportTable.SubtitleMaxLength);
                }

                if (!string.IsNullOrEmpty(subTitleResource))
                {
                    Guard.ArgumentAtMost(
                        subTitleResource.Length, "subTitleResource", ReportingDatabaseConstants.ReportTable.SubtitleResourceMaxLength);
                }

                if (!string.IsNullOrEmpty(friendlyKey))
                {
                    Guard.ArgumentAtMost(
                        friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ReportTable.FriendlyKeyMaxLength);
                }

                if (!string.IsNullOrEmpty(linkedReportFriendlyKey))
                {
                    Guard.ArgumentAtMost(
                        linkedReportFriendlyKey.Length, "linkedReportFriendlyKey", ReportingDatabaseConstants.ReportTable.LinkedReportFriendlyKeyMaxLength);
                }

                // There is no null or empty check here. An empty assemblyName or className passes
                // as length 0, but a null value fails when .Length is read, before any property is
                // set.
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

                if (!string.IsNullOrEmpty(lastRunUserId))
                {
                    Guard.ArgumentAtMost(lastRunUserId.Length, "lastRunUserId", ReportingDatabaseConstants.ReportTable.LastRunUserIdMaxLength);
                }

                // icDataSource has the same unguarded Length read as assemblyName, so an empty
                // value is accepted and a null value is not.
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

                // The license string is only measured when it has at least one character. Null and
                // "" are stored as given and are not rejected.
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

                // Of the numeric inputs, only version and timeoutPeriod are range-checked here.
                // dsKey, maximumRows, runCount and sequence are stored as given.
                Guard.ArgumentIsNonNegative(version, "version");
                if (!string.IsNullOrEmpty(lastModifiedUser))
                {
                    // The last-modified-user limit comes from BaseTable, the same constant that
                    // ReportParameter, ReportSection and ReportTable use, not from a ReportTable
                    // constant.
                    Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
                }

                Guard.ArgumentIsNonNegative(timeoutPeriod, "timeoutPeriod");

                // Assignments start only after all checks pass. Several properties are named
                // differently from their parameters: maximumRows goes to MaxRows, icDataSource to
                // ICDataSource, dsKey to DSKey and reportFilename to FileName.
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
                Sequence = sequence;
                Notes = notes;
                IsReleased = isReleased;
                Version = version;
                LastModifiedUser = lastModifiedUser;
                LastModifiedDateTimeUtc = lastModifiedDateTimeUtc;
                TimeoutPeriod = timeoutPeriod;
                FileName = reportFilename;
            }
            catch (Exception e)
            {
                // The exception is traced under the Reporting topic and rethrown with a bare
                // throw, so the caller receives the original exception object and stack trace.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// All scalar properties except LastModifiedDateTimeUtc have private setters, so outside
        /// the constructor an instance changes only through its child lists and that timestamp.
        /// </summary>
        public bool AllowCount { get; private set; }
        public bool AllowParameterEdit { get; private set; }
        public string AssemblyName { get; private set; }
        public Guid CategoryId { get; private set; }
        public string ClassName { get; private set; }
        public int DSKey { get; private set; }
        public string Description { get; private set; }
        public string DescriptionResource { get; private set; }
        public string FileName { get; private set; }
        public string FriendlyKey { get; private set; }
        public string LinkedReportFriendlyKey { get; private set; }
        public string ICDataSource { get; private set; }
        public Guid Id { get; private set; }
        public DateTime LastRunDateTimeUtc { get; private set; }
        public string LastRunUserId { get; private set; }
        public string License { get; private set; }
        public bool IsLocked { get; private set; }
        public bool IsReleased { get; private set; }
        public string LogoFile { get; private set; }
        public int MaxRows { get; private set; }
        public string Name { get; private set; }
        public string NameResource { get; private set; }
        public string Notes { get; private set; }
        public Orientation Orientation { get; private set; }
        public string ParameterPageHelpId { get; private set; }
        public string ReportPageHelpId { get; private set; }
        public ReportType ReportType { get; private set; }
        public string ReportXml { get; private set; }
        public bool RequireAcl { get; private set; }
        public int RunCount { get; private set; }
        public int Sequence { get; private set; }
        public string StoredProcedure { get; private set; }
        public string StoredProcedureCount { get; private set; }
        public string StoredProcedureSample { get; private set; }
        public string SubTitle { get; private set; }
        public string SubTitleResource { get; private set; }
        public int TimeoutPeriod { get; private set; }
        public bool IsVisible { get; private set; }
        /// <summary>
        /// This is the only property with an internal setter, so other code in this assembly can
        /// restamp it after construction. Clone copies whatever value it holds at that moment.
        /// </summary>
        public DateTime LastModifiedDateTimeUtc { get; internal set; }
        public string LastModifiedUser { get; private set; }
        public int Version { get; private set; }

        /// <summary>
        /// Each read creates the backing list if needed and returns a new ReadOnlyCollection that
        /// wraps the live list. The result is never null and callers cannot modify it. Items added
        /// later through AddToCustomDataList appear in a wrapper that was already returned. After
        /// SetCustomDataList replaces the list, older wrappers keep showing the old list.
        /// </summary>
        public ReadOnlyCollection<ReportCustomData> CustomDataList
        {
            get
            {
                if (_CustomDataList == null)
                {
                    _CustomDataList = new List<ReportCustomData>();
                }

                return new ReadOnlyCollection<ReportCustomData>(_CustomDataList);
            }
        }

        /// <summary>
        /// Uses the same create-on-read and wrap pattern as CustomDataList. A wrapper tracks later
        /// AddToFlexibleColumnList calls but not a later SetFlexibleColumnList.
        /// </summary>
        public ReadOnlyCollection<ReportFlexibleColumn> FlexibleColumnList
        {
            get
            {
                if (_FlexibleColumnList == null)
                {
                    _FlexibleColumnList = new List<ReportFlexibleColumn>();
                }

                return new ReadOnlyCollection<ReportFlexibleColumn>(_FlexibleColumnList);
            }
        }

        /// <summary>
        /// Uses the same create-on-read and wrap pattern. Wrappers see appends but not a list
        /// replaced by SetParameterList.
        /// </summary>
        public ReadOnlyCollection<ReportParameter> ParameterList
        {
            get
            {
                if (_ParameterList == null)
                {
                    _ParameterList = new List<ReportParameter>();
                }

                return new ReadOnlyCollection<ReportParameter>(_ParameterList);
            }
        }

        /// <summary>
        /// Uses the same create-on-read and wrap pattern. Wrappers see appends but not a list
        /// replaced by SetSectionList.
        /// </summary>
        public ReadOnlyCollection<ReportSection> SectionList
        {
            get
            {
                if (_SectionList == null)
                {
                    _SectionList = new List<ReportSection>();
                }

                return new ReadOnlyCollection<ReportSection>(_SectionList);
            }
        }

        /// <summary>
        /// Uses the same create-on-read and wrap pattern. Wrappers see appends but not a list
        /// replaced by SetTableList.
        /// </summary>
        public ReadOnlyCollection<ReportTable> TableList
        {
            get
            {
                if (_TableList == null)
                {
                    _TableList = new List<ReportTable>();
                }

                return new ReadOnlyCollection<ReportTable>(_TableList);
            }
        }
      #endregion

        #region Methods

        /// <summary>
        /// Appends without a duplicate check, so adding the same object twice stores it twice; only
        /// a null item is rejected. The backing list is created here if no getter or Set call has
        /// made it yet.
        /// </summary>
        internal void AddToCustomDataList(ReportCustomData reportCustomData)
        {
            try
            {
                Guard.ArgumentNotNull(reportCustomData, "reportCustomData");

                if (_CustomDataList == null)
                {
                    _CustomDataList = new List<ReportCustomData>();
                }

                _CustomDataList.Add(reportCustomData);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Replaces the whole list with a new List copied from the argument, so later changes to
        /// the passed collection do not reach this instance. Items inside are not null-checked, and
        /// an empty collection results in an empty list rather than null.
        /// </summary>
        internal void SetCustomDataList(ICollection<ReportCustomData> reportCustomDatas)
        {
            try
            {
                Guard.ArgumentNotNull(reportCustomDatas, "reportCustomDatas");

                _CustomDataList = new List<ReportCustomData>(reportCustomDatas);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Follows the same pattern as AddToCustomDataList: null is rejected, duplicates are kept,
        /// and the list is created on first use.
        /// </summary>
        internal void AddToFlexibleColumnList(ReportFlexibleColumn reportFlexibleColumn)
        {
            try
            {
                Guard.ArgumentNotNull(reportFlexibleColumn, "reportFlexibleColumn");

                if (_FlexibleColumnList == null)
                {
                    _FlexibleColumnList = new List<ReportFlexibleColumn>();
                }

                _FlexibleColumnList.Add(reportFlexibleColumn);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Copies into a fresh list, so the caller's collection and any earlier read-only wrapper
        /// are detached from this instance's list from now on.
        /// </summary>
        internal void SetFlexibleColumnList(ICollection<ReportFlexibleColumn> reportFlexibleColumns)
        {
            try
            {
                Guard.ArgumentNotNull(reportFlexibleColumns, "reportFlexibleColumns");

                _FlexibleColumnList = new List<ReportFlexibleColumn>(reportFlexibleColumns);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Appends one parameter in call order. Nothing here sorts by Sequence or checks that the
        /// parameter's ReportId matches this report's Id.
        /// </summary>
        internal void AddToParameterList(ReportParameter reportParameter)
        {
            try
            {
                Guard.ArgumentNotNull(reportParameter, "reportParameter");

                if (_ParameterList == null)
                {
                    _ParameterList = new List<ReportParameter>();
                }

                _ParameterList.Add(reportParameter);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Copies the given parameters into a new list in the collection's enumeration order. A
        /// null collection is traced and rethrown, and null elements are copied in unchecked.
        /// </summary>
        internal void SetParameterList(ICollection<ReportParameter> reportParameters)
        {
            try
            {
                Guard.ArgumentNotNull(reportParameters, "reportParameters");

                _ParameterList = new List<ReportParameter>(reportParameters);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Appends one section in call order, with no check for duplicates or for a matching
        /// ReportId.
        /// </summary>
        internal void AddToSectionList(ReportSection reportSection)
        {
            try
            {
                Guard.ArgumentNotNull(reportSection, "reportSection");

                if (_SectionList == null)
                {
                    _SectionList = new List<ReportSection>();
                }

                _SectionList.Add(reportSection);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Copies the given sections into a new list that replaces any existing one. Earlier
        /// wrappers from SectionList keep the old contents.
        /// </summary>
        internal void SetSectionList(ICollection<ReportSection> reportSections)
        {
            try
            {
                Guard.ArgumentNotNull(reportSections, "reportSections");

                _SectionList = new List<ReportSection>(reportSections);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Appends one table in call order, with no check for duplicates, matching ReportId or
        /// ordering by Sequence.
        /// </summary>
        internal void AddToTableList(ReportTable reportTable)
        {
            try
            {
                Guard.ArgumentNotNull(reportTable, "reportTable");

                if (_TableList == null)
                {
                    _TableList = new List<ReportTable>();
                }

                _TableList.Add(reportTable);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Copies the given tables into a new list that replaces any existing one. A null argument
        /// is traced and rethrown.
        /// </summary>
        internal void SetTableList(ICollection<ReportTable> reportTables)
        {
            try
            {
                Guard.ArgumentNotNull(reportTables, "reportTables");

                _TableList = new List<ReportTable>(reportTables);
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Builds a copy whose settings go back through the constructor, so the same argument
        /// checks run again and any failure is traced and thrown from here. The child lists in the
        /// copy are new List objects, but the items in them are the same instances as in the
        /// source. Adding to or replacing a list on one copy does not affect the other, while a
        /// change made to a shared item is seen by both.
        /// </summary>
        public object Clone()
        {
            // The trace scope is disposed when the using block ends, whether the method returns
            // normally or the constructor throws.
            using (ScopeTrace scope = TraceTopics.Reporting.scope())
            {
                // Create a new ReportMaster instance.
                ReportMaster clone = new ReportMaster(
                    Id, CategoryId, DSKey, Name, NameResource, Description, DescriptionResource, SubTitle, SubTitleResource,
                    FriendlyKey, LinkedReportFriendlyKey, AssemblyName, ClassName, ReportXml, LogoFile, Orientation,
                    MaxRows, LastRunDateTimeUtc, LastRunUserId, RunCount, IsLocked, IsVisible, ICDataSource,
                    StoredProcedure, StoredProcedureCount, StoredProcedureSample, ReportType, License, ParameterPageHelpId,
                    ReportPageHelpId, AllowParameterEdit, AllowCount, RequireAcl, Sequence, Notes, IsReleased,
                    Version, LastModifiedUser, LastModifiedDateTimeUtc, TimeoutPeriod, FileName);

                // Copy the sub object lists to the report master clone
                if (CustomDataList != null)
                {
                    // Each getter returns a non-null read-only wrapper, which SetCustomDataList
                    // copies into a new list. If the source had no list yet, the getter first
                    // creates an empty one, and the clone receives an empty list too.
                    clone.SetCustomDataList(CustomDataList);
                }

                if (FlexibleColumnList != null)
                {
                    clone.SetFlexibleColumnList(FlexibleColumnList);
                }

                if (ParameterList != null)
                {
                    clone.SetParameterList(ParameterList);
                }

                if (SectionList != null)
                {
                    clone.SetSectionList(SectionList);
                }

                if (TableList != null)
                {
                    clone.SetTableList(TableList);
                }

                // The result is typed as object for ICloneable, so callers must cast it back to
                // ReportMaster.
                return clone;
            }
        }

        #endregion Methods
    }
}
