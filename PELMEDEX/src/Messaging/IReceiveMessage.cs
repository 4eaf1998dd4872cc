/*
 * Receiver side, whose OnNext is called with each delivered message.
 */
namespace PELMEDEX.Messaging
{
    public interface IReceiveMessage<TMessage>
    {
        void OnNext(TMessage message);
    }
}
