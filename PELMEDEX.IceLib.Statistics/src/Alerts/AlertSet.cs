using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Alert Set.
    /// </summary>
    public class AlertSet : IEquatable<AlertSet>, IComparable
    {
        /// <summary>
        /// _Watched Properties.
        /// </summary>
        private readonly List<Property> _WatchedProperties;

        /// <summary>
        /// _ Cache.
        /// </summary>
        private readonly AlertSetCache _Cache;

        /// <summary>
        /// Alert Set.
        /// </summary>
        /// <param name="id"></param>
        internal AlertSet(string id)
            : this(id, DateTime.Now, DateTime.Now, string.Empty, string.Empty, string.Empty, AlertSetAccessMode.None, string.Empty, string.Empty, false, false)
        {
        }

        /// <summary>
        /// Alert Set.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="created"></param>
        /// <param name="modified"></param>
        /// <param name="owner"></param>
        /// <param name="ownerDisplayName"></param>
        /// <param name="modifiedBy"></param>
        /// <param name="accessMode"></param>
        internal AlertSet(string id, DateTime created, DateTime modified, string owner, string ownerDisplayName, 
            string modifiedBy, AlertSetAccessMode accessMode)
            : this(id, created, modified, owner, ownerDisplayName, modifiedBy, accessMode, string.Empty, string.Empty, 
                   false, false)
        {
        }

        /// <summary>
        /// Alert Set.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="created"></param>
        /// <param name="modified"></param>
        /// <param name="owner"></param>
        /// <param name="ownerDisplayName"></param>
        /// <param name="modifiedBy"></param>
        /// <param name="accessMode"></param>
        /// <param name="description"></param>
        /// <param name="displayName"></param>
        /// <param name="subscribedByUser"></param>
        /// <param name="subscribedByOther"></param>
        internal AlertSet(string id, DateTime created, DateTime modified, string owner, string ownerDisplayName, string modifiedBy, 
            AlertSetAccessMode accessMode, string description, string displayName, bool subscribedByUser, 
            bool subscribedByOther)
        {
            // ownerDisplayName is not checked and may be null.
            Guard.ArgumentNotNull(id, "id");
            Guard.ArgumentNotNull(owner, "owner");
            Guard.ArgumentNotNull(modifiedBy, "modifiedBy");
            Guard.ArgumentIsValidEnumValue<AlertSetAccessMode>(accessMode, "accessMode");
            Guard.ArgumentNotNull(description, "description");
            Guard.ArgumentNotNull(displayName, "displayName");

            _Cache = new AlertSetCache(id, created, modified, owner, ownerDisplayName, 
                                       modifiedBy, accessMode, description, displayName, 
                                       subscribedByUser, subscribedByOther);
        }

        /// <summary>
        /// Alert Set.
        /// </summary>
        /// <param name="alertSetCache"></param>
        /// <param name="watchedProperties"></param>
        internal AlertSet(AlertSetCache alertSetCache, List<Property> watchedProperties)
        {
            // A non-null watched list marks the set as read-only and limits which getters can be
            // read; any other getter throws.
            _WatchedProperties = watchedProperties;
            _Cache = alertSetCache;
        }

        /// <summary>
        /// Modify alert set.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="fromAlertSet"></param>
        internal void ModifyAlertSet(StatisticsManager manager, EditableAlertSet fromAlertSet)
        {
            try
            {
                // The data is set in this order; if a step fails the exception is traced and
                // rethrown, so the set may be left half updated.
                SetDataForUpdate(manager);
                DisplayString = fromAlertSet.DisplayString;
                Description = fromAlertSet.Description;
                AccessMode = fromAlertSet.AccessMode;
                // Definitions are rebuilt as copies keyed by statistic key, and a duplicate key in
                // the source throws from Add.
                AlertMap.Clear();
                foreach (var def in fromAlertSet.AlertDefinitions)
                {
                    var newDef = new AlertDefinition(def);
                    AlertMap.Add(def.StatisticKey, newDef);
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Set data for create.
        /// </summary>
        /// <param name="manager"></param>
        internal void SetDataForCreate(StatisticsManager manager)
        {
            Created = DateTime.Now;
            Modified = Created;
            Owner = manager.Session.UserId;
        }
        /// <summary>
        /// Set data for update.
        /// </summary>
        /// <param name="manager"></param>
        internal void SetDataForUpdate(StatisticsManager manager)
        {
            // Modified is set to the current time and ModifiedBy to the session user.
            Modified = DateTime.Now;
            ModifiedBy = manager.Session.UserId;
        }

        /// <summary>
        /// Alert Map.
        /// </summary>
        protected internal Dictionary<StatisticKey, AlertDefinition> AlertMap => _Cache.AlertMap;

        /// <summary>
        /// Cache.
        /// </summary>
        internal AlertSetCache Cache => _Cache;

        /// <summary>
        /// Is Editable.
        /// </summary>
        private bool IsEditable => _WatchedProperties == null;

        /// <summary>
        /// Access Mode.
        /// </summary>
        public AlertSetAccessMode AccessMode
        {
            get
            {
                // Each getter follows this pattern: an editable set allows every read, and a
                // watched set allows only the properties it watches.
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.AccessMode))
                {
                    return _Cache.AccessMode;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.AccessMode = value;
            }
        }

        /// <summary>
        /// Gets if this <see cref="AlertSet"/> is subscribed by
        /// another user.
        /// </summary>
        public bool SubscribedByOther
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.SubscribedByOther))
                {
                    return _Cache.SubscribedByOther;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            internal set
            {
                _Cache.SubscribedByOther = value;
            }
        }

        /// <summary>
        /// Gets if this <see cref="AlertSet"/> is subscribed by us.
        /// </summary>
        public bool SubscribedByUser
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.SubscribedByUser))
                {
                    return _Cache.SubscribedByUser;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            internal set
            {
                _Cache.SubscribedByUser = value;
            }
        }

        /// <summary>
        /// Gets the id fo the object.
        /// </summary>
        public string Id
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.Id))
                {
                    return _Cache.Id;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
        }

        /// <summary>
        /// Gets owner.
        /// </summary>
        public string Owner
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.Owner))
                {
                    return _Cache.Owner;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.Owner = value;
            }
        }

        /// <summary>
        /// Gets owner display name.
        /// </summary>
        public string OwnerDisplayName
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.OwnerDisplayName))
                {
                    return _Cache.OwnerDisplayName;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.OwnerDisplayName = value;
            }
        }

        /// <summary>
        /// Gets display name.
        /// </summary>
        public string DisplayString
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.DisplayString))
                {
                    return _Cache.DisplayString;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.DisplayString = value;
            }
        }

        /// <summary>
        /// Gets description.
        /// </summary>
        public string Description
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.Description))
                {
                    return _Cache.Description;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.Description = value;
            }
        }

        /// <summary>
        /// Gets alert definitions.
        /// </summary>
        public ReadOnlyCollection<AlertDefinition> AlertDefinitions
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(Property.AlertDefinitions))
                {
                    return _Cache.AlertDefinitions;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
        }

        /// <summary>
        /// Gets created.
        /// </summary>
        public DateTime Created
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.Created))
                {
                    return _Cache.Created;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.Created = value;
            }
        }

        /// <summary>
        /// Gets modified.
        /// </summary>
        public DateTime Modified
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.Modified))
                {
                    return _Cache.Modified;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.Modified = value;
            }
        }

        /// <summary>
        /// Gets modified by.
        /// </summary>
        public string ModifiedBy
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.ModifiedBy))
                {
                    return _Cache.ModifiedBy;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
            protected internal set
            {
                _Cache.ModifiedBy = value;
            }
        }

        /// <summary>
        /// Gets statistic subscribers.
        /// </summary>
        public ReadOnlyCollection<AlertSetSubscriber> AlertSetSubscribers
        {
            get
            {
                if (IsEditable || _WatchedProperties.Contains(Property.AlertSetSubscribers))
                {
                    return _Cache.AlertSetSubscribers;
                }
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }
        }

        /// <summary>
        /// Gets if the owner is subscribed to this alert set.
        /// </summary>
        public bool SubscribedByOwner
        {
            // Owner must be watched as well as the subscribers, or this throws.
            get { return IsSubscribed(Owner, AlertSetSubscriberType.User); }
        }

        /// <summary>
        /// Gets if the specified id is subscribed to this alert set.
        /// </summary>
        public bool IsSubscribedBy(string id, AlertSetSubscriberType type)
        {
            return IsSubscribed(id, type);
        }

        internal AlertDefinition GetDefinition(string definitionId)
        {
            // First throws when no definition has this id.
            return (from d in _Cache.AlertDefinitions where d.Id == definitionId select d).First();
        }

        internal void AddSubscriber(AlertSetSubscriber subscriber)
        {
            _Cache.AddSubscriber(subscriber);
        }

        internal void AddSubscribers(IEnumerable<AlertSetSubscriber> subscribers)
        {
            _Cache.AddSubscribers(subscribers);
        }

        internal void RemoveSubscriber(AlertSetSubscriber subscriber)
        {
            _Cache.RemoveSubscriber(subscriber);
        }

        internal void RemoveSubscribers(IEnumerable<AlertSetSubscriber> subscribers)
        {
            _Cache.RemoveSubscribers(subscribers);
        }

        private bool IsSubscribed(string id, AlertSetSubscriberType type)
        {
            if (IsEditable || _WatchedProperties.Contains(AlertSet.Property.AlertSetSubscribers))
			{
				// A subscriber counts when its id matches ignoring case, its type matches, and it
				// is subscribed or forced. The owner also counts under OwnerDefault access,
				// whatever type is asked for.
				return (_Cache.AlertSetSubscribers.Any(
					x => x.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase) && x.Type == type 
					&& (x.IsSubscriptionForced || x.IsSubscribed)) 
						|| (Owner.Equals(id, 
							StringComparison.InvariantCultureIgnoreCase) 
							&& AccessMode == AlertSetAccessMode.OwnerDefault));
			}
			throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());            
        }

        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(AlertSet other)
        {
            // Equality and hashing use Id, which throws when Id is not watched, so such a set
            // cannot be a dictionary key, as it is in AlertNotificationCache.
            if (other == null)
                return false;

            return Id.Equals(other.Id);
        }
        
        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            var alertSet = obj as AlertSet;
            // A null or non-set object sorts before this set.
            if (alertSet == null)
                return 1;

            // Ordering uses culture-sensitive string comparison, while Equals uses ordinal
            // comparison.
            return Id.CompareTo(alertSet.Id);
        }

        /// <summary>
        /// Defines a set of properties that can be watched on the <see cref="AlertSet"/> object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Defines the AccessMode property.
            /// </summary>
            AccessMode,

            /// <summary>
            /// Defines the AlertDefinitions property.
            /// </summary>
            AlertDefinitions,

            /// <summary>
            /// Defines the Created property.
            /// </summary>
            Created,

            /// <summary>
            /// Defines the Description property.
            /// </summary>
            Description,

            /// <summary>
            /// Defines the DisplayString property.
            /// </summary>
            DisplayString,

            /// <summary>
            /// Defines the Id property.
            /// </summary>
            Id,

            /// <summary>
            /// Defines the Modified property.
            /// </summary>
            Modified,

            /// <summary>
            /// Defines the ModifiedBy property.
            /// </summary>
            ModifiedBy,

            /// <summary>
            /// Defines the Owner property.
            /// </summary>
            Owner,

            /// <summary>
            /// Defines the OwnerDisplayName property.
            /// </summary>
            OwnerDisplayName,

            /// <summary>
            /// Defines the SubscribedByOther property.
            /// </summary>
            SubscribedByOther,

            /// <summary>
            /// Defines the SubscribedByUser property.
            /// </summary>
            SubscribedByUser,

            /// <summary>
            /// Defines the AlertSetSubscribers property.
            /// </summary>
            AlertSetSubscribers,
        }
    }
}
