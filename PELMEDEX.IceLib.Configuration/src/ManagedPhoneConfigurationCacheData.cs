/*
 * Holds the cached property data of one managed phone configuration and keeps its three appearance
 * collections (external registration, shared station and station) in step with their own list
 * caches. When reading XML, those three properties go through builders that let the sub-object
 * cache parse the entry and then keep only items whose parent id equals this phone's; every other
 * property falls back to the base class. When writing update XML, each current appearance body is
 * written, followed by the removed ones flagged as deleted. Cache upkeep always runs in the order
 * external registration, shared station, station, which matches child watcher slots 0, 1 and 2.
 * Commit marks the appearances as existing objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Each instance pairs with a ManagedPhoneConfiguration wrapper built by GetWrapperObject. The
	/// appearance items in the three collection properties expose their own cache data through
	/// typed members, and this class calls those members for parsing, writing, id updates and
	/// commits.
	/// </summary>
	internal class ManagedPhoneConfigurationCacheData : CacheData<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>
	{
		/// <summary>
		/// Sub-object map for the external registration property. Its SubObjectAdminObjectType
		/// selects the list cache that holds those appearances. Field initializers run before any
		/// constructor body, so the map is looked up again for every new instance, clones included.
		/// </summary>
		private readonly ConfigurationSubObjectMap _ExternalRegistrationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
		/// <summary>
		/// Map for shared station appearances. A null map makes the shared station builder skip the
		/// property and log a warning instead of parsing it.
		/// </summary>
		private readonly ConfigurationSubObjectMap _SharedStationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
		/// <summary>
		/// Map for station appearances, used the same way by the station builder and the station
		/// removal method.
		/// </summary>
		private readonly ConfigurationSubObjectMap _StationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ManagedPhoneConfiguration.Property.ManagedStationAppearances);

		#region Constructors

		/// <summary>
		/// Starts the instance from the full property definition table, so the base class knows
		/// every property name it may meet. A new dictionary is built for each instance, and none
		/// is shared between instances.
		/// </summary>
		public ManagedPhoneConfigurationCacheData() : base(LazyInitializePropertyCollection())
		{
		    
		}

		/// <summary>
		/// Copy path used by Clone. The base class takes its state from the given instance. The
		/// three map fields are not copied; their initializers look them up again.
		/// </summary>
		public ManagedPhoneConfigurationCacheData(ManagedPhoneConfigurationCacheData copy) : base(copy)
		{
		}

		#endregion

		#region CacheData Overrides

		/// <summary>
		/// Each call wraps this instance in a new ManagedPhoneConfiguration object instead of
		/// returning a stored one.
		/// </summary>
		public override ManagedPhoneConfiguration GetWrapperObject()
		{
			return new ManagedPhoneConfiguration(this);
		}

		/// <summary>
		/// Goes through the copy constructor, so the clone keeps this exact type. The removal
		/// methods check for that type when they cast the cache data of watched objects.
		/// </summary>
		public override object Clone()
		{
			return new ManagedPhoneConfigurationCacheData(this);
		}

		/// <summary>
		/// Reports whether at least one appearance collection was processed. The result is true as
		/// soon as one removal method found both of its caches and a non-empty collection, even if
		/// no watched phone held a matching item.
		/// </summary>
		internal override bool RemoveSubObjectsFromCache()
		{
            // Each removal is stored in a local before the results are combined, so all three
            // always run. Folding the three calls into one || expression would skip the later
            // removals once one of them returned true.
            var externalRegistrationSubObjectRemoved = RemoveExternalRegistrationSubObjectsFromCache();
            var sharedStationSubObjectRemoved = RemoveSharedStationSubObjectsFromCache();
            var stationSubObjectRemoved = RemoveStationSubObjectsFromCache();

			// Example: external registration false, shared station true, station false combine to
			// true.
			return externalRegistrationSubObjectRemoved || sharedStationSubObjectRemoved || stationSubObjectRemoved;
		}

		/// <summary>
		/// Drops every external registration appearance this phone holds, first from the sub-object
		/// cache and then from the same property on each watched phone in the phone list cache.
		/// Returns true only when both caches exist, the property is present and non-empty, and its
		/// value is a PropertyValueCollection.
		/// </summary>
		private bool RemoveExternalRegistrationSubObjectsFromCache()
		{
			// Stays false on every early exit: missing cache, missing or empty property, or a
			// value of another collection type.
			var returnValue = false;

			// The root cache is the list cache for this object's own admin type. Its watched
			// objects are the phones whose collections may hold copies of these appearances.
			var rootWatchersCache = ConfigurationManager.GetConfigurationListCache<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>(AdminObjectType);
			// The sub-object cache is chosen by the admin type stored in the external registration
			// map.
			var subObjectCache = ConfigurationManager.GetConfigurationListCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>(_ExternalRegistrationConfigurationSubObjectMap.SubObjectAdminObjectType);
			// If the caches are null, then get out.
			if (rootWatchersCache != null && subObjectCache != null)
			{
				// Go through the ExternalRegistrationAppearance objects that exist in this instance and remove them
				// from the cache (in case they have been updated/removed.
				var prop = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
				// A missing or empty collection means there is nothing to remove, so neither cache
				// is touched and false is returned.
				if (prop != null && prop.Value.Count > 0)
				{
					// The as-cast yields null when the value is some other Collection type. The
					// property is then skipped, and the method returns false.
					var propertyValueCollection = prop.Value as PropertyValueCollection<ManagedExternalRegistrationAppearanceConfiguration>;
					if (propertyValueCollection != null)
					{
						// Lastly, get a list of all the root watchers which may have one of these in memory.
						// this way we can remove them from the collection if they are there.
						var rootCacheDescendents = rootWatchersCache.GetAllWatchedObjects();

						// Items are matched by ConfigurationId, not by reference, so separate
						// copies held by other phones are found as well.
						foreach (var oldValue in propertyValueCollection)
						{
							// First make sure the sub object is removed from this cache.
							subObjectCache.RemoveObjectFromCache(oldValue.ConfigurationId);

							// Now remove it from any of the places it exists.
							foreach (var cacheDescendent in rootCacheDescendents)
							{
								// Watched objects whose cache data has another type are passed
								// over.
								var watchedValue = cacheDescendent.CacheData as ManagedPhoneConfigurationCacheData;
								if (watchedValue != null)
								{
									// Reads the same external registration property from the
									// watched phone. The lookup repeats for every item of this
									// phone, so its cost grows with items times watched phones.
									var propertyToRemoveItemFromProperty = watchedValue.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
									if (propertyToRemoveItemFromProperty != null)
									{
										if (propertyToRemoveItemFromProperty.Value.Count != 0)
										{
											var propertyWithItemToRemoveCollection = propertyToRemoveItemFromProperty.Value as PropertyValueCollection<ManagedExternalRegistrationAppearanceConfiguration>;
											if (propertyWithItemToRemoveCollection != null && propertyWithItemToRemoveCollection.Count != 0)
											{
												var propertyCollection = propertyWithItemToRemoveCollection;
												// ToList takes a snapshot of the matches before
												// anything is removed, so the removal loop never
												// enumerates the collection it is changing.
												var removedOldValues = propertyCollection.Where((parentPropertyItem) => parentPropertyItem.ConfigurationId == oldValue.ConfigurationId).ToList();

												foreach (var itemToBeRemoved in removedOldValues)
												{
													// Removal goes by index, and IndexOf is called again
													// for each snapshot item because every removal
													// shifts later positions. Example: matches at
													// indexes 1 and 3; after index 1 is removed, the
													// second match sits at index 2.
													propertyWithItemToRemoveCollection.RemoveUntracked(propertyWithItemToRemoveCollection.IndexOf(itemToBeRemoved));
												}
											}
										}
									}
								}
							}
						}

						// Set once the tracked collection was found and walked, whether or not any
						// watched phone held a match.
						returnValue = true;
					}
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Same procedure as the external registration removal, applied to shared station
		/// appearances, their list cache and the shared station property of each watched phone. The
		/// return value follows the same rules.
		/// </summary>
		private bool RemoveSharedStationSubObjectsFromCache()
		{
			var returnValue = false;

			// The root cache is the same phone list cache used by the other two removal methods.
			// Each method fetches it on its own.
			var rootWatchersCache = ConfigurationManager.GetConfigurationListCache<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>(AdminObjectType);
			// Uses the admin type from the shared station map.
			var subObjectCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
			// If the caches are null, then get out.
			if (rootWatchersCache != null && subObjectCache != null)
			{
				// Go through the SharedStationAppearance objects that exist in this instance and remove them
				// from the cache (in case they have been updated/removed.
				var prop = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
				// Example: a phone with zero shared station appearances returns false here, even
				// when its other collections were cleaned.
				if (prop != null && prop.Value.Count > 0)
				{
					var propertyValueCollection = prop.Value as PropertyValueCollection<ManagedSharedStationAppearanceConfiguration>;
					if (propertyValueCollection != null)
					{
						// Lastly, get a list of all the root watchers which may have one of these in memory.
						// this way we can remove them from the collection if they are there.
						var rootCacheDescendents = rootWatchersCache.GetAllWatchedObjects();

						// Each shared station item leaves the sub-object cache before the watched
						// phones are scanned. This way it is gone from the cache even if no
						// watched phone holds it.
						foreach (var oldValue in propertyValueCollection)
						{
							// First make sure the sub object is removed from this cache.
							subObjectCache.RemoveObjectFromCache(oldValue.ConfigurationId);

							// Now remove it from any of the places it exists.
							foreach (var cacheDescendent in rootCacheDescendents)
							{
								// Only phone cache data of this class carries the shared station
								// property read below.
								var watchedValue = cacheDescendent.CacheData as ManagedPhoneConfigurationCacheData;
								if (watchedValue != null)
								{
									var propertyToRemoveItemFromProperty = watchedValue.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
									if (propertyToRemoveItemFromProperty != null)
									{
										if (propertyToRemoveItemFromProperty.Value.Count != 0)
										{
											var propertyWithItemToRemoveCollection = propertyToRemoveItemFromProperty.Value as PropertyValueCollection<ManagedSharedStationAppearanceConfiguration>;
											if (propertyWithItemToRemoveCollection != null && propertyWithItemToRemoveCollection.Count != 0)
											{
												var propertyCollection = propertyWithItemToRemoveCollection;
												// Example: a watched phone holds ids S1, S2 and S1
												// again while oldValue is S1. The snapshot has two
												// entries, the first removal takes index 0, and
												// IndexOf then finds the remaining S1 at its new
												// index.
												var removedOldValues = propertyCollection.Where((parentPropertyItem) => parentPropertyItem.ConfigurationId == oldValue.ConfigurationId).ToList();

												foreach (var itemToBeRemoved in removedOldValues)
												{
													// Index-based removal, with the index looked up
													// again before each removal for the same shifting
													// reason as in the external registration method.
													propertyWithItemToRemoveCollection.RemoveUntracked(propertyWithItemToRemoveCollection.IndexOf(itemToBeRemoved));
												}
											}
										}
									}
								}
							}
						}

						// True means the shared station collection was processed, not that a
						// watched phone changed.
						returnValue = true;
					}
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Station counterpart of the two removal methods above, using the station map, the station
		/// list cache and the station property. It is called last by RemoveSubObjectsFromCache.
		/// </summary>
		private bool RemoveStationSubObjectsFromCache()
		{
			var returnValue = false;

			var rootWatchersCache = ConfigurationManager.GetConfigurationListCache<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>(AdminObjectType);
			// Uses the admin type from the station map.
			var subObjectCache = ConfigurationManager.GetConfigurationListCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
			// If the caches are null, then get out.
			if (rootWatchersCache != null && subObjectCache != null)
			{
				// Go through the StationAppearance objects that exist in this instance and remove them
				// from the cache (in case they have been updated/removed.
				var prop = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedStationAppearances);
				if (prop != null && prop.Value.Count > 0)
				{
					var propertyValueCollection = prop.Value as PropertyValueCollection<ManagedStationAppearanceConfiguration>;
					if (propertyValueCollection != null)
					{
						// Lastly, get a list of all the root watchers which may have one of these in memory.
						// this way we can remove them from the collection if they are there.
						var rootCacheDescendents = rootWatchersCache.GetAllWatchedObjects();

						// Every station item of this phone is dropped from the sub-object cache by
						// id and then searched for in each watched phone.
						foreach (var oldValue in propertyValueCollection)
						{
							// First make sure the sub object is removed from this cache.
							subObjectCache.RemoveObjectFromCache(oldValue.ConfigurationId);

							// Now remove it from any of the places it exists.
							foreach (var cacheDescendent in rootCacheDescendents)
							{
								var watchedValue = cacheDescendent.CacheData as ManagedPhoneConfigurationCacheData;
								if (watchedValue != null)
								{
									var propertyToRemoveItemFromProperty = watchedValue.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedStationAppearances);
									if (propertyToRemoveItemFromProperty != null)
									{
										if (propertyToRemoveItemFromProperty.Value.Count != 0)
										{
											var propertyWithItemToRemoveCollection = propertyToRemoveItemFromProperty.Value as PropertyValueCollection<ManagedStationAppearanceConfiguration>;
											if (propertyWithItemToRemoveCollection != null && propertyWithItemToRemoveCollection.Count != 0)
											{
												var propertyCollection = propertyWithItemToRemoveCollection;
												// The snapshot of matching items is taken per
												// watched phone, so a phone with no match costs one
												// scan and no removal.
												var removedOldValues = propertyCollection.Where((parentPropertyItem) => parentPropertyItem.ConfigurationId == oldValue.ConfigurationId).ToList();

												foreach (var itemToBeRemoved in removedOldValues)
												{
													// The index is recomputed for each snapshot item
													// because earlier removals move later items down.
													propertyWithItemToRemoveCollection.RemoveUntracked(propertyWithItemToRemoveCollection.IndexOf(itemToBeRemoved));
												}
											}
										}
									}
								}
							}
						}

						// Reached only when both caches, the property and its
						// PropertyValueCollection were all present.
						returnValue = true;
					}
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Chooses how one property entry is read. The three appearance properties are built by the
		/// collection builders below; every other property is parsed by the base implementation.
		/// Each call handles exactly one property.
		/// </summary>
		internal override void ConstructPropertyFromXmlNode(XPathNavigator propertiesEntryNode, ConfigurationProperty<ManagedPhoneConfiguration.Property> property, IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, string parentConfigurationId)
		{
			// We need to save some values on the properties that are the results of one
			// off actions, but are to be treated like collections.  So we handle these
			// by storing internal collections and updating the collection value on the
			// properties instead of just the standard location.
			if (property.PropertyEnum == ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances)
			{
				// External registration entries fill the collection through the external
				// registration sub-object cache.
				ConstructManagedExternalRegistrationAppearanceCollection(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
			else if (property.PropertyEnum == ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances)
			{
				ConstructManagedSharedStationAppearanceCollection(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
			else if (property.PropertyEnum == ManagedPhoneConfiguration.Property.ManagedStationAppearances)
			{
				ConstructManagedStationAppearanceCollection(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
			else
			{
				// Plain value properties, such as the Phone_ and Sip_ entries of the definition
				// table, take the base path.
				base.ConstructPropertyFromXmlNode(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
		}

		/// <summary>
		/// Builds the external registration collection of one phone from a properties entry node.
		/// The sub-object cache parses the entry's outer XML together with the parent id. The items
		/// kept come from the child watcher's watched set, else its cached set, else the freshly
		/// parsed results. Only items whose ParentConfigurationId equals parentConfigurationId are
		/// added.
		/// </summary>
		private void ConstructManagedExternalRegistrationAppearanceCollection(XPathNavigator propertiesEntryNode, ConfigurationProperty<ManagedPhoneConfiguration.Property> property, IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, string parentConfigurationId)
		{
			// If the parent watchers is valid, we need to get the collection of sub object watchers
			// so we can pass the correct one on to the sub object collection.
			IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> subObjectWatcher = null;
			// Slot 0 of the child watchers belongs to external registrations. The Count > 0 guard
			// avoids an index error when the phone watcher has no children.
			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
			{
				// When slot 0 holds a watcher of another type, the as-cast gives null, which works
				// the same as having no child watcher.
				subObjectWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>;
			}				
			// A property of any other runtime type is left alone and nothing is logged.
			var newCollectionProperty = property as GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>;
			if (newCollectionProperty != null)
			{
                // Save the ignored values to the property collection so they can be
                // re-serialized, but not exposed to library consumer.
                if (_ExternalRegistrationConfigurationSubObjectMap != null)
				{
					// Looked up per call, so a cache that does not exist yet leaves the property
					// unchanged and not marked defined.
					var subObjectCache = ConfigurationManager.GetConfigurationListCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>(_ExternalRegistrationConfigurationSubObjectMap.SubObjectAdminObjectType);
					if (subObjectCache != null)
					{
						// Parsing happens even when there is no child watcher, and a null watcher
						// is passed in. The parsed results are only used below when a watcher
						// exists but is neither watching nor caching.
						var newValues = subObjectCache.HandleObjectsFoundMessageReturnResults(subObjectWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

						// Stays null when there is no child watcher. The collection then gets no
						// new items, although it is still marked defined.
						Collection<ManagedExternalRegistrationAppearanceConfiguration> newItems = null;
						if (subObjectWatcher != null)
						{
							// Order of preference: the watcher's watched objects, then its cached
							// objects, then the parsed results. The watched and cached sets are
							// filtered by parent id below, so items belonging to other phones are
							// skipped.
							if (subObjectCache.IsWatching(subObjectWatcher))
							{
								newItems = subObjectCache.GetAllWatchedObjects(subObjectWatcher);
							}
							else if (subObjectCache.IsCaching(subObjectWatcher))
							{
								newItems = subObjectCache.GetAllCachedObjects(subObjectWatcher);
							}
							else if (newValues != null)
							{
								// Copies the parsed results into a new collection. This is the
								// only place where newValues is enumerated.
								newItems = new Collection<ManagedExternalRegistrationAppearanceConfiguration>(newValues.ToList());
							}
						}

                    	// Marked defined before any item is added, so a result with zero matching
                    	// items still leaves the property defined rather than unset.
                    	newCollectionProperty.SetValueDefined();
						if (newItems != null)
						{
							// Add any of the items to this into the values collection.
							var oldPropertyObject = newCollectionProperty.Value as PropertyValueCollection<ManagedExternalRegistrationAppearanceConfiguration>;
							if (oldPropertyObject != null)
							{
								foreach (var newItem in newItems)
								{
									// String.Compare returns 0 for equal strings and also when
									// both strings are null. The default comparison is
									// case-sensitive. Example: with parent id P1, an item with
									// parent P1 is kept, while items with P2 or p1 are dropped.
									if (String.Compare(newItem.ManagedExternalRegistrationAppearanceConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
									{
										// Items enter through AddUntracked, the counterpart of the
										// RemoveUntracked used by the removal methods.
										oldPropertyObject.AddUntracked(newItem);
									}
								}
							}
							else
							{
								// Logged when the value is not a PropertyValueCollection. The
								// property keeps its previous value, already marked defined.
								TraceTopics.Configuration.error("Unable to convert Managed External Registration Appearances to a collection.");
							}
						}
					}
				}
				else
				{
					// A missing map leaves the property as it was, and SetValueDefined is not
					// called.
					TraceTopics.Configuration.warning("Could not determine SubObject information for ExternalRegistration property.");
				}
			}
		}

		/// <summary>
		/// Shared station counterpart of the external registration builder. It reads child watcher
		/// slot 1 and filters items by the shared station parent id.
		/// </summary>
		private void ConstructManagedSharedStationAppearanceCollection(XPathNavigator propertiesEntryNode, ConfigurationProperty<ManagedPhoneConfiguration.Property> property, IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, string parentConfigurationId)
		{
			// If the parent watchers is valid, we need to get the collection of sub object watchers
			// so we can pass the correct one on to the sub object collection.
			IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> subObjectWatcher = null;
			// Count > 1 is required so that index 1 exists. Example: a phone watcher with one
			// child gets a null shared station watcher, so only SetValueDefined runs.
			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 1)
			{
				subObjectWatcher = watcher.ChildWatchers[1] as IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>;
			}				
			var newCollectionProperty = property as GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>;
			if (newCollectionProperty != null)
			{
                // Save the ignored values to the property collection so they can be
                // re-serialized, but not exposed to library consumer.
                if (_SharedStationConfigurationSubObjectMap != null)
				{
					var subObjectCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
					if (subObjectCache != null)
					{
						// The shared station cache parses the whole entry node for this parent,
						// with or without a watcher.
						var newValues = subObjectCache.HandleObjectsFoundMessageReturnResults(subObjectWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

						Collection<ManagedSharedStationAppearanceConfiguration> newItems = null;
						// Without a shared station watcher, no items are added, even if parsing
						// returned some.
						if (subObjectWatcher != null)
						{
							if (subObjectCache.IsWatching(subObjectWatcher))
							{
								newItems = subObjectCache.GetAllWatchedObjects(subObjectWatcher);
							}
							else if (subObjectCache.IsCaching(subObjectWatcher))
							{
								newItems = subObjectCache.GetAllCachedObjects(subObjectWatcher);
							}
							else if (newValues != null)
							{
								// Fallback for a watcher that is neither watching nor caching: the
								// parsed results are used directly.
								newItems = new Collection<ManagedSharedStationAppearanceConfiguration>(newValues.ToList());
							}
						}

                    	newCollectionProperty.SetValueDefined();
						if (newItems != null)
						{
							// Add any of the items to this into the values collection.
							var oldPropertyObject = newCollectionProperty.Value as PropertyValueCollection<ManagedSharedStationAppearanceConfiguration>;
							if (oldPropertyObject != null)
							{
								foreach (var newItem in newItems)
								{
									// Keeps only shared station items whose parent id equals this
									// phone's, by the same comparison rules as for external
									// registrations.
									if (String.Compare(newItem.ManagedSharedStationAppearanceConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
									{
										oldPropertyObject.AddUntracked(newItem);
									}
								}
							}
							else
							{
								TraceTopics.Configuration.error("Unable to convert Managed Shared Station Appearances to a collection.");
							}
						}
					}
				}
				else
				{
					TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStation property.");
				}
			}
		}

		/// <summary>
		/// Station counterpart of the builders, using child watcher slot 2 and the station
		/// sub-object cache.
		/// </summary>
		private void ConstructManagedStationAppearanceCollection(XPathNavigator propertiesEntryNode, ConfigurationProperty<ManagedPhoneConfiguration.Property> property, IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, string parentConfigurationId)
		{
			// If the parent watchers is valid, we need to get the collection of sub object watchers
			// so we can pass the correct one on to the sub object collection.
			IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> subObjectWatcher = null;
			// Count > 2 guards index 2. Example: with exactly two children, the station collection
			// is only marked defined and gets no items.
			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 2)
			{
				subObjectWatcher = watcher.ChildWatchers[2] as IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>;
			}				
			var newCollectionProperty = property as GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>;
			if (newCollectionProperty != null)
			{
                // Save the ignored values to the property collection so they can be
                // re-serialized, but not exposed to library consumer.
                if (_StationConfigurationSubObjectMap != null)
				{
					var subObjectCache = ConfigurationManager.GetConfigurationListCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
					if (subObjectCache != null)
					{
						// The station cache receives the entry's outer XML and the parent id.
						var newValues = subObjectCache.HandleObjectsFoundMessageReturnResults(subObjectWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

						Collection<ManagedStationAppearanceConfiguration> newItems = null;
						if (subObjectWatcher != null)
						{
							if (subObjectCache.IsWatching(subObjectWatcher))
							{
								newItems = subObjectCache.GetAllWatchedObjects(subObjectWatcher);
							}
							else if (subObjectCache.IsCaching(subObjectWatcher))
							{
								newItems = subObjectCache.GetAllCachedObjects(subObjectWatcher);
							}
							else if (newValues != null)
							{
								// Parsed station results are used only when no watched or cached
								// set is available for the watcher.
								newItems = new Collection<ManagedStationAppearanceConfiguration>(newValues.ToList());
							}
						}

                    	// Runs whenever the station cache exists, even if newItems stays null.
                    	newCollectionProperty.SetValueDefined();
						if (newItems != null)
						{
							// Add any of the items to this into the values collection.
							var oldPropertyObject = newCollectionProperty.Value as PropertyValueCollection<ManagedStationAppearanceConfiguration>;
							if (oldPropertyObject != null)
							{
								foreach (var newItem in newItems)
								{
									// A station item whose parent id differs from
									// parentConfigurationId is not added.
									if (String.Compare(newItem.ManagedStationAppearanceConfigurationCacheData.ParentConfigurationId, parentConfigurationId) == 0)
									{
										oldPropertyObject.AddUntracked(newItem);
									}
								}
							}
							else
							{
								TraceTopics.Configuration.error("Unable to convert Managed Station Appearances to a collection.");
							}
						}
					}
				}
				else
				{
					TraceTopics.Configuration.warning("Could not determine SubObject information for Station property.");
				}
			}
		}

		/// <summary>
		/// Writes update XML for one property. For each appearance collection, one body is written
		/// per current item, then one per entry in RemovedItems, marked with is_deleted set to true
		/// and the second argument true. These are direct casts, so another runtime type throws
		/// InvalidCastException instead of being skipped as in the readers.
		/// </summary>
		internal override void ConstructUpdateAttributeXml(XmlWriter xmlWriter, ConfigurationProperty<ManagedPhoneConfiguration.Property> property)
		{
			// External Registrations need to be deleted if they are no longer associated.
			if (property.PropertyEnum == ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances)
			{
				// The cast expects the property to be a GeneralConfigurationProperty holding a
				// Collection of external registration appearances.
				var propertyValue = (GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>)property;
				foreach (var appearance in propertyValue.Value)
				{
					appearance.ManagedExternalRegistrationAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
				}

				// RemovedItems is read from the PropertyValueCollection, so deletions are always
				// written after all current items.
				foreach (var removedAppearance in ((PropertyValueCollection<ManagedExternalRegistrationAppearanceConfiguration>)propertyValue.Value).RemovedItems)
				{
					// The flag goes into the removed item's own attribute set before it is
					// written, so that item's body carries is_deleted true.
					removedAppearance.ManagedExternalRegistrationAppearanceConfigurationCacheData.Attributes.Add("is_deleted", "true");
					// The second argument is true only for removed items; current items use the
					// one-argument call.
					removedAppearance.ManagedExternalRegistrationAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
				}
			}
			else if (property.PropertyEnum == ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances)
			{
				// Same pattern for shared station appearances: current items first, then removed
				// ones.
				var propertyValue = (GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>)property;
				foreach (var appearance in propertyValue.Value)
				{
					appearance.ManagedSharedStationAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
				}

				// Deleted shared station items are taken from the collection's RemovedItems list.
				foreach (var removedAppearance in ((PropertyValueCollection<ManagedSharedStationAppearanceConfiguration>)propertyValue.Value).RemovedItems)
				{
					removedAppearance.ManagedSharedStationAppearanceConfigurationCacheData.Attributes.Add("is_deleted", "true");
					removedAppearance.ManagedSharedStationAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
				}
			}
			else if (property.PropertyEnum == ManagedPhoneConfiguration.Property.ManagedStationAppearances)
			{
				// Same pattern for station appearances.
				var propertyValue = (GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>)property;
				foreach (var appearance in propertyValue.Value)
				{
					appearance.ManagedStationAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
				}

				// Deleted station items follow the current station items in the output.
				foreach (var removedAppearance in ((PropertyValueCollection<ManagedStationAppearanceConfiguration>)propertyValue.Value).RemovedItems)
				{
					removedAppearance.ManagedStationAppearanceConfigurationCacheData.Attributes.Add("is_deleted", "true");
					removedAppearance.ManagedStationAppearanceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter, true);
				}
			}
			else
			{
				// All other properties use the base writer.
				base.ConstructUpdateAttributeXml(xmlWriter, property);
			}
		}

		/// <summary>
		/// Runs the base update first, then passes the same iterator to every appearance in the
		/// three collections, in the order external registration, shared station, station. All
		/// three properties must be present, since their values are enumerated without a null
		/// check.
		/// </summary>
		internal override void UpdateChildConfigurationId(XPathNodeIterator iterator)
		{
			// The base update runs first, before any appearance id is touched.
			base.UpdateChildConfigurationId(iterator);
			// The same iterator object is handed to every appearance of all three collections.
			var externalRegistrationAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
			foreach (var value in externalRegistrationAppearancesProperty.Value)
			{
				value.ManagedExternalRegistrationAppearanceConfigurationCacheData.UpdateConfigurationId(iterator);
			}
			var sharedStationAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
			foreach (var value in sharedStationAppearancesProperty.Value)
			{
				value.ManagedSharedStationAppearanceConfigurationCacheData.UpdateConfigurationId(iterator);
			}
			var stationAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedStationAppearances);
			foreach (var value in stationAppearancesProperty.Value)
			{
				value.ManagedStationAppearanceConfigurationCacheData.UpdateConfigurationId(iterator);
			}
		}

	    /// <summary>
	    /// Updates the child caches of the three appearance collections in slot order 0, 1, 2. Each
	    /// step decides on its own whether its collection changed.
	    /// </summary>
	    public override void UpdateChildObjectsInCache(IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> newEntry)
	    {
		    // External registrations use child watcher slot 0.
		    UpdateManagedExternalRegistrationAppearancesInCache(watcher, newEntry);
	    	// Shared station appearances use child watcher slot 1.
	    	UpdateManagedSharedStationAppearancesInCache(watcher, newEntry);
	    	// Station appearances use child watcher slot 2.
	    	UpdateManagedStationAppearancesInCache(watcher, newEntry);
	    }

		/// <summary>
		/// Pushes the external registration appearances of the incoming entry into their cache when
		/// that collection differs from this instance's. The items come from newEntry, not from
		/// this instance, so the cache receives the incoming values.
		/// </summary>
		public void UpdateManagedExternalRegistrationAppearancesInCache(IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> newEntry)
		{
			// If the parent watchers is valid, we need to get the collection of sub object watchers
			// so we can pass the correct one on to the sub object collection.
			IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> subObjectWatcher = null;
			// If newEntry is not phone cache data, the method does nothing, although the child
			// watcher is still looked up first.
			var cacheDataNewEntry = newEntry as CacheData<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>;
			// Same slot 0 rule as in the builder: no child watchers means a null sub-object
			// watcher.
			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
			{
				subObjectWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>;
			}

			if (cacheDataNewEntry != null)
			{
				var newEntryManagedExternalRegistrationAppearanceCollection = cacheDataNewEntry.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
				var managedExternalRegistrationAppearanceCollection = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
				// HasChanged compares the incoming property with the current one. Only a reported
				// change triggers the per-item cache updates.
				if (newEntryManagedExternalRegistrationAppearanceCollection.HasChanged(managedExternalRegistrationAppearanceCollection))
				{
					foreach (var managedExternalRegistrationAppearance in newEntryManagedExternalRegistrationAppearanceCollection.Value)
					{
						// subObjectWatcher may be null here when the phone watcher has no usable
						// child in slot 0.
						managedExternalRegistrationAppearance.ManagedExternalRegistrationAppearanceConfigurationCacheData.UpdateObjectInCache(subObjectWatcher);
					}
				}
			}
		}

		/// <summary>
		/// Shared station counterpart: it reads slot 1 and compares the incoming shared station
		/// collection with this one.
		/// </summary>
		public void UpdateManagedSharedStationAppearancesInCache(IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> newEntry)
		{
			// If the parent watchers is valid, we need to get the collection of sub object watchers
			// so we can pass the correct one on to the sub object collection.
			IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> subObjectWatcher = null;
			var cacheDataNewEntry = newEntry as CacheData<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>;
			// Count > 1 guards index 1, the same as in the shared station builder.
			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 1)
			{
				subObjectWatcher = watcher.ChildWatchers[1] as IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>;
			}

			if (cacheDataNewEntry != null)
			{
				var newEntryManagedSharedStationAppearanceCollection = cacheDataNewEntry.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
				var managedSharedStationAppearanceCollection = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
				// No per-item update happens when the shared station collections are reported
				// unchanged.
				if (newEntryManagedSharedStationAppearanceCollection.HasChanged(managedSharedStationAppearanceCollection))
				{
					foreach (var managedSharedStationAppearance in newEntryManagedSharedStationAppearanceCollection.Value)
					{
						// Each incoming shared station item updates its own cache entry using the
						// slot 1 watcher, which may be null.
						managedSharedStationAppearance.ManagedSharedStationAppearanceConfigurationCacheData.UpdateObjectInCache(subObjectWatcher);
					}
				}
			}
		}

		/// <summary>
		/// Station counterpart: it reads slot 2 and compares the incoming station collection with
		/// this one.
		/// </summary>
		public void UpdateManagedStationAppearancesInCache(IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> newEntry)
		{
			// If the parent watchers is valid, we need to get the collection of sub object watchers
			// so we can pass the correct one on to the sub object collection.
			IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> subObjectWatcher = null;
			var cacheDataNewEntry = newEntry as CacheData<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>;
			// Count > 2 guards index 2. A watcher with two children gives a null station watcher.
			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 2)
			{
				subObjectWatcher = watcher.ChildWatchers[2] as IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>;
			}

			if (cacheDataNewEntry != null)
			{
				var newEntryManagedStationAppearanceCollection = cacheDataNewEntry.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedStationAppearances);
				var managedStationAppearanceCollection = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedStationAppearances);
				// Station items are pushed only when HasChanged reports a difference between the
				// incoming and current station properties.
				if (newEntryManagedStationAppearanceCollection.HasChanged(managedStationAppearanceCollection))
				{
					foreach (var managedStationAppearance in newEntryManagedStationAppearanceCollection.Value)
					{
						// Each incoming station item updates its own cache entry.
						managedStationAppearance.ManagedStationAppearanceConfigurationCacheData.UpdateObjectInCache(subObjectWatcher);
					}
				}
			}
		}

		/// <summary>
		/// Commits the base state, then marks every appearance as an existing object that is no
		/// longer forked for edit. A null property ends the method early, which skips the
		/// collections that come later in the order external registration, shared station, station.
		/// An empty collection does not stop the method.
		/// </summary>
		internal override void CommitImpl()
		{
			// Runs first, before any appearance is marked.
			base.CommitImpl();
			// Go through all of the items and mark them as committed, stops resending already committed external registration appearances objects.
			var externalRegistrationAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
			// Returning here also skips the shared station and station appearances. Example: a
			// null external registration property means neither later loop runs.
			if (externalRegistrationAppearancesProperty == null)
			{
				return;
			}
			foreach (var value in externalRegistrationAppearancesProperty.Value)
			{
				// Both calls are made for each item: this one on the item's cache data, the next
				// one on the wrapper item itself.
				value.ManagedExternalRegistrationAppearanceConfigurationCacheData.MarkAsExistingConfigurationObject();
				// Clears the forked-for-edit state on the wrapper after its cache data has been
				// marked.
				value.SetCacheDataNotForkedForEdit();
			}
			// Go through all of the items and mark them as committed, stops resending already committed shared station objects.
			var sharedStationAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedSharedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
			// A null shared station property skips the station loop as well.
			if (sharedStationAppearancesProperty == null)
			{
				return;
			}
			foreach (var value in sharedStationAppearancesProperty.Value)
			{
				value.ManagedSharedStationAppearanceConfigurationCacheData.MarkAsExistingConfigurationObject();
				value.SetCacheDataNotForkedForEdit();
			}
			// Go through all of the items and mark them as committed, stops resending already committed station objects.
			var stationAppearancesProperty = GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Collection<ManagedStationAppearanceConfiguration>>>(ManagedPhoneConfiguration.Property.ManagedStationAppearances);
			// Last check: only the station appearances depend on it.
			if (stationAppearancesProperty == null)
			{
				return;
			}
			foreach (var value in stationAppearancesProperty.Value)
			{
				value.ManagedStationAppearanceConfigurationCacheData.MarkAsExistingConfigurationObject();
				value.SetCacheDataNotForkedForEdit();
			}
		}

		#endregion

		#region Static Methods

	    /// <summary>
	    /// Builds the table that maps names to property definitions, which the default constructor
	    /// hands to the base class. Most keys repeat the enum member name, but some differ: phone
	    /// maps to PhoneModelAttributes, acg_assignment to Phone_AccessControlGroupAssignment,
	    /// DateCreated to StandardProperties_DateCreated and custom to
	    /// StandardProperties_CustomAttributes.
	    /// </summary>
	    internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>> LazyInitializePropertyCollection()
	    {
	        // Each definition holds the enum value, the name, a factory lambda that creates the
	        // property object on demand, and a modify restriction. The three appearance entries
	        // use ObjectCollectionConfigurationProperty; all others use
	        // GeneralConfigurationProperty with the value type given. ReadOnly applies to the
	        // IsSupported flags, the Max limits, Phone_LastReloaded, Phone_ScheduledReload,
	        // Phone_Status, DateCreated and DateLastModified. The initializer uses Add, so a
	        // repeated key would throw ArgumentException.
	        return new Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>>
				{
					{ "ManagedExternalRegistrationAppearances", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances, "ManagedExternalRegistrationAppearances", () => new ObjectCollectionConfigurationProperty<ManagedPhoneConfiguration.Property, ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances, "ManagedExternalRegistrationAppearances"), PropertyModifyRestrictionType.None) },
					{ "ManagedSharedStationAppearances", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances, "ManagedSharedStationAppearances", () => new ObjectCollectionConfigurationProperty<ManagedPhoneConfiguration.Property, ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances, "ManagedSharedStationAppearances"), PropertyModifyRestrictionType.None) },
					{ "ManagedStationAppearances", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedStationAppearances, "ManagedStationAppearances", () => new ObjectCollectionConfigurationProperty<ManagedPhoneConfiguration.Property, ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedStationAppearances, "ManagedStationAppearances"), PropertyModifyRestrictionType.None) },
					{ "phone", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.PhoneModelAttributes, "phone", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, IDictionary<string, string>>(ManagedPhoneConfiguration.Property.PhoneModelAttributes, "phone"), PropertyModifyRestrictionType.None) },
					{ "acg_assignment", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_AccessControlGroupAssignment, "acg_assignment", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Phone_AccessControlGroupAssignment, "acg_assignment"), PropertyModifyRestrictionType.None) },
					{ "Phone_AudioProtocol", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_AudioProtocol, "Phone_AudioProtocol", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, AudioProtocol>(ManagedPhoneConfiguration.Property.Phone_AudioProtocol, "Phone_AudioProtocol"), PropertyModifyRestrictionType.None) },
					{ "Phone_ExpansionModules", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_ExpansionModules, "Phone_ExpansionModules", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Phone_ExpansionModules, "Phone_ExpansionModules"), PropertyModifyRestrictionType.None) },
					{ "Phone_IsActive", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_IsActive, "Phone_IsActive", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Phone_IsActive, "Phone_IsActive"), PropertyModifyRestrictionType.None) },
					{ "Phone_IsSupportedMacAddress", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_IsSupportedMacAddress, "Phone_IsSupportedMacAddress", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Phone_IsSupportedMacAddress, "Phone_IsSupportedMacAddress"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_IsSupportedRingSets", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_IsSupportedRingSets, "Phone_IsSupportedRingSets", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Phone_IsSupportedRingSets, "Phone_IsSupportedRingSets"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_IsSupportedSrtp", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_IsSupportedSrtp, "Phone_IsSupportedSrtp", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Phone_IsSupportedSrtp, "Phone_IsSupportedSrtp"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_IsSupportedSharedAppearances", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_IsSupportedSharedAppearances, "Phone_IsSupportedSharedAppearances", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Phone_IsSupportedSharedAppearances, "Phone_IsSupportedSharedAppearances"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_IsSupportedTimeZone", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_IsSupportedTimeZone, "Phone_IsSupportedTimeZone", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Phone_IsSupportedTimeZone, "Phone_IsSupportedTimeZone"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_LastReloaded", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_LastReloaded, "Phone_LastReloaded", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, DateTime>(ManagedPhoneConfiguration.Property.Phone_LastReloaded, "Phone_LastReloaded"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_MaxCallsPerLineKey", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_MaxCallsPerLineKey, "Phone_MaxCallsPerLineKey", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Phone_MaxCallsPerLineKey, "Phone_MaxCallsPerLineKey"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_MaxExpansionModules", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_MaxExpansionModules, "Phone_MaxExpansionModules", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Phone_MaxExpansionModules, "Phone_MaxExpansionModules"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_MaxLineKeys", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_MaxLineKeys, "Phone_MaxLineKeys", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Phone_MaxLineKeys, "Phone_MaxLineKeys"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_MaxLineKeysPerExpansionModule", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_MaxLineKeysPerExpansionModule, "Phone_MaxLineKeysPerExpansionModule", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Phone_MaxLineKeysPerExpansionModule, "Phone_MaxLineKeysPerExpansionModule"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_MaxRegistrations", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_MaxRegistrations, "Phone_MaxRegistrations", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Phone_MaxRegistrations, "Phone_MaxRegistrations"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_MaxRegistrationsPerExpansionModule", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_MaxRegistrationsPerExpansionModule, "Phone_MaxRegistrationsPerExpansionModule", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Phone_MaxRegistrationsPerExpansionModule, "Phone_MaxRegistrationsPerExpansionModule"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_NetworkID", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_NetworkID, "Phone_NetworkID", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.Phone_NetworkID, "Phone_NetworkID"), PropertyModifyRestrictionType.None) },
					{ "Phone_PhoneManufacturer", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_PhoneManufacturer, "Phone_PhoneManufacturer", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.Phone_PhoneManufacturer, "Phone_PhoneManufacturer"), PropertyModifyRestrictionType.None) },
					{ "Phone_PhoneModel", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_PhoneModel, "Phone_PhoneModel", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.Phone_PhoneModel, "Phone_PhoneModel"), PropertyModifyRestrictionType.None) },
					{ "Phone_PhoneType", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_PhoneType, "Phone_PhoneType", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ManagedPhoneType>(ManagedPhoneConfiguration.Property.Phone_PhoneType, "Phone_PhoneType"), PropertyModifyRestrictionType.None) },
					{ "Phone_PreferredLanguage", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_PreferredLanguage, "Phone_PreferredLanguage", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.Phone_PreferredLanguage, "Phone_PreferredLanguage"), PropertyModifyRestrictionType.None) },
					{ "Phone_RegistrationGroup", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_RegistrationGroup, "Phone_RegistrationGroup", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Phone_RegistrationGroup, "Phone_RegistrationGroup"), PropertyModifyRestrictionType.None) },
					{ "Phone_ScheduledReload", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_ScheduledReload, "Phone_ScheduledReload", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, DateTime>(ManagedPhoneConfiguration.Property.Phone_ScheduledReload, "Phone_ScheduledReload"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_Status", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_Status, "Phone_Status", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ManagedPhoneStatus>(ManagedPhoneConfiguration.Property.Phone_Status, "Phone_Status"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Phone_TimeZone", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Phone_TimeZone, "Phone_TimeZone", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Phone_TimeZone, "Phone_TimeZone"), PropertyModifyRestrictionType.None) },
					{ "Sip_AudioPath", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_AudioPath, "Sip_AudioPath", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, AudioPath>(ManagedPhoneConfiguration.Property.Sip_AudioPath, "Sip_AudioPath"), PropertyModifyRestrictionType.None) },
					{ "Sip_DtmfPayload", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_DtmfPayload, "Sip_DtmfPayload", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Sip_DtmfPayload, "Sip_DtmfPayload"), PropertyModifyRestrictionType.None) },
					{ "Sip_RtpDscpValue", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_RtpDscpValue, "Sip_RtpDscpValue", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Sip_RtpDscpValue, "Sip_RtpDscpValue"), PropertyModifyRestrictionType.None) },
					{ "Sip_IsRtpDscpValueEnabled", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_IsRtpDscpValueEnabled, "Sip_IsRtpDscpValueEnabled", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_IsRtpDscpValueEnabled, "Sip_IsRtpDscpValueEnabled"), PropertyModifyRestrictionType.None) },
					{ "Sip_HasVoiceActivation", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_HasVoiceActivation, "Sip_HasVoiceActivation", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_HasVoiceActivation, "Sip_HasVoiceActivation"), PropertyModifyRestrictionType.None) },
					{ "Sip_HasEchoCancellation", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_HasEchoCancellation, "Sip_HasEchoCancellation", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_HasEchoCancellation, "Sip_HasEchoCancellation"), PropertyModifyRestrictionType.None) },
					{ "Sip_UseProxy", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_UseProxy, "Sip_UseProxy", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_UseProxy, "Sip_UseProxy"), PropertyModifyRestrictionType.None) },
					{ "Sip_Security", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_Security, "Sip_Security", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, SecurityLevel>(ManagedPhoneConfiguration.Property.Sip_Security, "Sip_Security"), PropertyModifyRestrictionType.None) },
					{ "Sip_QosByte", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_QosByte, "Sip_QosByte", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Sip_QosByte, "Sip_QosByte"), PropertyModifyRestrictionType.None) },
					{ "Sip_UseSessionTimer", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_UseSessionTimer, "Sip_UseSessionTimer", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_UseSessionTimer, "Sip_UseSessionTimer"), PropertyModifyRestrictionType.None) },
					{ "Sip_SessionTimeout", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_SessionTimeout, "Sip_SessionTimeout", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, TimeSpan>(ManagedPhoneConfiguration.Property.Sip_SessionTimeout, "Sip_SessionTimeout"), PropertyModifyRestrictionType.None) },
					{ "Sip_RegisterInterval", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_RegisterInterval, "Sip_RegisterInterval", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, TimeSpan>(ManagedPhoneConfiguration.Property.Sip_RegisterInterval, "Sip_RegisterInterval"), PropertyModifyRestrictionType.None) },
					{ "Sip_WillDisconnectOnBrokenRtp", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_WillDisconnectOnBrokenRtp, "Sip_WillDisconnectOnBrokenRtp", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_WillDisconnectOnBrokenRtp, "Sip_WillDisconnectOnBrokenRtp"), PropertyModifyRestrictionType.None) },
					{ "Sip_IsMediaTimingDisabled", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_IsMediaTimingDisabled, "Sip_IsMediaTimingDisabled", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_IsMediaTimingDisabled, "Sip_IsMediaTimingDisabled"), PropertyModifyRestrictionType.None) },
					{ "Sip_IsMediaReinviteTimingDisabled", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_IsMediaReinviteTimingDisabled, "Sip_IsMediaReinviteTimingDisabled", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_IsMediaReinviteTimingDisabled, "Sip_IsMediaReinviteTimingDisabled"), PropertyModifyRestrictionType.None) },
					{ "Sip_WillTerminateCallAnalysisOnConnect", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_WillTerminateCallAnalysisOnConnect, "Sip_WillTerminateCallAnalysisOnConnect", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_WillTerminateCallAnalysisOnConnect, "Sip_WillTerminateCallAnalysisOnConnect"), PropertyModifyRestrictionType.None) },
					{ "Sip_IsMediaServerPassthruDisabled", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_IsMediaServerPassthruDisabled, "Sip_IsMediaServerPassthruDisabled", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_IsMediaServerPassthruDisabled, "Sip_IsMediaServerPassthruDisabled"), PropertyModifyRestrictionType.None) },
					{ "Sip_AreStationConnectionsPersistent", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_AreStationConnectionsPersistent, "Sip_AreStationConnectionsPersistent", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_AreStationConnectionsPersistent, "Sip_AreStationConnectionsPersistent"), PropertyModifyRestrictionType.None) },
					{ "Sip_ConnectionCallWarmDownTime", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_ConnectionCallWarmDownTime, "Sip_ConnectionCallWarmDownTime", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, TimeSpan>(ManagedPhoneConfiguration.Property.Sip_ConnectionCallWarmDownTime, "Sip_ConnectionCallWarmDownTime"), PropertyModifyRestrictionType.None) },
					{ "Sip_CallsPerStation", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_CallsPerStation, "Sip_CallsPerStation", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Sip_CallsPerStation, "Sip_CallsPerStation"), PropertyModifyRestrictionType.None) },
					{ "Sip_Authentication", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_Authentication, "Sip_Authentication", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_Authentication, "Sip_Authentication"), PropertyModifyRestrictionType.None) },
					{ "Sip_UserName", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_UserName, "Sip_UserName", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.Sip_UserName, "Sip_UserName"), PropertyModifyRestrictionType.None) },
					{ "Sip_Password", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_Password, "Sip_Password", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.Sip_Password, "Sip_Password"), PropertyModifyRestrictionType.None) },
					{ "Sip_Location", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_Location, "Sip_Location", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Sip_Location, "Sip_Location"), PropertyModifyRestrictionType.None) },
					{ "Sip_DtmfType", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_DtmfType, "Sip_DtmfType", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, DtmfType>(ManagedPhoneConfiguration.Property.Sip_DtmfType, "Sip_DtmfType"), PropertyModifyRestrictionType.None) },
					{ "Sip_IdentificationAddress", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_IdentificationAddress, "Sip_IdentificationAddress", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.Sip_IdentificationAddress, "Sip_IdentificationAddress"), PropertyModifyRestrictionType.None) },
					{ "Sip_IdentificationAddressSyncMode", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_IdentificationAddressSyncMode, "Sip_IdentificationAddressSyncMode", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, SyncMode>(ManagedPhoneConfiguration.Property.Sip_IdentificationAddressSyncMode, "Sip_IdentificationAddressSyncMode"), PropertyModifyRestrictionType.None) },
					{ "Sip_BusGain", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_BusGain, "Sip_BusGain", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Sip_BusGain, "Sip_BusGain"), PropertyModifyRestrictionType.None) },
					{ "Sip_NetworkGain", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_NetworkGain, "Sip_NetworkGain", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Int32>(ManagedPhoneConfiguration.Property.Sip_NetworkGain, "Sip_NetworkGain"), PropertyModifyRestrictionType.None) },
					{ "Sip_AllowRegistration", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_AllowRegistration, "Sip_AllowRegistration", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_AllowRegistration, "Sip_AllowRegistration"), PropertyModifyRestrictionType.None) },
					{ "Sip_ContactLine", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_ContactLine, "Sip_ContactLine", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Sip_ContactLine, "Sip_ContactLine"), PropertyModifyRestrictionType.None) },
					{ "Sip_StationLine", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_StationLine, "Sip_StationLine", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, ConfigurationId>(ManagedPhoneConfiguration.Property.Sip_StationLine, "Sip_StationLine"), PropertyModifyRestrictionType.None) },
					{ "Sip_ExternalDevicesDetermineCodecs", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_ExternalDevicesDetermineCodecs, "Sip_ExternalDevicesDetermineCodecs", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_ExternalDevicesDetermineCodecs, "Sip_ExternalDevicesDetermineCodecs"), PropertyModifyRestrictionType.None) },
					{ "Sip_EmitCallWaitingTone", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_EmitCallWaitingTone, "Sip_EmitCallWaitingTone", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, Boolean>(ManagedPhoneConfiguration.Property.Sip_EmitCallWaitingTone, "Sip_EmitCallWaitingTone"), PropertyModifyRestrictionType.None) },
					{ "Sip_ContactExpiration", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.Sip_ContactExpiration, "Sip_ContactExpiration", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, DateTime>(ManagedPhoneConfiguration.Property.Sip_ContactExpiration, "Sip_ContactExpiration"), PropertyModifyRestrictionType.None) },
					{ "DateCreated", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, DateTime>(ManagedPhoneConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
					{ "DateLastModified", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, DateTime>(ManagedPhoneConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
					{ "Notes", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, String>(ManagedPhoneConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
					{ "custom", new ConfigurationPropertyDefinition<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<ManagedPhoneConfiguration.Property, IDictionary<string, string>>(ManagedPhoneConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
				};
		}

		#endregion
	}
}
