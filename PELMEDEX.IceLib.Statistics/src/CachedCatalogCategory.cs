/*
 * Holds one catalog category's name and XML text as a read-only pair; both fields are readonly and
 * set only in the constructor, after each argument passes a not-null-or-empty guard.
 */
namespace PELMEDEX.IceLib.Statistics
{
    internal class CachedCatalogCategory
    {
        readonly string _CategoryXml = string.Empty;
        readonly string _CategoryName = string.Empty;

        internal CachedCatalogCategory(string categoryName, string categoryXml)
        {
            Guard.ArgumentNotNullOrEmptyString(categoryXml, "categoryXml");
            Guard.ArgumentNotNullOrEmptyString(categoryName, "categoryName");

            _CategoryXml = categoryXml;
            _CategoryName = categoryName;
        }

        internal string CategoryXml
        {
            get { return _CategoryXml; }
        }

        internal string CategoryName
        {
            get { return _CategoryName; }
        }
    }
}
