using System;
using System.Collections.Generic;
using System.Text;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Describes application tracking parameters.
    /// </summary>
    internal class ApplicationTrackingParameters
    {
        private readonly Dictionary<string,string> _AdditionalInformation;

        /// <summary>
        /// The requested feature license.
        /// </summary>
        public string RequestedFeatureLicense{ get; private set; }

        /// <summary>
        /// Additional information.
        /// </summary>
        public ReadOnlyDictionary<string, string> AdditionalInformation
        {
            // Each access builds a new read-only wrapper around the private copy, so callers
            // cannot change the stored entries.
            get { return new ReadOnlyDictionary<string, string>(_AdditionalInformation); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="requestedFeatureLicense">The requested feature license.</param>
        /// <param name="additionalInformation">Additional arguments.</param>
        public ApplicationTrackingParameters(string requestedFeatureLicense, IDictionary<string, string> additionalInformation)
        {
            // The license must be non-empty; the extra information may be empty but not null.
            Guard.ArgumentNotNullOrEmptyString(requestedFeatureLicense, "requestedFeatureLicense");
            Guard.ArgumentNotNull(additionalInformation, "additionalInformation");

            RequestedFeatureLicense = requestedFeatureLicense;
            // Copies the entries so later changes to the caller's dictionary are not seen; the
            // default key comparer is used whatever the source's was.
            _AdditionalInformation = new Dictionary<string, string>(additionalInformation);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="requestedFeatureLicense">The requested feature license.</param>
        public ApplicationTrackingParameters(string requestedFeatureLicense) : 
            this(requestedFeatureLicense, new Dictionary<string, string>())
        {
        }

        /// <summary>
        /// Convert to a string.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            // Formats with the current culture, unlike the invariant-culture ToString methods
            // elsewhere.
            stringBuilder.AppendFormat("RequestedFeatureLicense='{0}', ", RequestedFeatureLicense);
            // Entries are wrapped in brackets and separated by "|" in the trace text.
            stringBuilder.AppendFormat("AdditionalInformation='{0}'", StreamHelpers.TraceDictionary("[", "]", AdditionalInformation, "|"));

            return stringBuilder.ToString();
        }
    }
}
