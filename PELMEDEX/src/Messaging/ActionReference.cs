/*
 * Keeps a delegate's target only through a weak reference and rebuilds the delegate on each Target
 * read, so holding an ActionReference does not keep the target alive.
 */
namespace PELMEDEX.Messaging {
    using System;
    using System.Reflection;

    internal class ActionReference {
        readonly WeakReference _WeakReference;
        readonly MethodInfo _Method;
        readonly Type _ActionType;

        public ActionReference(Delegate action) {
            Guard.ArgumentNotNull(action, "action");
            _WeakReference = new WeakReference(action.Target);
            _Method = action.Method;
            _ActionType = action.GetType();
        }

        public Delegate Target {
            get { return TryGetDelegate(); }
        }

        Delegate TryGetDelegate() {
            // Static methods have no target to lose, so the delegate is rebuilt with a null target
            // every time.
            if (_Method.IsStatic) {
                return Delegate.CreateDelegate(_ActionType, null, _Method);
            }

            object target = _WeakReference.Target;
            // Once the target has been collected, callers get null instead of a delegate.
            if (target == null) {
                return null;
            }

            return Delegate.CreateDelegate(_ActionType, target, _Method);
        }
    }
}
