using System;
using System.Linq;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Alert Rule.
    /// </summary>
    public class AlertRule : IEqualityComparer<AlertRule>
    {
        /// <summary>
        /// _Id.
        /// </summary>
        private string _Id;

        /// <summary>
        /// _Alert Definition.
        /// </summary>
        private AlertDefinition _AlertDefinition;

        /// <summary>
        /// _Alert Severity.
        /// </summary>
        private AlertSeverity _AlertSeverity;

        /// <summary>
        /// _Actions.
        /// </summary>
        private readonly List<AlertAction> _Actions = new List<AlertAction>();

        /// <summary>
        /// _Alert Condition.
        /// </summary>
        private AlertCondition _AlertCondition;

        /// <summary>
        /// _Is Editable.
        /// </summary>
        private bool _IsEditable;

        /// <summary>
        /// Constructor to create a new alert rule. This constructor will initialize the
        /// <code>Id</code> with a new Guid.
        /// </summary>
        /// <param name="alertDefinition">The alert definition the rule is applied toward.</param>
        /// <param name="alertSeverity">The severity level the alert definition should go to when the rule is true.</param>
        public AlertRule(AlertDefinition alertDefinition, AlertSeverity alertSeverity)
        {
            // IsEditable is set before any actions exist, so its setter has nothing to pass down
            // yet.
            IsEditable = true;
            _AlertDefinition = alertDefinition;
            _Id = System.Guid.NewGuid().ToString();
            _AlertSeverity = alertSeverity;
        }

        /// <summary>
        /// Copy constructor for an existing alert rule.
        /// </summary>
        /// <param name="alertRule">The alert rule to copy.</param>
        public AlertRule(AlertRule alertRule)
        {
            // The copy keeps the source Id, so it compares equal to the source and can be merged
            // back with HelperMergeDiff.
            PELMEDEX.Guard.ArgumentNotNull(alertRule, "alertRule");
            IsEditable = true;

            _Id = alertRule.Id;
            _AlertDefinition = alertRule.AlertDefinition;
            // Actions are copied with CloneForEdit, and AddAlertAction then points each copy at
            // this rule.
            if (alertRule.Condition != null)
                Condition = alertRule.Condition.Clone();
            _AlertSeverity = alertRule.AlertSeverity;

            foreach (AlertAction action in alertRule.AlertActions)
                AddAlertAction(action.CloneForEdit());
        }

        /// <summary>
        /// Defines the unique ID of your alert definition. This is generated in the alert rule
        /// constructor. You can overwrite the value, but if you do so the ID must be unique within
        /// the alert definition.
        /// </summary>
        public string Id
        {
            get { return _Id; }
            // Equals and GetHashCode use only the Id, so changing it while the rule is a
            // dictionary key or set member leaves that entry unreachable.
            internal set { _Id = value; }
        }
          
        /// <summary>
        /// Defines the severity of your alert definition.
        /// </summary>
        public AlertSeverity AlertSeverity
        {
            get { return _AlertSeverity; }
            set
            {
                if (!IsEditable)
                    throw new InvalidOperationException();
                _AlertSeverity = value;
            }
        }

        /// <summary>
        /// Alert Condition.
        /// </summary>
        public AlertCondition Condition
        {
            get { return _AlertCondition; }
            set
            {
                if (!IsEditable) 
                    throw new InvalidOperationException();
                
                _AlertCondition = value;
            }
        }
        /// <summary>
        /// Gets the currently associated alert definition.
        /// </summary>
        public AlertDefinition AlertDefinition
        {
            get { return _AlertDefinition; }
            internal set
            {
                // A rule may move only between instances of the same definition, matched by Id, or
                // to or from null; any other change throws.
                lock(this)
                {
                    if (_AlertDefinition == value)
                        return;

                    if (value == null || _AlertDefinition == null)
                    {
                        _AlertDefinition = value;
                        return;
                    }
                    if (_AlertDefinition.Id == value.Id)
                    {
                        _AlertDefinition = value;
                        return;
                    }
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Adds an action to the rule
        /// </summary>
        /// <param name="action"></param>
        public void AddAlertAction(AlertAction action)
        {
            PELMEDEX.Guard.ArgumentNotNull(action, "action");
            if (!IsEditable)
                throw new InvalidOperationException();
            lock (_Actions)
            {
                // AddAlertAction and RemoveAlertAction set or clear the action's back reference,
                // so an action points at the rule that holds it.
                action.AlertRule = this;
                _Actions.Add(action);
            }
        }

        /// <summary>
        /// Remove action to the rule.
        /// </summary>
        /// <param name="action"></param>
        public void RemoveAlertAction(AlertAction action)
        {
            PELMEDEX.Guard.ArgumentNotNull(action, "action");
            if (!IsEditable)
                throw new InvalidOperationException();
            lock (_Actions)
            {
                action.AlertRule = null;
                _Actions.Remove(action);
            }
        }

        /// <summary>
        /// Returns a read-only list of alert actions.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertAction> AlertActions => _Actions.AsReadOnly();

        /// <summary>
        /// Is Editable.
        /// </summary>
        public bool IsEditable
        {
           get { return _IsEditable; }
           internal set
           {
               // Editability is passed down to every current action; actions added later are not
               // changed by it.
               _IsEditable = value;
               foreach (AlertAction action in AlertActions)
               {
                   action.IsEditable = value;
               }
           }
        }

        /// <summary>
        /// Duplicates the <code>AlertRule</code> into a new one while allowing it to be assigned
        /// to a new <code>AlertDefinition</code>. The <code>Id</code> will not be transferred
        /// as it will be regenerated during the constructor.
        /// </summary>
        /// <param name="alertDefinition"></param>
        /// <returns></returns>
        public AlertRule CloneTo(AlertDefinition alertDefinition)
        {
            // A null Condition is copied as null, as in the copy constructor.
            var rule = new AlertRule(alertDefinition, AlertSeverity) {Condition = Condition?.Clone()};
            foreach (var action in AlertActions.Select(x => CloneAlertAction(x)))
                rule.AddAlertAction(action);
            return rule;
        }

        /// <summary>
        /// Clone alert action.
        /// </summary>
        /// <param name="alertAction"></param>
        /// <returns></returns>
        private AlertAction CloneAlertAction (AlertAction alertAction)
        {
            AlertAction action = alertAction.CloneForEdit();
            // The back reference is cleared here and then set again when the action is added to
            // the new rule.
            action.AlertRule = null;
            return action;
        }

        /// <summary>
        /// Helper merge diff.
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        internal AlertRuleDelta HelperMergeDiff(AlertRule rule)
        {
            // Copies the other rule's state into this one and returns the flags of what changed.
            // Condition must not be null on either rule.
            var changeFlags = AlertRuleChange.None;

            if (rule.Id != Id)
            {
                changeFlags |= AlertRuleChange.ChangeOther;
                _Id = rule.Id;
            }

            if (rule.AlertSeverity != _AlertSeverity)
            {
                changeFlags |= AlertRuleChange.ChangeSeverity;
                _AlertSeverity = rule.AlertSeverity;
            }

            // A condition of a different type is replaced outright; one of the same type merges in
            // place and reports whether it changed.
            if (rule.Condition.GetType() != Condition.GetType())
            {
                changeFlags |= AlertRuleChange.ChangeCondition;
                _AlertCondition = rule.Condition;
            }
            else if (Condition.HelperMergeDiff(rule.Condition))
                changeFlags |= AlertRuleChange.ChangeCondition;

            // Except compares actions with their own equality and removes duplicates, so the
            // action lists are compared as sets.
            var removedActions = _Actions.Except(rule.AlertActions).ToList();
            var addedActions = rule.AlertActions.Except(_Actions).ToList();
            if (removedActions.Count > 0 || addedActions.Count > 0)
            {
                // On any difference the whole list is replaced with the other rule's actions,
                // and each is pointed back at this rule.
                _Actions.Clear();
                _Actions.AddRange(rule.AlertActions);
                foreach (AlertAction action in _Actions)
                {
                    action.AlertRule = this;
                }
                changeFlags |= AlertRuleChange.ChangeAction;
            }

            return new AlertRuleDelta(this, changeFlags, addedActions, removedActions);
        }
        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            AlertRule rule = obj as AlertRule;
            if (rule == null)
                return false;
            return rule._Id == _Id;
        }

        /// <summary>
        /// Gets the hash code for an alert rule.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash follows the Id, matching Equals.
            return _Id.GetHashCode();
        }

        /// <summary>
        /// Returns a value indicating whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:System.Object" />.
        /// </summary>
        /// <param name="x">The x.</param><param name="y">The y.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:System.Object" />; otherwise, false.
        /// </returns>
        public bool Equals(AlertRule x, AlertRule y)
        {
            // Throws if x is null; y may be null.
            return x.Equals(y);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> for which to get a hash code.</param>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The type of <paramref name="obj" /> is a reference type and <paramref name="obj" /> is null.</exception>
        public int GetHashCode(AlertRule obj)
        {
            return obj.GetHashCode();
        }
    }
}
