/*
 * Holds the in-memory statistic catalog: categories keyed by id, definitions keyed by URI, both
 * case-insensitive, plus the parameter types those definitions require. Append and Remove apply
 * batches from the server. Append skips ids already present, and Remove drops a parameter type
 * once no cached definition still uses it. Category and definition reads take the same lock as
 * Append and Remove, so they see the state either before or after a whole batch. A ready flag, set
 * by MarkReady and reset by Clear, tells callers whether the catalog has been filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    internal class StatisticDefinitionCache
    {
        private readonly object _SyncRoot = new object();
        /// <summary>
        /// OrdinalIgnoreCase keys make ids that differ only in case the same entry, and Values come
        /// out in that key order.
        /// </summary>
        private readonly SortedList<string, StatisticCategory> _Categories = new SortedList<string, StatisticCategory>(StringComparer.OrdinalIgnoreCase);
        private readonly SortedList<string, StatisticDefinition> _Definitions = new SortedList<string, StatisticDefinition>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Shared by definitions; an entry may hold placeholder data until the server supplies its
        /// display string and PreserveOrder.
        /// </summary>
        private readonly SortedList<ParameterTypeId, ParameterType> _ParameterTypes = new SortedList<ParameterTypeId, ParameterType>();
        private bool _IsReady;

        #region Public Methods

        /// <summary>
        /// Returns null when the id is not cached.
        /// </summary>
        internal StatisticCategory GetCategory(string categoryId)
        {
            StatisticCategory retVal;

            lock (_SyncRoot)
            {
                _Categories.TryGetValue(categoryId, out retVal);
                return retVal;
            }
        }

        internal List<StatisticCategory> GetCategories()
        {
            List<StatisticCategory> retVal;

            lock (_SyncRoot)
            {
                // A copy, so callers can enumerate it while Append or Remove run.
                retVal = new List<StatisticCategory>(_Categories.Values);
                return retVal;
            }
        }

        internal StatisticDefinition GetDefinition(string statisticId)
        {
            StatisticDefinition retVal;

            lock (_SyncRoot)
            {
                _Definitions.TryGetValue(statisticId, out retVal);
                return retVal;
            }
        }

        internal List<StatisticDefinition> GetAllDefinitions()
        {
            List<StatisticDefinition> retVal;

            lock (_SyncRoot)
            {
                retVal = new List<StatisticDefinition>(_Definitions.Values);
                return retVal;
            }
        }

        internal List<StatisticDefinition> GetDefinitions(string categoryId)
        {
            List<StatisticDefinition> retVal;

            lock (_SyncRoot)
            {
                var list = new List<StatisticDefinition>();
                list.AddRange(_Definitions.Values);
                // The category filter uses string.Compare with no options, a culture-aware,
                // case-sensitive match, unlike the case-insensitive list keys. List.Sort is not
                // stable, so definitions with equal SortIndex can come back in any order;
                // SortIndex values 3, 1, 2 come back as 1, 2, 3.
                retVal = list.FindAll(def => string.Compare(categoryId, def.Category.Id) == 0);
                retVal.Sort((a, b) => a.SortIndex.CompareTo(b.SortIndex));
                return retVal;
            }
        }

        internal ReadOnlyCollection<ParameterType> GetParameterTypes()
        {
            // Wraps the live Values view of the sorted list instead of copying it, so the
            // collection reflects later Append and Remove calls.
            return new ReadOnlyCollection<ParameterType>(_ParameterTypes.Values);
        }

        internal ParameterType GetParameterTypeById(ParameterTypeId id)
        {
            ParameterType pt;
            // Returns null when the id is unknown.
            _ParameterTypes.TryGetValue(id, out pt);
            return pt;
        }

        #endregion

        #region cache maintenance methods

        internal void Clear()
        {
            lock (_SyncRoot)
            {
                TraceTopics.Statistics.status("Clearing catalog cache: IsReady={}", _IsReady);
                // Only categories and definitions are emptied. Parameter types stay, so a later
                // Append reuses them and replaces only those still holding placeholder data.
                _IsReady = false;
                _Categories.Clear();
                _Definitions.Clear();
            }
        }

        internal bool IsReady()
        {
            bool retVal;

            lock (_SyncRoot)
            {
                TraceTopics.Statistics.status("Catalog cache: IsReady={}", _IsReady);
                retVal = _IsReady;
            }

            return retVal;
        }

        /// <summary>
        /// Sets the flag that IsReady reports; only Clear resets it.
        /// </summary>
        internal void MarkReady()
        {
            lock (_SyncRoot)
            {
                _IsReady = true;
                TraceTopics.Statistics.status("Catalog cache marking ready: IsReady={}", _IsReady);
            }
        }

        /// <summary>
        /// Appends a collection of categories and definitions into the global category cache.
        /// Note - duplications will be ignored
        /// </summary>  
        /// <param name="categories">The categories received from the server that will be added to the cache, if not already there</param>
        /// <param name="definitions">The definitions received from the server that will be added to the cache, if not already there</param>
        /// <param name="parameterTypeDefinition">The parameter type definitions></param>
        internal void Append(SortedList<string, StatisticCategory> categories, SortedList<string, StatisticDefinition> definitions, Dictionary<string, ParameterTypeDefinition> parameterTypeDefinition, List<string> accessControlRights, List<string> licenses)
        {
            lock (_SyncRoot)
            {
                // First build categories
                foreach (var category in categories.Values)
                {
                    // check for duplicates
                    if (_Categories.ContainsKey(category.Id) == false)
                    {
                        // When a category id already exists, even with different case, the cached
                        // category is kept and the new one is only traced.
                        _Categories.Add(category.Id, category);
                    }
                    else
                    {
                        TraceTopics.Statistics.warning("Duplicate category id: {}", category.Id);
                    }
                }

                // Now build definitions
                foreach (var definition in definitions.Values)
                {
                    // check for duplicates
                    if (_Definitions.ContainsKey(definition.Id.Uri) == false)
                    {
                        // Parameter types are gathered only for definitions added here; a
                        // duplicate definition contributes none.
                        _Definitions.Add(definition.Id.Uri, definition);

                        // Now build the parameter types.  We need to take any display strings and flags inflicted upon us from the service itself.
                        foreach (var rpd in definition.RequiredParameters)
                        {
                            foreach (var parameterTypeId in rpd)
                            {
                                if (!_ParameterTypes.ContainsKey(parameterTypeId))
                                {
                                    ParameterTypeDefinition ptd;
                                    // The server dictionary is searched by the type's Id string.
                                    // With no entry, a placeholder built from the id alone is
                                    // stored.
                                    if (parameterTypeDefinition.TryGetValue(parameterTypeId.Id, out ptd))
                                    {
                                        _ParameterTypes.Add(parameterTypeId, new ParameterType(parameterTypeId, ptd.DisplayString, ptd.PreserveOrder));
                                    }
                                    else
                                    {
                                        _ParameterTypes.Add(parameterTypeId, new ParameterType(parameterTypeId));
                                    }
                                }
                                else
                                {
                                    var pt = _ParameterTypes[parameterTypeId];

                                    // Set the parameter type to the one from the server if its already in the cache, but the information is
                                    // the default placeholder information.
                                    ParameterTypeDefinition ptd;
                                    // A placeholder is replaced once a later batch brings server
                                    // data for it, and a type that already has server data is
                                    // never overwritten. For example, definition A adds type X
                                    // with no server entry; when definition B later arrives with X
                                    // in the dictionary, X is upgraded.
                                    if (pt.IsDefault && parameterTypeDefinition.TryGetValue(parameterTypeId.Id, out ptd))
                                    {
                                        _ParameterTypes[parameterTypeId] = new ParameterType(parameterTypeId, ptd.DisplayString, ptd.PreserveOrder);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        TraceTopics.Statistics.warning("Duplicate definition id: {}", definition.Id);
                    }
                }
            }            
        }

        /// <summary>
        /// Removes a collection of categories and definitions from the global category cache
        /// </summary>  
        /// <param name="categories">The set of categories that will be removed from the cache</param>
        /// <param name="definitions">The definitions to remove from the cache</param>
        /// <param name="parameterTypeDefinition">The parameter type definitions></param>
        internal void Remove(SortedList<string, StatisticCategory> categories, SortedList<string, StatisticDefinition> definitions, Dictionary<string, ParameterTypeDefinition> parameterTypeDefinition)
        {
            lock (_SyncRoot)
            {
                // Only cached ids are removed; unknown ids are skipped without a trace.
                foreach (var category in categories.Values.Where(sc => _Categories.ContainsKey(sc.Id)))
                {
                    try
                    {
                        _Categories.Remove(category.Id);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Statistics.exception(ex, "An exception occurred while removing a category from the cache. CategoryID='{}'", category.Id);
                    }
                }

                foreach (var definition in definitions.Values.Where(sd => _Definitions.ContainsKey(sd.Id.Uri)))
                {
                    try
                    {
                        // Removing the definition first keeps its own required parameters from
                        // counting as a remaining use in the check below. The types checked come
                        // from the passed-in definition, not the cached one.
                        _Definitions.Remove(definition.Id.Uri);

                        // Parameter types are removed along with the definition, unless other
                        // cached definitions still use them.
                        foreach (var rpd in definition.RequiredParameters)
                        {
                            foreach (var parameterTypeId in rpd)
                            {
                                try
                                {
                                    // Every remaining definition is scanned for the type, using
                                    // the default ParameterTypeId comparer that also orders the
                                    // sorted list. For example, if A and B both need X, removing A
                                    // keeps X, and removing B afterwards drops it.
                                    if (_ParameterTypes.ContainsKey(parameterTypeId) &&
                                        !_Definitions.Values.Any(d => d.RequiredParameters.Any(r => r.Any(p => Comparer<ParameterTypeId>.Default.Compare(p, parameterTypeId) == 0))))
                                    {
                                        _ParameterTypes.Remove(parameterTypeId);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one parameter type is traced, and the loop
                                    // moves on to the next.
                                    TraceTopics.Statistics.exception(ex, "An exception occurred while removing a parameter type from the cache. ParameterTypeId='{}'", parameterTypeId);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here skips the rest of that definition's parameter types but
                        // not the remaining definitions.
                        TraceTopics.Statistics.exception(ex, "An exception occurred while removing a statistic definition from the cache. StatisticDefinitionId='{}'", definition.Id);
                    }
                }
            }
        }

        #endregion
    }
}
