using System;

using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Container for common parameters when invite party to an interaction.
    /// </summary>
    public class InvitePartyParameters
    {
        #region Constants

        /// <summary>
        /// The default used by the single-argument constructor; it matches the default of the field
        /// below.
        /// </summary>
        private const CallMadeStage initialCallMadeStage = CallMadeStage.Completed;

        #endregion Constants

        #region Public Properties
        /// <summary>
        /// Gets or sets target.
        /// </summary>
        public string Target
        {
            get { return _target; }
            set
            {
                try
                {
                    // The value is checked first, so a null or empty target throws and leaves the
                    // previous target unchanged.
                    VerifyTarget(value);
                    _target = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    // The exception is traced and then passed on to the caller unchanged.
                    throw;
                }
            }
        } private string _target;

        /// <summary>
        /// Gets or sets call made stage.
        /// </summary>
        public CallMadeStage CallMadeStage
        {
            get { return _callMadeStage; }
            set { _callMadeStage = value; }
        } private CallMadeStage _callMadeStage = CallMadeStage.Completed;

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so the only way to create an instance is through a constructor that takes a
        /// target.
        /// </summary>
        private InvitePartyParameters()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="target">The called to be invited.</param>
        /// <param name="callMadeStage">The call made stage.</param>
        public InvitePartyParameters(string target, CallMadeStage callMadeStage)
        {
            // The constructors assign the field directly, so VerifyTarget does not run here and a
            // null or empty target is accepted until the setter is used.
            _target = target;
            _callMadeStage = callMadeStage;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="target">The called to be invited.</param>
        public InvitePartyParameters(string target)
            : this(target, initialCallMadeStage)
        {
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Rejects null with the guard, and rejects an empty string with an ArgumentException whose
        /// message is localized for the current thread culture.
        /// </summary>
        private static void VerifyTarget(string target)
        {
            Guard.ArgumentNotNull(target, "target");

            if (target.Length == 0)
            {
                throw new System.ArgumentException(Localization.LoadStringWithThreadCulture("EMPTY_STRING_ERROR"), "target");
            }
        }

       #endregion

        #region ToString

        /// <summary>
        /// Returns a String that represents the current object.
        /// </summary>
        /// <returns>A String that represents the current object.</returns>
        public override string ToString()
        {
            // Used for diagnostics. A null target is shown as an empty value, for example
            // "[Target=, CallMadeStage=Completed]".
            return string.Format(@"[Target={0}, CallMadeStage={1}]", _target, _callMadeStage);
        }

        #endregion
    }
}
