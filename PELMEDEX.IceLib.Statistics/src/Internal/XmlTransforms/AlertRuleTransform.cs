using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using PELMEDEX.IceLib.Statistics.Alerts;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml deserializable version of an AlertRule.
    /// </summary>
    public class AlertRuleTransform
    {
        #region Public Properties

        /// <summary>
        /// Alert rule identifier.
        /// </summary>
        [XmlAttribute("id")]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// The condition for this alert rule.
        /// </summary>
        [XmlElement("Condition", typeof(AlertConditionTransform))]
        public AlertConditionTransform Condition
        {
            get;
            set;
        }

        /// <summary>
        /// Alert rule severity.
        /// </summary>
        [XmlAttribute("severity")]
        public AlertSeverity Severity
        {
            get;
            set;
        }

        /// <summary>
        /// List of alert actions for this alert rule.
        /// </summary>
        [XmlArray("Actions")]
        [XmlArrayItem("Action", typeof(AlertActionTransform))]
        public AlertActionTransform[] Actions
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Converts from AlertRuleTransform to AlertRule.
        /// </summary>
        /// <param name="definition">AlertDefinition.</param>
        /// <param name="session">Session.</param>
        /// <returns>Converted AlertRule.</returns>
        internal AlertRule ConvertToAlertRule(AlertDefinition definition, Session session)
        {
            // Severity is passed to the constructor and also assigned again below.
            AlertRule alertRule = new AlertRule(definition, Severity);

            alertRule.Id = Id;
            // Condition must be present. The condition conversion throws on an unhandled type or
            // on unparsable boundaries.
            alertRule.Condition = Condition.ConvertToAlertCondition(session);
            alertRule.AlertSeverity = Severity;

            // Actions may be absent from the XML, in which case the rule gets no actions.
            if (null != Actions)
            {
                foreach (AlertActionTransform action in Actions)
                {
                    alertRule.AddAlertAction(action.ConvertToAlertAction());
                }
            }

            return alertRule;
        }

        /// <summary>
        /// Converts from AlertRule to AlertRuleTransform.
        /// </summary>
        /// <param name="fromRule">AlertRule.</param>
        internal void PopulateFromAlertRule(AlertRule fromRule)
        {
            Id = fromRule.Id;
            Severity = fromRule.AlertSeverity;
            // A new condition transform is created for every call, so a previous Condition is
            // replaced rather than updated.
            Condition = new AlertConditionTransform();
            Condition.PopulateFromAlertCondition(fromRule.Condition);

            List<AlertActionTransform> actions = new List<AlertActionTransform>();

            foreach (AlertAction action in fromRule.AlertActions)
            {
                AlertActionTransform actionToAdd = new AlertActionTransform();
                actionToAdd.PopulateFromAlertAction(action);
                actions.Add(actionToAdd);
            }

            // Always assigns an array, so an empty action list serializes as an empty Actions
            // element.
            Actions = actions.ToArray();
        }
    }
}
