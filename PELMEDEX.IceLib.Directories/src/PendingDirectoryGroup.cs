using System;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// A group of any pending items for specific Metadata.
    /// </summary>
    public class PendingDirectoryGroup : ICloneable, IEquatable<PendingDirectoryGroup>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PendingDirectoryGroup"/> class.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="isPrivate">if set to <c>true</c> [is private].</param>
        public PendingDirectoryGroup(DirectoryMetadataCategory category, bool isPrivate)
        {
            // A newly built group always starts pending.
            DirectoryMetadataCategory = category;
            IsPrivate = isPrivate;
            IsPending = true;
        }

        private PendingDirectoryGroup(PendingDirectoryGroup pendingDirectoryGroup)
        {
            // The copy keeps the source's IsPending value rather than resetting it to true.
            DirectoryMetadataCategory = pendingDirectoryGroup.DirectoryMetadataCategory;
            IsPrivate = pendingDirectoryGroup.IsPrivate;
            IsPending = pendingDirectoryGroup.IsPending;
        }

        /// <summary>
        /// What this pending group is for.
        /// </summary>
        public DirectoryMetadataCategory DirectoryMetadataCategory { get; private set; }

        /// <summary>
        /// Indicates whether or not this setting is restricted to the local user.
        /// </summary>
        public bool IsPrivate { get; private set; }

        /// <summary>
        /// Indicates whether or not this group is pending changes to the server.
        /// </summary>
        public bool IsPending { get; internal set; }

        /// <summary>
        /// Makes a deep copy of the current instance.
        /// </summary>
        public object Clone()
        {
            return new PendingDirectoryGroup(this);
        }

        #region IEquatable<PendingDirectoryGroup> Members

        /// <summary>
        /// Determines wether this <see cref="PendingDirectoryGroup"/> is equal to another instance.
        /// </summary>
        /// <param name="other">The <see cref="PendingDirectoryGroup"/> to compare this instance to.</param>
        /// <returns>True if the instances are the same, otherwise false.</returns>
        public bool Equals(PendingDirectoryGroup other)
        {
            // Equality ignores IsPending, so a sent group and an unsent one with the same category
            // and privacy are equal. Passing null throws. Object.Equals and GetHashCode are not
            // overridden, so hash-based collections still compare by reference.
            return DirectoryMetadataCategory == other.DirectoryMetadataCategory && IsPrivate == other.IsPrivate;
        }

        #endregion IEquatable<PendingDirectoryGroup> Members
    }
}
