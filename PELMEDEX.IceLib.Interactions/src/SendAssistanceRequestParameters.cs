using PELMEDEX.IceLib.Internal;
using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Contains parameters passed to SendAssistanceRequest function.
    /// </summary>
    public class SendAssistanceRequestParameters
    {
        private readonly InteractionId _InteractionId;
        private readonly string _ProblemDescription;

        /// <summary>
        /// InteractionId.
        /// </summary>
        public InteractionId InteractionId
        {
            get { return _InteractionId; }
        }
        /// <summary>
        /// Problem description.
        /// </summary>
        public string ProblemDescription
        {
            get { return _ProblemDescription; }
        }
        /// <summary>
        /// Constructor. Creates an instance of the SendAssistanceRequestParameters with the specified parameters.
        /// </summary>
        /// <param name="interactionId">InteractionId of the interaction that requires assistance.</param>
        /// <param name="problemDescription">Description of the problem, should be helpful to the supervisor in 
        /// determining what assistance is required.</param>
        /// <exception cref="ArgumentException">Thrown if parameter contains an invalid value.</exception>
        public SendAssistanceRequestParameters(InteractionId interactionId, string problemDescription)
        {
            Guard.ArgumentNotNull(interactionId, "interactionId");
            Guard.ArgumentNotNullOrEmptyString(problemDescription, "problemDescription");

            _InteractionId = interactionId;
            _ProblemDescription = problemDescription;

        }
        /// <summary>
        /// Returns string that represents the current object.
        /// </summary>
        /// <returns>String that represents the current object.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "InteractiondId={0}, ProblemDescription={1}",
                _InteractionId != null ? _InteractionId.WireId.ToString() : "0",    // Casting to string for InvariantCulture in format
                _ProblemDescription);
        }
    }
}
