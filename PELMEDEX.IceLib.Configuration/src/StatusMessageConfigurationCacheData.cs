/*
 * Describes the sixteen properties a status message configuration can carry and links the cached
 * data to its StatusMessageConfiguration wrapper. LazyInitializePropertyCollection builds a table
 * keyed by name, where each definition pairs an enum member, a name string equal to its key and a
 * factory delegate for a typed GeneralConfigurationProperty. The default constructor passes that
 * table to the CacheData base. Clone goes through the copy constructor, and GetWrapperObject wraps
 * this instance for callers. Both System and System.Collections.Generic are imported, so String
 * and string in the entries are the same type.
 */
using System.Collections.Generic;
using System;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StatusMessageConfigurationCacheData : CacheData<StatusMessageConfiguration, StatusMessageConfiguration.Property>
    {
        #region Lazy Initialization Methods

        /// <summary>
        /// Builds a new dictionary on each call, so instances never share one table. The delegates
        /// are stored here, not invoked. Of the sixteen entries, nine hold Boolean values, three
        /// hold strings (GroupTagKey, Icon and Notes), one holds a MultiLanguageString, two hold
        /// DateTime values and one holds a string-to-string dictionary.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer calls Add for each entry, so a duplicate key throws
            // ArgumentException when the table is built. Keys are compared case-sensitively, so
            // "custom" in lower case is a different key from "Custom".
            var propertyCollection = new Dictionary<string, ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>>
            {
                { "AllowAcdCalls", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.AllowAcdCalls, "AllowAcdCalls", () => {
                    // The value type sits in the second type argument; changing System.Boolean
                    // here changes what the property holds, while the key and name string stay the
                    // same.
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.AllowAcdCalls, "AllowAcdCalls"); }) },
                { "AllowFollowUp", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.AllowFollowUp, "AllowFollowUp", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.AllowFollowUp, "AllowFollowUp"); }) },
                { "GroupTagKey", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.GroupTagKey, "GroupTagKey", () => {
                    // GroupTagKey and Icon are plain strings, unlike MessageText, which uses
                    // DataTypes.MultiLanguageString.
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.String>(StatusMessageConfiguration.Property.GroupTagKey, "GroupTagKey"); }) },
                { "HasDate", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.HasDate, "HasDate", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.HasDate, "HasDate"); }) },
                { "HasTime", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.HasTime, "HasTime", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.HasTime, "HasTime"); }) },
                { "Icon", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.Icon, "Icon", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.String>(StatusMessageConfiguration.Property.Icon, "Icon"); }) },
                { "IsAfterCallWork", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.IsAfterCallWork, "IsAfterCallWork", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.IsAfterCallWork, "IsAfterCallWork"); }) },
                { "IsDoNotDisturb", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.IsDoNotDisturb, "IsDoNotDisturb", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.IsDoNotDisturb, "IsDoNotDisturb"); }) },
                { "IsForward", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.IsForward, "IsForward", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.IsForward, "IsForward"); }) },
                { "IsPersistent", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.IsPersistent, "IsPersistent", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.IsPersistent, "IsPersistent"); }) },
                { "IsUserSelectable", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.IsUserSelectable, "IsUserSelectable", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Boolean>(StatusMessageConfiguration.Property.IsUserSelectable, "IsUserSelectable"); }) },
                { "MessageText", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.MessageText, "MessageText", () => {
                    // MessageText is the only entry in this table typed as
                    // DataTypes.MultiLanguageString.
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, DataTypes.MultiLanguageString>(StatusMessageConfiguration.Property.MessageText, "MessageText"); }) },
                { "DateCreated", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => {
                    // DateCreated and DateLastModified are the only entries here given
                    // PropertyModifyRestrictionType.ReadOnly; the other fourteen omit that
                    // argument.
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, DateTime>(StatusMessageConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => {
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, DateTime>(StatusMessageConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.StandardProperties_Notes, "Notes", () => {
                    // String is System.String, the same type as the string used in the other
                    // configuration tables.
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, String>(StatusMessageConfiguration.Property.StandardProperties_Notes, "Notes"); }) },
                { "custom", new ConfigurationPropertyDefinition<StatusMessageConfiguration.Property>(StatusMessageConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => {
                    // Custom attributes are typed as IDictionary<String, String>, so each
                    // attribute is a name mapped to a text value.
                    return new GeneralConfigurationProperty<StatusMessageConfiguration.Property, System.Collections.Generic.IDictionary<String, String>>(StatusMessageConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }) }
            };

            return propertyCollection;
        }

        #endregion

        public StatusMessageConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public StatusMessageConfigurationCacheData(StatusMessageConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override StatusMessageConfiguration GetWrapperObject()
        {
            // The wrapper is built from this instance itself, not from a clone.
            return new StatusMessageConfiguration(this);
        }

        public override object Clone()
        {
            // Returns object to match the overridden signature; how deep the copy is depends on
            // the CacheData copy constructor.
            return new StatusMessageConfigurationCacheData(this);
        }
    }
}
