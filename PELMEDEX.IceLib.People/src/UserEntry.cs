/*
 * Keeps the directory fields of one user and merges newer snapshots of them. UserEntryCache holds
 * the mutable values, and HelperMergeDiff copies changed values from a newer cache into it while
 * reporting which properties changed. GetWrapperObject hands out UserEntry objects that read
 * through to that same cache, so values merged later show up in wrappers created earlier. Only
 * UserId is copied into the wrapper when it is built.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    #region Internal Classes
    /// <summary>
    /// IceLib internal class for representing a user entry.
    /// </summary>
    internal class UserEntryCache : IWatchedObjectHelper<UserEntry, UserEntryProperty>
    {
        /// <summary>
        /// Every string field starts as an empty string rather than null, so a merge between two
        /// fresh caches reports no changes.
        /// </summary>
        private string _UserId = string.Empty;
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        private string _DisplayName = string.Empty;
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        private string _Company = string.Empty;
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        private string _Department = string.Empty;
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }

        private string _Extension = string.Empty;
        public string Extension
        {
            get { return _Extension; }
            set { _Extension = value; }
        }

        private string _HomeSite = string.Empty;
        public string HomeSite
        {
            get { return _HomeSite; }
            set { _HomeSite = value; }
        }

        private string _DefaultWorkstation = string.Empty;
        public string DefaultWorkstation
        {
            get { return _DefaultWorkstation; }
            set { _DefaultWorkstation = value; }
        }

        /// <summary>
        /// HelperMergeDiff does not compare or copy this flag, so its value is not part of a merge
        /// or its change list.
        /// </summary>
        private bool _IsDeleted = false;
        internal bool IsDeleted
        {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }

        /// <inheritdoc cref="IWatchedObjectHelper&lt;T, TProperty&gt;.GetWrapperObject()" />
        public UserEntry GetWrapperObject()
        {
            // Each call builds a new wrapper, but all wrappers share this one cache instance.
            return new UserEntry(this);
        }

        /// <inheritdoc cref="IWatchedObjectHelper&lt;T, TProperty&gt;.HelperMergeDiff(object)" />
        public List<UserEntryProperty> HelperMergeDiff(object newObject)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    // A null argument passes this cast but then fails when UserId is read, and a
                    // wrong type fails the cast itself; either exception is traced and rethrown
                    // below.
                    UserEntryCache newUserEntry = (UserEntryCache)newObject;

                    // Ensure that we are not mixing up users.
                    if (String.Compare(newUserEntry.UserId, UserId, true) != 0)
                    {
                        // Only a case-insensitive match counts, so IDs "ABC" and "abc" are treated
                        // as the same user and the merge goes on.
                        TraceTopics.People.error("User names do not line up!  Expected '{}', but got '{}'.", UserId,
                            newUserEntry.UserId);
                        // Returning null, not an empty list, lets callers tell a user mismatch
                        // apart from a merge that found no changes.
                        return null;
                    }

                    // Log where we are.
                    TraceTopics.People.status("User='{}'", UserId);

                    // Check properties.
                    List<UserEntryProperty> changeList = new List<UserEntryProperty>(8);
                    // String == is ordinal and case-sensitive, so a change only in letter case
                    // still counts as a change and is copied. Each value is written in place, so
                    // every UserEntry already wrapping this cache sees the new value at once.
                    if (DisplayName != newUserEntry.DisplayName)
                    {
                        changeList.Add(UserEntryProperty.DisplayName);
                        DisplayName = newUserEntry.DisplayName;
                    }
                    if (Company != newUserEntry.Company)
                    {
                        changeList.Add(UserEntryProperty.Company);
                        Company = newUserEntry.Company;
                    }
                    if (Department != newUserEntry.Department)
                    {
                        changeList.Add(UserEntryProperty.Department);
                        Department = newUserEntry.Department;
                    }
                    if (Extension != newUserEntry.Extension)
                    {
                        changeList.Add(UserEntryProperty.Extension);
                        Extension = newUserEntry.Extension;
                    }
                    if (HomeSite != newUserEntry.HomeSite)
                    {
                        changeList.Add(UserEntryProperty.HomeSite);
                        HomeSite = newUserEntry.HomeSite;
                    }
                    if (DefaultWorkstation != newUserEntry.DefaultWorkstation)
                    {
                        changeList.Add(UserEntryProperty.DefaultWorkstation);
                        DefaultWorkstation = newUserEntry.DefaultWorkstation;
                    }
                    // The list follows the fixed order of the checks above. For example, if only
                    // Extension and Company differ, the result is [Company, Extension] and both
                    // fields now hold the new values.
                    return changeList;
                }
                catch (Exception e) { TraceTopics.People.exception(e); throw; }
            }
        }
    }
    #endregion

    #region IceLib Classes
    /// <summary>
    /// IceLib class for representing a user entry.
    /// </summary>
    public class UserEntry
    {
        #region Private Fields
        /// <summary>
        /// Shared with the cache's other wrappers and never replaced, so every property except
        /// UserId reads the current merged value.
        /// </summary>
        private readonly UserEntryCache _UserEntryCache;
        /// <summary>
        /// A copy taken at construction time, so later writes to the cache's UserId setter do not
        /// change what this wrapper reports.
        /// </summary>
        private readonly string _UserId;
        #endregion

        #region Constructors
        /// <summary>
        /// Create a user entry object.
        /// </summary>
        private UserEntry() { }

        /// <summary>
        /// Create a user entry object.
        /// </summary>
        /// <param name="userEntryCache">A cache of the user entry object.</param>
        internal UserEntry(UserEntryCache userEntryCache)
        {
            // The ID is fixed here, while all other properties are read from the cache on each
            // access.
            _UserId = userEntryCache.UserId;
            _UserEntryCache = userEntryCache;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the user ID.
        /// </summary>
        /// <value>The user ID.</value>
        public string UserId
        {
            get { return _UserId; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            // Reads the cache on every access, so two reads can return different values if a merge
            // happens between them.
            get { return _UserEntryCache.DisplayName; }
        }

        /// <summary>
        /// Gets the company.
        /// </summary>
        /// <value>The company.</value>
        public string Company
        {
            get { return _UserEntryCache.Company; }
        }

        /// <summary>
        /// Gets the department.
        /// </summary>
        /// <value>The department.</value>
        public string Department
        {
            get { return _UserEntryCache.Department; }
        }

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public string Extension
        {
            get { return _UserEntryCache.Extension; }
        }

        /// <summary>
        /// Gets the home site.
        /// </summary>
        /// <value>The home site.</value>
        public string HomeSite
        {
            get { return _UserEntryCache.HomeSite; }
        }

        /// <summary>
        /// Gets the default workstation.
        /// </summary>
        /// <value>The default workstation.</value>
        public string DefaultWorkstation
        {
            get { return _UserEntryCache.DefaultWorkstation; }
        }
        #endregion
    }
    #endregion
}
