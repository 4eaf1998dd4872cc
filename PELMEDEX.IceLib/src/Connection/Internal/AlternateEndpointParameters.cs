using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{
	/// <summary>
	/// Parameters for finding alternate endpoints.
	/// </summary>
    internal class AlternateEndpointParameters
    {
        /// <summary>
        /// These values are set once in the constructor and never change afterwards.
        /// </summary>
        public string StationId { get; private set; }
        public string UserId { get; private set; }
        public HostEndpoint RawEndpoint { get; private set; }
        public bool UseLocationOnlyIfAvailable { get; private set; }
        public int AttemptedReconnects { get; private set; }

        internal bool UnitTestsHint { get; set; }
        
        readonly List<HostEndpoint> _ReconnectEndpointsToSkip;
        /// <summary>
        /// Callers get a read-only wrapper over the live list, so they cannot add or remove
        /// endpoints.
        /// </summary>
        public ReadOnlyCollection<HostEndpoint> ReconnectEndpointsToSkip { get { return _ReconnectEndpointsToSkip.AsReadOnly(); } }


	    /// <summary>
	    /// Initializes a new instance of the <see cref="AlternateEndpointParameters"/> class.
	    /// </summary>
	    /// <param name="stationId">The station id.</param>
	    /// <param name="userId">The user id.</param>
	    /// <param name="rawEndpoint">The raw endpoint.</param>
	    /// <param name="useLocationOnlyIfAvailable">if set to <c>true</c> [use location only if available].</param>
		public AlternateEndpointParameters(string stationId, string userId, HostEndpoint rawEndpoint, bool useLocationOnlyIfAvailable)
            : this(stationId, userId, rawEndpoint, useLocationOnlyIfAvailable, 0, null)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="AlternateEndpointParameters"/> class.
		/// </summary>
		/// <param name="stationId">The station id.</param>
		/// <param name="userId">The user id.</param>
		/// <param name="rawEndpoint">The raw endpoint.</param>
		/// <param name="useLocationOnlyIfAvailable">if set to <c>true</c> [use location only if available].</param>
        /// <param name="attemptedReconnects">Number of attempted reconnects</param>
        /// <param name="reconnectEndpointsToSkip">(optional) static backup endpoints to skip</param>
        public AlternateEndpointParameters(string stationId, string userId, HostEndpoint rawEndpoint,
                                           bool useLocationOnlyIfAvailable, int attemptedReconnects,
                                           IEnumerable<HostEndpoint> reconnectEndpointsToSkip)
		{
		    StationId = stationId;
			UserId = userId;
			RawEndpoint = rawEndpoint;
            UseLocationOnlyIfAvailable = useLocationOnlyIfAvailable;
            AttemptedReconnects = attemptedReconnects;
            // Always a list, even when none is passed, so ReconnectEndpointsToSkip is never null.
            _ReconnectEndpointsToSkip = new List<HostEndpoint>();
            if (reconnectEndpointsToSkip != null)
            {
                // The entries are copied, so later changes to the caller's sequence do not affect
                // this instance.
                _ReconnectEndpointsToSkip.AddRange(reconnectEndpointsToSkip);
            }
        }

        /// <summary>
        /// Return a string representing this class.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("StationId='{0}', UserId='{1}', RawEndPoint='{2}', UseLocationOnly='{3}', AttemptedReconnects='{4}', [{5}]", StationId, UserId, RawEndpoint, UseLocationOnlyIfAvailable, AttemptedReconnects, StreamHelpers.TraceCollection("ReconnectEndpointsToSkip=", ReconnectEndpointsToSkip));
        }
	}
}
