using System;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Cache key for connection-dependent collections
    /// </summary>
    internal class ApplicationBasedCustomProfileCacheKey
    {
        /// <summary>
        /// Gets the instance id of the connection
        /// </summary>
        public InstanceId InstanceId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the application profile name
        /// </summary>
        public string ApplicationProfileName
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes the cache key
        /// </summary>
        /// <param name="instanceId">Instance id of the connection</param>
        /// <param name="applicationProfileName">Application name associated with the profile</param>
        public ApplicationBasedCustomProfileCacheKey(InstanceId instanceId, string applicationProfileName)
        {
            // Neither value is null-checked here, and ObjectEquals would throw on a null
            // InstanceId.
            InstanceId = instanceId;
            ApplicationProfileName = applicationProfileName;
        }

        /// <summary>
        /// Compares if two <see cref="ApplicationBasedCustomProfileCacheKey"/> objects are equal
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns>True if the objects are equal, else false</returns>
        private static bool ObjectEquals(ApplicationBasedCustomProfileCacheKey left, ApplicationBasedCustomProfileCacheKey right)
        {
            // The profile name is compared without regard to case, matching the OrdinalIgnoreCase
            // hash below, so keys that are equal also hash equally.
            return left.InstanceId.Equals(right.InstanceId) &&
                   string.Compare(left.ApplicationProfileName, right.ApplicationProfileName, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Checks to see if the supplied key equals this one
        /// </summary>
        /// <param name="other">Instance to check</param>
        public bool Equals(ApplicationBasedCustomProfileCacheKey other)
        {
            // The null check goes through operator !=, which tests references first.
            return (other != null && ObjectEquals(this, other));
        }

        /// <summary>Checks to see if the supplied object equals this one</summary>
        /// <param name="obj">The other object</param>
        /// <returns>True if both objects are equivalent types and contain the same instance id and application profile name, 
        /// false otherwise</returns>
        public override bool Equals(Object obj)
        {
            if ((obj as ApplicationBasedCustomProfileCacheKey) == null)
            {
                return false;
            }
            ApplicationBasedCustomProfileCacheKey other = obj as ApplicationBasedCustomProfileCacheKey;

            return ObjectEquals(this, other);
        }

        /// <summary>Compares if two <see cref="ApplicationBasedCustomProfileCacheKey"/> objects are equal</summary>
        /// <param name="a">Left side of the comparison</param>
        /// <param name="b">Right side of the comparison</param>
        /// <returns>True if the objects are equal, else false</returns>
        public static bool operator ==(ApplicationBasedCustomProfileCacheKey a, ApplicationBasedCustomProfileCacheKey b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to object avoid calling this operator recursively.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }            

            return ObjectEquals(a, b);
        }

        /// <summary>Compares if two <see cref="ApplicationBasedCustomProfileCacheKey"/> objects are not equal </summary>
        /// <param name="a">Left side of the comparison</param>
        /// <param name="b">Right side of the comparison</param>
        /// <returns>True if the objects are not equal, else false</returns>
        public static bool operator !=(ApplicationBasedCustomProfileCacheKey a, ApplicationBasedCustomProfileCacheKey b)
        {
            return !(a == b);
        }

        ///<summary>Returns the hash code for this object</summary>
        public override int GetHashCode()
        {
            // A null profile name throws here, so such a key cannot be placed in the cache.
            return InstanceId.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(ApplicationProfileName);
        }
    }
}
