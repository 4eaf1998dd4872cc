/*
 * Resolves a lookup by property enum value in three stages: the base class's dictionary, a linear
 * scan, and then lazy creation from definitions. The definitions are keyed by string id, so on a
 * miss the enum is first mapped to a definition key by scanning for a matching PropertyEnum. The
 * initializer then runs, the definition's restriction is applied, and the new property is added so
 * later lookups find it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ConfigurationPropertyCollection<TPropertyEnum> : KeyedCollection<TPropertyEnum, ConfigurationProperty<TPropertyEnum>> where TPropertyEnum : struct
    {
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
        protected override TPropertyEnum GetKeyForItem(ConfigurationProperty<TPropertyEnum> item)
        {
            return item.PropertyEnum;
        }

        /// <summary>
        /// Linear search over the definitions that skips null entries. The first entry in the
        /// dictionary's enumeration order whose PropertyEnum equals the key wins, and DEFAULT_KEY
        /// is returned when none match. It does not check ConfigurationPropertyDefinitions for
        /// null, so callers must; TryGetValueFromDefinitions does so before calling it.
        /// </summary>
        private string GetKeyForPropertyEnum(TPropertyEnum key)
        {
            const string DEFAULT_KEY = "";
            string result = DEFAULT_KEY;
            foreach (KeyValuePair<string, ConfigurationPropertyDefinition<TPropertyEnum>> definition in this.ConfigurationPropertyDefinitions)
            {
                if (definition.Value != null)
                {
                    if (definition.Value.PropertyEnum.Equals(key))
                    {
                        result = definition.Key;
                        break;
                    }
                }
            }
            return result;
        }

        public bool TryGetValue(TPropertyEnum key, out ConfigurationProperty<TPropertyEnum> entry)
        {
            bool result = false;
            entry = null;

            lock (_SyncRoot)
            {
                // Dictionary stays null until KeyedCollection's creation threshold is reached,
                // such as when no item has been added yet.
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

        private bool TryGetValueFromDefinitions(TPropertyEnum key, out ConfigurationProperty<TPropertyEnum> entry)
        {
            ConfigurationPropertyDefinition<TPropertyEnum> definition;

            // The null test must come first: short-circuit evaluation keeps GetKeyForPropertyEnum
            // from enumerating a null map.
            if (ConfigurationPropertyDefinitions != null &&
                ConfigurationPropertyDefinitions.TryGetValue(GetKeyForPropertyEnum(key), out definition) &&
                definition.ConfigurationPropertyInitializer != null)
            {
                var property = definition.ConfigurationPropertyInitializer();
                if (property != null)
                {
                    // Applied after creation so the definition, not the initializer, decides the
                    // restriction; Add then indexes the property under its PropertyEnum.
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
