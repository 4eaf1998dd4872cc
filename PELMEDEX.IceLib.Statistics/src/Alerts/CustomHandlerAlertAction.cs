using System.Globalization;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines a custom handler alert action.
    /// </summary>
    public class CustomHandlerAlertAction : AlertAction
    {
        private const string _HandlerNameProperty = "PELMEDEX.CustomHandler.HandlerName";
        private const string _UserData = "PELMEDEX.CustomHandler.UserData";

        private const string _InitiateHandlerOnEnteringRangeProperty = "PELMEDEX.InitiateHandler.OnEntering";
        private const string _InitiateHandlerOnExitingRangeProperty = "PELMEDEX.InitiateHandler.OnExiting";
        private const string _InitiateHandlerOnChangeWithinRangeProperty = "PELMEDEX.InitiateHandler.ChangeWithinRange";
        private const string _InitiateHandlerOnObservedValueChangeProperty = "PELMEDEX.InitiateHandler.OnObservedValueChange";

        /// <summary>
        /// Constructs a CustomHandlerAlertAction.
        /// </summary>
        public CustomHandlerAlertAction()
            : base(AlertActionTargets.CustomHandler)
        {
            // Every key is written so a new action carries explicit values. The flags are stored
            // as "False".
            HandlerName = string.Empty;
            UserData = string.Empty;
            InitiateHandlerOnEnteringRange = false;
            InitiateHandlerOnExitingRange = false;
            InitiateHandlerOnChangeWithinRange = false;
            InitiateHandlerOnObservedValueChange = false;
        }

        /// <summary>
        /// Constructs a CustomHandlerAlertAction.
        /// </summary>
        public CustomHandlerAlertAction(CustomHandlerAlertAction action)
            : base(action)
        {
        }

        #region properties

        /// <summary>
        /// Get or set the handlerName of the Custom Handler to call.
        /// </summary>
        public string HandlerName
        {
            get
            {
                string value;
                return (TryGetValue(_HandlerNameProperty, out value))
                    ? value
                    : string.Empty;
            }
            set
            {
                SetValue(_HandlerNameProperty, value);
            }
        }

        /// <summary>
        /// Get or set the user data to be passed to the Custom Handler.
        /// </summary>
        public string UserData
        {
            get
            {
                string value;
                return (TryGetValue(_UserData, out value))
                    ? value
                    : string.Empty;
            }
            set
            {
                SetValue(_UserData, value);
            }
        }

        /// <summary>
        /// Whether or not to contact the Custom Handler when entering an alert range.
        /// </summary>
        /// <seealso cref="AlertState"/>
        public bool InitiateHandlerOnEnteringRange
        {
            get
            {
                string value;
                // A missing key reads as false, while a present value that is not "True" or
                // "False" makes bool.Parse throw.
                return TryGetValue(_InitiateHandlerOnEnteringRangeProperty, out value)
                       && bool.Parse(value);
            }
            set
            {
                // The flags are stored in invariant culture so bool.Parse can read them back the
                // same way on any machine.
                SetValue(_InitiateHandlerOnEnteringRangeProperty, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Whether or not to contact the Custom Handler when exiting an alert range.
        /// </summary>
        /// <seealso cref="AlertState"/>
        public bool InitiateHandlerOnExitingRange
        {
            get
            {
                string value;
                return TryGetValue(_InitiateHandlerOnExitingRangeProperty, out value)
                       && bool.Parse(value);
            }
            set
            {
                SetValue(_InitiateHandlerOnExitingRangeProperty, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Whether or not to contact the Custom Handler when changing state within an alert range.
        /// </summary>
        /// <seealso cref="AlertState"/>
        public bool InitiateHandlerOnChangeWithinRange
        {
            get
            {
                string value;
                return TryGetValue(_InitiateHandlerOnChangeWithinRangeProperty, out value)
                       && bool.Parse(value);
            }
            set
            {
                SetValue(_InitiateHandlerOnChangeWithinRangeProperty, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Whether or not to contact the Custom Handler when the 'Observed Value' of the Statistic changes.
        /// </summary>
        /// <seealso cref="AlertState"/>
        public bool InitiateHandlerOnObservedValueChange
        {
            get
            {
                string value;
                return TryGetValue(_InitiateHandlerOnObservedValueChangeProperty, out value)
                       && bool.Parse(value);
            }
            set
            {
                SetValue(_InitiateHandlerOnObservedValueChangeProperty, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        #endregion

        internal override AlertAction CloneForEdit()
        {
            return new CustomHandlerAlertAction(this);
        }
    }
}
