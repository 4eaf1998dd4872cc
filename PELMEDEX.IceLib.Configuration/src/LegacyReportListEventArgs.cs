/*
 * Describes how a pushed legacy report list differs from the cached one, matching reports by
 * Id.Id. The single-list constructor treats every report as added; the two-list constructor sorts
 * reports into removed, updated and added and keeps the new list as All. A report whose Id.Id is
 * in both lists and whose display name, category and description all match appears only in All.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration
{
    internal class LegacyReportListEventArgs : EventArgs
    {
        #region Private Members
        private readonly List<LegacyReport> _Added = new List<LegacyReport>();
        private readonly List<LegacyReport> _Removed = new List<LegacyReport>();
        private readonly List<LegacyReport> _Updated = new List<LegacyReport>();
        private readonly List<LegacyReport> _All = new List<LegacyReport>();
        #endregion

        #region Constructors
        /// <summary>
        /// Keeps the caller's list object itself as Added, in place of the empty initializer; All,
        /// Removed and Updated stay empty.
        /// </summary>
        internal LegacyReportListEventArgs(List<LegacyReport> newList)
        {
            _Added = newList;
        }

        /// <summary>
        /// Example: cached {A, B} and update {B', C}, where B' changes B's description, give
        /// Removed {A}, Updated {B'}, Added {C} and All {B', C}. Both passes compare every pair, so
        /// the cost grows with the product of the two list sizes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        internal LegacyReportListEventArgs(List<LegacyReport> cachedList, List<LegacyReport> updatedList)
        {
            _All = updatedList;

            foreach (LegacyReport item in cachedList)
            {
                bool found = false;
                LegacyReport updatedItem = null;
                // The scan does not stop at a match, so if the update holds the same Id.Id twice,
                // the last one becomes the updated item.
                foreach (LegacyReport updatedItemElem in updatedList)
                {
                    if (item.Id.Id == updatedItemElem.Id.Id)
                    {
                        found = true;
                        updatedItem = updatedItemElem;
                    }
                }
                // If in the cache but not in the update, it was removed
                if (found == false)
                {
                    _Removed.Add(item);
                }
                // If in both cache and update, check if it's different and thus updated
                else
                {
                    // The object from the update is recorded, so Updated carries the new values.
                    if (updatedItem.Id.DisplayName != item.Id.DisplayName ||
                        updatedItem.Category != item.Category ||
                        updatedItem.Description != item.Description)
                    {
                        _Updated.Add(updatedItem);
                    }
                }
            }

            // An update that holds an unknown Id.Id twice adds both entries.
            foreach (LegacyReport updatedItemElem in updatedList)
            {
                bool found = false;
                foreach (LegacyReport item in cachedList)
                {
                    if (updatedItemElem.Id.Id == item.Id.Id)
                    {
                        found = true;
                    }
                }
                // If in the update but not in the cache, it was added
                if (found == false)
                {
                    _Added.Add(updatedItemElem);
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets items that were added.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ReadOnlyCollection<LegacyReport> Added
        {
            // Each property wraps its list in a read-only view without copying it.
            get { return _Added.AsReadOnly(); }
        }

        /// <summary>
        /// Gets all items.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ReadOnlyCollection<LegacyReport> All
        {
            get { return _All.AsReadOnly(); }
        }

        /// <summary>
        /// Gets items that were removed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ReadOnlyCollection<LegacyReport> Removed
        {
            get { return _Removed.AsReadOnly(); }
        }

        /// <summary>
        /// Gets items that were updated.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ReadOnlyCollection<LegacyReport> Updated
        {
            get { return _Updated.AsReadOnly(); }
        }
        #endregion
    }
}
