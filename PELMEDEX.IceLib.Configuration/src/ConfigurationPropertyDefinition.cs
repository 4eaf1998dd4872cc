using System;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class serves as the basis for determining readonly properties of a configuration object.  It creates the property on-demand.
    /// </summary>
    /// <typeparam name="TPropertyEnum">The configuration object's property enum type.</typeparam>
    internal class ConfigurationPropertyDefinition<TPropertyEnum> : IDeepCloneable where TPropertyEnum : struct
    {
        /// <summary>
        /// Cached after the first access to ConfigurationProperty. This cache is separate from the
        /// instances that the collections create, since those call the initializer themselves.
        /// </summary>
        private ConfigurationProperty<TPropertyEnum> _ConfigurationProperty;

        /// <summary>
        /// Gets the configuration properties enum value of this property.
        /// </summary>
        public TPropertyEnum PropertyEnum { get; private set; }

        /// <summary>
        /// Gets the raw property id from the configuration object that will be sent to the server during add/update operations.
        /// </summary>
        public string PropertyId { get; private set; }

        /// <summary>
        /// Gets a function that allows the property to be created on-demand.
        /// </summary>
        public Func<ConfigurationProperty<TPropertyEnum>> ConfigurationPropertyInitializer { get; private set; }

        /// <summary>
        /// Gets the configuration property.
        /// </summary>
        public ConfigurationProperty<TPropertyEnum> ConfigurationProperty
        {
            get 
            {
                // The initializer runs at most once per definition. If it returns null, it is
                // called again on the next access.
                if (_ConfigurationProperty == null && ConfigurationPropertyInitializer != null)
                {
                    _ConfigurationProperty = ConfigurationPropertyInitializer();
                }

                return _ConfigurationProperty;
            }
        }

        /// <summary>
        /// Gets whether the underlying configuration property value is serialized down to the server (whether its value is read-only to the client or not).
        /// Typically used when a write operation is based on a different property.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnly
                    || ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnlyForceSend;
            }
        }

        /// <summary>
        /// Gets whether the underlying configuration property value is serialized down to the server (whether its value is read-only to the client or not).
        /// Will be serilaized down on create operations, but not on update operations.  Typically used when one set of rights determines the ability
        /// to write, while another set of rights determine the ability to update.
        /// </summary>
        public bool IsCreateOnly
        {
            get 
            {
                return ModifyRestrictionType == PropertyModifyRestrictionType.CreateOnly;
            }
        }

        /// <summary>
        /// This is the single source for IsReadOnly and IsCreateOnly, and collections copy it onto
        /// every property they create.
        /// </summary>
        public PropertyModifyRestrictionType ModifyRestrictionType { get; private set; }

        [Obsolete("Use the constructor that uses a PropertyModifyRestrictionType.")]
        public ConfigurationPropertyDefinition(TPropertyEnum propertyEnum, Func<ConfigurationProperty<TPropertyEnum>> configurationPropertyInitializer, bool isReadOnly, bool isCreateOnly)
            : this(propertyEnum, string.Empty, configurationPropertyInitializer, GetPropertyModifyRestrictionType(isReadOnly, isCreateOnly))
        {
        }

        [Obsolete("Use the constructor that uses a PropertyModifyRestrictionType.")]
        public ConfigurationPropertyDefinition(TPropertyEnum propertyEnum, string propertyId, Func<ConfigurationProperty<TPropertyEnum>> configurationPropertyInitializer, bool isReadOnly, bool isCreateOnly)
            : this(propertyEnum, propertyId, configurationPropertyInitializer, GetPropertyModifyRestrictionType(isReadOnly, isCreateOnly))
        {
        }

        /// <summary>
        /// A property the client may change freely (PropertyModifyRestrictionType.None).
        /// </summary>
        public ConfigurationPropertyDefinition(TPropertyEnum propertyEnum, string propertyId, Func<ConfigurationProperty<TPropertyEnum>> configurationPropertyInitializer)
            : this(propertyEnum, propertyId, configurationPropertyInitializer, PropertyModifyRestrictionType.None)
        {
        }

        public ConfigurationPropertyDefinition(TPropertyEnum propertyEnum, string propertyId, Func<ConfigurationProperty<TPropertyEnum>> configurationPropertyInitializer, PropertyModifyRestrictionType modifyRestrictionType)
        {
            PropertyEnum = propertyEnum;
            PropertyId = propertyId;
            ConfigurationPropertyInitializer = configurationPropertyInitializer;
            ModifyRestrictionType = modifyRestrictionType;
        }

        /// <summary>
        /// ReadOnly wins when both flags are set, so (true, true) maps to ReadOnly. (false, false)
        /// maps to None.
        /// </summary>
        private static PropertyModifyRestrictionType GetPropertyModifyRestrictionType(bool isReadOnly, bool isCreateOnly)
        {
            var restrictionType = PropertyModifyRestrictionType.None;
            if (isReadOnly)
            {
                restrictionType = PropertyModifyRestrictionType.ReadOnly;
            }
            else if (isCreateOnly)
            {
                restrictionType = PropertyModifyRestrictionType.CreateOnly;
            }

            return restrictionType;
        }

        /// <summary>
        /// The id is mutable even though the other members are fixed. Collections that are keyed by
        /// the old id do not see the change.
        /// </summary>
        internal void SetPropertyId(string propertyId)
        {
            PropertyId = propertyId;
        }

        public object Clone()
        {
            // The clone shares the initializer delegate but not the cached property, so the clone
            // creates its own instance on first access.
            return new ConfigurationPropertyDefinition<TPropertyEnum>(PropertyEnum, PropertyId, ConfigurationPropertyInitializer, ModifyRestrictionType);
        }
    }
}
