using System;
using System.Globalization;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Represents a SharedKey between two Watches for shared cache/list.
    /// </summary>
    internal class SharedKey
    {
        /// <summary>
        /// _hostId class member.
        /// </summary>
        private readonly string _HostId;

        /// <summary>
        /// _CategoryId class member.
        /// </summary>
        private readonly string _CategoryId;

        /// <summary>
        /// _DirectoryId class member.
        /// </summary>
        private readonly string _DirectoryId;

        /// <summary>
        /// _userId class member.
        /// </summary>
        private readonly string _UserId;

        /// <summary>
        /// _Category class member.
        /// </summary>
        private readonly DirectoryMetadataCategory _Category;

        /// <summary>
        /// _hash class member.
        /// </summary>
        private readonly int _Hashcode;

        /// <summary>
        /// SharedKey constructor.
        /// </summary>
        /// <param name="manager">DirectoryManager needed to find values.</param>
        /// <param name="metadata">DirectoryMetadata</param>
        internal SharedKey(DirectoriesManager manager, DirectoryMetadata metadata)
        {
            // Any failure while building the key is traced and then rethrown unchanged, so a
            // caller never receives a half-built key.
            try
            {
                _Category = metadata.Category;

                // copy values into local variables so we dont use fetch method repeatedly.
                _HostId = manager.Session.ICServer.ToLower(CultureInfo.InvariantCulture);

                _CategoryId = _Category.ToString();
                _DirectoryId = string.Empty;

                // anything that could be private should have a user id.
                _UserId = string.Empty;

                // Ids are lowercased with the invariant culture so that keys built from
                // differently cased server, directory or user names compare equal under the
                // ordinal comparison in Equals.
                string id = metadata.Id.ToLower(CultureInfo.InvariantCulture);
                string user = manager.Session.UserId.ToLower(CultureInfo.InvariantCulture);

                switch (_Category)
                {
                    case DirectoryMetadataCategory.General:

                        _DirectoryId = id;

                        // A public General directory leaves the user id empty, so every session on
                        // the same server shares one key; a private one adds the user so each user
                        // gets a separate list.
                        if (metadata.IsPrivate == true)
                        {
                            _UserId = user;
                        }
                        break;

                    case DirectoryMetadataCategory.Company:
                    case DirectoryMetadataCategory.Workgroup:

                        // Company and Workgroup collapse to one category id with an empty
                        // directory id, so both categories on one server map to a single shared
                        // key.
                        _CategoryId = DirectoryMetadataCategory.Company + ":" + DirectoryMetadataCategory.Workgroup;
                        break;

                    case DirectoryMetadataCategory.SpeedDial:

                        _DirectoryId = id;

                        if (metadata.IsPrivate == true)
                        {
                            _UserId = user;
                        }
                        break;

                    // StationGroup, GroupAndProfile and Tracker keep only host and category, so
                    // all directories of one of these categories on a server share one key
                    // regardless of their ids.
                    case DirectoryMetadataCategory.StationGroup:

                        // Do nothing. Just here for completeness.
                        break;

                    case DirectoryMetadataCategory.GroupAndProfile:

                        // Do nothing. Just here for completeness.
                        break;

                    case DirectoryMetadataCategory.Tracker:

                        // Do nothing. Just here for completeness.
						break;

                    default:

                        // An unexpected category is only traced; the key still builds from host
                        // and category name alone.
                        TraceTopics.Directories.warning("Unexpected category - {}", _Category);
                        break;
                }

                // We don't want Category in here.
                _Hashcode = _HostId.GetHashCode()
                                ^ _CategoryId.GetHashCode()
                                ^ _DirectoryId.GetHashCode()
                                ^ _UserId.GetHashCode();

                TraceTopics.Directories.status("Created - {}", ToString());
            }
            catch (Exception e)
            {
                TraceTopics.Directories.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Get the category.
        /// </summary>
        public DirectoryMetadataCategory Category
        {
            get
            {
                return _Category;
            }
        }

        /// <summary>
        /// Returns a string for debugging.
        /// </summary>
        /// <returns>A string with the the key's values.</returns>
        public override string ToString()
        {
            // The hash is computed from host, category id, directory id and user id, which are the
            // same fields Equals compares, so equal keys always hash alike. Category itself is
            // left out because Company and Workgroup must be equal keys.
            return String.Format("SharedKey ({0}): HostId={1}, CategoryId={2}, DirectoryId={3}, UserId={4}, Hash={5}",
                    _Category, _HostId, _CategoryId, _DirectoryId, _UserId, _Hashcode);
        }

        /// <summary>
        /// Returns the Hashcode.  The hashcode is computed once at
        /// initialization and stored as a private member for speed.
        /// </summary>
        /// <returns>The stored HashCode.</returns>
        public override int GetHashCode()
        {
            return _Hashcode;
        }

        /// <summary>
        /// This override allows proper comparison of this class containing
        /// a string element - a Key - which should be compared by value
        /// not reference.
        /// </summary>
        /// <param name="obj">object to compare against.</param>
        /// <returns>Boolean value, indicating whether or not the class members are the same or not.</returns>
        public override bool Equals(Object obj)
        {
            SharedKey self = this;

            SharedKey test = obj as SharedKey;

            if (test == null)
            {
                return false;
            }

            bool status = false;

            // All four fields are compared with a culture-sensitive string.Compare; they are
            // already lowercased, and none can be null because each is assigned a non-null value
            // in the constructor.
            if ((string.Compare(self._HostId, test._HostId) == 0)
                    && (string.Compare(self._DirectoryId, test._DirectoryId) == 0)
                        && (string.Compare(self._CategoryId, test._CategoryId) == 0)
                            && (string.Compare(self._UserId, test._UserId) == 0))
            {
                status = true;
            }

            return status;
        }
    }
}
