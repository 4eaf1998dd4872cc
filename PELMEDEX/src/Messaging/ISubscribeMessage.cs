/*
 * A message source that receivers subscribe to, getting a disposable handle back.
 */
using System;

namespace PELMEDEX.Messaging
{
    public interface ISubscribeMessage<TMessage>
    {
        IDisposable Subscribe(IReceiveMessage<TMessage> subscriber);
    }
}
