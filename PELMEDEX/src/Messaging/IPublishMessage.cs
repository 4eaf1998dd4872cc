/*
 * Publisher side, pushing one message at a time through OnNext.
 */
namespace PELMEDEX.Messaging
{
    public interface IPublishMessage<TMessage>
    {
        void OnNext(TMessage message);
    }
}
