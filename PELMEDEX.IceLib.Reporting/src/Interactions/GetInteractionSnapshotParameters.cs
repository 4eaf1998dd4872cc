using System.Globalization;
using System.Linq;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Reporting.Interactions
{
    #region InteractionSnapshotParameters Classs

    /// <summary>
    /// This class represents parameters that can be used to retrieve a snapshot via the <see cref="ReportingManager.GetInteractionSnapshot(GetInteractionSnapshotParameters)"/> method and its variants.
    /// </summary>
    public class GetInteractionSnapshotParameters
    {
        /// <summary>
        /// Gets the interaction id 
        /// </summary>
        public string InteractionIdKey { get; private set; }

        /// <summary>
        /// Gets the unique 3 digit site ID of where this interaction resides within a multi-site SIC Server environment.
        /// </summary>
        public int SiteId { get; private set; }

        /// <summary>
        /// Gets the sequence ID of this interaction.
        /// </summary>
        public int SequenceNumber { get; private set; }

        /// <summary>
        /// Gets the culture info that will be used to lookup localized strings.
        /// </summary>
        public CultureInfo CultureInfo { get; private set; }

        /// <summary>
        /// Initializes a new <see cref="GetInteractionSnapshotParameters"/> instance.
        /// </summary>
        /// <param name="interactionIdKey">The unique interaction ID. This value may not be null or empty.</param>
        /// <param name="siteId">The unique 3-digit site ID of where this interaction resides in a multi-site environment.</param>
        /// <param name="sequenceNumber">The sequence ID of this interaction.</param>
        public GetInteractionSnapshotParameters(string interactionIdKey, int siteId, int sequenceNumber)
        {
            // These are the same rules the other constructor enforces. Both constructors must
            // change together so the two overloads accept the same inputs.
            Guard.ArgumentNotNullOrEmptyString(interactionIdKey, "interactionIdKey");
            Guard.ArgumentInRange(siteId, "siteId", 0, 999);
            // The sequence number must fit the range 0 to 255, which is narrower than the 0 to 999
            // allowed for the site id.
            Guard.ArgumentInRange(sequenceNumber, "sequenceNumber", 0, 255);

            InteractionIdKey = interactionIdKey;
            SiteId = siteId;
            SequenceNumber = sequenceNumber;
            // Without a culture argument, lookups use the invariant culture, so results do not
            // depend on the calling thread's culture.
            CultureInfo = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Initializes a new <see cref="GetInteractionSnapshotParameters"/> instance.
        /// </summary>
        /// <param name="interactionIdKey">The unique interaction ID. This value may not be null or empty.</param>
        /// <param name="siteId">The unique 3-digit site ID of where this interaction resides in a multi-site environment.</param>
        /// <param name="sequenceNumber">The sequence ID of this interaction.</param>
        /// <param name="cultureInfo">The culture info that would be used to translate localized strings from the
        /// report server (if necessary).</param>
        public GetInteractionSnapshotParameters(string interactionIdKey, int siteId, int sequenceNumber, CultureInfo cultureInfo)
        {
            Guard.ArgumentNotNullOrEmptyString(interactionIdKey, "interactionIdKey");
            Guard.ArgumentInRange(siteId, "siteId", 0, 999);
            Guard.ArgumentInRange(sequenceNumber, "sequenceNumber", 0, 255);
            Guard.ArgumentNotNull(cultureInfo, "cultureInfo");

            InteractionIdKey = interactionIdKey;
            SiteId = siteId;
            SequenceNumber = sequenceNumber;
            CultureInfo = cultureInfo;
        }

        #region Methods and Functions

        /// <summary>
        /// Defines the string representation of the <see cref="GetInteractionSnapshotParameters"/> instance.
        /// </summary>
        /// <returns>The string representation of the <see cref="GetInteractionSnapshotParameters"/> instance.</returns>
        public override string ToString()
        {
            // The invariant culture keeps the numbers in this diagnostic text formatted the same
            // way on every machine.
            return (string.Format(CultureInfo.InvariantCulture,
                "InteractionIdKey={0}, SiteId={1}, SequenceNumber={2}, CultureInfo={3}",
                    InteractionIdKey, SiteId, SequenceNumber, CultureInfo));
        }

        #endregion
    }

    #endregion
}
