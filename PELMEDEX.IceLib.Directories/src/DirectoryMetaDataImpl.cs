/*
 * Holds the mutable metadata of one directory and merges a newer copy of it into itself.
 * DoMergeDiff checks that both copies share an id, ignoring case. For each compared property it
 * then copies the new value over the old one and records a DirectoryMetadataProperty value naming
 * it. A null return covers both a mismatched id and no change at all.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    internal class DirectoryMetadataImpl
    {
        #region Fields

        /// <summary>
        /// String fields start empty rather than null, so a fresh instance never hands null to
        /// DoMergeDiff or to readers.
        /// </summary>
        private string _Id = string.Empty;
        private string _DisplayName = string.Empty;
        private DirectoryMetadataDisplayType _DisplayType;
        /// <summary>
        /// The public DirectoryMetadata wrapper documents a value below zero, such as its
        /// UnknownApproximateCount of -1, as unknown.
        /// </summary>
        private int _ApproximateSize;
        private bool _HasDynamicFields;
        private bool _CanRefresh;
        private bool _IsPrivate;
        private DirectoryMetadataCategory _Category;
        private string _OwnerId = string.Empty;
        private DirectoryMetadataAccessRights _AccessRights;
        private string _SchemaId = string.Empty;
        private bool _HasStatus;
        private bool _DirectoryAdmin;

        #endregion

        public string Id { get { return _Id; } set { _Id = value; } }
        public string DisplayName { get { return _DisplayName; } set { _DisplayName = value; } }
        public DirectoryMetadataDisplayType DisplayType { get { return _DisplayType; } set { _DisplayType = value; } }
        public int ApproximateCount { get { return _ApproximateSize; } set { _ApproximateSize = value; } }
        public bool HasDynamicFields { get { return _HasDynamicFields; } set { _HasDynamicFields = value; } }
        public bool CanRefresh { get { return _CanRefresh; } set { _CanRefresh = value; } }
        public bool IsPrivate { get { return _IsPrivate; } set { _IsPrivate = value; } }
        public DirectoryMetadataCategory Category { get { return _Category; } set { _Category = value; } }
        public string OwnerId { get { return _OwnerId; } set { _OwnerId = value; } }
        public DirectoryMetadataAccessRights AccessRights { get { return _AccessRights; } set { _AccessRights = value; } }
        public string SchemaId { get { return _SchemaId; } set { _SchemaId = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether this instance has status.
        /// </summary>
        /// <value><c>true</c> if this instance has status; otherwise, <c>false</c>.</value>
        public bool HasStatus { get { return _HasStatus; } set { _HasStatus = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether [directory admin].
        /// </summary>
        /// <value><c>true</c> if [directory admin]; otherwise, <c>false</c>.</value>
        public bool DirectoryAdmin { get { return _DirectoryAdmin; } set { _DirectoryAdmin = value; } }

        /// <summary>
        /// Treats this instance as the original and updates it in place, so afterwards it matches
        /// newData on every compared property. Ten properties are compared; Id is only checked for
        /// a match, and SchemaId and HasStatus keep their current values. Example: if only
        /// DisplayName and OwnerId differ, both are copied and the result holds DisplayName then
        /// OwnerId, in the order of the checks below.
        /// </summary>
        public List<Enum> DoMergeDiff(DirectoryMetadataImpl newData)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    List<Enum> foundDifferences = new List<Enum>();

                    TraceTopics.Directories.status("Metadata id: New={}: Orig={}", newData.Id, Id);
                    // The third argument makes the comparison ignore case, so "Abc" and "abc"
                    // count as the same directory; a mismatch returns before anything is copied.
                    if (string.Compare(newData.Id, Id, true) != 0)
                    {
                        TraceTopics.Directories.error("Metadata ids do not line up!");
                        return null;
                    }

                    // String checks use ordinal equality, so a change only in letter case counts
                    // as a difference here, unlike the id check above.
                    if (DisplayName != newData.DisplayName)
                    {
                        DisplayName = newData.DisplayName;
                        foundDifferences.Add(DirectoryMetadataProperty.DisplayName);
                    }
                    if (DisplayType != newData.DisplayType)
                    {
                        DisplayType = newData.DisplayType;
                        foundDifferences.Add(DirectoryMetadataProperty.DisplayType);
                    }
                    if (ApproximateCount != newData.ApproximateCount)
                    {
                        ApproximateCount = newData.ApproximateCount;
                        // A change to ApproximateCount is reported under the enum value
                        // ApproximateSize.
                        foundDifferences.Add(DirectoryMetadataProperty.ApproximateSize);
                    }
                    if (HasDynamicFields != newData.HasDynamicFields)
                    {
                        HasDynamicFields = newData.HasDynamicFields;
                        foundDifferences.Add(DirectoryMetadataProperty.HasDynamicFields);
                    }
                    if (CanRefresh != newData.CanRefresh)
                    {
                        CanRefresh = newData.CanRefresh;
                        foundDifferences.Add(DirectoryMetadataProperty.CanRefresh);
                    }
                    if (IsPrivate != newData.IsPrivate)
                    {
                        IsPrivate = newData.IsPrivate;
                        foundDifferences.Add(DirectoryMetadataProperty.IsPrivate);
                    }
                    if (Category != newData.Category)
                    {
                        Category = newData.Category;
                        foundDifferences.Add(DirectoryMetadataProperty.Category);
                    }
                    if (OwnerId != newData.OwnerId)
                    {
                        OwnerId = newData.OwnerId;
                        foundDifferences.Add(DirectoryMetadataProperty.OwnerId);
                    }
                    if (AccessRights != newData.AccessRights)
                    {
                        AccessRights = newData.AccessRights;
                        foundDifferences.Add(DirectoryMetadataProperty.AccessRights);
                    }
                    if (DirectoryAdmin != newData.DirectoryAdmin)
                    {
                        DirectoryAdmin = newData.DirectoryAdmin;
                        foundDifferences.Add(DirectoryMetadataProperty.DirectoryAdmin);
                    }
                    // An empty list becomes null, so callers test for null rather than for a count
                    // of zero.
                    if (foundDifferences.Count == 0)
                    {
                        foundDifferences = null;
                    }
                    return foundDifferences;
                }
                catch (Exception e)
                {
                    // Failures, including a null newData reaching newData.Id in the trace call,
                    // are traced and rethrown.
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }
    }

}
