using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines the action triggered by the <c>AlertRuleCondition</c>.
    /// </summary>
    public class AlertAction : IEquatable<AlertAction>
    {
        private string _ActionId;
        private string _TargetId;
        private AlertRule _AlertRule;
        /// <summary>
        /// Names are compared ignoring case, so "Subject" and "subject" address the same setting.
        /// </summary>
        private readonly Dictionary<string, string> _NamedValues
            = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        
        /// <summary>
        /// Initializes a new instance of the AlertAction class.
        /// </summary>
        /// <param name="targetId">The target ID of the alert.</param>
        public AlertAction(string targetId)
        {
            IsEditable = true;
            _TargetId = targetId;
            // A new action gets a fresh GUID as its ID; only the copy constructor or the internal
            // setter carries an existing ID over.
            _ActionId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Initializes a new instance of the AlertAction class as a copy of another action.
        /// </summary>
        /// <param name="action">The action to copy.</param>
        public AlertAction(AlertAction action)
        {
            PELMEDEX.Guard.ArgumentNotNull(action, "action");

            // A copy is always editable, even when the source was not, which is what lets
            // CloneForEdit produce a modifiable action.
            IsEditable = true;
            _TargetId = action.TargetId;
            _AlertRule = action.AlertRule;
            // The copy keeps the same ActionId so edits to it still identify the original action.
            _ActionId = action.ActionId;

            // Copy named values
            foreach (var valueKey in action.NamedValues.Keys)
            {
                // Entries are copied into this instance's own dictionary, so later SetValue calls
                // on the copy do not alter the source's settings.
                _NamedValues[valueKey] = action.NamedValues[valueKey];
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not is the <c>AlertAction</c> is editable.
        /// </summary>
        public bool IsEditable { get; internal set; }

        /// <summary>
        /// Gets or sets the target ID of the <c>AlertAction</c>.
        /// </summary>
        public string TargetId
        {
            get
            {
                return _TargetId;
            }

            set
            {
                if (!IsEditable)
                {
                    throw new InvalidOperationException();
                }

                _TargetId = value;
            }
        }

        /// <summary>
        /// Gets the associated <c>AlertRule</c> for the action. This
        /// is only set if the object has been retrieved by a call to
        /// the service.
        /// </summary>
        public AlertRule AlertRule
        {
            get
            {
                return _AlertRule;
            }

            internal set
            {
                // Locks on the instance so the compare-and-assign below happens as one step when
                // several threads attach rules.
                lock (this)
                {
                    if (_AlertRule == value)
                    {
                        return;
                    }

                    // Attaching a rule for the first time, or clearing it, is always allowed.
                    if (_AlertRule == null || value == null)
                    {
                        _AlertRule = value;
                        return;
                    }

                    // Replacing with a rule that has the same Id is accepted as a refresh of the
                    // same rule.
                    if (_AlertRule.Id == value.Id)
                    {
                        _AlertRule = value;
                        return;
                    }

                    // Moving an action that already belongs to one rule onto a rule with a
                    // different Id is refused.
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Gets the unique ID of the action.
        /// </summary>
        public string ActionId
        {
            get
            {
                return _ActionId;
            }

            internal set
            {
                if (_ActionId == value)
                {
                    return;
                }

                _ActionId = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that change it change this action's
        /// settings.
        /// </summary>
        internal virtual Dictionary<string, string> GetNameValuePairsForCreate()
        {
            return _NamedValues;
        }

        /// <summary>
        /// Gets the value for the given property name.
        /// </summary>
        /// <param name="propertyName">The property name to retrieve the value for.</param>
        /// <param name="propertyValue">The requested property value.</param>
        /// <returns>Returns true if the value exists, false otherwise.</returns>
        public bool TryGetValue(string propertyName, out string propertyValue)
        {
            return _NamedValues.TryGetValue(propertyName, out propertyValue);
        }

        /// <summary>
        /// Gets all the value names.
        /// </summary>
        /// <returns>The value names.</returns>
        public IEnumerable<string> GetValueNames()
        {
            // Copy names so enumerator can be changed without side effects.
            List<string> names = new List<string>();
            // Snapshot of the keys, so callers may keep enumerating while SetValue adds names.
            names.AddRange(_NamedValues.Keys);

            return names.AsReadOnly();
        }

        /// <summary>
        /// Sets the value for the given property. If the property
        /// name already exists the value is changed, otherwise the
        /// value is added with the given name.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="propertyValue">The property value.</param>
        public void SetValue(string propertyName, string propertyValue)
        {
            if (!IsEditable)
            {
                throw new InvalidOperationException();
            }

            // Indexer assignment adds a missing name or overwrites an existing one; names
            // differing only in case replace each other.
            _NamedValues[propertyName] = propertyValue;
        }

        internal virtual AlertAction CloneForEdit()
        {
            return new AlertAction(this);
        }

        internal Dictionary<string, string> NamedValues
        {
            get { return _NamedValues; }
        }

        /// <summary>
        /// Implements the equality (==) operator.
        /// </summary>
        /// <param name="a">The first <c>AlertAction</c> to compare.</param>
        /// <param name="b">The second <c>AlertAction</c> to compare.</param>
        /// <returns>True if the two objects are equal, false otherwise.</returns>
        public static bool operator ==(AlertAction a, AlertAction b)
        {
            // ActionId and AlertRule take no part in equality: two actions with different IDs but
            // the same target and settings compare equal.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            // Target IDs are compared with ordinal, case-sensitive string equality, unlike the
            // setting names.
            if (a.TargetId != b.TargetId)
            {
                return false;
            }

            // First count keys because one parameter might contain
            // a superset of the other and would pass our test below.
            if (a.NamedValues.Count != b.NamedValues.Count)
            {
                return false;
            }
                
            // All keys and values from the first must match the second
            foreach (var pair in a.NamedValues)
            {
                // Key lookup uses b's case-insensitive comparer, so "Subject" in one matches
                // "subject" in the other.
                if (!b.NamedValues.ContainsKey(pair.Key))
                {
                    return false;
                }
                // Values are compared case-sensitively; a null value on b's side throws
                // NullReferenceException here.
                if (!b.NamedValues[pair.Key].Equals(pair.Value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Implements the inequality (!=) operator.
        /// </summary>
        /// <param name="a">The first <c>AlertAction</c> to compare.</param>
        /// <param name="b">The second <c>AlertAction</c> to compare.</param>
        /// <returns>True if the two objects are unequal, false otherwise.</returns>
        public static bool operator !=(AlertAction a, AlertAction b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Determines whether this <c>AlertAction</c> instance is equal to another instance.
        /// </summary>
        /// <param name="otherAction">The <c>AlertAction</c> instance to compare.</param>
        /// <returns>True if both are equal; otherwise, false.</returns>
        public bool Equals(AlertAction otherAction)
        {
            return (this == otherAction);
        }

        /// <summary>
        /// Determines whether this instance and a specified object are the same type and represent the same value.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>True if both are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            AlertAction alertAction = obj as AlertAction;

            // The overloaded == here handles null, so passing null or a non-AlertAction returns
            // false.
            if (alertAction == null)
            {
                return false;
            }

            return this == alertAction;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            int hash = 0;

            // A null or empty target leaves hash at 0 instead of throwing.
            if (!string.IsNullOrEmpty(TargetId))
            {
                hash ^= TargetId.GetHashCode();
            }

            foreach (var pair in NamedValues)
            {
                // Names are hashed ignoring case, as matching does, and OR-ing only ever sets
                // bits; e.g. 0b0101 | 0b0011 gives 0b0111.
                hash |= StringComparer.InvariantCultureIgnoreCase.GetHashCode(pair.Key) | pair.Value.GetHashCode();
            }

            return hash;
        }
    }
}
