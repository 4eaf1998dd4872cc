using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// EmailMessageAlertAction indicates whether or not an email message should be sent when the associated alert rule
    /// is triggered. The body and subject of the email message is defined in the server config files.
    /// </summary>
    public class EmailMessageAlertAction : AlertAction
    {
        /// <summary>
        /// These keys name the stored properties; changing a key string makes values saved under
        /// the old key unreadable here.
        /// </summary>
        private const string _EmailAddressesProperty = "PELMEDEX.EmailMessage.EmailAddresses";
        private const string _SendEmailOnEnteringRangeProperty = "PELMEDEX.EmailMessage.OnEntering";
        private const string _SendEmailOnExitingRangeProperty = "PELMEDEX.EmailMessage.OnExiting";
        private const string _SendEmailOnChangeWithinRangeProperty = "PELMEDEX.EmailMessage.ChangeWithinRange";
        private const string _SendEmailOnObservedValueChangeProperty = "PELMEDEX.EmailMessage.OnObservedValueChange";
        private const string _SendToAlertSetSubscribersProperty = "PELMEDEX.EmailMessage.SendToAlertSetSubscribers";

        /// <summary>
        /// Constructs an <see cref="EmailMessageAlertAction"/>
        /// </summary>
        public EmailMessageAlertAction()
            : base(AlertActionTargets.EmailMessage)
        {
            // Explicit defaults store every key, so a new action always carries all six properties
            // rather than relying on the getters' fallbacks.
            EmailAddresses = string.Empty;
            SendEmailOnEnteringRange = false;
            SendEmailOnExitingRange = false;
            SendEmailOnChangeWithinRange = false;
            SendEmailOnObservedValueChange = false;
            SendToAlertSetSubscribers = false;
        }

        /// <summary>
        /// Constructs an <see cref="EmailMessageAlertAction"/> as a copy of another one
        /// </summary>
        /// <param name="action">The action to copy</param>
        public EmailMessageAlertAction(EmailMessageAlertAction action)
            :base(action)
        {
        }

        /// <summary>
        /// Get/set the email to send the email message to
        /// </summary>
        public String EmailAddresses
        {
            get
            {
                string values;
                // A missing key reads as an empty address list instead of null.
                if (TryGetValue(_EmailAddressesProperty, out values))
                    return values;
                return String.Empty;
            }
            set
            {
                SetValue(_EmailAddressesProperty, value);
            }
        }

        /// <summary>
        /// Gets/sets the send email on entering range status.
        /// </summary>
        public Boolean SendEmailOnEnteringRange
        {
            get
            {
                string v;
                // A missing key reads as false; a stored value that is not "True" or "False" makes
                // Boolean.Parse throw.
                return TryGetValue(_SendEmailOnEnteringRangeProperty, out v) && Boolean.Parse(v);
            }
            // Invariant culture keeps the stored text as "True"/"False" so Boolean.Parse can read
            // it back on any machine locale.
            set { SetValue(_SendEmailOnEnteringRangeProperty, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets/sets the send email on exiting range status.
        /// </summary>
        public Boolean SendEmailOnExitingRange
        {
            get
            {
                string v;
                return TryGetValue(_SendEmailOnExitingRangeProperty, out v) && Boolean.Parse(v);
            }
            set { SetValue(_SendEmailOnExitingRangeProperty, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets/sets the send email on change within range status.
        /// </summary>
        public Boolean SendEmailOnChangeWithinRange
        {
            get
            {
                string v;
                return TryGetValue(_SendEmailOnChangeWithinRangeProperty, out v) && Boolean.Parse(v);
            }
            set { SetValue(_SendEmailOnChangeWithinRangeProperty, value.ToString(CultureInfo.InvariantCulture)); }
        }
        /// <summary>
        /// Gets/sets the send email on observed value change status.
        /// </summary>
        public Boolean SendEmailOnObservedValueChange
        {
            get
            {
                string v;
                return TryGetValue(_SendEmailOnObservedValueChangeProperty, out v) && Boolean.Parse(v);
            }
            set { SetValue(_SendEmailOnObservedValueChangeProperty, value.ToString(CultureInfo.InvariantCulture)); }
        }
        /// <summary>
        /// Gets/sets the send email to alert set subscribers status.
        /// </summary>
        public Boolean SendToAlertSetSubscribers
        {
            get
            {
                string v;
                return TryGetValue(_SendToAlertSetSubscribersProperty, out v) && Boolean.Parse(v);
            }
            set
            {
                SetValue(_SendToAlertSetSubscribersProperty, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        internal override AlertAction CloneForEdit()
        {
            // The copy constructor goes through the base copy, so the clone carries the same
            // property values as this action.
            return new EmailMessageAlertAction(this);
        }
    }
}
