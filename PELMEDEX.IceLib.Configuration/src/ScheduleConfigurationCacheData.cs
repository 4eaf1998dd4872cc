/*
 * Holds the cached property values of one schedule and gives its ScheduleRecurrences child
 * collection special handling that the base CacheData class does not provide. When server XML is
 * parsed, ConstructPropertyFromXmlNode routes the recurrence entry through the recurrence list
 * cache and keeps only the recurrences whose parent id matches this schedule; every other property
 * goes to the base parser. When an update is built, only the first recurrence writes its body,
 * with ForceUpdate raised for that call. After a commit, the child recurrences are marked as
 * existing objects, and RemoveSubObjectsFromCache removes them from the recurrence cache and from
 * every watched schedule.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Class used to hold cached data for ScheduleConfiguration.  Also contains methods
	/// for parsing Xml returned by Interaction Administrator and building/updating
	/// configuration objects.
	/// </summary>
	internal class ScheduleConfigurationCacheData : CacheData<ScheduleConfiguration, ScheduleConfiguration.Property>
	{

		// Cached variables for performance
		private readonly ConfigurationSubObjectMap _ScheduleRecurrenceConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.ScheduleRecurrences);

		/// <summary>
		/// Constructor to be called when building a new object,
		/// not when constructing from the ConfigurationManager.
		/// </summary>
		public ScheduleConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		/// <summary>
		/// Removes each recurrence held by this schedule from the recurrence list cache, and also
		/// from the ScheduleRecurrences collection of every watched schedule. Returns true once
		/// that collection has been walked, even if no parent held a match.
		/// </summary>
		internal override bool RemoveSubObjectsFromCache()
		{
			var removedObjectsFromCache = false;

			// Both list caches must exist; if either is null the method changes nothing and
			// returns false.
			var scheduleConfigurationList = ConfigurationManager.GetConfigurationListCache<ScheduleConfiguration, ScheduleConfiguration.Property>(AdminObjectType);
			var scheduleRecurrenceConfigurationList = ConfigurationManager.GetConfigurationListCache<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>(_ScheduleRecurrenceConfigurationSubObjectMap.SubObjectAdminObjectType);
			if (scheduleConfigurationList != null && scheduleRecurrenceConfigurationList != null)
			{
				var trackedChildProperty = GetPropertyValue<GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>>(ScheduleConfiguration.Property.ScheduleRecurrences);
				// An empty recurrence collection leaves nothing to remove, so the result stays
				// false.
				if (trackedChildProperty != null && trackedChildProperty.Value.Count > 0)
				{
					// Removal needs the concrete PropertyValueCollection for RemoveUntracked; any
					// other collection type is left alone and the result stays false.
					var parentTrackedChildPropertyValue = trackedChildProperty.Value as PropertyValueCollection<ScheduleRecurrenceConfiguration>;
					if (parentTrackedChildPropertyValue != null)
					{
						// The watched schedules are fetched once and reused for every child,
						// including this schedule's own wrapper if it is watched.
						var cachedParents = scheduleConfigurationList.GetAllWatchedObjects();
						foreach (var trackedChildPropertyValue in parentTrackedChildPropertyValue)
						{
							// The child is evicted from the recurrence cache before parents are
							// scanned, so it is gone from the cache even if no parent refers to
							// it.
							scheduleRecurrenceConfigurationList.RemoveObjectFromCache(trackedChildPropertyValue.ConfigurationId);

							foreach (var cachedObject in cachedParents)
							{
								// Only schedules whose cache data is of this exact type expose a
								// ScheduleRecurrences collection that can be edited here.
								var cacheData = cachedObject.CacheData as ScheduleConfigurationCacheData;
								if (cacheData == null)
								{
									continue;
								}
								var parentProperty = cacheData.GetPropertyValue<GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>>(ScheduleConfiguration.Property.ScheduleRecurrences);

								if (parentProperty == null || parentProperty.Value.Count == 0)
								{
									continue;
								}
								var parentPropertyValue = parentProperty.Value as PropertyValueCollection<ScheduleRecurrenceConfiguration>;

								if (parentPropertyValue == null || parentPropertyValue.Count == 0)
								{
									continue;
								}

								// The matches are copied with ToList before removal, because
								// removing items while the Where query is still enumerating the
								// same collection would change it mid-enumeration. For example, if
								// a parent holds recurrences with ids A, B, A and the child is A,
								// both A entries are found first and then removed one at a time.
								foreach (var itemToRemove in parentPropertyValue.Where(parentPropertyItem => parentPropertyItem.ConfigurationId == trackedChildPropertyValue.ConfigurationId).ToList())
								{
									// IndexOf is looked up again for each item because every
									// removal shifts the positions of the items after it.
									parentPropertyValue.RemoveUntracked(parentPropertyValue.IndexOf(itemToRemove));
								}
							}
						}
						// Set inside the cast check, so it reports that the collection was
						// processed, not that a parent actually lost an item.
						removedObjectsFromCache = true;
					}
				}
			}

			return removedObjectsFromCache;
		}

		/// <summary>
		/// Constructs a property based on an XML node returned by interaction
		/// administrator.  Sets the value and marks the property as having a defined value.
		/// </summary>
		/// <param name="propertiesEntryNode"></param>
		/// <param name="property"></param>
		/// <param name="watcher"></param>
		/// <param name="parentConfigurationId"></param>
		internal override void ConstructPropertyFromXmlNode(XPathNavigator propertiesEntryNode,
															ConfigurationProperty<ScheduleConfiguration.Property> property, 
															IConfigurationWatcher<ScheduleConfiguration, ScheduleConfiguration.Property> watcher, 
															string parentConfigurationId)
		{
			// Stays null when no child watcher applies; later steps then rely on the objects
			// returned from the XML instead of the watcher's view.
			IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> subObjectWatcher = null;

			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
			{
				// Only the first child watcher is used. If it is not a recurrence watcher, the
				// as-cast yields null.
				subObjectWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>;
			}

			// Only the recurrence collection is parsed here; every other property is handled by
			// the base parser.
			if (property.PropertyEnum == ScheduleConfiguration.Property.ScheduleRecurrences)
			{
				var subObjectProperty = property as GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>;
				if (subObjectProperty != null)
				{
					// Without sub-object metadata the list cache cannot be located, so only a
					// warning is traced and the property is left unset.
					if (_ScheduleRecurrenceConfigurationSubObjectMap != null)
					{
						var propertyConfigurationList = ConfigurationManager.GetConfigurationListCache<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>(_ScheduleRecurrenceConfigurationSubObjectMap.SubObjectAdminObjectType);
						if (propertyConfigurationList != null)
						{
							// The list cache parses the entry's full outer XML under the given
							// parent id. The returned objects are used only when there is no
							// sub-watcher.
							var foundObjects = propertyConfigurationList.HandleObjectsFoundMessageReturnResults(subObjectWatcher, propertiesEntryNode.OuterXml, parentConfigurationId);

							Collection<ScheduleRecurrenceConfiguration> parentSubObjectProperty = null;

							if (subObjectWatcher != null)
							{
								// A watched set is preferred over a cached one. If the watcher is
								// doing neither, the candidate list stays null and nothing is
								// added.
								if (propertyConfigurationList.IsWatching(subObjectWatcher))
								{
									parentSubObjectProperty = propertyConfigurationList.GetAllWatchedObjects(subObjectWatcher);
								}
								else if (propertyConfigurationList.IsCaching(subObjectWatcher))
								{
									parentSubObjectProperty = propertyConfigurationList.GetAllCachedObjects(subObjectWatcher);
								}
							}
							else if (foundObjects != null)
							{
								// With no watcher, the recurrences just parsed become the
								// candidates, copied into a new Collection.
								parentSubObjectProperty = new Collection<ScheduleRecurrenceConfiguration>(foundObjects.ToList());
							}
							// The property is marked defined before any items are added, so it
							// counts as defined even when no recurrence is found.
							subObjectProperty.SetValueDefined();

							if (parentSubObjectProperty != null)
							{
								var parentSubObjectPropertyValue = subObjectProperty.Value as PropertyValueCollection<ScheduleRecurrenceConfiguration>;
								if (parentSubObjectPropertyValue != null)
								{
									// The watcher's objects can belong to several schedules, so
									// only those whose ParentConfigurationId equals this parent id
									// exactly are kept. For example, if the watcher holds
									// recurrences of schedules S1 and S2, parsing S1 adds only the
									// S1 recurrences.
									foreach (var scheduleRecurrence in from subObjectProp in parentSubObjectProperty
										let cacheData = subObjectProp.ScheduleRecurrenceConfigurationCacheData
										where string.Compare(cacheData.ParentConfigurationId, parentConfigurationId) == 0
										select subObjectProp)
									{
										// Items are added with AddUntracked, which mirrors the
										// RemoveUntracked used during cache removal.
										parentSubObjectPropertyValue.AddUntracked(scheduleRecurrence);
									}
								}
								else
								{
									// The collection is not a PropertyValueCollection, so the
									// matched recurrences cannot be added; only an error is
									// traced.
									TraceTopics.Configuration.error("Unable to convert ScheduleRecurrences to a collection.");
								}
							}
						}
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for ScheduleRecurrences property.");
					}
				}
			}
			else
			{
				base.ConstructPropertyFromXmlNode(propertiesEntryNode, property, watcher, parentConfigurationId);
			}
		}

		/// <summary>
		/// Constructs xml to represent an update to one of the properties of this
		/// Configuration Object.  Usually called from ConstructUpdateXmlBody
		/// which will enclose the results of multiple calls to ConstructUpdateAttributeXml,
		/// once for each property that needs to be updated.  Should NOT write a closing
		/// tag for the element started in this method.  Assumes XmlWriter.WriteStartEntry
		/// has already been called.
		/// </summary>
		/// <param name="xmlWriter"></param>
		/// <param name="property"></param>
		internal override void ConstructUpdateAttributeXml(XmlWriter xmlWriter, ConfigurationProperty<ScheduleConfiguration.Property> property)
		{
			// The recurrence collection is written as nested sub-object XML; all other properties
			// use the base attribute writer.
			if (property.PropertyEnum == ScheduleConfiguration.Property.ScheduleRecurrences)
			{
				// A direct cast, unlike the as-casts elsewhere, so a property of another type
				// would throw here.
				var subObjectProperty = (GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>)property;
				// An empty or null collection writes nothing for this property.
				if (subObjectProperty.Value != null && subObjectProperty.Value.Count > 0)
				{
					// Only the recurrence at index 0 is written. ForceUpdate is raised just for
					// the call that builds its body.
					subObjectProperty.Value[0].ScheduleRecurrenceConfigurationCacheData.ForceUpdate = true;
					subObjectProperty.Value[0].ScheduleRecurrenceConfigurationCacheData.ConstructUpdateXmlBody(xmlWriter);
					// The flag is cleared right after the call, so later update builds of that
					// recurrence run with ForceUpdate false.
					subObjectProperty.Value[0].ScheduleRecurrenceConfigurationCacheData.ForceUpdate = false;
				}
			}
			else
			{
				base.ConstructUpdateAttributeXml(xmlWriter, property);
			}
		}

		/// <summary>
		/// Goes through the child object properties and updates the configuration
		/// id based on a new configuration id from Interaction administrator.
		/// </summary>
		/// <param name="iterator"></param>
		internal override void UpdateChildConfigurationId(XPathNodeIterator iterator)
		{
			// The base ids are updated first, then each recurrence updates its own id from the
			// same iterator.
			base.UpdateChildConfigurationId(iterator);

			foreach (var c in GetPropertyValue<GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>>(ScheduleConfiguration.Property.ScheduleRecurrences).Value)
			{
				c.ScheduleRecurrenceConfigurationCacheData.UpdateConfigurationId(iterator);
			}
		}

		/// <summary>
		/// Update the child objects in the cache.
		/// </summary>
		/// <param name="watcher"></param>
		/// <param name="newEntry"></param>
		public override void UpdateChildObjectsInCache(IConfigurationWatcher<ScheduleConfiguration, ScheduleConfiguration.Property> watcher, IOrderedWatchedObjectHelper<ScheduleConfiguration, ScheduleConfiguration.Property> newEntry)
		{
			IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> subObjectWatcher = null;

			// If newEntry is not cache data of this property type, the method does nothing.
			var newScheduleConfigurationCacheData = newEntry as CacheData<ScheduleConfiguration, ScheduleConfiguration.Property>;

			if (watcher != null && watcher.ChildWatchers != null && watcher.ChildWatchers.Count > 0)
			{
				// Picks the sub-watcher the same way as ConstructPropertyFromXmlNode: first child
				// watcher only, null if it has the wrong type.
				subObjectWatcher = watcher.ChildWatchers[0] as IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>;
			}

			if (newScheduleConfigurationCacheData != null)
			{
				// Update child object cache here
				var newScheduleRecurrencesProperty = newScheduleConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>>(ScheduleConfiguration.Property.ScheduleRecurrences);
				var oldScheduleRecurrencesProperty = GetPropertyValue<GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>>(ScheduleConfiguration.Property.ScheduleRecurrences);

				// Child cache entries are pushed only when the incoming recurrence collection
				// differs from the one held here. Each entry is then updated with the sub-watcher,
				// which may be null.
				if (newScheduleRecurrencesProperty.HasChanged(oldScheduleRecurrencesProperty))
					foreach (var p in newScheduleRecurrencesProperty.Value)
					{
						p.ScheduleRecurrenceConfigurationCacheData.UpdateObjectInCache(subObjectWatcher);
					}
				
			}			
		}

		/// <summary>
		/// Called after successful commit.  Used to update cache or clear IsChanged flags.
		/// </summary>
		internal override void CommitImpl()
		{
			// The base commit runs before the children are updated.
			base.CommitImpl();

			var scheduleRecurrencesPropertyGeneral = GetPropertyValue<GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<ScheduleRecurrenceConfiguration>>>(ScheduleConfiguration.Property.ScheduleRecurrences);
			// Without the recurrence property there are no children to update after the base
			// commit.
			if (scheduleRecurrencesPropertyGeneral == null)
			{
				return;
			}

			foreach (var subObject in scheduleRecurrencesPropertyGeneral.Value)
			{
				// Each child recurrence is marked as an existing configuration object and has its
				// forked-for-edit state cleared, in step with its parent schedule.
				subObject.ScheduleRecurrenceConfigurationCacheData.MarkAsExistingConfigurationObject();
				subObject.SetCacheDataNotForkedForEdit();
			}
		}

		/// <summary>
		/// Initializes the property collection.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<ScheduleConfiguration.Property>> LazyInitializePropertyCollection()
		{
			// add property definitions to collection
			var propertyCollection = new Dictionary<string, ConfigurationPropertyDefinition<ScheduleConfiguration.Property>>
			{
					// Properties

					#region ScheduleConfiguration.Property.AccessControlGroupAssignment

					{ "acg_assignment", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, ConfigurationId>(ScheduleConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"), PropertyModifyRestrictionType.None) },

					#endregion

					#region ScheduleConfiguration.Property.Description

					{ "Description", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, string>(ScheduleConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None) },

					#endregion

					#region ScheduleConfiguration.Property.IsActive

					{ "Active", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.IsActive, "Active", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, bool>(ScheduleConfiguration.Property.IsActive, "Active"), PropertyModifyRestrictionType.None) },

					#endregion

					#region ScheduleConfiguration.Property.Keywords

					{ "Keywords", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.Keywords, "Keywords", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, Collection<string>>(ScheduleConfiguration.Property.Keywords, "Keywords"), PropertyModifyRestrictionType.None) },

					#endregion

					#region ScheduleConfiguration.Property.ScheduleRecurrences

					{ "ScheduleRecurrences", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.ScheduleRecurrences, "ScheduleRecurrences", () => new ObjectCollectionConfigurationProperty<ScheduleConfiguration.Property, ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>(ScheduleConfiguration.Property.ScheduleRecurrences, "ScheduleRecurrences"), PropertyModifyRestrictionType.None) },

					#endregion

					// Standard Properties

					#region ScheduleConfiguration.Property.DateCreated

					{ "DateCreated", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, DateTime>(ScheduleConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },

					#endregion

					#region ScheduleConfiguration.Property.DateLastModified

					{ "DateLastModified", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, DateTime>(ScheduleConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },

					#endregion

					#region ScheduleConfiguration.Property.Notes

					{ "Notes", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, string>(ScheduleConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },

					#endregion

					#region ScheduleConfiguration.Property.CustomAttributes

					{ "custom", new ConfigurationPropertyDefinition<ScheduleConfiguration.Property>(ScheduleConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<ScheduleConfiguration.Property, IDictionary<string, string>>(ScheduleConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) },

					#endregion
			};
			// Keys are the wire attribute names: "acg_assignment" maps to
			// AccessControlGroupAssignment, "Active" to IsActive, and "custom" to the custom
			// attributes. DateCreated and DateLastModified are read-only. ScheduleRecurrences is
			// built as an ObjectCollectionConfigurationProperty, which is the type
			// ScheduleConfiguration.PrepareForEditImpl expects. Each call returns a new
			// dictionary, and the property instances are created lazily by the factory lambdas.
			return propertyCollection;
		}

		/// <summary>
		/// Copy constructor.  Use the more generic copy constructor from CacheData.
		/// </summary>
		/// <param name="copy"></param>
		public ScheduleConfigurationCacheData(ScheduleConfigurationCacheData copy)
			: base(copy)
		{
		}

		/// <summary>
		/// Returns wrapper object for this cache data.  This method must be implemented
		/// by any derived class.
		/// </summary>
		/// <returns></returns>
		public override ScheduleConfiguration GetWrapperObject()
		{
			// Each call returns a new wrapper that shares this cache data instance rather than a
			// copy.
			return new ScheduleConfiguration(this);
		}

		/// <summary>
		/// Returns a copy of this object as an object.  Generic
		/// copy constructor defined in the base class handles all cases, however, the derived classes
		/// copy constructor has to call the base class copy constructor which then returns, in this case,
		/// an object of CacheData, not the derived type.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Goes through the derived copy constructor so the clone keeps this concrete type
			// instead of the base CacheData type.
			return new ScheduleConfigurationCacheData(this);
		}
	}
}
