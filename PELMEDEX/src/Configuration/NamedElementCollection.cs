using System.Configuration;

namespace PELMEDEX.Configuration
{
    /// <summary>
    /// A configuration collection of elements keyed by name.
    /// </summary>
    public class NamedElementCollection<T> : ConfigurationElementCollection
        where T : NamedConfigurationElement, new()
    {
        /// <summary>
        /// Returns the element with the given name, or null when there is none.
        /// </summary>
        public T Get(string name)
        {
            return (T)BaseGet(name);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((T)element).Name;
        }
    }
}
