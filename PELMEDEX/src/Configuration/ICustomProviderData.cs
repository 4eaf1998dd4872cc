/*
 * A named provider configuration with its raw attributes as name-value pairs.
 */
using System.Collections.Specialized;

namespace PELMEDEX.Configuration
{
    public interface ICustomProviderData
    {
        string Name { get; }

        NameValueCollection Attributes { get; }
    }
}
