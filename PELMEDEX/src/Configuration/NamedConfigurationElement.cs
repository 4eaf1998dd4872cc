using System.Configuration;

namespace PELMEDEX.Configuration
{
    /// <summary>
    /// A configuration element keyed by its "name" attribute, so that a
    /// <see cref="NamedElementCollection{T}"/> can find it by name.
    /// </summary>
    public class NamedConfigurationElement : ConfigurationElement, IObjectWithName
    {
        public const string NameProperty = "name";

        [ConfigurationProperty(NameProperty, IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this[NameProperty]; }
            set { this[NameProperty] = value; }
        }
    }
}
