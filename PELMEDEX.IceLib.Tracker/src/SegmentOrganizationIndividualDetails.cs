/*
 * Read-only record tying a segment id, an organization id and an individual id together; the
 * values are fixed by the internal constructor and only exposed through getters.
 */
namespace PELMEDEX.IceLib.Tracker {
	public class SegmentOrganizationIndividualDetails {

		private readonly string _SegmentId;
		public string SegmentId { 
			get {
				return _SegmentId;
			} 
		}
		
		private readonly string _OrganizationId;
		public string OrganizationId { 
			get {
				return _OrganizationId;
			} 
		}
		
		private readonly string _IndividualId;
		public string IndividualId { 
			get {
				return _IndividualId;
			} 
		}

		/// <summary>
		/// The private parameterless constructor stops outside code from creating an empty
		/// instance, so instances come only from the internal constructor within this assembly.
		/// </summary>
		private SegmentOrganizationIndividualDetails() {
		}

		internal SegmentOrganizationIndividualDetails(string segmentId, string organizationId, string individualId) {
			_SegmentId = segmentId;
			_OrganizationId = organizationId;
			_IndividualId = individualId;
		}
	}
}
