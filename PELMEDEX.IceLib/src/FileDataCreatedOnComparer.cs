/*
 * Orders FileData items by creation time, either ascending or descending, as chosen when the
 * comparer is constructed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// Comparer of FileData classes based upon creation time of the file
    /// </summary>
    internal class FileDataCreatedOnComparer : IComparer<FileData>
    {
        public ListSortDirection SortDirection { get; private set; }
        
        public FileDataCreatedOnComparer(ListSortDirection sortDirection)
            : base()
        {
            this.SortDirection = sortDirection;
        }

        #region IComparer<FileData> Members

        public int Compare(FileData x, FileData y)
        {
            int result = x.CreatedOn.CompareTo(y.CreatedOn);

            // Descending flips only the sign, so an older x gives 1 instead of -1, while equal
            // times still compare as 0.
            if (0 != result && this.SortDirection == ListSortDirection.Descending)
            {
                result = -result;
            }

            return result;
        }

        #endregion
    }
}
