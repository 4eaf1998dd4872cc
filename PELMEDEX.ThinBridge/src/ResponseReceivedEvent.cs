/*
 * Handler signature for notification that a response message was received.
 */
namespace PELMEDEX.ThinBridge
{
    public delegate void ResponseReceivedEvent(object sender, Message message);
}
