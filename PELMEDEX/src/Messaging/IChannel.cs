namespace PELMEDEX.Messaging
{
    /// <summary>
    /// One message type's channel: what is published on it goes to each of its subscribers.
    /// </summary>
    public interface IChannel<TMessage> : IPublishMessage<TMessage>, ISubscribeMessage<TMessage>
    {
    }
}
