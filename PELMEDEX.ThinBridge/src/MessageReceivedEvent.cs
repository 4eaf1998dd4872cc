/*
 * Handler signature for received messages, passing the sender and message.
 */
namespace PELMEDEX.ThinBridge
{
    public delegate void MessageReceivedEvent(object sender, Message message);
}
