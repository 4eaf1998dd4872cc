using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    #region ReportCategory
    #region AddReportCategoryAsync

    /// <summary>
    /// A class representing the result of the add category operation
    /// </summary>
    internal class AddReportCategoryCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The resulting category which was added.
        /// </summary>
        private readonly ReportCategory _ReportCategory;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddReportCategoryCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="reportCategory">The report category for results.</param>
        /// <param name="error">The error, may be null.</param>
        /// <param name="canceled">The flag to set if results were canceled.</param>
        /// <param name="userState">State of the user.</param>
        public AddReportCategoryCompletedEventArgs(ReportCategory reportCategory, Exception error, bool canceled, Object userState)
            : base(error, canceled, userState)
        {
            // Any validation failure is traced and then rethrown unchanged.
            try
            {
                // Validate results
                if (!canceled && error == null)
                {
                    // A result is required only for a successful outcome. When the operation was
                    // cancelled or failed, a null category is accepted and stored.
                    Guard.ArgumentNotNull(reportCategory, "reportCategory");
                }

                this._ReportCategory = reportCategory;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the <see cref="ReportCategory"/> that resulted from an add report category.
        /// </summary>
        /// <value>The <see cref="ReportCategory"/> result.</value>
        public ReportCategory Result
        {
            get
            {
                // RaiseExceptionIfNecessary throws when Error is set or the operation was
                // cancelled. Result therefore cannot be read after an unsuccessful outcome, even
                // if the field holds a value.
                this.RaiseExceptionIfNecessary();
                return _ReportCategory;
            }
        }
    }

    /// <summary>
    /// Represents the parameters to add a new report category to the reporting database.
    /// </summary>
    internal class AddReportCategoryParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddReportCategoryParameters"/> class.
        /// </summary>
        /// <param name="id">The id of the report category.</param>
        /// <param name="name">The localized name of the report category.</param>
        /// <param name="nameResource">The resources used when localizing the name of the report category.</param>
        /// <param name="description">The localized description of the report category.</param>
        /// <param name="descriptionResource">The resources used when localizing the description of the report category.</param>
        /// <param name="friendlyKey">The user friendly key (similar to a shortcut) of the report category.</param>
        /// <param name="isVisible">The visibility of the report category.</param>
        /// <param name="license">The license required to view the report category.</param>
        public AddReportCategoryParameters(string id, string name, string nameResource, string description, string descriptionResource, string friendlyKey, bool isVisible, string license)
        {
            // Every check runs before any property is assigned, and any exception escapes the
            // constructor, so a partly filled instance is never returned.
            try
            {
                // Name is the only required field here. It must be non-empty and no longer than
                // the table limit. Lengths are string.Length, counted in UTF-16 code units.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.CategoryTable.NameMaxLength);

                // Optional fields are length-checked only when non-empty. Null and empty are both
                // accepted and stored exactly as passed, not turned into one another.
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

                // A null or empty id gets a fresh random Guid. Any other text must parse as a
                // Guid; otherwise new Guid throws FormatException, which is traced and rethrown
                // like the length checks. The parse runs after the length checks.
                Id = string.IsNullOrEmpty(id) ? Guid.NewGuid() : new Guid(id);
                Name = name;
                NameResource = nameResource;
                Description = description;
                DescriptionResource = descriptionResource;
                FriendlyKey = friendlyKey;
                IsVisible = isVisible;
                License = license;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw; 
            }
        }

        /// <summary>
        /// Gets the localized/custom descriptions of the report category.
        /// </summary>
        /// <value>The descriptions.</value>
        public string Description { get; private set; }
        
        /// <summary>
        /// Gets the resource used to localize the description of the report category.
        /// </summary>
        /// <value>The description resource.</value>
        public string DescriptionResource { get; private set; }

        /// <summary>
        /// Gets the user friendly key (similar to a shortcut) of the report category.
        /// </summary>
        /// <value>The friendly key.</value>
        public string FriendlyKey { get; private set; }

        /// <summary>
        /// Gets the id of the report category.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the license required to view the report category.
        /// </summary>
        /// <value>The license.</value>
        public string License { get; private set; }

        /// <summary>
        /// Gets the localized name of the report category.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the resource used to localize the name of the report category.
        /// </summary>
        /// <value>The name resource.</value>
        public string NameResource { get; private set; }

        /// <summary>
        /// Gets the visibility of the report category.
        /// </summary>
        /// <value>The is visible.</value>
        public bool IsVisible { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Only Id and Name appear in the text; the descriptions, resources, key, visibility
            // and license are left out.
            return string.Format("AddReportCategoryParameters: Id={0}, Name={1}", Id, Name);
        }
    }
    #endregion AddReportCategoryAsync
    #endregion ReportCategory

    #region ReportCustomData
    #region AddReportCustomDataAsync

    /// <summary>
    /// Class used to pass the results back to the event handler.
    /// </summary>
    internal class AddReportCustomDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The resulting custom data which was added.
        /// </summary>
        private readonly ReportCustomData _ReportCustomData;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddReportCustomDataCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="reportCustomData">The report custom data.</param>
        /// <param name="error">The error, may be null.</param>
        /// <param name="canceled">The flag to set if results were canceled.</param>
        /// <param name="userState">State of the user.</param>
        public AddReportCustomDataCompletedEventArgs(ReportCustomData reportCustomData, Exception error, bool canceled, Object userState)
            : base(error, canceled, userState)
        {
            // Validation failures are traced before being rethrown unchanged.
            try
            {
                // Validate results
                if (!canceled && error == null)
                {
                    // Custom data is required only on success; a null is accepted when the
                    // operation was cancelled or failed.
                    Guard.ArgumentNotNull(reportCustomData, "reportCustomData");
                }

                this._ReportCustomData = reportCustomData;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the <see cref="ReportCustomData"/> that resulted from an add report custom data.
        /// </summary>
        /// <value>The result.</value>
        public ReportCustomData Result
        {
            get
            {
                // Throws for a failed or cancelled operation, so Result is only readable after
                // success.
                this.RaiseExceptionIfNecessary();
                return _ReportCustomData;
            }
        }
    }

    /// <summary>
    /// Represents the parameters to add new report custom data to the reporting database.
    /// </summary>
    internal class AddReportCustomDataParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddReportCustomDataParameters"/> class.
        /// </summary>
        /// <param name="id">The id of the report custom data.</param>
        /// <param name="name">The name of the report custom data.</param>
        /// <param name="description">The description of the report custom data.</param>
        /// <param name="reportId">The report id.</param>
        /// <param name="data">The data of the report custom data.</param>
        /// <param name="encrypted">If set to <c>true</c> then the data is encrypted.</param>
        public AddReportCustomDataParameters(string id, string name, string description, Guid reportId, string data, bool encrypted)
        {
            try
            {
                // Name is required and length-limited. Description and data are optional and
                // checked only when non-empty.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.CustomDataTable.NameMaxLength);
                if (!string.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.CustomDataTable.DescriptionMaxLength);
                }

                if (!string.IsNullOrEmpty(data))
                {
                    // The limit applies to the string exactly as passed. Nothing here encrypts or
                    // decrypts it; the encrypted flag is only recorded in IsEncrypted.
                    Guard.ArgumentAtMost(data.Length, "data", ReportingDatabaseConstants.CustomDataTable.DataMaxLength);
                }

                // Same id rule as for categories: null or empty gives a new Guid, and other text
                // must parse or a FormatException is thrown.
                Id = string.IsNullOrEmpty(id) ? Guid.NewGuid() : new Guid(id);
                Name = name;
                Description = description;
                // ReportId is not checked, so Guid.Empty is accepted.
                ReportId = reportId;
                Data = data;
                IsEncrypted = encrypted;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public string Data { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is encrypted.
        /// </summary>
        /// <value><c>true</c> if this instance is encrypted; otherwise, <c>false</c>.</value>
        public bool IsEncrypted { get; private set; }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the report id.
        /// </summary>
        /// <value>The report id.</value>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Data and Description are left out of the text, as is the encrypted flag.
            return string.Format("AddReportCustomDataParameters: Id={0}, ReportID={1}, Name={2}", Id, ReportId, Name);
        }
    }

    #endregion AddReportCustomDataAsync
    #endregion ReportCustomData

    #region ReportFlexibleColumn
    #region AddReportFlexibleColumnAsync

    /// <summary>
    /// Class used to pass the results of adding a report flexible column back to the event handler.
    /// </summary>
    internal class AddReportFlexibleColumnCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The resulting flexible report column which was added.
        /// </summary>
        private readonly ReportFlexibleColumn _ReportFlexibleColumn;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddReportFlexibleColumnCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="reportFlexibleColumn">The report flexible column.</param>
        /// <param name="error">The error, may be null.</param>
        /// <param name="canceled">The flag to set if results were canceled.</param>
        /// <param name="userState">State of the user.</param>
        public AddReportFlexibleColumnCompletedEventArgs(ReportFlexibleColumn reportFlexibleColumn, Exception error, bool canceled, Object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // Validate results
                if (!canceled && error == null)
                {
                    // The flexible column is required only for a successful outcome.
                    Guard.ArgumentNotNull(reportFlexibleColumn, "reportFlexibleColumn");
                }

                this._ReportFlexibleColumn = reportFlexibleColumn;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the <see cref="ReportFlexibleColumn"/> that resulted from an add report flexible column.
        /// </summary>
        /// <value>The result.</value>
        public ReportFlexibleColumn Result
        {
            get
            {
                // Throws for a failed or cancelled operation, so Result is only readable after
                // success.
                this.RaiseExceptionIfNecessary();
                return _ReportFlexibleColumn;
            }
        }
    }

    /// <summary>
    /// The parameters to add a report flexible column.
    /// </summary>
    internal class AddReportFlexibleColumnParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddReportFlexibleColumnParameters"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="nameResource">The name resource.</param>
        /// <param name="description">The description.</param>
        /// <param name="descriptionResource">The description resource.</param>
        /// <param name="reportId">The report id.</param>
        /// <param name="columnName">Name of the column.</param>
        public AddReportFlexibleColumnParameters(string id, string name, string nameResource, string description, string descriptionResource, Guid reportId, string columnName)
        {
            try
            {
                // Name is required and length-limited. The resources and description are optional
                // and checked only when non-empty.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.FlexibleColumnTable.NameMaxLength);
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

                // Unlike the other text fields after name, the column name is required and must
                // fit the flexible column name limit.
                Guard.ArgumentNotNullOrEmptyString(columnName, "columnName");
                Guard.ArgumentAtMost(columnName.Length, "columnName", ReportingDatabaseConstants.FlexibleColumnTable.FlexibleColumnNameMaxLength);

                // Same id rule as the other parameter classes: null or empty gives a new Guid, and
                // other text must parse or a FormatException is thrown.
                Id = string.IsNullOrEmpty(id) ? Guid.NewGuid() : new Guid(id);
                Name = name;
                NameResource = nameResource;
                Description = description;
                DescriptionResource = descriptionResource;
                // ReportId is not checked, so Guid.Empty is accepted.
                ReportId = reportId;
                ColumnName = columnName;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the name of the column.
        /// </summary>
        /// <value>The name of the column.</value>
        public string ColumnName { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the description resource.
        /// </summary>
        /// <value>The description resource.</value>
        public string DescriptionResource { get; private set; }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the name resource.
        /// </summary>
        /// <value>The name resource.</value>
        public string NameResource { get; private set; }

        /// <summary>
        /// Gets the report id.
        /// </summary>
        /// <value>The report id.</value>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // ColumnName, the descriptions and the resources are left out of the text.
            return string.Format("AddReportFlexibleColumnParameters: Id={0}, ReportID={1}, Name={2}", Id, ReportId, Name);
        }
    }
    #endregion AddReportFlexibleColumnAsync
    #endregion ReportFlexibleColumn
}
