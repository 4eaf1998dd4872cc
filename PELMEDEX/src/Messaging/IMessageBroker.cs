/*
 * Sends typed messages to receivers; subscribing returns an IDisposable handle.
 */
using System;

namespace PELMEDEX.Messaging
{
    public interface IMessageBroker
    {
        void Send<TMessage>(TMessage message);

        IDisposable Subscribe<TMessage>(IReceiveMessage<TMessage> subscriber);
    }
}
