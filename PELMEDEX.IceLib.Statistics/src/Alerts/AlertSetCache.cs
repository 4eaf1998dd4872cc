using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// This class is a cache representation of every AlertSet belonging and subscribed by the logged in user.
    /// </summary>
    internal class AlertSetCache : IComparable
    {
        /// <summary>
        /// The id is fixed at construction and is the only key used by CompareTo, so sorting and
        /// lookups by id stay stable across merges.
        /// </summary>
        readonly string _Id;
        /// <summary>
        /// Keyed by StatisticKey, so a set holds at most one definition per statistic; adding a
        /// second one with the same key throws.
        /// </summary>
        readonly Dictionary<StatisticKey, AlertDefinition> _AlertDefinitions = new Dictionary<StatisticKey, AlertDefinition>();
        readonly List<AlertSetSubscriber> _AlertSetSubscribers = new List<AlertSetSubscriber>();

        /// <summary>
        /// Null is rejected for the id, owner, modifier, description and display name, but not for
        /// ownerDisplayName, which may stay null.
        /// </summary>
        public AlertSetCache(string id, DateTime created, DateTime modified, string owner, string ownerDisplayName, string modifiedBy, AlertSetAccessMode accessMode, string description, string displayName, bool subscribedByUser, bool subscribedByOther)
        {
            // Verify arguments
            Guard.ArgumentNotNull(id, "id");
            Guard.ArgumentNotNull(owner, "owner");
            Guard.ArgumentNotNull(modifiedBy, "modifiedBy");
            Guard.ArgumentIsValidEnumValue(accessMode, "accessMode");
            Guard.ArgumentNotNull(description, "description");
            Guard.ArgumentNotNull(displayName, "displayName");

            // Build object
            _Id = id;
            Created = created;
            Modified = modified;
            Owner = owner;
            OwnerDisplayName = ownerDisplayName;
            ModifiedBy = modifiedBy;
            AccessMode = accessMode;
            Description = description;
            DisplayString = displayName;
            SubscribedByUser = subscribedByUser;
            SubscribedByOther = subscribedByOther;
        }

        /// <summary>User id of the AlertSet's owner.</summary>
        public string Owner { get; protected internal set; }

        /// <summary>Owner's display name.</summary>
        public string OwnerDisplayName { get; protected internal set; }

        /// <summary>The access mode for the AlertSet.</summary>
        public AlertSetAccessMode AccessMode { get; protected internal set; }

        /// <summary>Display name of the AlertSet.</summary>
        public string DisplayString { get; protected internal set; }

        /// <summary>Displays if the alertset is subscribed by user </summary>
        public bool SubscribedByUser { get; internal set; }

        /// <summary>Displays if the alertset is subscribed by users other than the set owner </summary>
        public bool SubscribedByOther { get; internal set; }

        /// <summary>The AlertSet's unique ID.</summary>
        public string Id { get { return _Id; } }

        /// <summary>Description of the AlertSet.</summary>
        public string Description { get; protected internal set; }

        /// <summary>Created date and timestamp of this AlertSet.</summary>
        public DateTime Created { get; protected internal set; }

        /// <summary>Modified date and timestamp of this AlertSet.</summary>
        public DateTime Modified { get; protected internal set; }

        /// <summary>User ID of the person who last modified the AlertSet.</summary>
        public string ModifiedBy { get; protected internal set; }

        /// <summary>The AlertSet's alert definitions. The list is readonly.</summary>
        public ReadOnlyCollection<AlertDefinition> AlertDefinitions
        {
            get
            {
                // The getter copies the values into a new list on every call, so callers get a
                // snapshot that later cache changes do not alter.
                var values = _AlertDefinitions.Values;
                var list = new List<AlertDefinition>(values);
                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// Unlike AlertDefinitions, this exposes the live dictionary, so changes made through it
        /// alter the cache directly.
        /// </summary>
        public Dictionary<StatisticKey, AlertDefinition> AlertMap { get { return _AlertDefinitions; } }

        /// <summary>List of all subscriptions</summary>
        public ReadOnlyCollection<AlertSetSubscriber> AlertSetSubscribers { get { return _AlertSetSubscribers.AsReadOnly(); } }

        /// <summary>Modifies this alert set with the values from the alert set.</summary>
        /// <param name="fromAlertSet">Alert set to use for modification values.</param>
        /// <remarks>AlertDefinitions is replaced fully.</remarks>
        public void ModifyAlertSet(StatisticsManager manager, EditableAlertSet fromAlertSet)
        {
            // Any failure is traced and rethrown unchanged; the definitions may already be partly
            // rebuilt at that point, because the clear has run.
            try
            {
                //Create/Modify values
                SetDataForUpdate(manager);

                DisplayString = fromAlertSet.DisplayString;
                Description = fromAlertSet.Description;

                //Alert definitions
                _AlertDefinitions.Clear();
                // Each incoming definition is copied, so later edits to the editable set do not
                // reach the cache. Two definitions with the same StatisticKey make Add throw.
                foreach (var definition in fromAlertSet.AlertDefinitions)
                {
                    var alertDefinition = new AlertDefinition(definition);
                    AlertMap.Add(definition.StatisticKey, alertDefinition);
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e);
                throw;
            }
        }

        /// <summary>Set create data information.</summary>
        public void SetDataForCreate(StatisticsManager manager)
        {
            // Modified starts equal to Created, so a newly created set reads as never modified.
            Created = DateTime.Now;
            Modified = Created;
            Owner = manager.Session.UserId;
        }

        /// <summary>Set update information.</summary>
        public void SetDataForUpdate(StatisticsManager manager)
        {
            // Modified is set to the current time and ModifiedBy to the logged in user.
            Modified = DateTime.Now;
            ModifiedBy = manager.Session.UserId;
        }

        /// <summary> Add one subscriber to cache. </summary>
        public void AddSubscriber(AlertSetSubscriber subscriber)
        {
            _AlertSetSubscribers.Add(subscriber);
        }

        /// <summary> Add a collection of subscribers to cache. </summary>
        public void AddSubscribers(IEnumerable<AlertSetSubscriber> subscribers)
        {
            _AlertSetSubscribers.AddRange(subscribers);
        }

        /// <summary> Remove one subscriber from cache. </summary>
        public void RemoveSubscriber(AlertSetSubscriber subscriber)
        {
            // Ids match without regard to case, and the type must match too. A user and a
            // workgroup with the same id are separate entries.
            _AlertSetSubscribers.RemoveAll(s => string.Compare(s.Id, subscriber.Id, true) == 0 && s.Type == subscriber.Type);
        }

        /// <summary> Remove a collection of subscribers from cache. </summary>
        public void RemoveSubscribers(IEnumerable<AlertSetSubscriber> subscribers)
        {
            // The input is copied with ToList first, so passing this cache's own
            // AlertSetSubscribers collection does not change a sequence while it is being
            // enumerated.
            subscribers.ToList().ForEach(x => RemoveSubscriber(x));
        }

        /// <summary>
        /// Compares this AlertSetCache.Id to the AlertSetCache.Id or null and returns an indication of their relative values.
        /// </summary>
        /// <param name="obj">An instance to compare or null.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the value parameter.
        /// Less than zero if this instance is less than value or value is not an AlertSetCache, 
        /// zero if this instance is equal to value, 
        /// or greather than zero if this instance is greater than value.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Null or any other type sorts before this instance. The result is therefore not
            // symmetric with a non-cache argument.
            var otherCache = obj as AlertSetCache;
            if (otherCache == null)
                return -1;

            // This uses culture-sensitive string comparison of the ids, not ordinal comparison.
            return _Id.CompareTo(otherCache._Id);
        }

        /// <summary>
        /// Takes another cache and merges it into this one. The properties that differ are taken over from the other cache.
        /// </summary>
        /// <param name="updatedCache">The new cache that is the latest version.</param>
        /// <returns>List of the properties that changed.</returns>
        public List<AlertSet.Property> HelperMergeDiff(AlertSetCache updatedCache, out List<AlertRuleDelta> ruleChanges)
        {
            // Each property appears in the list at most once. The Contains checks below keep
            // AlertDefinitions and AlertSetSubscribers from being added twice.
            var changes = new List<AlertSet.Property>();
            ruleChanges = new List<AlertRuleDelta>();

            if (updatedCache.AccessMode != AccessMode)
            {
                changes.Add(AlertSet.Property.AccessMode);
                AccessMode = updatedCache.AccessMode;
            }

            if (updatedCache.Description != Description)
            {
                changes.Add(AlertSet.Property.Description);
                Description = updatedCache.Description;
            }

            if (updatedCache.DisplayString != DisplayString)
            {
                changes.Add(AlertSet.Property.DisplayString);
                DisplayString = updatedCache.DisplayString;
            }

            if (updatedCache.Modified != Modified)
            {
                changes.Add(AlertSet.Property.Modified);
                Modified = updatedCache.Modified;
            }

            if (updatedCache.ModifiedBy != ModifiedBy)
            {
                changes.Add(AlertSet.Property.ModifiedBy);
                ModifiedBy = updatedCache.ModifiedBy;
            }

            if (updatedCache.Owner != Owner)
            {
                changes.Add(AlertSet.Property.Owner);
                Owner = updatedCache.Owner;
            }

            if (updatedCache.OwnerDisplayName != OwnerDisplayName)
            {
                changes.Add(AlertSet.Property.OwnerDisplayName);
                OwnerDisplayName = updatedCache.OwnerDisplayName;
            }

            if (updatedCache.SubscribedByUser != SubscribedByUser)
            {
                changes.Add(AlertSet.Property.SubscribedByUser);
                SubscribedByUser = updatedCache.SubscribedByUser;
            }

            if (updatedCache.SubscribedByOther != SubscribedByOther)
            {
                changes.Add(AlertSet.Property.SubscribedByOther);
                SubscribedByOther = updatedCache.SubscribedByOther;
            }

            // Add or update alert definitions
            AlertDefinition definition;
            // New definitions are adopted as they are, not copied, and are given an AlertSet
            // wrapper around this cache. Existing ones merge in place and report rule deltas
            // through ruleChanges.
            foreach (var changedDefinition in updatedCache.AlertDefinitions)
            {
                if (!_AlertDefinitions.TryGetValue(changedDefinition.StatisticKey, out definition))
                {
                    // Change
                    if (!changes.Contains(AlertSet.Property.AlertDefinitions))
                        changes.Add(AlertSet.Property.AlertDefinitions);
                    
                    // Create/Add
                    changedDefinition.AlertSet = new AlertSet(this, null);
                    _AlertDefinitions.Add(changedDefinition.StatisticKey, changedDefinition);
                }
                else if (definition.HelperMergeDiff(changedDefinition, ruleChanges))
                {
                    // Change
                    if (!changes.Contains(AlertSet.Property.AlertDefinitions))
                        changes.Add(AlertSet.Property.AlertDefinitions);
                }
            }

            // Remove any alert definitions no longer present
            var removalStack = new Stack<StatisticKey>();
            // Keys are collected first and removed after the loop, because removing from a
            // dictionary while enumerating its Values throws.
            foreach (var existingDefinition in _AlertDefinitions.Values)
            {
                if (!updatedCache._AlertDefinitions.TryGetValue(existingDefinition.StatisticKey, out definition))
                {
                    //Change
                    if (!changes.Contains(AlertSet.Property.AlertDefinitions))
                        changes.Add(AlertSet.Property.AlertDefinitions);
                    // The removal delta is recorded before the definition leaves the map, so
                    // ruleChanges reflects the rules it carried.
                    existingDefinition.GenerateDeltaForRemove(ruleChanges);
                    // Remove
                    removalStack.Push(existingDefinition.StatisticKey);
                }
            }
            while (removalStack.Count > 0)
                _AlertDefinitions.Remove(removalStack.Pop());

            // Subscribers match by Id alone here, with case and type counted. This differs from
            // RemoveSubscriber, which ignores case and checks type.
            foreach (AlertSetSubscriber alertSetSubscriber in updatedCache.AlertSetSubscribers.Where(alertSetSubscriber => !_AlertSetSubscribers.Exists(x => x.Id == alertSetSubscriber.Id)))
            {
                // Add
                if (!changes.Contains(AlertSet.Property.AlertSetSubscribers))
                    changes.Add(AlertSet.Property.AlertSetSubscribers);
                _AlertSetSubscribers.Add(alertSetSubscriber);
            }

            // The add loop has already run, so newly added subscribers also match here. They merge
            // with themselves and report no change.
            foreach (AlertSetSubscriber alertSetSubscriber in updatedCache.AlertSetSubscribers.Where(alertSetSubscriber => _AlertSetSubscribers.Exists(x => x.Id == alertSetSubscriber.Id)))
            {
                // Update
                if (_AlertSetSubscribers.Find(subscriber => subscriber.Id == alertSetSubscriber.Id).HelperMergeDiff(alertSetSubscriber))
                {
                    if (!changes.Contains(AlertSet.Property.AlertSetSubscribers))
                        changes.Add(AlertSet.Property.AlertSetSubscribers);
                }
            }

            //Remove subscribers that are no longer in updated cache list.
            var subscribersToBeRemoved = new List<string>();
            // Ids are gathered first and removed afterwards, so the list is not changed while the
            // query over it is running.
            _AlertSetSubscribers.Where(subscriber => !updatedCache._AlertSetSubscribers.Exists(x => x.Id == subscriber.Id)).ToList().ForEach(
                subscriberToBeRemoved =>
                {
                    if (!changes.Contains(AlertSet.Property.AlertSetSubscribers))
                        changes.Add(AlertSet.Property.AlertSetSubscribers);
                    subscribersToBeRemoved.Add(subscriberToBeRemoved.Id);
                });

            // Only the first subscriber with each id is removed per pass. If duplicate ids exist,
            // later copies stay.
            foreach (string id in subscribersToBeRemoved)
                _AlertSetSubscribers.Remove(_AlertSetSubscribers.Find(x => x.Id == id));

            return changes;
        }
    }
}
