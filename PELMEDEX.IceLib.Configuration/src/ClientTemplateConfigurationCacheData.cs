/*
 * Holds the cached data for ClientTemplateConfiguration and lists the seven named properties it
 * understands. The default constructor builds a fresh definition table and gives it to the base
 * CacheData. The copy constructor, which Clone relies on, passes an existing instance to the base
 * instead. GetWrapperObject presents the data as a new ClientTemplateConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ClientTemplateConfigurationCacheData : CacheData<ClientTemplateConfiguration, ClientTemplateConfiguration.Property>
    {
        #region Lazy initialization of static property collection

        /// <summary>
        /// A new dictionary is created on every call, giving each default-constructed instance its
        /// own table. Each entry's lambda creates a GeneralConfigurationProperty typed for that
        /// value. These types are string for ApplicationId and Notes, DateTime for the three dates,
        /// bool for Permanent and IDictionary&lt;string, string&gt; for custom.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The key "Permanent" maps to the enum member IsPermanent, so lookups by name must use
            // "Permanent". Four entries carry PropertyModifyRestrictionType.ReadOnly:
            // FileDateLastModified, Permanent, DateCreated and DateLastModified. ApplicationId,
            // Notes and custom use the overload without a restriction argument. The keys must stay
            // distinct, because the collection initializer throws ArgumentException on a
            // duplicate.
            var configurationPropertyDefinitions = new Dictionary<string, ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>>()
            {
                { "ApplicationId", new ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>(ClientTemplateConfiguration.Property.ApplicationId, "ApplicationId", () => { return new GeneralConfigurationProperty<ClientTemplateConfiguration.Property, string>(ClientTemplateConfiguration.Property.ApplicationId, "ApplicationId"); }) },
                { "FileDateLastModified", new ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>(ClientTemplateConfiguration.Property.FileDateLastModified, "FileDateLastModified", () => { return new GeneralConfigurationProperty<ClientTemplateConfiguration.Property, DateTime>(ClientTemplateConfiguration.Property.FileDateLastModified, "FileDateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Permanent", new ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>(ClientTemplateConfiguration.Property.IsPermanent, "Permanent", () => { return new GeneralConfigurationProperty<ClientTemplateConfiguration.Property, bool>(ClientTemplateConfiguration.Property.IsPermanent, "Permanent"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateCreated", new ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>(ClientTemplateConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<ClientTemplateConfiguration.Property, DateTime>(ClientTemplateConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>(ClientTemplateConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<ClientTemplateConfiguration.Property, DateTime>(ClientTemplateConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>(ClientTemplateConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<ClientTemplateConfiguration.Property, string>(ClientTemplateConfiguration.Property.StandardProperties_Notes, "Notes"); }) },
                { "custom", new ConfigurationPropertyDefinition<ClientTemplateConfiguration.Property>(ClientTemplateConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<ClientTemplateConfiguration.Property, IDictionary<string, string>>(ClientTemplateConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }) }
            };

            return configurationPropertyDefinitions;
        }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ClientTemplateConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">The ClientTemplateConfigurationCacheData from which to copy.</param>
        public ClientTemplateConfigurationCacheData(ClientTemplateConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Returns the wrapper object that is based on this cache data wrapper object.
        /// </summary>
        /// <returns>The wrapper object that is based on this cache data wrapper object.</returns>
        public override ClientTemplateConfiguration GetWrapperObject()
        {
            // Every call constructs a new wrapper and gives it this instance.
            return new ClientTemplateConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            // Clone goes through the copy constructor, so the base CacheData constructor does the
            // copying.
            return new ClientTemplateConfigurationCacheData(this);
        }
    }
}
