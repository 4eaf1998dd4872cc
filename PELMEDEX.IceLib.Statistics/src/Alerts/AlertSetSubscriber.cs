using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Subscriber for Alert Set
    /// </summary>
    public class AlertSetSubscriber
    {
        /// <summary>
        /// These fields are set directly by HelperMergeDiff, which bypasses the IsEditable check in
        /// the public setters.
        /// </summary>
        private string _Id;
        private AlertSetSubscriberType _Type;
        private AlertSetSubscriberAction _Action;
        private bool _IsSubscribed;
        private bool _IsSubscriptionForced;
        private bool _IsEditable;

        /// <summary>
        /// Creates a new instance of an AlertSetSubscriber.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="id"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="type"/> is not a valid AlertSetSubscriberType.</exception>
        /// <exception cref="ArgumentException"><paramref name="action"/> is not a valid AlertSetSubscriberAction.</exception>
        /// <param name="id">User Id, Workgroup UUI, or Role Id</param>
        /// <param name="type">The specified subscriber type.</param>
        /// <param name="action">The action that is to be applied to the subscriber.</param>
        /// <param name="isSubscribed">Whether or not the subscriber is subscribed to the AlertSet.</param>
        /// <param name="isSubscriptionForced">Whether or not the user can unsubscribe from the AlertSet.</param>
        public AlertSetSubscriber(string id, AlertSetSubscriberType type, AlertSetSubscriberAction action, bool isSubscribed, bool isSubscriptionForced)
        {
            // A null id is rejected, as are undefined enum values. Unknown is still accepted here
            // even though the wire conversion rejects it.
            Guard.ArgumentNotNull(id, "id");
            Guard.ArgumentIsValidEnumValue(type, "type");
            Guard.ArgumentIsValidEnumValue(action, "action");
            // New subscribers start editable, and the setters below throw
            // InvalidOperationException once IsEditable is false.
            IsEditable = true;

            _Id = id;
            _Type = type;
            _Action = action;
            _IsSubscribed = isSubscribed;
            _IsSubscriptionForced = isSubscriptionForced;
        }

        /// <summary>
        /// Sets or gets the status of IsEditable
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _IsEditable;
            }
            internal set
            {
                _IsEditable = value;
            }
        }

        /// <summary>
        /// Gets or sets the subscriber's unique identification property.
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (!IsEditable)
                    throw new InvalidOperationException();
                _Id = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of subscriber <see cref="AlertSetSubscriberType"/>.
        /// </summary>
        public AlertSetSubscriberType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                if (!IsEditable)
                    throw new InvalidOperationException();
                _Type = value;
            }
        }

        /// <summary>
        /// Gets or sets the specified action for a subscriber <see cref="AlertSetSubscriberAction"/>.
        /// </summary>
        public AlertSetSubscriberAction Action
        {
            get
            {
                return _Action;
            }
            set
            {
                if (!IsEditable)
                    throw new InvalidOperationException();
                _Action = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the subscriber.  If true the user will receive Alert Set notifications.
        /// </summary>
        public bool IsSubscribed
        {
            get
            {
                return _IsSubscribed;
            }
            set
            {
                if (!IsEditable)
                    throw new InvalidOperationException();
                _IsSubscribed = value;
            }
        }

        /// <summary>
        /// Gets or sets if the user has the ability to unsubscribe from an Alert Set. If the value is true then the user can not unsubscribe from the Alert Set.
        /// </summary>
        public bool IsSubscriptionForced
        {
            get
            {
                return _IsSubscriptionForced;
            }
            set
            {
                if (!IsEditable)
                    throw new InvalidOperationException();
                _IsSubscriptionForced = value;
            }
        }

        /// <summary>
        /// This copies every differing field from the given subscriber, including Id, and returns
        /// true if any field changed. It works even when IsEditable is false.
        /// </summary>
        internal bool HelperMergeDiff(AlertSetSubscriber subscriber)
        {
            var changed = false;
            if (Id != subscriber.Id)
            {
                changed = true;
                _Id = subscriber.Id;
            }

            if (Type != subscriber.Type)
            {
                changed = true;
                _Type = subscriber.Type;
            }

            if (Action != subscriber.Action)
            {
                changed = true;
                _Action = subscriber.Action;
            }

            if (IsSubscribed != subscriber.IsSubscribed)
            {
                changed = true;
                _IsSubscribed = subscriber.IsSubscribed;
            }

            if (IsSubscriptionForced != subscriber.IsSubscriptionForced)
            {
                changed = true;
                _IsSubscriptionForced = subscriber.IsSubscriptionForced;
            }

            return changed;
        }

        /// <summary>
        /// This throws InvalidEnumArgumentException if Action or Type is Unknown, so such
        /// subscribers cannot be sent.
        /// </summary>
        internal static PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriber ToWireProtocol(AlertSetSubscriber subscriber)
        {
            return new PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriber
            {
                SubscriberId = subscriber.Id,
                Action = ActionToWireProtocol(subscriber.Action),
                IsSubscribed = subscriber.IsSubscribed,
                IsSubscriptionForced = subscriber.IsSubscriptionForced,
                Type = TypeToWireProtocol(subscriber.Type)
            };
        }

        internal static PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriberAction ActionToWireProtocol(AlertSetSubscriberAction subscriberAction)
        {
            switch (subscriberAction)
            {
                case AlertSetSubscriberAction.Add:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriberAction.Add;
                case AlertSetSubscriberAction.Remove:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriberAction.Remove;
                case AlertSetSubscriberAction.Unknown:
                default:
                    // Unknown and any undefined value both fail here, because neither has a wire
                    // equivalent.
                    throw new InvalidEnumArgumentException("AlertSetSubscriberAction can not be set as AlertSetSubscriberAction.Unknown.");
            }
        }

        internal static PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriberType TypeToWireProtocol(AlertSetSubscriberType subscriberType)
        {
            switch (subscriberType)
            {
                case AlertSetSubscriberType.User:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriberType.User;
                case AlertSetSubscriberType.Workgroup:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriberType.Workgroup;
                case AlertSetSubscriberType.Role:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetSubscriberType.Role;
                case AlertSetSubscriberType.Unknown:
                default:
                    // Unknown and any undefined value both fail here, because neither has a wire
                    // equivalent.
                    throw new InvalidEnumArgumentException("AlertSetSubscriberType can not be set as AlertSetSubscriberType.Unknown.");
            }
        }

        /// <summary>
        /// Undefined values fall back to Unknown without a trace, unlike ToInternalType, which logs
        /// a warning.
        /// </summary>
        internal static AlertSetSubscriberAction ToInternalAction(AlertSetSubscriberAction subscriberAction)
        {
            switch (subscriberAction)
            {
                case AlertSetSubscriberAction.Add:
                    return AlertSetSubscriberAction.Add;
                case AlertSetSubscriberAction.Remove:
                    return AlertSetSubscriberAction.Remove;
                default:
                    return AlertSetSubscriberAction.Unknown;
            }
        }
     
        internal static AlertSetSubscriberType ToInternalType(AlertSetSubscriberType subscriberType)
        {
            switch (subscriberType)
            {
                case AlertSetSubscriberType.User:
                    return AlertSetSubscriberType.User;
                case AlertSetSubscriberType.Workgroup:
                    return AlertSetSubscriberType.Workgroup;
                case AlertSetSubscriberType.Role:
                    return AlertSetSubscriberType.Role;
                default:
                    // Unknown values are logged and mapped to Unknown instead of throwing, so
                    // reading a subscriber does not fail on an unexpected type.
                    TraceTopics.Statistics.warning("Read unknown value for subscriberType. Using subscriberType.Unknown. Value:'{}'", subscriberType);
                    return AlertSetSubscriberType.Unknown;
            }
        }
    }
}
