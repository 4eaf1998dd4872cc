/*
 * Publish and subscribe by class-typed message, with subscribers given as plain actions.
 */
using System;

namespace PELMEDEX.Messaging
{
    public interface IMessageBag
    {
        void Publish<T>(T message) where T : class;

        void Subscribe<T>(Action<T> action) where T : class;
    }
}
