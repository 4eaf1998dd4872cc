/*
 * Receives an event through a weak event manager and returns whether it handled it.
 */
using System;

namespace PELMEDEX.WeakEvents
{
    public interface IWeakEventListener
    {
        bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e);
    }
}
