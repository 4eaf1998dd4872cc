using System;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Read-only public view over a DirectoryMetadataImpl. Every property reads through to the
    /// impl, so a merge into that impl shows up here right away.
    /// </summary>
    public class DirectoryMetadata
    {
        /// <summary>
        /// The approximate count when unknown.
        /// </summary>
        public const int UnknownApproximateCount = -1;

        private readonly DirectoryMetadataImpl _DirectoryMetadataImpl;

        /// <summary>
        /// Prevents a default instance of the <see cref="DirectoryMetadata"/>
        /// class from being created.
        /// </summary>
        private DirectoryMetadata()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryMetadata"/>
        /// class.
        /// </summary>
        /// <param name="metaDataImpl">The meta data impl.</param>
        internal DirectoryMetadata(DirectoryMetadataImpl metaDataImpl)
        {
            // The impl is held by reference, not copied. DoMergeDiff on it updates this instance
            // in place.
            _DirectoryMetadataImpl = metaDataImpl;
        }

        /// <summary>
        /// Gets the impl.
        /// </summary>
        /// <value>The impl.</value>
        internal DirectoryMetadataImpl Impl { get { return _DirectoryMetadataImpl; } }

        /// <summary>
        /// Determines whether the specified user name is the owner.
        /// </summary>
        /// <param name="possibleOwner">The possible owner.</param>
        /// <returns>
        /// <b>true</b> if the specified user name is the owner; otherwise, <b>false</b>.
        /// </returns>
        public bool IsOwner(string possibleOwner)
        {
            // A null candidate is never the owner, even if OwnerId is also null.
            bool owned = false;
            string currentOwner = OwnerId;
            if (possibleOwner != null)
            {
                // Owner ids are compared case-insensitively, so "UserA" and "usera" match.
                owned = string.Equals(currentOwner, possibleOwner, StringComparison.OrdinalIgnoreCase);
            }
            return owned;
        }

        /// <summary>
        /// Gets the unique id of the directory.
        /// </summary>
        /// <value>The unique id.</value>
        public string Id { get { return _DirectoryMetadataImpl.Id; } }
        /// <summary>
        /// Gets the display name of the directory.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get { return _DirectoryMetadataImpl.DisplayName; } }
        /// <summary>
        /// Gets the display type of the directory.
        /// </summary>
        /// <value>The display type.</value>
        public DirectoryMetadataDisplayType DisplayType { get { return _DirectoryMetadataImpl.DisplayType; } }
        /// <summary>
        /// Gets the approximate count.
        /// </summary>
        /// <value>The approximate count of entries. May return &lt; 0 if unknown.</value>
        public int ApproximateCount { get { return _DirectoryMetadataImpl.ApproximateCount; } }
        /// <summary>
        /// Gets a value indicating whether this instance has dynamic fields.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has dynamic fields; otherwise, <c>false</c>.
        /// </value>
        public bool HasDynamicFields { get { return _DirectoryMetadataImpl.HasDynamicFields; } }
        /// <summary>
        /// Gets a value indicating whether this instance can refresh.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can refresh; otherwise, <c>false</c>.
        /// </value>
        public bool CanRefresh { get { return _DirectoryMetadataImpl.CanRefresh; } }
        /// <summary>
        /// Gets a value indicating whether this instance is private.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is private; otherwise, <c>false</c>.
        /// </value>
        public bool IsPrivate { get { return _DirectoryMetadataImpl.IsPrivate; } }
        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>The category.</value>
        public DirectoryMetadataCategory Category { get { return _DirectoryMetadataImpl.Category; } }
        /// <summary>
        /// Gets the owner id.
        /// </summary>
        /// <value>The owner id.</value>
        public string OwnerId { get { return _DirectoryMetadataImpl.OwnerId; } }
        /// <summary>
        /// Gets the access rights.
        /// </summary>
        /// <value>The access rights.</value>
        public DirectoryMetadataAccessRights AccessRights { get { return _DirectoryMetadataImpl.AccessRights; } }

        /// <summary>
        /// Not exposed publicly. It is also not compared in DoMergeDiff, so a schema change alone
        /// never shows up as a metadata change.
        /// </summary>
        internal string SchemaId { get { return _DirectoryMetadataImpl.SchemaId; } }

        /// <summary>
        /// Gets a value indicating whether this instance has status.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has status; otherwise, <c>false</c>.
        /// </value>
        public bool HasStatus { get { return _DirectoryMetadataImpl.HasStatus; } }

        /// <summary>
        /// Gets a value indicating whether [directory admin].
        /// </summary>
        /// <value><c>true</c> if [directory admin]; otherwise, <c>false</c>.</value>
        public bool DirectoryAdmin { get { return _DirectoryMetadataImpl.DirectoryAdmin; } }
    }
}
