/*
 * Delivers a Session's InternalEffectiveStationChanged event to listeners through the
 * WeakEventManager base class. AddListener and RemoveListener reject a null source or listener and
 * forward to the single manager instance from GetManager. StartListening and StopListening hook
 * and unhook that manager's DeliverEvent on the Session.
 */
using PELMEDEX.Security;
using PELMEDEX.WeakEvents;

#pragma warning disable 1591      // Ignore documentation comments for now...
#pragma warning disable 0649      // Ignore fields that weren't assigned values in this file
namespace PELMEDEX.IceLib.Connection
{
    internal class InternalEffectiveStationChangedEventManager : WeakEventManager
    {
        public InternalEffectiveStationChangedEventManager() { }

        public static InternalEffectiveStationChangedEventManager CurrentManager
        {
            get
            {
                return GetManager<InternalEffectiveStationChangedEventManager>();
            }
        }

        /// <summary>
        /// Unlike adding or removing a listener, this check takes any object as the source and does
        /// no null checks.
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

            // Sources of any other type are skipped, so no handler is attached to them.
            if (typedSource == null)
            {
                return;
            }
            
            typedSource.InternalEffectiveStationChanged += CurrentManager.DeliverEvent;
        }

        protected override void StopListening(object source)
        {
            var typedSource = source as Session;

            if (typedSource == null)
            {
                return;
            }
            
            // Removes the same CurrentManager.DeliverEvent handler that StartListening added, so
            // the detach matches the earlier attach.
            typedSource.InternalEffectiveStationChanged -= CurrentManager.DeliverEvent;
        }
    }
}
