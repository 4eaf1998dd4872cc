/*
 * Holds the per-object data for a handler configuration. It maps each attribute name to a property
 * identifier, a value type, an edit restriction and a factory that builds the property object when
 * asked. The default constructor builds a fresh four-entry table and hands it to the CacheData
 * base. The copy constructor hands over an existing instance instead. GetWrapperObject wraps this
 * data in a new HandlerConfiguration, and Clone duplicates it through the copy constructor. What
 * the duplicate shares is decided by the base class.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Data for HandlerConfiguration object.
    /// </summary>
    internal class HandlerConfigurationCacheData : CacheData<HandlerConfiguration, HandlerConfiguration.Property>
    {
        /// <summary>
        /// Lazy initialize property collection.
        /// </summary>
        /// <returns>Dictionary of all properties and attributes.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<HandlerConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // A new dictionary is built on each call, so every instance made by the default
            // constructor owns its table. Keys compare case-sensitively, so "custom" must be
            // looked up in lowercase. The initializer's Add throws ArgumentException if a key is
            // repeated. Property objects are not created here, only lambdas that create them
            // later. The two date entries are ReadOnly DateTime values. Notes is an editable
            // string, and custom is an editable string-to-string dictionary.
            return new Dictionary<string, ConfigurationPropertyDefinition<HandlerConfiguration.Property>>()
            {

                { "DateCreated", new ConfigurationPropertyDefinition<HandlerConfiguration.Property>(
                                            HandlerConfiguration.Property.StandardProperties_DateCreated, "DateCreated", 
                                            () => { return new GeneralConfigurationProperty<HandlerConfiguration.Property,DateTime>(HandlerConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); },
                                            PropertyModifyRestrictionType.ReadOnly)
                },

                { "DateLastModified", new ConfigurationPropertyDefinition<HandlerConfiguration.Property>(
                                            HandlerConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", 
                                            () => { return new GeneralConfigurationProperty<HandlerConfiguration.Property,DateTime>(HandlerConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); },
                                            PropertyModifyRestrictionType.ReadOnly)
                },

                { "Notes", new ConfigurationPropertyDefinition<HandlerConfiguration.Property>(
                                            HandlerConfiguration.Property.StandardProperties_Notes, "Notes", 
                                            () => { return new GeneralConfigurationProperty<HandlerConfiguration.Property,string>(HandlerConfiguration.Property.StandardProperties_Notes, "Notes"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "custom", new ConfigurationPropertyDefinition<HandlerConfiguration.Property>(
                                            HandlerConfiguration.Property.StandardProperties_CustomAttributes, "custom", 
                                            () => { return new GeneralConfigurationProperty<HandlerConfiguration.Property,IDictionary<string,string>>(HandlerConfiguration.Property.StandardProperties_CustomAttributes, "custom"); },
                                            PropertyModifyRestrictionType.None)
                }, 

            };
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public HandlerConfigurationCacheData() : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">CacheData to copy from.</param>
        public HandlerConfigurationCacheData(HandlerConfigurationCacheData copy) : base(copy)
        {
        }

        /// <summary>
        /// Gets the wrapper object that uses this data.
        /// </summary>
        /// <returns>The wrapper object using this data.</returns>
        public override HandlerConfiguration GetWrapperObject()
        {
            // Returns a fresh HandlerConfiguration around this same data instance. Repeated calls
            // give different wrapper references, not one cached wrapper.
            return new HandlerConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Cloned version of this object.</returns>
        public override object Clone()
        {
            // Routes through the copy constructor so the clone keeps the derived type. Callers
            // receive object and must cast to HandlerConfigurationCacheData.
            return new HandlerConfigurationCacheData(this);
        }
                
    }
}
