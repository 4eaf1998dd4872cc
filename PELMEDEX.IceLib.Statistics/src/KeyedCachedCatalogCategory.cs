/*
 * Catalog category cache entry that also carries a hash, which must be non-empty and is exposed
 * read-only through Hash.
 */
using System.Xml.Serialization;

using PELMEDEX.IceLib.Statistics.Internal.XmlTransforms;

namespace PELMEDEX.IceLib.Statistics
{
    internal class KeyedCachedCatalogCategory : CachedCatalogCategory
    {
        // These fields are read-only
        private readonly string _Hash = string.Empty;

        internal KeyedCachedCatalogCategory(string hash, string categoryName, string categoryXml) : base(categoryName, categoryXml)
        {
            // The base constructor has already run with the name and XML before this hash check.
            Guard.ArgumentNotNullOrEmptyString(hash, "hash");

            // Setup the properties we need to.
            _Hash = hash;
        }

        internal string Hash
        {
            get
            {
                return _Hash;
            }
        }
    }
}
