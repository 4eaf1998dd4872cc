using System.Collections.Generic;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Alert Rule Delta.
    /// </summary>
    public class AlertRuleDelta
    {
        /// <summary>
        /// _Rule.
        /// </summary>
        private readonly AlertRule _Rule;

        /// <summary>
        /// _Changes.
        /// </summary>
        private readonly AlertRuleChange _Changes;

        /// <summary>
        /// _ Added Actions.
        /// </summary>
        private readonly List<AlertAction> _AddedActions;

        /// <summary>
        /// _ Removed Actions.
        /// </summary>
        private readonly List<AlertAction> _RemovedActions;

        /// <summary>
        /// Rule.
        /// </summary>
        public AlertRule Rule => _Rule;

        /// <summary>
        /// Changes.
        /// </summary>
        public AlertRuleChange Changes => _Changes;

        /// <summary>
        /// Added actions.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertAction> AddedActions => _AddedActions.AsReadOnly();

        /// <summary>
        /// removed actions.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertAction> RemovedActions => _RemovedActions.AsReadOnly();

        /// <summary>
        /// Alert Rule Delta.
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="changes"></param>
        /// <param name="addedActions"></param>
        /// <param name="removedActions"></param>
        internal AlertRuleDelta(AlertRule rule, AlertRuleChange changes,List<AlertAction> addedActions, List<AlertAction> removedActions)
        {
            // The lists are stored as passed, so the read-only views reflect them directly.
            _Rule = rule;
            _Changes = changes;
            _AddedActions = addedActions;
            _RemovedActions = removedActions;
        }
    }
}
