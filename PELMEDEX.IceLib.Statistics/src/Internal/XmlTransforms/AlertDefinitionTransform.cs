using System.Xml.Serialization;
using System.Collections.Generic;
using PELMEDEX.IceLib.Statistics.Alerts;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml deserializable form of an alert definition.
    /// </summary>
    public class AlertDefinitionTransform
    {
        #region Public Properties

        /// <summary>
        /// Alert definition identifier.
        /// </summary>
        [XmlAttribute("id")]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Alert definition display string.
        /// </summary>
        [XmlAttribute("displayString")]
        public string DisplayString
        {
            get;
            set;
        }

        /// <summary>
        /// Alert definition description.
        /// </summary>
        [XmlAttribute("description")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// The formatted statistic key for this statistic.
        /// </summary>
        [XmlAttribute("statisticKey")]
        public string StatisticKey
        {
            get;
            set;
        }

        /// <summary>
        /// The rules that should be followed for this alert definition.
        /// </summary>
        [XmlArray("Rules")]
        [XmlArrayItem("Rule", typeof(AlertRuleTransform))]
        public AlertRuleTransform[] Rules
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Converts from an AlertDefinitionTransform to an AlertDefinition.
        /// </summary>
        /// <param name="alertSet">Parent AlertSet.</param>
        /// <param name="session">Session.</param>
        /// <returns>Converted AlertDefinition.</returns>
        internal AlertDefinition ConvertToAlertDefinition(AlertSet alertSet, Session session)
        {
            // StatisticKey must be a formatted key string that StatisticKeyTemplate can split into
            // an identifier and parameters.
            StatisticKeyTemplate template = new StatisticKeyTemplate(StatisticKey);
            StatisticIdentifier statId = template.StatisticIdentifier;
            StatisticKey key = new StatisticKey(statId, template.Parameters);

            // The definition is tied to its parent set here. Rules added below refer back to this
            // definition.
            AlertDefinition alertDefinition = new AlertDefinition(alertSet, key);
            
            alertDefinition.Description = Description;
            alertDefinition.DisplayString = DisplayString;
            alertDefinition.Id = Id;

            // Rules must not be null, because the foreach dereferences the array.
            foreach (AlertRuleTransform rule in Rules)
            {
                alertDefinition.AddAlertRule(rule.ConvertToAlertRule(alertDefinition, session));
            }
           
            return alertDefinition;
        }

        /// <summary>
        /// Converts from an AlertDefinition to an AlertDefinition transform.
        /// </summary>
        /// <param name="fromDefinition">AlertDefinition.</param>
        internal void PopulateFromAlertDefinition(AlertDefinition fromDefinition)
        {
            Description = fromDefinition.Description;
            DisplayString = fromDefinition.DisplayString;
            Id = fromDefinition.Id;

            // The key is written in its UriString form. That form is what the constructor above
            // parses back.
            StatisticKey = fromDefinition.StatisticKey.UriString;

            List<AlertRuleTransform> rules = new List<AlertRuleTransform>();

            foreach (AlertRule rule in fromDefinition.AlertRules)
            {
                AlertRuleTransform ruleToAdd = new AlertRuleTransform();
                ruleToAdd.PopulateFromAlertRule(rule);
                rules.Add(ruleToAdd);
            }

            // Always assigns an array, which is empty when the definition has no rules.
            Rules = rules.ToArray();
        }
    }
}
