/*
 * Contract for a message client offering fire-and-forget, blocking and Begin/End asynchronous
 * sends, plus events for incoming messages and disconnects.
 */
using System;

namespace PELMEDEX.ThinBridge
{
    public interface IBridgeClient
    {
        int MessageVersion { get; }
        void SendNoResponse(Message message);
        Message Send(Message message);
        IAsyncResult BeginSend(Message message, AsyncCallback callback, object state);
        Message EndSend(IAsyncResult asyncResult);
        event MessageReceivedEvent MessageReceived;
        event DisconnectedEvent Disconnected;
    }
}
