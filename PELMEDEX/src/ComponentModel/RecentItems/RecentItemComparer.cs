using System.Collections.Generic;

namespace PELMEDEX.ComponentModel.RecentItems
{
    /// <summary>
    /// Implemenst a recent item comparer.
    /// </summary>
    public class RecentItemComparer : IComparer<RecentItem>
    {
        public int Compare(RecentItem x, RecentItem y)
        {
            // The comparison is negated, so the most recently accessed item sorts first. x must be
            // non-null.
            return -x.CompareTo(y);
        }
    }
}
