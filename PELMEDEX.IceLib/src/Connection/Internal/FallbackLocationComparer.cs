/*
 * Orders fallback locations by priority index, the same rule as FallbackLocation.CompareTo. It
 * places null before any non-null entry and treats two nulls as equal.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System.Collections.Generic;

    internal class FallbackLocationComparer : IComparer<FallbackLocation>
    {
        public int Compare(FallbackLocation x, FallbackLocation y)
        {
            var result = 0;
            // x null gives 0 when y is also null and -1 otherwise. If x is non-null and y is null,
            // the result is 1.
            if (x == null)
            {
                if (y != null)
                {
                    result = -1;
                }
            }
            else
            {
                result = y == null ? 1 : x.PriorityOrderIndex.CompareTo(y.PriorityOrderIndex);
            }

            return result;
        }
    }
}
