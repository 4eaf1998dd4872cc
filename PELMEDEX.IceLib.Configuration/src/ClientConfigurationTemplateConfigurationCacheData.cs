/*
 * Holds the cached data for ClientConfigurationTemplateConfiguration and declares the five named
 * properties it understands. The default constructor builds a fresh definition table and gives it
 * to the base CacheData. The copy constructor, which Clone uses, passes an existing instance to
 * the base instead. GetWrapperObject exposes the data through a new
 * ClientConfigurationTemplateConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ClientConfigurationTemplateConfigurationCacheData : CacheData<ClientConfigurationTemplateConfiguration, ClientConfigurationTemplateConfiguration.Property>
    {
        #region Lazy initialization of static property collection

        /// <summary>
        /// Each call returns a new dictionary, so default-constructed instances never share one
        /// table. Each definition carries a factory lambda, so a property object is created only
        /// when that lambda is invoked. For example, the "DateCreated" factory yields a
        /// GeneralConfigurationProperty typed for DateTime.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ClientConfigurationTemplateConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The key "acg_assignment" differs from its enum member AccessControlGroupAssignment,
            // so string lookups must use the key. Its value type is ConfigurationId. Like Notes
            // and custom, it uses the constructor overload that takes no restriction argument.
            // Only the two date entries are marked ReadOnly. All keys must be distinct, or the
            // initializer throws ArgumentException.
            var configurationPropertyDefinitions = new Dictionary<string, ConfigurationPropertyDefinition<ClientConfigurationTemplateConfiguration.Property>>()
            {
                { "acg_assignment", new ConfigurationPropertyDefinition<ClientConfigurationTemplateConfiguration.Property>(ClientConfigurationTemplateConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", () => { return new GeneralConfigurationProperty<ClientConfigurationTemplateConfiguration.Property, ConfigurationId>(ClientConfigurationTemplateConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"); })},
                { "DateCreated", new ConfigurationPropertyDefinition<ClientConfigurationTemplateConfiguration.Property>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<ClientConfigurationTemplateConfiguration.Property, DateTime>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<ClientConfigurationTemplateConfiguration.Property>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<ClientConfigurationTemplateConfiguration.Property, DateTime>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<ClientConfigurationTemplateConfiguration.Property>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<ClientConfigurationTemplateConfiguration.Property, string>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_Notes, "Notes"); }) },
                { "custom", new ConfigurationPropertyDefinition<ClientConfigurationTemplateConfiguration.Property>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<ClientConfigurationTemplateConfiguration.Property, IDictionary<string, string>>(ClientConfigurationTemplateConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }) }
            };

            return configurationPropertyDefinitions;
        }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ClientConfigurationTemplateConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">The ClientConfigurationTemplateConfigurationCacheData from which to copy.</param>
        public ClientConfigurationTemplateConfigurationCacheData(ClientConfigurationTemplateConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Returns the wrapper object that is based on this cache data wrapper object.
        /// </summary>
        /// <returns>The wrapper object that is based on this cache data wrapper object.</returns>
        public override ClientConfigurationTemplateConfiguration GetWrapperObject()
        {
            // Each call constructs a new wrapper and passes it this cache data instance.
            return new ClientConfigurationTemplateConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            // Clone reuses the copy constructor, so copying is handled by the base CacheData
            // constructor.
            return new ClientConfigurationTemplateConfigurationCacheData(this);
        }
    }
}
