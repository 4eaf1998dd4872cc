/*
 * Signature for disconnect notifications, carrying the exception that ended the connection.
 */
namespace PELMEDEX.ThinBridge
{
    public delegate void DisconnectedEvent(object sender, System.Exception exception);
}
