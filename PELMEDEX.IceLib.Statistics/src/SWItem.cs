/*
 * Immutable record of three strings, a statistic ID, category and subcategory, set once by the
 * constructor and exposed read-only with no checks, so null or empty values pass through
 * unchanged.
 */
namespace PELMEDEX.IceLib.Statistics
{
    internal class SWItem
    {
        private readonly string _StatId;
        private readonly string _StatCat;
        private readonly string _StatSubCat;

        public SWItem(string statId, string statCat, string statSubCat)
        {
            _StatId = statId;
            _StatCat = statCat;
            _StatSubCat = statSubCat;
        }

        public string StatId
        {
            get { return _StatId; }
        }

        public string StatCat
        {
            get { return _StatCat; }
        }

        public string StatSubCat
        {
            get { return _StatSubCat; }
        }
    }
}
