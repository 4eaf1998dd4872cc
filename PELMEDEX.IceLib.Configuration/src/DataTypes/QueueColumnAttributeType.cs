/*
 * Queue column attribute value types; Invalid is 0, and the three MultiValue kinds are 7 to 9.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum QueueColumnAttributeType
	{
		Invalid,

		Boolean,

		String,

		Number,

		Timestamp,

		Duration,

		InteractionId,

		MultiValueString,

		MultiValueNumber,

		MultiValueInteractionIds
	}
}
