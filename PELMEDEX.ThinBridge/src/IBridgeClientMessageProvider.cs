/*
 * Events raised as requests are sent and as responses arrive.
 */
namespace PELMEDEX.ThinBridge
{
    public interface IBridgeClientMessageProvider
    {
        event RequestSentEvent RequestSent;
        event ResponseReceivedEvent ResponseReceived;
    }
}
