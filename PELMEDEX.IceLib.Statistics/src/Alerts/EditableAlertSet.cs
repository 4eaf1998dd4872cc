using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// EditableAlertSet represents an <see cref="AlertSet"/> that can be editted. All properties are settable to make
    /// the set editable. There are two constructors on this class. One to create a new, empty set. The other to
    /// create a copy of an existing AlertSet with specified edit action so it can be passed back to the
    /// <see cref="AlertCatalogWatcher"/> to be saved to the server.
    /// </summary>
    public class EditableAlertSet : AlertSet
    {
        /// <summary>
        /// Fixed at construction: a new empty set is always Create; a copied set keeps the
        /// operation it was copied for, so the watcher can tell a create from a modify.
        /// </summary>
        readonly EditableAlertSetUpdateOperation _UpdateOperation;
        /// <summary>
        /// Guards only the subscriber add/remove calls below; definition edits lock AlertMap
        /// instead, so the two kinds of edit do not block each other.
        /// </summary>
        readonly object _SubscribersSync = new object();

        /// <summary>
        /// Creates a new, empty EditableAlertSet.
        /// </summary>
        public EditableAlertSet()
            : base(Guid.NewGuid().ToString())
        {
            _UpdateOperation = EditableAlertSetUpdateOperation.Create;
        }


        /// <summary>
        /// Creates an editable copy of an alert set from a non-editable one. The specified update operation can
        /// be sent back to the Admin Watcher class to update the set on the server.
        /// </summary>
        /// <param name="updateOperation">The operation that this editable set represents</param>
        /// <param name="alertSet">The alert set that represents the 'before' state in case of a modification</param>
        public EditableAlertSet(EditableAlertSetUpdateOperation updateOperation, AlertSet alertSet)
            : base(updateOperation == EditableAlertSetUpdateOperation.Create ? Guid.NewGuid().ToString() : alertSet.Id)
        {
            _UpdateOperation = updateOperation;
            
            OwnerDisplayName = alertSet.OwnerDisplayName;
            
            DisplayString = alertSet.DisplayString;
            Description = alertSet.Description;
            Modified = alertSet.Modified;
            ModifiedBy = alertSet.ModifiedBy;
            Created = alertSet.Created;
            Owner = alertSet.Owner;
            AccessMode = alertSet.AccessMode;
            SubscribedByUser = alertSet.SubscribedByUser;
            SubscribedByOther = alertSet.SubscribedByOther;

            // Subscribers are copied before definitions; the definitions below are cloned, not
            // shared, so edits here never touch the source set.
            AddSubscribers(alertSet.AlertSetSubscribers);
            foreach (var alertDefinition in alertSet.AlertDefinitions)
            {
                var newDef = new AlertDefinition(alertDefinition);
                // The clone is detached first because AddAlertDefinition reassigns ownership to
                // this set.
                newDef.AlertSet = null;
                AddAlertDefinition(newDef);
            }
        }

        /// <summary>
        /// Gets the edit mode of this editable alert set
        /// </summary>
        public EditableAlertSetUpdateOperation UpdateOperation
        {
            get { return _UpdateOperation; }
        }

        /// <summary>
        /// Gets/sets the display string
        /// </summary>
        public new string DisplayString
        {
            get { return base.DisplayString; }
            set { base.DisplayString = value; }
        }
        /// <summary>
        /// Gets/sets the description
        /// </summary>
        public new string Description
        {
            get { return base.Description; }
            set { base.Description = value; }
        }

        /// <summary>
        /// Gets/sets the last userid that modified the set
        /// </summary>
        public new string ModifiedBy
        {
            get { return base.ModifiedBy; }
            set { base.ModifiedBy = value; }
        }

        /// <summary>
        /// Gets/sets the userid this set belongs to
        /// </summary>
        public new string Owner
        {
            get { return base.Owner; }
            set { base.Owner = value; }
        }
        /// <summary>
        /// Gets/sets the date this set was created
        /// </summary>
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }
        /// <summary>
        /// Gets/sets the last date modified
        /// </summary>
        public new DateTime Modified
        {
            get { return base.Modified; }
            set { base.Modified = value; }
        }
        /// <summary>
        /// Gets/sets the <see cref="AlertSetAccessMode"/>
        /// </summary>
        public new AlertSetAccessMode AccessMode
        {
            get { return base.AccessMode; }
            set { base.AccessMode = value; }
        }

        /// <summary>
        /// Gets/sets the OwnerDisplayName
        /// </summary>
        public new string OwnerDisplayName
        {
            get { return base.OwnerDisplayName; }
            set { base.OwnerDisplayName = value; }
        }

        /// <summary>
        /// Adds a subscriber entry to the alert set. This is only valid for shared alert sets.
        /// </summary>
        /// <param name="subscriber">The subscriber to add</param>
        /// <exception cref="InvalidOperationException">If the subscriber is not marked as editable or if this set is
        /// an OwnerDefault set</exception>
        /// <exception cref="ArgumentNullException">If <paramref name="subscriber"/> was null</exception>
        public void AddAlertSetSubscriber(AlertSetSubscriber subscriber)
        {
            Guard.ArgumentNotNull(subscriber, "subscriber");
            if (!subscriber.IsEditable)
                throw new InvalidOperationException();

            // Serialises subscriber edits made on different threads against the same set.
            lock (_SubscribersSync)
            {
                AddSubscriber(subscriber);
            }
        }

        /// <summary>
        /// Removes a subscriber from the alert set.
        /// </summary>
        /// <param name="subscriber">The subscriber to remove</param>
        /// <exception cref="ArgumentNullException">If <paramref name="subscriber"/> was null</exception>
        public void RemoveAlertSetSubscriber(AlertSetSubscriber subscriber)
        {
            Guard.ArgumentNotNull(subscriber, "subscriber");
            if (!subscriber.IsEditable)
                throw new InvalidOperationException();

            lock (_SubscribersSync)
            {
                RemoveSubscriber(subscriber);
            }
        }

        /// <summary>
        /// Adds an alert definition to the alert set. The definition becomes owned by this set.
        /// </summary>
        /// <param name="definition">The definition to add</param>
        /// <exception cref="ArgumentNullException">If <paramref name="definition"/> was null</exception>
        /// <exception cref="InvalidOperationException">If the definition is not editable</exception>
        public void AddAlertDefinition(AlertDefinition definition)
        {
            Guard.ArgumentNotNull(definition, "definition");
            if (!definition.IsEditable)
                throw new InvalidOperationException();

            // AlertMap doubles as the lock object for definition edits, so other code locking
            // AlertMap is excluded too.
            lock (AlertMap)
            {
                // Ownership is set before the merge so rules cloned into the new definition see it
                // attached to this set.
                definition.AlertSet = this;
                AlertDefinition oldDefinition;
                // Only one definition per statistic key is kept: a second add for the same key
                // merges the old rules into the new definition and then replaces the old one.
                if (AlertMap.TryGetValue(definition.StatisticKey, out oldDefinition))
                {
                    MergeAlertDefinitions(oldDefinition, definition);
                }

                AlertMap[definition.StatisticKey] = definition;
            }
        }

        /// <summary>
        /// Removes an alert definition from the set, ignoring it if it's not in there.
        /// </summary>
        /// <param name="definition">The definition to remove</param>
        /// <exception cref="ArgumentNullException">If <paramref name="definition"/> was null</exception>
        /// <exception cref="InvalidOperationException">If the definition is not editable</exception>
        public void RemoveAlertDefinition(AlertDefinition definition)
        {
            Guard.ArgumentNotNull(definition, "definition");
            if (!definition.IsEditable)
                throw new InvalidOperationException();

            lock (AlertMap)
            {
                // The definition is detached even when its key is not in the map; removal of an
                // absent key is a no-op.
                definition.AlertSet = null;
                AlertMap.Remove(definition.StatisticKey);
            }
        }

        private void MergeAlertDefinitions(AlertDefinition originalDefinition, AlertDefinition newDefinition)
        {
            // Merges the two definitions into the new definition. The new definition will not have an AlertSet assigned yet
            // so all the numeric IDs will be zero and comparing old rules with new will not work properly since
            // new ones will all look the same. Checking that the Ids match will find those rules that match between them.
            // Any rules in the old set left over will be added to the new set. We clone it so it's actually a valid object
            // that won't be shared by both sets.
            foreach (var oldRule in originalDefinition.AlertRules)
            {
                // Contains uses AlertRule equality, so an old rule already present in the new
                // definition is skipped and not duplicated.
                if (!newDefinition.AlertRules.Contains(oldRule))
                {
                    // The old rule's Id is carried over so later comparisons still match it to the
                    // server-side rule.
                    var newRule = new AlertRule(newDefinition, oldRule.AlertSeverity)
                                      {
                                          Id = oldRule.Id,
                                          Condition = oldRule.Condition
                                      };
                    foreach (var action in oldRule.AlertActions)
                        newRule.AddAlertAction(action.CloneForEdit());
                    newDefinition.AddAlertRule(newRule);
                }
            }

        }
    }
}
