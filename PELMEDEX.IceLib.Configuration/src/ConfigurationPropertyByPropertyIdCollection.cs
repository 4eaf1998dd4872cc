/*
 * Holds a configuration object's properties keyed by their raw string property id and resolves a
 * lookup in three stages: the base class's hash dictionary, then a linear scan of the items using
 * the same comparer, then lazy creation from the definition map supplied through
 * SetConfigurationPropertyDefinitions. A property created on demand is added to the collection, so
 * later lookups for it succeed in the first or second stage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ConfigurationPropertyByPropertyIdCollection<TPropertyEnum> : KeyedCollection<string, ConfigurationProperty<TPropertyEnum>> where TPropertyEnum : struct
    {
        /// <summary>
        /// Keyed by the same string ids that TryGetValue receives; while it is null, lookups never
        /// create properties.
        /// </summary>
        internal Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> ConfigurationPropertyDefinitions { get; private set; }

        private readonly object _SyncRoot = new Object();

        public void SetConfigurationPropertyDefinitions(Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> configurationPropertyDefinitions)
        {
            ConfigurationPropertyDefinitions = configurationPropertyDefinitions;
        }

        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <returns>
        /// The key for the specified element.
        /// </returns>
        /// <param name="item">The element from which to extract the key.</param>
        protected override string GetKeyForItem(ConfigurationProperty<TPropertyEnum> item)
        {
            return item.PropertyID;
        }

        public bool TryGetValue(string key, out ConfigurationProperty<TPropertyEnum> entry)
        {
            bool result = false;
            entry = null;

            // The lock spans all three stages, so two concurrent TryGetValue misses for one key
            // cannot both create and add a property.
            lock (_SyncRoot)
            {
                // KeyedCollection leaves Dictionary null until its creation threshold is reached,
                // for example while the collection is still empty.
                if (Dictionary != null)
                {
                    result = Dictionary.TryGetValue(key, out entry);
                }
            
                if (!result)
                {
                    // Fallback for some special cases - eg. non-contiguous item name contents...
                    entry = Items.FirstOrDefault(item => Comparer.Equals(GetKeyForItem(item), key));
                    result = (entry != null);
                }

                if (!result)
                {
                    result = TryGetValueFromDefinitions(key, out entry);
                }
            }
            
            return result;
        }

        private bool TryGetValueFromDefinitions(string key, out ConfigurationProperty<TPropertyEnum> entry)
        {
            ConfigurationPropertyDefinition<TPropertyEnum> definition;

            if (ConfigurationPropertyDefinitions != null && 
                ConfigurationPropertyDefinitions.TryGetValue(key, out definition) &&
                definition.ConfigurationPropertyInitializer != null)
            {
                var property = definition.ConfigurationPropertyInitializer();
                if (property != null)
                {
                    // The definition's restriction overrides whatever the initializer set. Add
                    // stores the item under its own PropertyID, as returned by GetKeyForItem.
                    property.ModifyRestrictionType = definition.ModifyRestrictionType;
                    Add(property);
                    entry = property;
                    return true;
                }
            }

            entry = null;
            return false;
        }
    }
}
