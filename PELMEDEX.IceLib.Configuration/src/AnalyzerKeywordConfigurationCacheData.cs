/*
 * Holds the cached data for an analyzer keyword configuration object, including the id of the
 * parent object it belongs to. Its definition table covers seven keyword properties and none of
 * the standard date, notes or custom entries. The parent id starts null and is assigned only
 * through the SetParentConfigurationIdForChildObject override. It travels with copies made by the
 * copy constructor, which sets it after the base class has copied the rest. GetWrapperObject wraps
 * this instance itself, so the wrapper sees the same parent id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for <see cref="AnalyzerKeywordConfiguration"/> objects.
    /// </summary>
    class AnalyzerKeywordConfigurationCacheData : CacheData<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>
    {
        #region Properties
        /// <summary>
        /// Set through SetParentConfigurationIdForChildObject or copied by the copy constructor; it
        /// stays null until a parent id is supplied.
        /// </summary>
        internal String ParentConfigurationId { get; private set; }
        #endregion

        /// <summary>
        /// Part of lazily initializing the <see cref="CacheData{TConfigObject, TProp}.PropertyCollection"/>. This is done so
        /// that changing things here doesn't impact other objects.
        /// </summary>
        internal static Dictionary<String, ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Lookup keys carry a Keyword prefix that the enum values lack, so "KeywordUserWords"
            // resolves to Property.UserWords, and a caller using the bare enum name as the key
            // would miss. The four word and pronunciation lists hold Collection<String>, the
            // confidence threshold holds a Single and the two scores hold Int32. All seven are
            // modifiable. Keys are case-sensitive under the default comparer, and a duplicate key
            // would make the initializer throw ArgumentException.
            var result = new Dictionary<String, ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property>> {
                    {"KeywordUserWords" , new ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property> (
                            AnalyzerKeywordConfiguration.Property.UserWords,
                            "KeywordUserWords",
                            delegate { return ( new GeneralConfigurationProperty<AnalyzerKeywordConfiguration.Property, Collection<String>> (
                            AnalyzerKeywordConfiguration.Property.UserWords,
                            "KeywordUserWords") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"KeywordUserAntiWords" , new ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property> (
                            AnalyzerKeywordConfiguration.Property.UserAntiWords,
                            "KeywordUserAntiWords",
                            delegate { return ( new GeneralConfigurationProperty<AnalyzerKeywordConfiguration.Property, Collection<String>> (
                            AnalyzerKeywordConfiguration.Property.UserAntiWords,
                            "KeywordUserAntiWords") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"KeywordUserPronunciations" , new ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property> (
                            AnalyzerKeywordConfiguration.Property.UserPronunciations,
                            "KeywordUserPronunciations",
                            delegate { return ( new GeneralConfigurationProperty<AnalyzerKeywordConfiguration.Property, Collection<String>> (
                            AnalyzerKeywordConfiguration.Property.UserPronunciations,
                            "KeywordUserPronunciations") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"KeywordUserAntiPronunciations" , new ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property> (
                            AnalyzerKeywordConfiguration.Property.UserAntiPronunciations,
                            "KeywordUserAntiPronunciations",
                            delegate { return ( new GeneralConfigurationProperty<AnalyzerKeywordConfiguration.Property, Collection<String>> (
                            AnalyzerKeywordConfiguration.Property.UserAntiPronunciations,
                            "KeywordUserAntiPronunciations") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"KeywordMinimumConfidenceThreshold" , new ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property> (
                            AnalyzerKeywordConfiguration.Property.MinimumConfidenceThreshold,
                            "KeywordMinimumConfidenceThreshold",
                            delegate { return ( new GeneralConfigurationProperty<AnalyzerKeywordConfiguration.Property, Single> (
                            AnalyzerKeywordConfiguration.Property.MinimumConfidenceThreshold,
                            "KeywordMinimumConfidenceThreshold") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"KeywordCustomerScore" , new ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property> (
                            AnalyzerKeywordConfiguration.Property.CustomerScore,
                            "KeywordCustomerScore",
                            delegate { return ( new GeneralConfigurationProperty<AnalyzerKeywordConfiguration.Property, Int32> (
                            AnalyzerKeywordConfiguration.Property.CustomerScore,
                            "KeywordCustomerScore") ); },
                            PropertyModifyRestrictionType.None ) },
                    {"KeywordAgentScore" , new ConfigurationPropertyDefinition<AnalyzerKeywordConfiguration.Property> (
                            AnalyzerKeywordConfiguration.Property.AgentScore,
                            "KeywordAgentScore",
                            delegate { return ( new GeneralConfigurationProperty<AnalyzerKeywordConfiguration.Property, Int32> (
                            AnalyzerKeywordConfiguration.Property.AgentScore,
                            "KeywordAgentScore") ); },
                            PropertyModifyRestrictionType.None ) }
            };

            // Each call yields a new table, so instances built by the standard constructor never
            // share one.
            return result;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AnalyzerKeywordConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
            {
            }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public AnalyzerKeywordConfigurationCacheData(AnalyzerKeywordConfigurationCacheData copy)
            : base(copy)
            {
                // Runs after the base copy constructor. The string reference is shared, and since
                // strings cannot change, this gives the clone an equal value. Without this line,
                // clones would have a null parent id.
                ParentConfigurationId = copy.ParentConfigurationId;
            }

        #region Implementation of ICacheData

        /// <summary>
        /// Returns a new wrapping object that contains this instance as its own data.
        /// </summary>
        public override AnalyzerKeywordConfiguration GetWrapperObject()
        {
            // The wrapper receives this instance, so it sees the parent id and property data as
            // they stand here; two calls give two wrappers over the same data.
            return new AnalyzerKeywordConfiguration(this);
        }

        /// <summary>
        /// Creates a new copy of this instance.
        /// </summary>
        public override Object Clone()
        {
            // The copy constructor also copies ParentConfigurationId, so a clone keeps its parent.
            return new AnalyzerKeywordConfigurationCacheData(this);
        }

        /// <summary>
        /// Stores the parent id for this child object without checking it: passing null clears an
        /// id set earlier, and a later call overwrites it. For example, after setting an id on an
        /// instance and cloning it, setting a new id on the clone leaves the source's
        /// ParentConfigurationId unchanged.
        /// </summary>
        internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
        {
            // Because the property's setter is private, this and the copy constructor are the only
            // places that assign it.
            ParentConfigurationId = parentConfigurationId;
        }

        #endregion
    }
}
