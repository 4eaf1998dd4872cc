/*
 * Interaction media kinds; Invalid is 0, so an unset value reads Invalid.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum MediaType
	{
		Invalid,

		Call,

		Chat,

		Email,

		Generic,

		Callback,

		WorkItem,

		SocialConversation,

		SocialDirectMessage
	}
}
