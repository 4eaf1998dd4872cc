/*
 * Handler signature for notification that a request message was sent.
 */
namespace PELMEDEX.ThinBridge
{
    public delegate void RequestSentEvent(object sender, Message message);
}
