using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// Names used to look up data values from a <see cref="TrackerInteraction" /> instance.
	/// </summary>
	public abstract class TrackerInteractionAttributeName : InteractionAttributeName
	{
		#region Fields

        /// <summary>
        /// The private reverse whitepages info.
        /// </summary>
        public static readonly string PrivateReverseWhitepages = AttributeKey.TrackerRWPPrivateInfo.Name;

        /// <summary>
        /// The reverse whitepages info.
        /// </summary>
        public static readonly string PublicReverseWhitepages = AttributeKey.TrackerRWPInfo.Name;

        /// <summary>
        /// The multi-part account code.
        /// </summary>
        public static readonly string MultiPartAccountCode = AttributeKey.MultipartAccountCode.Name;

        /// <summary>
        /// The tracking disabled attribute.
        /// </summary>
        public static readonly string TrackingDisabled = AttributeKey.TrackerDoNotTrack.Name;

        #endregion

		/// <summary>
		/// The internal constructor, together with abstract, stops code outside the assembly from
		/// creating or deriving this type, so it is used only through its static name fields.
		/// </summary>
		internal TrackerInteractionAttributeName() { }
	}
}
