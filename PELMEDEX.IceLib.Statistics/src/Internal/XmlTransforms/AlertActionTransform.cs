/*
 * Maps an alert action to and from XML through the ActionId and targetId attributes and a
 * NamedValues array of NamedValue elements. ConvertToAlertAction picks an AlertAction type from
 * the target, applies the name/value pairs, then assigns the action id. PopulateFromAlertAction
 * works the other way, copying both ids and the action's name/value pairs into this object.
 */
using System.Linq;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Statistics.Alerts;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// 
    /// </summary>
    public class AlertActionTransform
    {
        /// <summary>
        /// 
        /// </summary>
        [XmlAttribute("ActionId")]
        public string ActionId
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlAttribute("targetId")]
        public string TargetId
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlArray("NamedValues")]
        [XmlArrayItem("NamedValue", typeof(NamedValuePairTransform))]
        public NamedValuePairTransform[] NamedValuePairs
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        internal AlertAction ConvertToAlertAction()
        {
            AlertAction action;

            // Targets are matched by exact string equality in this order. A target that matches
            // none of the three known ones, including one that differs only in case, becomes a
            // plain AlertAction built with that target id.
            if (TargetId == AlertActionTargets.EmailMessage)
            {
                action = new EmailMessageAlertAction();
            }
            else if (TargetId == AlertActionTargets.CustomHandler)
            {
                action = new CustomHandlerAlertAction();
            }
            else if (TargetId == AlertActionTargets.ClientMemo)
            {
                action = new ClientMemoAlertAction();
            }
            else
            {
                action = new AlertAction(TargetId);
            }

            // A document with no NamedValues element leaves this array null, and the loop then
            // applies no values.
            foreach (NamedValuePairTransform nameValuePair in NamedValuePairs ?? Enumerable.Empty<NamedValuePairTransform>())
            {
                // Pairs are applied in array order, before the action id is set.
                action.SetValue(nameValuePair.Name, nameValuePair.Value);
            }

            action.ActionId = ActionId;
            return action;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fromAction"></param>
        internal void PopulateFromAlertAction(AlertAction fromAction)
        {
            this.TargetId = fromAction.TargetId;
            this.ActionId = fromAction.ActionId;

            // ToArray materializes the projection now, so the array holds the action's pairs as
            // they are at this call.
            NamedValuePairs = fromAction.GetNameValuePairsForCreate().Select(nameValuePair =>
                                                                             new NamedValuePairTransform { Name = nameValuePair.Key, Value = nameValuePair.Value }).ToArray();
        }
    }
}
