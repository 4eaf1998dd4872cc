/*
 * Collects the string names and numeric limits that the reporting metadata code uses with the IC
 * database: stored procedure names, table and column names, and maximum text lengths. Each table
 * has its own nested class, and BaseTable holds what they share. All eight table classes copy
 * their last-modified user, last-modified date and version field names from BaseTable, so those
 * three names are defined once. The MaxLength values are the limits that constructors such as
 * ReportCategory and ReportFlexibleColumn pass to Guard.ArgumentAtMost, so changing one changes
 * what those constructors accept.
 */
using System;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Reporting Database Constants.
    /// </summary>
    internal class ReportingDatabaseConstants
    {
        // General
        public static readonly String NoLicenseRequired = "_NO_LICENSE_REQUIRED_";
        /// <summary>
        /// NoLicenseRequired and DataSource sit on the outer class, not in a table class. Callers
        /// reach them as ReportingDatabaseConstants.NoLicenseRequired and
        /// ReportingDatabaseConstants.DataSource.
        /// </summary>
        public static readonly String DataSource = "ICDS:IC Tracker";

        /// <summary>
        /// Reporting Base Table.
        /// </summary>
        internal class BaseTable
        {
            /// <summary>
            /// The transaction provider name sits in BaseTable beside the shared fields, not in any
            /// single table class.
            /// </summary>
            public static readonly String TransProvider = "PELMEDEX.I3DBTranSPProvider.1";

            /// <summary>
            /// Each metadata constructor in this document (category, custom data, flexible column
            /// and system settings) applies this limit to lastModifiedUser, but only when that
            /// argument is not empty. A 101-character user name is rejected.
            /// </summary>
            public static readonly Int32 LastModifiedUserMaxLength = 100;

            /// <summary>
            /// These three names feed the LastModifiedUserField, LastModifiedDateField and
            /// VersionField of all eight table classes. Renaming one here renames it everywhere.
            /// </summary>
            public static readonly String LastModifiedUserField = "last_modified_user";
            public static readonly String LastModifiedDateField = "last_modified_dateUTC";
            public static readonly String VersionField = "version";

            /// <summary>
            /// The value is in seconds, so 300 means five minutes. It is declared as int, while the
            /// other numbers use Int32; both are the same type.
            /// </summary>
            public static readonly int ReportConfigTranProviderTimeoutSeconds = 300;
        }

        /// <summary>
        /// Report Category Table.
        /// </summary>
        internal class CategoryTable
        {
            // Columns
            public static readonly Int32 NameMaxLength = 50;
            /// <summary>
            /// Each resource field has the same limit as its plain counterpart: 50 for the name
            /// pair and 1024 for the description pair.
            /// </summary>
            public static readonly Int32 NameResourceMaxLength = 50;
            public static readonly Int32 DescriptionMaxLength = 1024;
            public static readonly Int32 DescriptionResourceMaxLength = 1024;
            /// <summary>
            /// ReportCategory checks license only when it holds text, so a category with no license
            /// text passes the 500-character limit.
            /// </summary>
            public static readonly Int32 LicenseMaxLength = 500;
            public static readonly Int32 FriendlyKeyMaxLength = 50;

            // Table
            public static readonly String TableName = "dbo.RPT_categories";
            /// <summary>
            /// Query, update, insert and delete each go through their own named stored procedure.
            /// Each string must match the database procedure name exactly, including any numeric
            /// suffix.
            /// </summary>
            public static readonly String GetCategoriesSproc = "sprpt_query_all_categories_2";
            public static readonly String UpdateCategorySproc = "sprpt_update_category_by_id";
            public static readonly String AddCategorySproc = "sprpt_insert_category";
            public static readonly String DeleteCategorySproc = "sprpt_delete_category_by_id";

            /// <summary>
            /// The id column is category_id here. Plain names such as name and description repeat
            /// across tables, so code must take them from the right nested class.
            /// </summary>
            public static readonly String IdField = "category_id";
            public static readonly String NameField = "name";
            public static readonly String NameResourceField = "name_resource";
            public static readonly String DescriptionField = "description";
            public static readonly String DescriptionResourceField = "description_resource";
            public static readonly String LicenseField = "license";
            public static readonly String VisibleField = "is_visible";
            /// <summary>
            /// The sequence column is seqno, the same name that ParameterTable, ReportTable and
            /// TableTable use.
            /// </summary>
            public static readonly String SequenceField = "seqno";
            public static readonly String FriendlyKeyField = "friendly_key";
            /// <summary>
            /// ReleaseVersionField is separate from VersionField below: release_version and version
            /// are two different columns.
            /// </summary>
            public static readonly String ReleaseVersionField = "release_version";

            /// <summary>
            /// These are copied from BaseTable. BaseTable is a separate class, so its static fields
            /// are initialized before they are read here, and these fields never pick up a null.
            /// </summary>
            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;
        }

        /// <summary>
        /// Report CustomData Table.
        /// </summary>
        internal class CustomDataTable
        {
            // Columns
            public static readonly Int32 NameMaxLength = 50;
            /// <summary>
            /// Data allows 2048 chars, twice the description limit. ReportCustomData checks the
            /// length of data as it is passed, whether or not isEncrypted is set.
            /// </summary>
            public static readonly Int32 DescriptionMaxLength = 1024;
            public static readonly Int32 DataMaxLength = 2048;

            // Table
            public static readonly String TableName = "dbo.RPT_custom_data";
            /// <summary>
            /// The four procedure names follow the same query, update-by-id, insert and
            /// delete-by-id pattern as the other tables.
            /// </summary>
            public static readonly String GetCustomDataSproc = "sprpt_query_all_customdata_2";
            public static readonly String UpdateCustomDataSproc = "sprpt_update_customdata_by_id";
            public static readonly String AddCustomDataSproc = "sprpt_insert_customdata";
            public static readonly String DeleteCustomDataSproc = "sprpt_delete_customdata_by_id";

            public static readonly String NameField = "name";
            public static readonly String DescriptionField = "description";
            /// <summary>
            /// The id column is custom_data_id, while the payload column is custom_data.
            /// ReportIdField is report_id, the same string that ReportTable uses for its own
            /// IdField.
            /// </summary>
            public static readonly String IdField = "custom_data_id";
            public static readonly String ReportIdField = "report_id";
            public static readonly String CustomDataField = "custom_data";
            public static readonly String EncryptedField = "encrypted";
            public static readonly String ReleaseVersionField = "release_version";

            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;
        }

        /// <summary>
        /// Flexible Column Table.
        /// </summary>
        internal class FlexibleColumnTable
        {
            // Columns
            public static readonly Int32 NameMaxLength = 50;
            /// <summary>
            /// These are the limits that the ReportFlexibleColumn constructor checks: 50 for the
            /// name and resource, and 1024 for the description and its resource.
            /// </summary>
            public static readonly Int32 NameResourceMaxLength = 50;
            public static readonly Int32 DescriptionMaxLength = 1024;
            public static readonly Int32 DescriptionResourceMaxLength = 1024;
            /// <summary>
            /// This caps columnName. Unlike the optional fields, columnName is always checked
            /// because it must be present.
            /// </summary>
            public static readonly Int32 FlexibleColumnNameMaxLength = 50;

            // Table
            public static readonly String TableName = "dbo.RPT_flexible_columns";
            /// <summary>
            /// The procedure names spell the table as flexcolumn, while the table name below spells
            /// it out in full. Each string must match the database exactly.
            /// </summary>
            public static readonly String GetFlexibleColumnsSproc = "sprpt_query_all_flexcolumns_2";
            public static readonly String UpdateFlexibleColumnsSproc = "sprpt_update_flexcolumn_by_id";
            public static readonly String AddFlexibleColumnsSproc = "sprpt_insert_flexcolumn";
            public static readonly String DeleteFlexibleColumnsSproc = "sprpt_delete_flexcolumn_by_id";

            /// <summary>
            /// The id column is flexible_columns_id, in the plural, like the table name
            /// RPT_flexible_columns.
            /// </summary>
            public static readonly String IdField = "flexible_columns_id";
            public static readonly String ReportIdField = "report_id";
            public static readonly String NameField = "name";
            public static readonly String NameResourceField = "name_resource";
            public static readonly String DescriptionField = "description";
            public static readonly String DescriptionResourceField = "description_resource";
            /// <summary>
            /// The string column_name is also what ParameterTable.ColumnNameField holds.
            /// </summary>
            public static readonly String ColumnNameField = "column_name";
            public static readonly String ReleaseVersionField = "release_version";

            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;
        }

        /// <summary>
        /// Parameter Table.
        /// </summary>
        internal class ParameterTable
        {
            /// <summary>
            /// These parameter procedures follow the same query, update, insert and delete naming
            /// pattern as the other tables.
            /// </summary>
            public static readonly String GetParametersSproc = "sprpt_query_all_parameters_2";
            public static readonly String UpdateParametersSproc = "sprpt_update_parameter_by_id";
            public static readonly String AddParametersSproc = "sprpt_insert_parameter";
            public static readonly String DeleteParametersSproc = "sprpt_delete_parameter_by_id";

            // Result sets and output rows: an output value comes back in Tables[0] at the row of its
            // parameter slot; the parameter rows come back in the second result set. The add
            // procedure assigns the sequence in its output slot 2, which the add path reads into
            // the sequence position (as the category add does).
            public static readonly Int32 GetParametersResultSetIndexParametersTable = 1;
            /// <summary>
            /// Add and update each have their own last-modified date slot, 30 and 31. Update puts
            /// its save result in the next slot, 32. These positions follow the procedures'
            /// parameter order, so reordering those parameters moves the positions.
            /// </summary>
            public static readonly Int32 AddParametersSprocReturnIndexLastModifiedDate = 30;
            public static readonly Int32 AddParametersSprocReturnIndexSequence = 2;
            public static readonly Int32 UpdateParametersSprocReturnIndexLastModifiedDate = 31;
            public static readonly Int32 UpdateParametersSprocReturnIndexSaveResult = 32;

            public static readonly String TableName = "dbo.RPT_parameters";
            public static readonly String NameField = "name";
            public static readonly String NameResourceField = "name_resource";
            public static readonly String DescriptionField = "description";
            public static readonly String DescriptionResourceField = "description_resource";
            public static readonly String IdField = "parameter_id";
            public static readonly String ReportIdField = "report_id";
            public static readonly String FriendlyKeyField = "friendly_key";
            public static readonly String SequenceField = "seqno";
            /// <summary>
            /// The assembly and class name pairs for the parameter and for its user control are
            /// stored in four separate columns, and each is limited to 255 below.
            /// </summary>
            public static readonly String AssemblyNameField = "assembly_name";
            public static readonly String ClassNameField = "class_name";
            public static readonly String UserControlAssemblyNameField = "user_control_assembly_name";
            public static readonly String UserControlClassNameField = "user_control_class_name";
            public static readonly String SourceField = "source";
            public static readonly String DataTypeField = "data_type";
            public static readonly String DefaultValueField = "default_value";
            public static readonly String MaxUsedField = "max_used";
            public static readonly String ColumnNameField = "column_name";
            /// <summary>
            /// Column_name2 is a second column-name field with its own limit, ColumnName2MaxLength,
            /// which is also 50.
            /// </summary>
            public static readonly String ColumnName2Field = "column_name2";
            public static readonly String ConvertDateToUtcNameField = "convert_date_to_utc";
            public static readonly String ParameterTypeField = "parameter_type";
            /// <summary>
            /// Each of the three custom data columns allows 2048 chars, the same as
            /// CustomDataTable.DataMaxLength.
            /// </summary>
            public static readonly String CustomData1Field = "custom_data_1";
            public static readonly String CustomData2Field = "custom_data_2";
            public static readonly String CustomData3Field = "custom_data_3";
            public static readonly String LicenseField = "license";
            /// <summary>
            /// These flag columns hold the allow and display options for a parameter row, next to
            /// the required and visible flags.
            /// </summary>
            public static readonly String AllowSampleField = "allow_sample";
            public static readonly String AllowOrField = "allow_or";
            public static readonly String AllowAndField = "allow_and";
            public static readonly String DisplayByDefaultField = "display_by_default";
            public static readonly String IsRequiredField = "is_required";
            public static readonly String IsVisibleField = "is_visible";
            public static readonly String ReleaseVersionField = "release_version";

            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;

            public static readonly Int32 NameMaxLength = 50;
            public static readonly Int32 NameResourceMaxLength = 50;
            public static readonly Int32 DescriptionMaxLength = 1024;
            public static readonly Int32 DescriptionResourceMaxLength = 1024;
            public static readonly Int32 FriendlyKeyMaxLength = 50;
            /// <summary>
            /// Assembly and class names allow 255 chars here but only 100 in ReportTable, so the
            /// same kind of value has a different limit in each table.
            /// </summary>
            public static readonly Int32 AssemblyNameMaxLength = 255;
            public static readonly Int32 ClassNameMaxLength = 255;
            public static readonly Int32 UserControlAssemblyNameMaxLength = 255;
            public static readonly Int32 UserControlClassNameMaxLength = 255;
            /// <summary>
            /// DefaultValueNameMaxLength limits the default_value column to 1024 chars.
            /// </summary>
            public static readonly Int32 DefaultValueNameMaxLength = 1024;
            public static readonly Int32 ColumnNameMaxLength = 50;
            public static readonly Int32 ColumnName2MaxLength = 50;
            /// <summary>
            /// The license limit of 500 matches CategoryTable and ReportTable.
            /// </summary>
            public static readonly Int32 LicenseMaxLength = 500;
            public static readonly Int32 CustomData1MaxLength = 2048;
            public static readonly Int32 CustomData2MaxLength = 2048;
            public static readonly Int32 CustomData3MaxLength = 2048;
        }

        /// <summary>
        /// Report System Settings Table.
        /// </summary>
        internal class ReportSystemSettingTable
        {
            // columns
            public static readonly Int32 SystemLogoFileMaxLength = 1024;

            // Table
            public static readonly String AddSystemSettingSproc = "sprpt_insert_system_setting";
            /// <summary>
            /// Each string must match its database procedure name exactly. The update procedure is
            /// named sprpt_update_system_set_by_id.
            /// </summary>
            public static readonly String DeleteSystemSettingSproc = "sprpt_delete_system_setting_by_id";
            public static readonly String GetSystemSettingSproc = "sprpt_query_system_setting_2";
            public static readonly String UpdateSystemSettingSproc = "sprpt_update_system_set_by_id";

            public static readonly String TableName = "dbo.RPT_system_settings";
            /// <summary>
            /// Column names for the system settings row: its id, logo file, first day of the week
            /// and timeout period.
            /// </summary>
            public static readonly String IdField = "system_settings_id";
            public static readonly String LogoField = "system_logo_file";
            public static readonly String FirstDayOfWeekField = "first_day_of_week";
            /// <summary>
            /// The string timeout_period is also ReportTable.TimeoutPeriodField, so both the
            /// settings row and each report row carry a column with this name.
            /// </summary>
            public static readonly String TimeoutPeriodField = "timeout_period";
            public static readonly String ReleaseVersionField = "release_version";

            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;
        }

        /// <summary>
        /// Report Table.
        /// </summary>
        internal class ReportTable
        {
            // Sprocs
            public static readonly String GetReportsSproc = "sprpt_query_all_reports_3";
            /// <summary>
            /// Two query procedures are named: one for all reports and one for released reports.
            /// IsReleased, below, holds the is_released column name.
            /// </summary>
            public static readonly String GetReleasedReportsSproc = "sprpt_query_released_reports_3";
            public static readonly String UpdateReportSproc = "sprpt_update_report_by_id_2";
            public static readonly String AddReportSproc = "sprpt_insert_report_2";
            public static readonly String DeleteReportSproc = "sprpt_delete_report_by_id";
            public static readonly String UpdateRun = "sprpt_update_run";

            public static readonly String TableName = "dbo.RPT_reports";
            public static readonly String IdField = "report_id";
            /// <summary>
            /// CategoryIdField is category_id, the same string as CategoryTable.IdField.
            /// </summary>
            public static readonly String CategoryIdField = "category_id";
            public static readonly String DsKeyField = "ds_key";
            public static readonly String NameField = "name";
            public static readonly String NameResourceField = "name_resource";
            public static readonly String DescriptionField = "description";
            public static readonly String DescriptionResourceField = "description_resource";
            public static readonly String SubtitleField = "subtitle";
            public static readonly String SubtitleResourceField = "subtitle_resource";
            public static readonly String FriendlyKeyField = "friendly_key";
            /// <summary>
            /// The string linked_report_fk is limited to 50 chars, while friendly_key in this table
            /// allows 1024. A key that fits friendly_key may therefore not fit linked_report_fk.
            /// </summary>
            public static readonly String LinkedReportFriendlyKeyField = "linked_report_fk";
            public static readonly String AssemblyNameField = "assembly_name";
            public static readonly String ClassNameField = "class_name";
            public static readonly String ReportXmlField = "report_xml";
            public static readonly String LogoFileField = "logo_file";
            public static readonly String OrientationField = "orientation";
            public static readonly String MaxRowsField = "maximum_rows";
            /// <summary>
            /// The run columns hold the last run time in UTC, the last user id (limited to 50
            /// chars) and the run count.
            /// </summary>
            public static readonly String LastRunDateTimeUtcField = "last_run_date_time_UTC";
            public static readonly String LastRunUserIdField = "last_run_user_id";
            public static readonly String RunCountField = "run_count";
            public static readonly String LockedField = "is_locked";
            public static readonly String VisibleField = "is_visible";
            public static readonly String IcDatasourceField = "ic_datasource";
            /// <summary>
            /// The three stored procedure name columns are each limited to 60 chars.
            /// </summary>
            public static readonly String StoredProcedureField = "stored_procedure";
            public static readonly String StoredProcedureCountField = "stored_procedure_count";
            public static readonly String StoredProcedureSampField = "stored_procedure_samp";
            public static readonly String ReportTypeField = "report_type";
            public static readonly String LicenseField = "license";
            public static readonly String ParamPageHelpIdField = "param_page_help_id";
            public static readonly String ReportPageHelpIdField = "report_page_help_id";
            public static readonly String AllowParameterEditField = "allow_parameter_edit";
            public static readonly String AllowCountField = "allow_count";
            public static readonly String RequireAclField = "require_acl";
            public static readonly String NotesField = "notes";
            public static readonly String SequenceField = "seqno";
            public static readonly String TimeoutPeriodField = "timeout_period";
            public static readonly String FilenameField = "report_filename";
            /// <summary>
            /// IsReleased holds a column name, like the Field members around it.
            /// </summary>
            public static readonly String IsReleased = "is_released";
            public static readonly String ReleaseVersionField = "release_version";

            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;

            /// <summary>
            /// Report Name, NameResource and FriendlyKey allow 1024 chars, far above the 50 that
            /// CategoryTable and ParameterTable use for the same fields.
            /// </summary>
            public static readonly Int32 NameMaxLength = 1024;
            public static readonly Int32 NameResourceMaxLength = 1024;
            public static readonly Int32 DescriptionMaxLength = 1024;
            public static readonly Int32 DescriptionResourceMaxLength = 1024;
            /// <summary>
            /// The subtitle and its resource are limited to 50 chars, well below the report name.
            /// </summary>
            public static readonly Int32 SubtitleMaxLength = 50;
            public static readonly Int32 SubtitleResourceMaxLength = 50;
            public static readonly Int32 FriendlyKeyMaxLength = 1024;
            public static readonly Int32 LinkedReportFriendlyKeyMaxLength = 50;
            public static readonly Int32 AssemblyNameMaxLength = 100;
            public static readonly Int32 ClassNameMaxLength = 100;
            public static readonly Int32 ReportXmlMaxLength = 2048;
            public static readonly Int32 LogoFileMaxLength = 1024;
            public static readonly Int32 LastRunUserIdMaxLength = 50;
            public static readonly Int32 IcDatasourceMaxLength = 100;
            public static readonly Int32 StoredProcedureMaxLength = 60;
            public static readonly Int32 StoredProcedureCountMaxLength = 60;
            public static readonly Int32 StoredProcedureSampMaxLength = 60;
            public static readonly Int32 LicenseMaxLength = 500;
            /// <summary>
            /// The two help id columns allow only 5 chars each.
            /// </summary>
            public static readonly Int32 ParamPageHelpIdMaxLength = 5;
            public static readonly Int32 ReportPageHelpIdMaxLength = 5;
            public static readonly Int32 NotesMaxLength = 2048;
            public static readonly Int32 FilenameMaxLength = 100;

        }

        /// <summary>
        /// Section Table.
        /// </summary>
        internal class SectionTable
        {
            /// <summary>
            /// This 50-character limit applies to the section_name column.
            /// </summary>
            public static readonly Int32 NameMaxLength = 50;

            public static readonly String GetSectionsSproc = "sprpt_query_all_sections_2";
            public static readonly String UpdateSectionsSproc = "sprpt_update_section_by_id";
            public static readonly String AddSectionsSproc = "sprpt_insert_section";
            public static readonly String DeleteSectionsSproc = "sprpt_delete_section_by_id";

            public static readonly String TableName = "dbo.RPT_sections";
            public static readonly String IdField = "section_id";
            public static readonly String ReportIdField = "report_id";
            /// <summary>
            /// The name column is section_name here, not name as in the other tables that have a
            /// name field.
            /// </summary>
            public static readonly String NameField = "section_name";
            public static readonly String VisibleField = "is_visible";
            public static readonly String ReleaseVersionField = "release_version";

            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;
        }

        /// <summary>
        /// Table Table.
        /// </summary>
        internal class TableTable
        {
            // Columns
            public static readonly Int32 TableNameMaxLength = 50;
            /// <summary>
            /// The limit of 100 is the same as ReportTable.IcDatasourceMaxLength, and both tables
            /// name the column ic_datasource.
            /// </summary>
            public static readonly Int32 IcDataSourceMaxLength = 100;

            // Sprocs
            public static readonly String GetTablesSproc = "sprpt_query_all_tables";
            public static readonly String UpdateTablesSproc = "sprpt_update_table_by_id";
            public static readonly String AddTablesSproc = "sprpt_insert_table";
            public static readonly String DeleteTablesSproc = "sprpt_delete_table_by_id";

            /// <summary>
            /// TableName is the database table RPT_tables, while TableNameField is the table_name
            /// column inside it.
            /// </summary>
            public static readonly String TableName = "dbo.RPT_tables";
            public static readonly String IdField = "table_id";
            public static readonly String ReportIdField = "report_id";
            public static readonly String TableNameField = "table_name";
            public static readonly String IcDataSourceField = "ic_datasource";
            /// <summary>
            /// TableTable has no ReleaseVersionField, unlike the other seven table classes.
            /// </summary>
            public static readonly String SequenceField = "seqno";

            public static readonly String LastModifiedUserField = BaseTable.LastModifiedUserField;
            public static readonly String LastModifiedDateField = BaseTable.LastModifiedDateField;
            public static readonly String VersionField = BaseTable.VersionField;
        }
    }
}
