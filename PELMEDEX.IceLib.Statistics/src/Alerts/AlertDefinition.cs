using System;
using System.Linq;
namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Represents one alert definition.
    /// </summary>
    public class AlertDefinition
    {
        private string _Id;
        private StatisticKey _StatisticKey;
        private AlertSet _AlertSet;
        private string _DisplayString;
        private string _Description;
        private readonly System.Collections.Generic.Dictionary<string, AlertRule> _AlertRules = new System.Collections.Generic.Dictionary<string, AlertRule>();
        private bool _IsEditable;

        /// <summary>
        /// Constructs a new alert definition.
        /// </summary>
        /// <param name="alertSet">The alert set that owns this instance.</param>
        /// <param name="statisticKey">The statistic key that this alert definition applies.</param>
        public AlertDefinition(AlertSet alertSet, StatisticKey statisticKey)
        {
            // Both owner and statistic key are required; the alert set setter later relies on a
            // non-null owner to check the Id.
            PELMEDEX.Guard.ArgumentNotNull(alertSet, "alertSet");
            PELMEDEX.Guard.ArgumentNotNull(statisticKey, "statisticKey");

            // Set before any rule exists, so the loop over AlertRules in the setter does nothing
            // here.
            IsEditable = true;
            // A fresh Guid string gives each new definition its own key; the copy constructor
            // keeps the source Id instead.
            _Id = Guid.NewGuid().ToString();
            _AlertSet = alertSet;
            _StatisticKey = statisticKey;
            _Description = string.Empty;
            _DisplayString = string.Empty;
        }

        /// <summary>
        /// Constructs a new alert definition based off an existing alert definition,
        /// including copies of its alert rules.
        /// </summary>
        /// <param name="definition">The existing alert definition to copy.</param>
        public AlertDefinition(AlertDefinition definition)
        {
            PELMEDEX.Guard.ArgumentNotNull(definition, "definition");

            IsEditable = true;
            // The copy keeps the source Id and owner, so merge code can match it back to the
            // original by Id.
            _Id = definition.Id;
            _AlertSet = definition.AlertSet;
            _StatisticKey = definition.StatisticKey;
            _Description = definition.Description;
            _DisplayString = definition.DisplayString;

            foreach (AlertRule rule in definition.AlertRules)
            {
                // Rules are copied rather than shared, and AddAlertRule points each copy at this
                // definition.
                AddAlertRule(new AlertRule(rule));
            }
        }

        /// <summary>
        /// Adds a collection of alert rules to the definition.
        /// </summary>
        /// <param name="rules">Enumerator of alert rules to add.</param>
        public void AddAlertRules(System.Collections.Generic.IEnumerable<AlertRule> rules)
        {
            // A read-only definition rejects any change to its rules.
            if (!IsEditable)
            {
                throw new System.InvalidOperationException();
            }
            lock (_AlertRules)
            {
                foreach (AlertRule rule in rules)
                {
                    rule.AlertDefinition = this;
                    // Dictionary.Add throws on a duplicate rule Id. Rules before the duplicate
                    // stay added and already point to this definition.
                    _AlertRules.Add(rule.Id, rule);
                }
            }
        }

        /// <summary>
        /// Add a single alert rule to the definition.
        /// </summary>
        /// <param name="rule">The alert rule to add.</param>
        public void AddAlertRule(AlertRule rule)
        {
            if (!IsEditable)
            {
                throw new System.InvalidOperationException();
            }
            lock (_AlertRules)
            {
                rule.AlertDefinition = this;
                _AlertRules.Add(rule.Id, rule);
            }
        }

        /// <summary>
        /// Remove the given alert rule.
        /// </summary>
        /// <param name="rule">The alert rule to remove.</param>
        public void RemoveAlertRule(AlertRule rule)
        {
            if (!IsEditable)
            {
                throw new System.InvalidOperationException();
            }
            lock (_AlertRules)
            {
                // The rule is detached even when its Id is not in the dictionary; Remove then just
                // returns false.
                rule.AlertDefinition = null;
                _AlertRules.Remove(rule.Id);
            }
        }

        /// <summary>
        /// Indicates whether this definition is editable.
        /// </summary>
        public bool IsEditable
        {
            get { return _IsEditable; }
            internal set
            {
                _IsEditable = value;
                // Applies the same flag to every rule currently held, so rules added later are not
                // covered by this call.
                foreach (AlertRule rule in AlertRules)
                {
                    rule.IsEditable = value;
                }
            }
        }

        /// <summary>
        /// The unique identifier to this alert definition.
        /// </summary>
        internal string Id
        {
            get
            {
                return _Id;
            }

            set
            {
                _Id = value;
            }
        }

        /// <summary>
        /// Converts the information about the alert definition into a string.
        /// </summary>
        /// <returns>A string with basic information about the alert definition.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "AlertDefinition: Name={0}:Key={1}", DisplayString, this.StatisticKey);
        }

        /// <summary>
        /// The instance of the alert set that owns this definition.
        /// </summary>
        public AlertSet AlertSet
        {
            get
            {
                return _AlertSet;
            }

            internal set
            {
                lock (this)
                {
                    // Setting the same instance again is a no-op.
                    if (ReferenceEquals(_AlertSet, value))
                        return;
                    // Attaching to or detaching from an owner is always allowed.
                    if (value == null || _AlertSet == null)
                    {
                        _AlertSet = value;
                        return;
                    }
                    else if (_AlertSet.Id == value.Id)
                    {
                        _AlertSet = value;
                        return;
                    }
                    throw new System.InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// The statistic key that this alert definition targets.
        /// </summary>
        public PELMEDEX.IceLib.Statistics.StatisticKey StatisticKey
        {
            get
            {
                return _StatisticKey;
            }
            set
            {
                if (!IsEditable)
                {
                    throw new System.InvalidOperationException();
                }
                PELMEDEX.Guard.ArgumentNotNull(value, "value");
                _StatisticKey = value;
            }
        }

        /// <summary>
        /// The display string for this alert definition. This is the name of this alert definition.
        /// </summary>
        public string DisplayString
        {
            get
            {
                return _DisplayString;
            }
            set
            {
                if (!IsEditable)
                {
                    throw new System.InvalidOperationException();
                }
                _DisplayString = (value == null ? string.Empty : value);
            }
        }

        /// <summary>
        /// The description for this alert definition.
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (!IsEditable)
                {
                    throw new System.InvalidOperationException();
                }
                _Description = (value == null ? string.Empty : value);
            }
        }

        /// <summary>
        /// Acquires a read only collection of alert rules.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertRule> AlertRules
        {
            get
            {
                // Returns a snapshot list, so later adds or removes do not change a collection
                // already handed out.
                return new System.Collections.Generic.List<AlertRule>(_AlertRules.Values).AsReadOnly();
            }
        }

        /// <summary>
        /// Clones the current instance to the given editable alert set (owner)
        /// </summary>
        /// <param name="alertSet">An editable alert set.</param>
        /// <returns>A new instance of AlertDefinition which is clone of the current instance.</returns>
        public AlertDefinition CloneTo(EditableAlertSet alertSet)
        {
            // The clone gets a new Id from the two-argument constructor, not this definition's Id.
            var x = new AlertDefinition(alertSet, this.StatisticKey) { Description = this.Description, DisplayString = this.DisplayString };
            // Each rule is cloned against the new definition x before being added to it.
            foreach (var rule in this.AlertRules.Select(r => r.CloneTo(x)))
            {
                x.AddAlertRule(rule);
            }
            return x;
        }

        /// <summary>
        /// Brings this definition in line with the given one and records rule-level changes in
        /// ruleChanges. Returns true if any field or rule differed.
        /// </summary>
        internal bool HelperMergeDiff(AlertDefinition definition, System.Collections.Generic.List<AlertRuleDelta> ruleChanges)
        {
            bool didAnythingChange = false;
            if (this.Description != definition.Description)
            {
                didAnythingChange = true;
                // Writes the fields directly, so the merge works even when this definition is not
                // editable.
                _Description = definition.Description;
            }
            if (this.DisplayString != definition.DisplayString)
            {
                didAnythingChange = true;
                _DisplayString = definition.DisplayString;
            }
            if (this.Id != definition.Id)
            {
                didAnythingChange = true;
                _Id = definition.Id;
            }
            AlertRule localRule;
            AlertRuleDelta localDelta;
            foreach (AlertRule newRule in definition.AlertRules)
            {
                if (_AlertRules.TryGetValue(newRule.Id, out localRule))
                {
                    localDelta = localRule.HelperMergeDiff(newRule);
                    if (localDelta.Changes != AlertRuleChange.None)
                    {
                        didAnythingChange = true;
                        ruleChanges.Add(localDelta);
                    }
                }
                else
                {
                    didAnythingChange = true;
                    // The incoming rule instance itself is stored here, not a copy, and its
                    // AlertDefinition is not reassigned.
                    _AlertRules.Add(newRule.Id, newRule);
                    // A new rule lists all its actions as added and none as removed.
                    ruleChanges.Add(new AlertRuleDelta(newRule, AlertRuleChange.New, new System.Collections.Generic.List<AlertAction>(newRule.AlertActions), new System.Collections.Generic.List<AlertAction>()));
                }
            }
            // Removals are collected first because removing from the dictionary while enumerating
            // its values would throw.
            System.Collections.Generic.Stack<string> removeRules = new System.Collections.Generic.Stack<string>();
            foreach (AlertRule oldRule in _AlertRules.Values)
            {
                if (!definition._AlertRules.TryGetValue(oldRule.Id, out localRule))
                {
                    didAnythingChange = true;
                    ruleChanges.Add(new AlertRuleDelta(oldRule, AlertRuleChange.Removed, new System.Collections.Generic.List<AlertAction>(), new System.Collections.Generic.List<AlertAction>()));
                    removeRules.Push(oldRule.Id);
                }
            }
            while (removeRules.Count > 0)
            {
                _AlertRules.Remove(removeRules.Pop());
            }
            return didAnythingChange;
        }

        /// <summary>
        /// Adds a Removed delta with empty action lists for each rule, without changing this
        /// definition.
        /// </summary>
        internal void GenerateDeltaForRemove(System.Collections.Generic.List<AlertRuleDelta> ruleChanges)
        {
            foreach (var rule in _AlertRules.Values)
            {
                ruleChanges.Add(new AlertRuleDelta(rule, AlertRuleChange.Removed, new System.Collections.Generic.List<AlertAction>(), new System.Collections.Generic.List<AlertAction>()));
            }
        }
    }
}
