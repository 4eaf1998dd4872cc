/*
 * Keeps the cached property set of a managed phone template, along with its two child collections:
 * shared station template appearances and station template appearances. Each collection is kept in
 * step with its own child list cache. The property table comes from a static factory passed to the
 * base constructor. XML entries for the two collection properties are sent to builders, and every
 * other property falls back to the base class. Each builder hands the entry to the child list
 * cache, then fills the collection with cached children whose parent id matches this template. The
 * parent watcher carries the child watchers by position: slot 0 for shared station appearances and
 * slot 1 for station appearances. Update XML, child id updates, commit and cache removal then walk
 * both collections, shared station first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Contains methods that ensure the integrity, consistency, and reliable access to the 
	/// cached model of the ManagedPhoneTemplate configuration object.
	/// </summary>
	internal class ManagedPhoneTemplateConfigurationCacheData : CacheData<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>
	{
		/// <summary>
		/// Sub-object metadata for the shared station appearance collection, looked up from the
		/// registry when each instance is created. Its SubObjectAdminObjectType selects the child
		/// list cache used both when the collection is built from XML and when its children are
		/// removed from the caches.
		/// </summary>
		private readonly ConfigurationSubObjectMap _SharedStationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
		/// <summary>
		/// Sub-object metadata for the station appearance collection. Its SubObjectAdminObjectType
		/// selects the station appearance list cache in the same way the shared station map does
		/// for its own collection.
		/// </summary>
		private readonly ConfigurationSubObjectMap _StationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);

		/// <summary>
		/// Initializes a new instance of the <see cref="ManagedPhoneTemplateConfigurationCacheData"/> class.
		/// </summary>
		public ManagedPhoneTemplateConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Removes both kinds of child appearance from the caches. Returns true when at least one
		/// of the two collections was processed.
		/// </summary>
		internal override bool RemoveSubObjectsFromCache()
		{
			// Shared station children are handled first; the result of that call is held while the
			// station call still runs.
			bool result = RemoveSharedStationSubObjectsFromCache();
			// Written as a separate if rather than as result ||
			// RemoveStationSubObjectsFromCache(), which would skip the station removal whenever
			// the shared station removal returned true. Example: shared returns true and station
			// returns false; both still run, and the result is true.
			if (RemoveStationSubObjectsFromCache())
			{
				result = true;
			}

			// False means that, for both collections, a list cache was missing, or the collection
			// was missing, empty or not a PropertyValueCollection.
			return result;
		}

		/// <summary>
		/// Removes every shared station appearance held by this template from the shared station
		/// list cache. For each of those children, it then strips entries with the same
		/// configuration id from the shared station collection of every watched template. Returns
		/// true only when this template's collection was non-empty and a PropertyValueCollection. A
		/// missing cache or property, or an empty collection, returns false and changes nothing.
		/// </summary>
		private bool RemoveSharedStationSubObjectsFromCache()
		{
			// Stays false on every early exit; only the full path through the loop sets it.
			bool result = false;

			// The template list cache for this object's admin object type. Its watched objects are
			// the templates whose collections must also lose the removed children.
			ConfigurationWatchedObjectsCache<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> parentCache = ConfigurationManager.GetConfigurationListCache<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>(AdminObjectType);
			// The child list cache for shared station appearances, found through the sub-object
			// map's admin object type.
			ConfigurationWatchedObjectsCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> subObjectListCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);

			// Both caches are needed. Without the template cache there are no parents to scan, and
			// without the child cache there is nothing to remove from, so either one being null
			// yields false.
			if ((parentCache != null) && (subObjectListCache != null))
			{
				// Reads this template's own shared station collection through the generic
				// GetPropertyValue. The wrapper type requested here, a general property holding a
				// Collection of shared station appearances, is the same one every other method in
				// this class uses for this property.
				GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>> trackedChildProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
				// With no children there is nothing to remove, so this leaves the result false.
				if ((trackedChildProperty != null) && (trackedChildProperty.Value.Count > 0))
				{
					// Only a PropertyValueCollection offers RemoveUntracked, which is used further
					// down. Any other collection type ends the method with false.
					PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration> collectionValue = trackedChildProperty.Value as PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration>;
					if (collectionValue != null)
					{
						// A snapshot of the watched templates, taken once before the loop and
						// reused for every child. The scan covers exactly what
						// GetAllWatchedObjects returns here.
						Collection<ManagedPhoneTemplateConfiguration> parentConfigurationObjects = parentCache.GetAllWatchedObjects();

						// For each child listed in this template, the child is first dropped from
						// the list cache, and then each watched template is searched for entries
						// carrying the same configuration id.
						foreach (ManagedSharedStationTemplateAppearanceConfiguration trackedChildPropertyValue in collectionValue)
						{
							// Removal from the list cache is keyed only by ConfigurationId, so the
							// cached child with that id goes, whichever template it was read
							// under.
							subObjectListCache.RemoveObjectFromCache(trackedChildPropertyValue.ConfigurationId);

							// Every watched template is visited for every child. With c children
							// and t watched templates, that makes c × t collection scans; for
							// example, 3 children and 4 templates give 12 scans.
							foreach (ManagedPhoneTemplateConfiguration parentConfigurationObject in parentConfigurationObjects)
							{
								// Only cache data of this same class exposes the shared station
								// property in the form read below. Templates backed by any other
								// cache data type are skipped.
								ManagedPhoneTemplateConfigurationCacheData castCacheData = parentConfigurationObject.CacheData as ManagedPhoneTemplateConfigurationCacheData;

								if (castCacheData != null)
								{
									// Each template's own property is read through its own cache
									// data, not through this instance.
									GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>> parentProperty = castCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);

									// A missing or empty collection in that template needs no
									// removal, so the scan moves on to the next template.
									if ((parentProperty != null) && (parentProperty.Value.Count > 0))
									{
										// The same tracked-collection requirement as for this
										// template: RemoveUntracked is only available on
										// PropertyValueCollection.
										PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration> parentCollectionValue = parentProperty.Value as PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration>;

										if ((parentCollectionValue != null) && (parentCollectionValue.Count > 0))
										{
											// Refers to the same object as parentCollectionValue
											// under a second name. The assignment adds no
											// conversion and no copy.
											PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration> castParentCollectionValue = parentCollectionValue;
											// The matches are materialised with ToList before any
											// removal, so that removing items does not change the
											// sequence the Where query is still enumerating.
											// Example: for a collection [A, X1, X2] where X1 and
											// X2 share the child's id, the list holds X1 and X2,
											// and both are removed.
											List<ManagedSharedStationTemplateAppearanceConfiguration> matchingItems = castParentCollectionValue.Where(parentPropertyItem => parentPropertyItem.ConfigurationId == trackedChildPropertyValue.ConfigurationId).ToList();

											// Every match is removed, not only the first, so
											// duplicates sharing one id all leave the collection.
											foreach (var matchingItem in matchingItems)
											{
												// Each match is found again with IndexOf at removal
												// time, because every removal shifts later items
												// down by one. Example: in [A, X1, X2], X1 is
												// removed at index 1; X2 has then moved from index 2
												// to index 1, and IndexOf returns 1.
												parentCollectionValue.RemoveUntracked(parentCollectionValue.IndexOf(matchingItem));
											}
										}
									}
								}
							}
						}

						// Set once, after all children have been processed. The value does not
						// depend on how many matches were found in other templates.
						result = true;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Station counterpart of the shared station removal. It uses the station sub-object map to
		/// find the child list cache and reads the station appearance collection of this template
		/// and of each watched template. The guards, the order of steps and the meaning of the
		/// return value are the same.
		/// </summary>
		private bool RemoveStationSubObjectsFromCache()
		{
			bool result = false;

			// Same template list cache as in the shared station removal, looked up again for this
			// pass.
			ConfigurationWatchedObjectsCache<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> parentCache = ConfigurationManager.GetConfigurationListCache<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>(AdminObjectType);
			// The station appearance list cache, keyed by the station sub-object map's admin
			// object type.
			ConfigurationWatchedObjectsCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> subObjectListCache = ConfigurationManager.GetConfigurationListCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);

			// Either cache being null returns false, so a missing station cache does not affect
			// the shared station result already collected by the caller.
			if ((parentCache != null) && (subObjectListCache != null))
			{
				// Reads this template's station appearance collection, using the wrapper type that
				// the station construction, update and commit paths also use.
				GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>> trackedChildProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
				if ((trackedChildProperty != null) && (trackedChildProperty.Value.Count > 0))
				{
					// A collection that is not a PropertyValueCollection cannot use
					// RemoveUntracked, so the method returns false without removing anything.
					PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration> collectionValue = trackedChildProperty.Value as PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration>;
					if (collectionValue != null)
					{
						// One snapshot of the watched templates serves every station child in the
						// loop below.
						Collection<ManagedPhoneTemplateConfiguration> parentConfigurationObjects = parentCache.GetAllWatchedObjects();

						foreach (ManagedStationTemplateAppearanceConfiguration trackedChildPropertyValue in collectionValue)
						{
							// Removes the station child from its list cache by configuration id
							// before its copies in template collections are searched for.
							subObjectListCache.RemoveObjectFromCache(trackedChildPropertyValue.ConfigurationId);

							foreach (ManagedPhoneTemplateConfiguration parentConfigurationObject in parentConfigurationObjects)
							{
								// Templates whose cache data is not this class are skipped,
								// because only this class carries the station collection in this
								// form.
								ManagedPhoneTemplateConfigurationCacheData castCacheData = parentConfigurationObject.CacheData as ManagedPhoneTemplateConfigurationCacheData;

								if (castCacheData != null)
								{
									// Reads the station collection of the template being scanned,
									// not of this instance.
									GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>> parentProperty = castCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);

									if ((parentProperty != null) && (parentProperty.Value.Count > 0))
									{
										PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration> parentCollectionValue = parentProperty.Value as PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration>;

										// The count check is repeated after the cast, so empty
										// tracked collections are skipped before the matching
										// query runs.
										if ((parentCollectionValue != null) && (parentCollectionValue.Count > 0))
										{
											PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration> castParentCollectionValue = parentCollectionValue;
											// ToList fixes the set of matches before the loop
											// below starts changing the collection.
											List<ManagedStationTemplateAppearanceConfiguration> matchingItems = castParentCollectionValue.Where(parentPropertyItem => parentPropertyItem.ConfigurationId == trackedChildPropertyValue.ConfigurationId).ToList();

											foreach (var matchingItem in matchingItems)
											{
												// IndexOf is evaluated again for each match, because
												// earlier removals shift the positions of later
												// matches down by one.
												parentCollectionValue.RemoveUntracked(parentCollectionValue.IndexOf(matchingItem));
											}
										}
									}
								}
							}
						}

						// Reached only when this template held a non-empty tracked station
						// collection and both caches existed.
						result = true;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Routes the XML parsing of one property entry by its PropertyEnum. The two appearance
		/// collections are built from child objects through their child list caches, and every
		/// other property takes the base path. A new collection-valued property would need its own
		/// branch here; otherwise it would take the base path.
		/// </summary>
		internal override void ConstructPropertyFromXmlNode(XPathNavigator propertiesEntryNode, ConfigurationProperty<ManagedPhoneTemplateConfiguration.Property> property, IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher, string parentConfigurationId)
		{
			// Shared station appearances: the entry holds child objects, so it is handed to the
			// shared station collection builder.
			if (property.PropertyEnum == ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances)
			{
				ConstructManagedSharedStationTemplateAppearanceCollection(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
			else if (property.PropertyEnum == ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances)
			{
				// Station appearances are routed to their own builder, which reads the second
				// child watcher rather than the first.
				ConstructManagedStationTemplateAppearanceCollection(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
			else
			{
				// All scalar, dictionary and id properties from the property table are parsed by
				// the base class.
				base.ConstructPropertyFromXmlNode(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
		}

		/// <summary>
		/// Builds the shared station appearance collection of the template with id
		/// parentConfigurationId from one XML properties entry. The entry's outer XML goes to the
		/// child list cache, which handles the objects it contains. Then, only when a child watcher
		/// exists, the collection is marked defined and filled from the cache's view of the
		/// children whose parent id equals parentConfigurationId.
		/// </summary>
		private void ConstructManagedSharedStationTemplateAppearanceCollection(XPathNavigator propertiesEntryNode, ConfigurationProperty<ManagedPhoneTemplateConfiguration.Property> property, IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher, string parentConfigurationId)
		{
			// Stays null when the parent watcher has no child watchers. A null child watcher is
			// still passed to the child cache below, but the collection is then left unfilled.
			IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> childWatcher = null;
			// Shared station children use the first child watcher, so at least one child watcher
			// must exist; the station builder needs at least two.
			if ((watcher != null) && (watcher.ChildWatchers != null) && (watcher.ChildWatchers.Count > 0))
			{
				// The as-cast yields null if slot 0 holds a watcher for another child type, which
				// leads to the same unfilled result as having no watcher.
				childWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>;
			}

			// Only the general collection form of the property is handled. A property object of
			// any other type is ignored without a log entry.
			GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>> propertyCollection = property as GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>;
			if (propertyCollection != null)
			{
				ConfigurationWatchedObjectsCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> childWatchedObjectsCache = null;
				IEnumerable<ManagedSharedStationTemplateAppearanceConfiguration> newConfigurationCollection = null;

				// A null map means the registry had no sub-object data for this property. The
				// collection is then left as it was, and a warning is logged.
				if (_SharedStationConfigurationSubObjectMap != null)
				{
					// The child list cache is keyed by the child admin object type. If none
					// exists, the entry is skipped without a log entry.
					childWatchedObjectsCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
					if (childWatchedObjectsCache != null)
					{
						// Passes the whole outer XML of the entry, together with the parent id and
						// the child watcher, to the child cache. The returned children are kept as
						// the last-resort source for filling the collection.
						newConfigurationCollection = childWatchedObjectsCache.HandleObjectsFoundMessageReturnResults(childWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

						// Without a child watcher, the parsed children reach only the list cache;
						// the property is neither marked defined nor filled.
						if (childWatcher != null)
						{
							Collection<ManagedSharedStationTemplateAppearanceConfiguration> cachedChildConfigurationObjects = null;

							// Sources are tried in a fixed order: watched objects, then cached
							// objects, then the freshly parsed results. The first one that applies
							// wins, so a watcher that is both watching and caching reads the
							// watched set.
							if (childWatchedObjectsCache.IsWatching(childWatcher))
							{
								cachedChildConfigurationObjects = childWatchedObjectsCache.GetAllWatchedObjects(childWatcher);
							}
							else if (childWatchedObjectsCache.IsCaching(childWatcher))
							{
								// Used only when the cache is not watching for this child watcher
								// but is caching for it.
								cachedChildConfigurationObjects = childWatchedObjectsCache.GetAllCachedObjects(childWatcher);
							}
							else if (newConfigurationCollection != null)
							{
								// Last resort: ToList enumerates the parsed sequence once, and the
								// Collection wraps that new list.
								cachedChildConfigurationObjects = new Collection<ManagedSharedStationTemplateAppearanceConfiguration>(newConfigurationCollection.ToList());
							}

							// The property is marked defined before filling, even when no source
							// was found, which leaves a defined but unfilled collection.
							propertyCollection.SetValueDefined();

							// A null source here means the cache neither watches nor caches for
							// this watcher and the parse returned null.
							if (cachedChildConfigurationObjects != null)
							{
								// AddUntracked exists only on PropertyValueCollection. Any other
								// runtime type of Value is logged as an error, and the collection
								// stays unfilled.
								PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration> castCollectionValue = propertyCollection.Value as PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration>;
								if (castCollectionValue != null)
								{
									foreach (ManagedSharedStationTemplateAppearanceConfiguration childConfigurationObject in cachedChildConfigurationObjects)
									{
										// The watched or cached set can hold children of other
										// templates, so a child is kept only if its recorded
										// parent id equals parentConfigurationId. string.Compare
										// returns 0 for equal strings and for two nulls. Example:
										// with parent id T1 and children recorded under T1, T2 and
										// T1, two children are added.
										if (string.Compare(childConfigurationObject.ManagedSharedStationTemplateAppearanceConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
										{
											castCollectionValue.AddUntracked(childConfigurationObject);
										}
									}
								}
								else
								{
									// Logged instead of thrown, so XML loading continues with the
									// remaining properties.
									TraceTopics.Configuration.error("Unable to convert Managed Shared Station Appearances to a collection.");
								}
							}
						}
					}
				}
				else
				{
					// Logged at warning level; the rest of the entry's properties are still parsed
					// by their own calls.
					TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStation property.");
				}
			}
		}

		/// <summary>
		/// Station counterpart of the shared station builder. It follows the same flow and source
		/// order, but uses the second child watcher, the station sub-object map and the station
		/// appearance list cache.
		/// </summary>
		private void ConstructManagedStationTemplateAppearanceCollection(XPathNavigator propertiesEntryNode, ConfigurationProperty<ManagedPhoneTemplateConfiguration.Property> property, IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher, string parentConfigurationId)
		{
			IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> childWatcher = null;
			// Count must exceed 1 for slot 1 to exist. With only one child watcher, the station
			// entry is still handed to the child cache, but the collection is not filled.
			if ((watcher != null) && (watcher.ChildWatchers != null) && (watcher.ChildWatchers.Count > 1))
			{
				// A watcher of another child type in slot 1 casts to null and leaves the
				// collection unfilled.
				childWatcher = watcher.ChildWatchers[1] as IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>;
			}

			// Any property object not of this collection type is skipped.
			GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>> propertyCollection = property as GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>;
			if (propertyCollection != null)
			{
				ConfigurationWatchedObjectsCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> childWatchedObjectsCache = null;
				IEnumerable<ManagedStationTemplateAppearanceConfiguration> newConfigurationCollection = null;

				// A missing station map logs a warning and leaves the property untouched.
				if (_StationConfigurationSubObjectMap != null)
				{
					childWatchedObjectsCache = ConfigurationManager.GetConfigurationListCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
					if (childWatchedObjectsCache != null)
					{
						// The station children are handled by the station list cache under this
						// parent id before the collection is filled.
						newConfigurationCollection = childWatchedObjectsCache.HandleObjectsFoundMessageReturnResults(childWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

						if (childWatcher != null)
						{
							Collection<ManagedStationTemplateAppearanceConfiguration> cachedChildConfigurationObjects = null;

							// The same source order as for shared stations: watched set, then
							// cached set, then parsed results.
							if (childWatchedObjectsCache.IsWatching(childWatcher))
							{
								cachedChildConfigurationObjects = childWatchedObjectsCache.GetAllWatchedObjects(childWatcher);
							}
							else if (childWatchedObjectsCache.IsCaching(childWatcher))
							{
								cachedChildConfigurationObjects = childWatchedObjectsCache.GetAllCachedObjects(childWatcher);
							}
							else if (newConfigurationCollection != null)
							{
								// Falls back to the parsed results when the cache holds nothing
								// for this watcher.
								cachedChildConfigurationObjects = new Collection<ManagedStationTemplateAppearanceConfiguration>(newConfigurationCollection.ToList());
							}

							// Marked defined whether or not a source was found.
							propertyCollection.SetValueDefined();

							if (cachedChildConfigurationObjects != null)
							{
								PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration> castCollectionValue = propertyCollection.Value as PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration>;
								if (castCollectionValue != null)
								{
									foreach (ManagedStationTemplateAppearanceConfiguration childConfigurationObject in cachedChildConfigurationObjects)
									{
										// Keeps only children whose recorded parent id equals this
										// template's id, so station children of other templates in
										// the same cache are left out.
										if (string.Compare(childConfigurationObject.ManagedStationTemplateAppearanceConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
										{
											castCollectionValue.AddUntracked(childConfigurationObject);
										}
									}
								}
								else
								{
									// The error is logged, and the defined collection stays as it
									// was.
									TraceTopics.Configuration.error("Unable to convert Managed Station Appearances to a collection.");
								}
							}
						}
					}
				}
				else
				{
					// Logged as a warning; the other properties of the entry still go through
					// their own calls.
					TraceTopics.Configuration.warning("Could not determine SubObject information for Station property.");
				}
			}
		}

		/// <summary>
		/// Writes the update XML for one property. For either appearance collection, it writes a
		/// body for each child currently in the collection, then a body for each child in
		/// RemovedItems after adding an is_deleted attribute of "true". All other properties use
		/// the base writer. Within this property's output, current children always come before
		/// removed ones.
		/// </summary>
		internal override void ConstructUpdateAttributeXml(XmlWriter xmlWriter, ConfigurationProperty<ManagedPhoneTemplateConfiguration.Property> property)
		{
			if (property.PropertyEnum == ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances)
			{
				// A direct cast, not as: an object of another type throws InvalidCastException
				// here instead of being skipped, unlike the XML construction path.
				var valueProperty = (GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>)property;
				// Every current child writes its own body, whether or not it was edited.
				foreach (ManagedSharedStationTemplateAppearanceConfiguration updatedChildCacheData in valueProperty.Value)
				{
					updatedChildCacheData.ManagedSharedStationTemplateAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
				}
				// RemovedItems is reached through a second cast to PropertyValueCollection, so
				// Value must be of that type by the time updates are written.
				foreach (ManagedSharedStationTemplateAppearanceConfiguration removedChild in ((PropertyValueCollection<ManagedSharedStationTemplateAppearanceConfiguration>)valueProperty.Value).RemovedItems)
				{
					// The attribute is added before the body is written, so the deleted body
					// carries it. The body is then written with the two-argument overload, passing
					// true.
					removedChild.ManagedSharedStationTemplateAppearanceConfigurationCacheData.Attributes.Add("is_deleted", "true");
					removedChild.ManagedSharedStationTemplateAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
				}
			}
			else if (property.PropertyEnum == ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances)
			{
				// The station collection is cast the same way and throws on a mismatched property
				// type.
				var valueProperty = (GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>)property;
				// Current station children are written first, each through its own cache data.
				foreach (ManagedStationTemplateAppearanceConfiguration updatedChildCacheData in valueProperty.Value)
				{
					updatedChildCacheData.ManagedStationTemplateAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
				}
				// Station children in RemovedItems follow, after all current children.
				foreach (ManagedStationTemplateAppearanceConfiguration removedChild in ((PropertyValueCollection<ManagedStationTemplateAppearanceConfiguration>)valueProperty.Value).RemovedItems)
				{
					// Flags the removed station child with is_deleted set to "true" before its
					// body is written.
					removedChild.ManagedStationTemplateAppearanceConfigurationCacheData.Attributes.Add("is_deleted", "true");
					removedChild.ManagedStationTemplateAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
				}
			}
			else
			{
				// Scalar and dictionary properties are written by the base class.
				base.ConstructUpdateAttributeXml(xmlWriter, property);
			}
		}

		/// <summary>
		/// After the base step, each child in both appearance collections updates its own
		/// configuration id from the same iterator, shared station children first. The same
		/// iterator object is passed to every child in turn.
		/// </summary>
		internal override void UpdateChildConfigurationId(XPathNodeIterator iterator)
		{
			// The base update runs before any child sees the iterator.
			base.UpdateChildConfigurationId(iterator);

			// Each shared station child updates its own configuration id from the iterator.
			foreach (ManagedSharedStationTemplateAppearanceConfiguration cacheData in GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances).Value)
			{
				cacheData.ManagedSharedStationTemplateAppearanceConfigurationCacheData.UpdateConfigurationId(iterator);
			}
			// Station children follow, after all shared station children.
			foreach (ManagedStationTemplateAppearanceConfiguration cacheData in GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances).Value)
			{
				cacheData.ManagedStationTemplateAppearanceConfigurationCacheData.UpdateConfigurationId(iterator);
			}
		}

		/// <summary>
		/// Update the cached objects associated with this entry.
		/// </summary>
		/// <param name="watcher">The watcher object watching this entry.</param>
		/// <param name="newEntry">The new property entry.</param>
		public override void UpdateChildObjectsInCache(IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> newEntry)
		{
			// Shared station children are refreshed before station children. Each helper works out
			// its own child watcher from the parent watcher.
			UpdateManagedSharedStationTemplateAppearancesInCache(watcher, newEntry);
			UpdateManagedStationTemplateAppearancesInCache(watcher, newEntry);
		}

		/// <summary>
		/// Update the cached objects associated with this entry.
		/// </summary>
		/// <param name="watcher">The watcher object watching this entry.</param>
		/// <param name="newEntry">The new property entry.</param>
		public void UpdateManagedSharedStationTemplateAppearancesInCache(IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> newEntry)
		{
			// Remains null without a first child watcher, and UpdateObjectInCache then receives
			// the null.
			IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> childWatcher = null;
			// Only a CacheData of this template type can supply the property. Any other helper
			// makes the method do nothing.
			var castNewEntry = newEntry as CacheData<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>;

			if ((watcher != null) && (watcher.ChildWatchers != null) && (watcher.ChildWatchers.Count > 0))
			{
				// Slot 0 holds the shared station child watcher; a watcher of another type casts
				// to null.
				childWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>;
			}

			if (castNewEntry != null)
			{
				// The incoming entry's shared station collection, which is the state being
				// applied.
				var newProperty = castNewEntry.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
				// This object's current shared station collection, used only for the comparison.
				var thisProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
				// HasChanged compares the incoming property with this object's property. When it
				// reports no change, no child is touched.
				if (newProperty.HasChanged(thisProperty))
				{
					// Iterates the new entry's children, not this object's, so children present
					// only in the old collection are not refreshed here.
					foreach (ManagedSharedStationTemplateAppearanceConfiguration newPropertyValue in newProperty.Value)
					{
						// Each child refreshes its own entry in the child cache under the shared
						// station child watcher.
						newPropertyValue.ManagedSharedStationTemplateAppearanceConfigurationCacheData.UpdateObjectInCache(childWatcher);
					}
				}
			}
		}

		/// <summary>
		/// Update the cached objects associated with this entry.
		/// </summary>
		/// <param name="watcher">The watcher object watching this entry.</param>
		/// <param name="newEntry">The new property entry.</param>
		public void UpdateManagedStationTemplateAppearancesInCache(IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> newEntry)
		{
			// Stays null unless the parent watcher has at least two child watchers.
			IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> childWatcher = null;
			// A helper that is not a CacheData of this template type makes the method do nothing.
			var castNewEntry = newEntry as CacheData<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>;

			// The station child watcher sits in slot 1, so Count must exceed 1.
			if ((watcher != null) && (watcher.ChildWatchers != null) && (watcher.ChildWatchers.Count > 1))
			{
				childWatcher = watcher.ChildWatchers[1] as IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>;
			}

			if (castNewEntry != null)
			{
				// The station collection from the incoming entry is the source of the children
				// refreshed below.
				var newProperty = castNewEntry.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
				var thisProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
				// An unchanged station collection leaves the child cache as it is.
				if (newProperty.HasChanged(thisProperty))
				{
					// Only children in the incoming collection are refreshed; children that appear
					// only in this object's current collection are not refreshed here.
					foreach (ManagedStationTemplateAppearanceConfiguration newPropertyValue in newProperty.Value)
					{
						newPropertyValue.ManagedStationTemplateAppearanceConfigurationCacheData.UpdateObjectInCache(childWatcher);
					}
				}
			}
		}

		/// <summary>
		/// Commits the base state, then takes each child of the shared station collection, followed
		/// by each child of the station collection. Every child is marked as an existing
		/// configuration object and has its forked-for-edit state cleared. Both null checks return
		/// from the whole method, so the station children are reached only when the shared station
		/// property exists.
		/// </summary>
		internal override void CommitImpl()
		{
			// The base commit runs first, so children are marked only after the template's own
			// state is committed.
			base.CommitImpl();

			var managedSharedStationTemplateAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedSharedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
			if (managedSharedStationTemplateAppearancesProperty == null)
			{
				return;
			}
			// Every child still in the collection is marked, whether or not it was changed.
			foreach (ManagedSharedStationTemplateAppearanceConfiguration childConfiguration in managedSharedStationTemplateAppearancesProperty.Value)
			{
				childConfiguration.ManagedSharedStationTemplateAppearanceConfigurationCacheData.MarkAsExistingConfigurationObject();
				// Applied to each child after it is marked as existing.
				childConfiguration.SetCacheDataNotForkedForEdit();
			}
			// Read only after every shared station child has been handled.
			var managedStationTemplateAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, Collection<ManagedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
			if (managedStationTemplateAppearancesProperty == null)
			{
				return;
			}
			// Station children get the same two steps, in the same order, as the shared station
			// children.
			foreach (ManagedStationTemplateAppearanceConfiguration childConfiguration in managedStationTemplateAppearancesProperty.Value)
			{
				childConfiguration.ManagedStationTemplateAppearanceConfigurationCacheData.MarkAsExistingConfigurationObject();
				childConfiguration.SetCacheDataNotForkedForEdit();
			}
		}

		/// <summary>
		/// Builds the table that maps each XML property name to its enum value, a factory for an
		/// empty property object and a modify restriction. The two appearance collections use the
		/// object-collection property type, and all other entries use the general type with their
		/// value type. Every Phone_IsSupported flag, every Phone_Max count, DateCreated and
		/// DateLastModified are ReadOnly; the rest are None. The factories are lambdas, so property
		/// objects are created when a factory runs, not when the table is built.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// Keys are the names used in the XML entries and must be unique, since a duplicate key
			// in this initializer throws ArgumentException when the dictionary is built. The
			// default constructor builds a fresh table on each call. Several keys differ from
			// their enum names: "phone" maps to PhoneModelAttributes, "custom" to
			// StandardProperties_CustomAttributes, and the Phone_ keys to PhoneTemplate_ members.
			return new Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>>()
										{
											{ "ManagedSharedStationTemplateAppearances", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances, "ManagedSharedStationTemplateAppearances", () => { return new ObjectCollectionConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances, "ManagedSharedStationTemplateAppearances"); }, PropertyModifyRestrictionType.None) },
											{ "ManagedStationTemplateAppearances", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances, "ManagedStationTemplateAppearances", () => { return new ObjectCollectionConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances, "ManagedStationTemplateAppearances"); }, PropertyModifyRestrictionType.None) },
											{ "phone", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneModelAttributes, "phone", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, IDictionary<string, string>>( ManagedPhoneTemplateConfiguration.Property.PhoneModelAttributes, "phone"); }, PropertyModifyRestrictionType.None) },
											{ "acg_assignment", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_AccessControlGroupAssignment, "acg_assignment", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_AccessControlGroupAssignment, "acg_assignment"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_AudioProtocol", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_AudioProtocol, "Phone_AudioProtocol", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, AudioProtocol>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_AudioProtocol, "Phone_AudioProtocol"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_ExpansionModules", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_ExpansionModules, "Phone_ExpansionModules", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_ExpansionModules, "Phone_ExpansionModules"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_IsActive", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsActive, "Phone_IsActive", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsActive, "Phone_IsActive"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_IsSupportedMacAddress", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedMacAddress, "Phone_IsSupportedMacAddress", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedMacAddress, "Phone_IsSupportedMacAddress"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_IsSupportedRingSets", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedRingSets, "Phone_IsSupportedRingSets", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedRingSets, "Phone_IsSupportedRingSets"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_IsSupportedSrtp", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedSrtp, "Phone_IsSupportedSrtp", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedSrtp, "Phone_IsSupportedSrtp"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_IsSupportedSharedAppearances", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedSharedAppearances, "Phone_IsSupportedSharedAppearances", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedSharedAppearances, "Phone_IsSupportedSharedAppearances"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_IsSupportedTimeZone", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedTimeZone, "Phone_IsSupportedTimeZone", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_IsSupportedTimeZone, "Phone_IsSupportedTimeZone"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_MaxCallsPerLineKey", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxCallsPerLineKey, "Phone_MaxCallsPerLineKey", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxCallsPerLineKey, "Phone_MaxCallsPerLineKey"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_MaxExpansionModules", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxExpansionModules, "Phone_MaxExpansionModules", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxExpansionModules, "Phone_MaxExpansionModules"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_MaxLineKeys", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxLineKeys, "Phone_MaxLineKeys", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxLineKeys, "Phone_MaxLineKeys"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_MaxLineKeysPerExpansionModule", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxLineKeysPerExpansionModule, "Phone_MaxLineKeysPerExpansionModule", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxLineKeysPerExpansionModule, "Phone_MaxLineKeysPerExpansionModule"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_MaxRegistrations", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxRegistrations, "Phone_MaxRegistrations", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxRegistrations, "Phone_MaxRegistrations"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_MaxRegistrationsPerExpansionModule", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxRegistrationsPerExpansionModule, "Phone_MaxRegistrationsPerExpansionModule", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_MaxRegistrationsPerExpansionModule, "Phone_MaxRegistrationsPerExpansionModule"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Phone_PhoneManufacturer", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PhoneManufacturer, "Phone_PhoneManufacturer", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, string>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PhoneManufacturer, "Phone_PhoneManufacturer"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_PhoneModel", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PhoneModel, "Phone_PhoneModel", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, string>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PhoneModel, "Phone_PhoneModel"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_PhoneType", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PhoneType, "Phone_PhoneType", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedPhoneType>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PhoneType, "Phone_PhoneType"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_PreferredLanguage", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PreferredLanguage, "Phone_PreferredLanguage", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, string>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_PreferredLanguage, "Phone_PreferredLanguage"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_RegistrationGroup", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_RegistrationGroup, "Phone_RegistrationGroup", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_RegistrationGroup, "Phone_RegistrationGroup"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_Status", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_Status, "Phone_Status", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedPhoneStatus>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_Status, "Phone_Status"); }, PropertyModifyRestrictionType.None) },
											{ "Phone_TimeZone", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_TimeZone, "Phone_TimeZone", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.PhoneTemplate_TimeZone, "Phone_TimeZone"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_AudioPath", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_AudioPath, "Sip_AudioPath", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, AudioPath>( ManagedPhoneTemplateConfiguration.Property.Sip_AudioPath, "Sip_AudioPath"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_DtmfPayload", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_DtmfPayload, "Sip_DtmfPayload", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.Sip_DtmfPayload, "Sip_DtmfPayload"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_RtpDscpValue", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_RtpDscpValue, "Sip_RtpDscpValue", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.Sip_RtpDscpValue, "Sip_RtpDscpValue"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_IsRtpDscpValueEnabled", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_IsRtpDscpValueEnabled, "Sip_IsRtpDscpValueEnabled", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_IsRtpDscpValueEnabled, "Sip_IsRtpDscpValueEnabled"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_HasVoiceActivation", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_HasVoiceActivation, "Sip_HasVoiceActivation", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_HasVoiceActivation, "Sip_HasVoiceActivation"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_HasEchoCancellation", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_HasEchoCancellation, "Sip_HasEchoCancellation", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_HasEchoCancellation, "Sip_HasEchoCancellation"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_UseProxy", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_UseProxy, "Sip_UseProxy", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_UseProxy, "Sip_UseProxy"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_Security", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_Security, "Sip_Security", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, SecurityLevel>( ManagedPhoneTemplateConfiguration.Property.Sip_Security, "Sip_Security"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_QosByte", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_QosByte, "Sip_QosByte", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.Sip_QosByte, "Sip_QosByte"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_UseSessionTimer", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_UseSessionTimer, "Sip_UseSessionTimer", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_UseSessionTimer, "Sip_UseSessionTimer"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_SessionTimeout", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_SessionTimeout, "Sip_SessionTimeout", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, TimeSpan>( ManagedPhoneTemplateConfiguration.Property.Sip_SessionTimeout, "Sip_SessionTimeout"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_RegisterInterval", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_RegisterInterval, "Sip_RegisterInterval", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, TimeSpan>( ManagedPhoneTemplateConfiguration.Property.Sip_RegisterInterval, "Sip_RegisterInterval"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_WillDisconnectOnBrokenRtp", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_WillDisconnectOnBrokenRtp, "Sip_WillDisconnectOnBrokenRtp", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_WillDisconnectOnBrokenRtp, "Sip_WillDisconnectOnBrokenRtp"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_IsMediaTimingDisabled", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_IsMediaTimingDisabled, "Sip_IsMediaTimingDisabled", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_IsMediaTimingDisabled, "Sip_IsMediaTimingDisabled"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_IsMediaReinviteTimingDisabled", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_IsMediaReinviteTimingDisabled, "Sip_IsMediaReinviteTimingDisabled", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_IsMediaReinviteTimingDisabled, "Sip_IsMediaReinviteTimingDisabled"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_WillTerminateCallAnalysisOnConnect", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_WillTerminateCallAnalysisOnConnect, "Sip_WillTerminateCallAnalysisOnConnect", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_WillTerminateCallAnalysisOnConnect, "Sip_WillTerminateCallAnalysisOnConnect"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_IsMediaServerPassthruDisabled", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_IsMediaServerPassthruDisabled, "Sip_IsMediaServerPassthruDisabled", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_IsMediaServerPassthruDisabled, "Sip_IsMediaServerPassthruDisabled"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_AreStationConnectionsPersistent", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_AreStationConnectionsPersistent, "Sip_AreStationConnectionsPersistent", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_AreStationConnectionsPersistent, "Sip_AreStationConnectionsPersistent"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_ConnectionCallWarmDownTime", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_ConnectionCallWarmDownTime, "Sip_ConnectionCallWarmDownTime", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, TimeSpan>( ManagedPhoneTemplateConfiguration.Property.Sip_ConnectionCallWarmDownTime, "Sip_ConnectionCallWarmDownTime"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_CallsPerStation", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_CallsPerStation, "Sip_CallsPerStation", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.Sip_CallsPerStation, "Sip_CallsPerStation"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_Authentication", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_Authentication, "Sip_Authentication", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_Authentication, "Sip_Authentication"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_UserName", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_UserName, "Sip_UserName", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, string>( ManagedPhoneTemplateConfiguration.Property.Sip_UserName, "Sip_UserName"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_Password", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_Password, "Sip_Password", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, string>( ManagedPhoneTemplateConfiguration.Property.Sip_Password, "Sip_Password"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_Location", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_Location, "Sip_Location", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.Sip_Location, "Sip_Location"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_DtmfType", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_DtmfType, "Sip_DtmfType", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, DtmfType>( ManagedPhoneTemplateConfiguration.Property.Sip_DtmfType, "Sip_DtmfType"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_IdentificationAddress", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_IdentificationAddress, "Sip_IdentificationAddress", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, string>( ManagedPhoneTemplateConfiguration.Property.Sip_IdentificationAddress, "Sip_IdentificationAddress"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_IdentificationAddressSyncMode", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_IdentificationAddressSyncMode, "Sip_IdentificationAddressSyncMode", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, SyncMode>( ManagedPhoneTemplateConfiguration.Property.Sip_IdentificationAddressSyncMode, "Sip_IdentificationAddressSyncMode"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_BusGain", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_BusGain, "Sip_BusGain", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.Sip_BusGain, "Sip_BusGain"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_NetworkGain", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_NetworkGain, "Sip_NetworkGain", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, int>( ManagedPhoneTemplateConfiguration.Property.Sip_NetworkGain, "Sip_NetworkGain"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_AllowRegistration", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_AllowRegistration, "Sip_AllowRegistration", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_AllowRegistration, "Sip_AllowRegistration"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_ContactLine", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_ContactLine, "Sip_ContactLine", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.Sip_ContactLine, "Sip_ContactLine"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_StationLine", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_StationLine, "Sip_StationLine", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ConfigurationId>( ManagedPhoneTemplateConfiguration.Property.Sip_StationLine, "Sip_StationLine"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_ExternalDevicesDetermineCodecs", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_ExternalDevicesDetermineCodecs, "Sip_ExternalDevicesDetermineCodecs", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_ExternalDevicesDetermineCodecs, "Sip_ExternalDevicesDetermineCodecs"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_EmitCallWaitingTone", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_EmitCallWaitingTone, "Sip_EmitCallWaitingTone", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, bool>( ManagedPhoneTemplateConfiguration.Property.Sip_EmitCallWaitingTone, "Sip_EmitCallWaitingTone"); }, PropertyModifyRestrictionType.None) },
											{ "Sip_ContactExpiration", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.Sip_ContactExpiration, "Sip_ContactExpiration", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, DateTime>( ManagedPhoneTemplateConfiguration.Property.Sip_ContactExpiration, "Sip_ContactExpiration"); }, PropertyModifyRestrictionType.None) },
											{ "DateCreated", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, DateTime>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "DateLastModified", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, DateTime>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
											{ "Notes", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, string>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) },
											{ "custom", new ConfigurationPropertyDefinition<ManagedPhoneTemplateConfiguration.Property>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, IDictionary<string, string>>( ManagedPhoneTemplateConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) },
											};
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ManagedPhoneTemplateConfigurationCacheData"/> class.
		/// </summary>
		/// <param name="copy">The object to base this object off of.</param>
		public ManagedPhoneTemplateConfigurationCacheData(ManagedPhoneTemplateConfigurationCacheData copy)
			: base(copy)
		{
		}

		/// <summary>
		/// Gets the wrapper object.
		/// </summary>
		/// <returns>The wrapper object.</returns>
		public override ManagedPhoneTemplateConfiguration GetWrapperObject()
		{
			// Creates a new wrapper on each call, so two calls give two wrapper objects over this
			// same cache data instance.
			return new ManagedPhoneTemplateConfiguration(this);
		}

		/// <summary>
		/// Creates a clone of the cached object.
		/// </summary>
		/// <returns>Returns a clone of the cached object.</returns>
		public override object Clone()
		{
			// Cloning goes through the copy constructor, so what gets copied is decided entirely
			// by the base class copy constructor; unlike the default constructor, no new property
			// table is built.
			return new ManagedPhoneTemplateConfigurationCacheData(this);
		}
	}
}
