using System.Xml.Serialization;
using PELMEDEX.IceLib.Statistics.Alerts;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// The Xml transformation for an alertset subscriber.
    /// </summary>
    public class AlertSetSubscriberTransform
    {
        #region Public Properties

        /// <summary>
        /// Subscriber identifier.
        /// </summary>
        [XmlAttribute("id")]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Subscriber type.
        /// </summary>
        [XmlAttribute("type")]
        public AlertSetSubscriberType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Subscriber action.
        /// </summary>
        [XmlAttribute("action")]
        public AlertSetSubscriberAction Action
        {
            get;
            set;
        }

        /// <summary>
        /// Whether or not the associated subscriber entity is subscribed to this alert set.
        /// </summary>
        [XmlAttribute("subscribed")]
        public bool IsSubscribed
        {
            get;
            set;
        }

        /// <summary>
        /// Whether or not this subscription is forced upon the subscriber.
        /// </summary>
        [XmlAttribute("force")]
        public bool IsSubscriptionForced
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Converts from this transform to an AlertSetSubscriber object.
        /// </summary>
        /// <returns>AlertSetSubscriber object.</returns>
        internal AlertSetSubscriber ConvertToAlertSetSubscriber()
        {
            // Type and Action go through ToInternalType and ToInternalAction before construction.
            // PopulateFromAlertSetSubscriber copies the object's Type and Action back as they are.
            AlertSetSubscriber convertedSubscriber = new AlertSetSubscriber(Id, 
                AlertSetSubscriber.ToInternalType(Type), 
                AlertSetSubscriber.ToInternalAction(Action),
                IsSubscribed,
                IsSubscriptionForced);

            return convertedSubscriber;
        }

        /// <summary>
        /// Converts from an AlertSetSubscriber object to this transform.
        /// </summary>
        /// <param name="alertSetSubscriber">AlertSetSubscriber.</param>
        internal void PopulateFromAlertSetSubscriber(AlertSetSubscriber alertSetSubscriber)
        {
            // Copies every serialized field, so this method and ConvertToAlertSetSubscriber
            // round-trip the same five values.
            Id = alertSetSubscriber.Id;
            Type = alertSetSubscriber.Type;
            Action = alertSetSubscriber.Action;
            IsSubscribed = alertSetSubscriber.IsSubscribed;
            IsSubscriptionForced = alertSetSubscriber.IsSubscriptionForced;
        }
    }
}
