/*
 * Delivers a Session's InternalConnectionStateChanged event to listeners through the
 * WeakEventManager base class. AddListener and RemoveListener reject null arguments, then pass the
 * call to the one manager instance that GetManager returns. StartListening and StopListening
 * attach and detach that manager's DeliverEvent on the Session's event.
 */
using PELMEDEX.Security;
using PELMEDEX.WeakEvents;

#pragma warning disable 1591      // Ignore documentation comments for now...
#pragma warning disable 0649      // Ignore fields that weren't assigned values in this file
namespace PELMEDEX.IceLib.Connection
{
    internal class InternalConnectionStateChangedEventManager : WeakEventManager
    {
        public InternalConnectionStateChangedEventManager() { }

        public static InternalConnectionStateChangedEventManager CurrentManager
        {
            get
            {
                return GetManager<InternalConnectionStateChangedEventManager>();
            }
        }

        /// <summary>
        /// Accepts any object as the source, while adding or removing a listener requires a
        /// Session.
        /// </summary>
        public static bool IsListening(object source, IWeakEventListener listener)
        {
            return CurrentManager.ProtectedIsListening(source, listener);
        }

        public static void AddListener(Session source, IWeakEventListener listener)
        {
            Guard.ArgumentNotNull(source, "source");
            Guard.ArgumentNotNull(listener, "listener");

            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(Session source, IWeakEventListener listener)
        {
            Guard.ArgumentNotNull(source, "source");
            Guard.ArgumentNotNull(listener, "listener");

            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        protected override void StartListening(object source)
        {
            var typedSource = source as Session;

            // A source that is not a Session is ignored, and no handler is attached.
            if (typedSource == null)
            {
                return;
            }

            // Uses CurrentManager's DeliverEvent, the same handler that StopListening removes, so
            // the unsubscribe matches this subscription.
            typedSource.InternalConnectionStateChanged += CurrentManager.DeliverEvent;
        }

        protected override void StopListening(object source)
        {
            var typedSource = source as Session;

            if (typedSource == null)
            {
                return;
            }

            typedSource.InternalConnectionStateChanged -= CurrentManager.DeliverEvent;
        }
    }
}
