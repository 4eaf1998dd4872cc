using System;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Represents a notification for a watched alert. An alert notification consists of
    /// an alert that has been triggered, the alert definition, the alert rule, and the
    /// associated value that triggered the notification.
    /// </summary>
    public class AlertNotification
    {
        /// <summary>
        /// The definition, rule and value are fixed at construction; only the timestamp, cleared
        /// flag and expanded id can change.
        /// </summary>
        private readonly AlertDefinition _Alert;
        private readonly AlertRule _Rule;
        private readonly StatisticValue _Value;

        /// <summary>
        /// Received and Cleared are set here and can be changed later inside the library, so a
        /// cached instance may be updated in place.
        /// </summary>
        internal AlertNotification(AlertDefinition definition, AlertRule rule, StatisticValue value, DateTime received, bool cleared)
        {
            _Alert = definition;
            _Rule = rule;
            _Value = value;
            Received = received;
            Cleared = cleared;
            // Starts empty, never null, until the library assigns an expanded id.
            ExpandedStatisticDefinitionId = String.Empty;
        }

        /// <summary>
        /// Gets the alert definition.
        /// </summary>
        public AlertDefinition Alert
        {
            get { return _Alert; }
        }

        /// <summary>
        /// Gets the alert rule.
        /// </summary>
        public AlertRule Rule
        {
            get { return _Rule; }
        }

        /// <summary>
        /// Gets the alert value.
        /// </summary>
        public StatisticValue Value
        {
            get { return _Value; }
        }

        /// <summary>
        /// Gets when the notification was received.
        /// </summary>
        public DateTime Received { get; internal set; }

        /// <summary>
        /// Gets whether the notification has been cleared.
        /// </summary>
        public bool Cleared { get; internal set; }

        /// <summary>
        /// Gets the expanded statistic definition ID, if any, that is associated with the notification.
        /// </summary>
        public string ExpandedStatisticDefinitionId { get; internal set; }
    }
}
