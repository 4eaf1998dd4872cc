using System;
using System.Collections;
using System.Collections.Generic;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// Applies a filter text to a list: the items that fail it are moved from the list into the
    /// excluded items. Clauses are joined by AND and OR, AND binding tighter, as in
    /// "Age &gt; 30 AND Name LIKE 'S%' OR Name = 'Jones'".
    /// </summary>
    public class Filter
    {
        public Filter(IList list, IList excludedItems, Type itemType, string filterExpression, bool allowToStringFiltering)
        {
            Guard.ArgumentNotNull(list, "list");
            Guard.ArgumentNotNull(excludedItems, "excludedItems");
            Guard.ArgumentNotNull(itemType, "itemType");
            Guard.ArgumentNotNullOrEmptyString(filterExpression, "filterExpression");

            var expressions = new ExpressionCollection(filterExpression);
            bool[] orBefore = GetOrConnectors(expressions, filterExpression);

            // Every item is tested before any is moved, so a clause that cannot be evaluated
            // leaves the list as it was.
            var failed = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                if (!IsMatch(list[i], expressions, orBefore, itemType, allowToStringFiltering))
                {
                    failed.Add(i);
                }
            }

            foreach (int index in failed)
            {
                excludedItems.Add(list[index]);
            }

            for (int i = failed.Count - 1; i >= 0; i--)
            {
                list.RemoveAt(failed[i]);
            }
        }

        /// <summary>
        /// For each clause, whether the keyword before it is OR (the first clause has none). The
        /// clauses hold the exact text between the keywords, so walking their lengths finds each
        /// keyword.
        /// </summary>
        private static bool[] GetOrConnectors(ExpressionCollection expressions, string filterExpression)
        {
            var orBefore = new bool[expressions.Count];
            int position = 0;
            for (int i = 0; i < expressions.Count; i++)
            {
                if (i > 0)
                {
                    bool isAnd = string.Compare(filterExpression, position, " AND ", 0, 5, StringComparison.OrdinalIgnoreCase) == 0;
                    orBefore[i] = !isAnd;
                    position += isAnd ? 5 : 4;
                }

                position += expressions.Item(i).Text.Length;
            }

            return orBefore;
        }

        private static bool IsMatch(object item, ExpressionCollection expressions, bool[] orBefore, Type itemType, bool allowToStringFiltering)
        {
            bool groupMatches = true;
            for (int i = 0; i < expressions.Count; i++)
            {
                if (orBefore[i])
                {
                    if (groupMatches)
                    {
                        return true;
                    }

                    groupMatches = true;
                }

                groupMatches = groupMatches && expressions.Item(i).IsMatch(item, itemType, allowToStringFiltering);
            }

            return groupMatches;
        }
    }
}
