namespace PELMEDEX
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A <see cref="IEqualityComparer{WeakReference}">IEqualityComparer{WeakReference}</see>
    /// that compares whether or not the referenced weak references refer to the same
    /// instance of whatever they reference.
    /// </summary>
    public class WeakReferenceComparer : IEqualityComparer<WeakReference>
    {
        #region Constructor
        #region ---- Public ----
        /// <summary>
        /// Initializes a new instance of the WeakReferenceComparer class.
        /// </summary>
        public WeakReferenceComparer()
        {
        }
        #endregion
        #endregion

        #region Instance Methods
        #region ---- Public ----
        /// <summary>
        /// Compares whether or not the weak references both reference the same
        /// instance.  If both weak references both reference null, the
        /// weak references are considered equal.
        /// </summary>
        /// <param name="x">The first weak reference to compare.</param>
        /// <param name="y">The second weak reference to compare.</param>
        /// <returns><b>true</b> if the weak references both reference the same
        /// instance, or both reference null, <b>false</b> otherwise.</returns>
        public bool Equals(WeakReference x, WeakReference y)
        {
            if (x == null)
            {
                return (y == null);
            }
            else if (y == null)
            {
                return false;
            }

            // Two references to the same live target are equal. Once both targets have been
            // collected, both Targets are null, so any two dead references compare equal.
            return object.ReferenceEquals(x.Target, y.Target);
        }

        /// <summary>
        /// Gets the hash code for the target of the given weak reference.  If the
        /// weak reference is null, the hashcode 0 is returned.  If the weak reference
        /// references the value null, the hashcode 0 is returned.
        /// </summary>
        /// <param name="obj">The weak reference to get the hash code for.</param>
        /// <returns>The hash code for the target or the value 0 if the weak reference 
        /// references null.</returns>
        public int GetHashCode(WeakReference obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Target is read once into a local, so the null check and the GetHashCode call act on
            // the same object even if it's collected in between.
            object target = obj.Target;
            if (target == null)
            {
                return 0;
            }

            // The hash follows the target, so it changes to 0 once the target is collected;
            // entries keyed this way can become unreachable in a hash set.
            return target.GetHashCode();
        }
        #endregion
        #endregion
    }
}
