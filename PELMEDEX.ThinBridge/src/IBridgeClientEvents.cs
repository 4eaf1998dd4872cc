using System;

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// The bridge client's events as the pipeline and its jobs raise them. Each Has...Subscriber
    /// tells whether raising the event would reach anyone, so work for an unwatched event can be
    /// skipped.
    /// </summary>
    internal interface IBridgeClientEvents
    {
        void OnMessageReceived(Message message);
        bool HasMessageReceivedSubscriber { get; }

        void OnDisconnected(Exception disconnectedException);
        bool HasDisconnectedSubscriber { get; }

        void OnRequestSent(Message message);
        bool HasRequestSentSubscriber { get; }

        void OnResponseReceived(Message message);
        bool HasResponseReceivedSubscriber { get; }
    }
}
