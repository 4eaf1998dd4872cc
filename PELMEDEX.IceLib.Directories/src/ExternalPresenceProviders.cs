/*
 * Turns an XML document describing external presence providers into a name-keyed lookup of
 * read-only provider records. XmlSerializer maps the document onto XmlExternalPresenceProviders
 * and its list of XmlExternalPresenceProvider items. Each item is then copied into an
 * ExternalPresenceProvider and stored under its provider name, with names compared
 * case-insensitively. A collection can also start empty and be filled through AddProvider, which
 * is how Clone builds its copy. Adding, cloning and indexing all lock on the dictionary itself.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Class used to get the details of an external presence provider.
    /// </summary>
    public class ExternalPresenceProvider
    {
        /// <summary>
        /// Copies the three deserialized values straight from the XML record; its Id becomes
        /// PresenceId.
        /// </summary>
        internal ExternalPresenceProvider(XmlExternalPresenceProvider src)
            : this(src.ProviderName, src.Id, src.StatusUri)
        {
        }

        /// <summary>
        /// Copy constructor used by Clone; sharing the strings is enough because all three fields
        /// are readonly.
        /// </summary>
        internal ExternalPresenceProvider(ExternalPresenceProvider src)
            : this(src.ProviderName, src.PresenceId, src.StatusUri)
        {
        }

        /// <summary>
        /// Gets the name of the presence provider.
        /// </summary>
        public string
        ProviderName
        {
            get { return _ProviderName; }
        }
        /// <summary>
        /// The empty-string default is overwritten by the main constructor with whatever it is
        /// given, null included.
        /// </summary>
        private readonly string _ProviderName = string.Empty;

        /// <summary>
        /// Gets the id of the presence provider.
        /// </summary>
        public string
        PresenceId
        {
            get { return _PresenceId; }
        }
        private readonly string _PresenceId = string.Empty;

        /// <summary>
        /// Gets the status uri of the presence provider.
        /// </summary>
        public string
        StatusUri
        {
            get { return _StatusUri; }
        }
        private readonly string _StatusUri = string.Empty;

        /// <summary>
        /// Every other constructor chains here, so this is the single place the three values are
        /// set.
        /// </summary>
        internal ExternalPresenceProvider(string providerName, string presenceId, string statusUri)
        {
            _ProviderName = providerName;
            _PresenceId = presenceId;
            _StatusUri = statusUri;
        }
    }
}

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// With these attributes XmlSerializer expects this root element holding a Collection element
    /// of ExternalPresenceProvider items.
    /// </summary>
    [XmlRoot("ExternalPresenceProviderData")]
    public class XmlExternalPresenceProviders
    {
        /// <summary>
        /// Starts non-null, so an empty Collection yields an empty list; the setter lets the
        /// serializer supply its own list.
        /// </summary>
        List<XmlExternalPresenceProvider> _List = new List<XmlExternalPresenceProvider>();

        [XmlArray("Collection")]
        [XmlArrayItem("ExternalPresenceProvider", typeof(XmlExternalPresenceProvider))]
        public List<XmlExternalPresenceProvider>
        Providers
        {
            get { return _List; }
            set { _List = value; }
        }
    }
}

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Represents a collection of external presence providers.
    /// </summary>
    public class ExternalPresenceProviders : IEnumerable<KeyValuePair<string, ExternalPresenceProvider>>
    {
        /// <summary>
        /// Keys compare ignoring case under the current culture, so "Abc" and "ABC" reach the same
        /// entry and adding both throws.
        /// </summary>
        readonly Dictionary<string, ExternalPresenceProvider>
        _ExternalPresenseProviders = new Dictionary<string, ExternalPresenceProvider>(
            System.StringComparer.CurrentCultureIgnoreCase);

        internal
        ExternalPresenceProviders(string xml)
        {
            Guard.ArgumentNotNullOrEmptyString(xml, "xml");

            using (StringReader reader = new StringReader(xml))
            {
                // The whole document is parsed before the loop runs, so a parse failure propagates
                // before any entry is added.
                XmlExternalPresenceProviders providerData =
                    (XmlExternalPresenceProviders)_ExPrSerializer.Deserialize(reader);

                foreach (XmlExternalPresenceProvider provider in providerData.Providers)
                {
                    ExternalPresenceProvider extProvider = new ExternalPresenceProvider(provider);
                    // Keyed by ProviderName; Dictionary.Add throws ArgumentException on a repeated
                    // (case-insensitive) name, which aborts construction.
                    _ExternalPresenseProviders.Add(extProvider.ProviderName, extProvider);
                }
            }
        }
        /// <summary>
        /// One static serializer is shared by every instance.
        /// </summary>
        private static readonly XmlSerializer _ExPrSerializer =
            new XmlExternalPresenceProvidersSerializer();

        /// <summary>
        /// Creates an empty collection, which Clone fills through AddProvider.
        /// </summary>
        internal
        ExternalPresenceProviders()
        {
        }

        /// <summary>
        /// Copies each entry under its existing dictionary key, so a key given to AddProvider
        /// survives even when it differs from the provider's name.
        /// </summary>
        internal ExternalPresenceProviders
        Clone()
        {
            ExternalPresenceProviders clone = new ExternalPresenceProviders();

            // Taking the same lock as AddProvider stops entries being added to this instance while
            // they are being copied.
            lock (_ExternalPresenseProviders)
            {
                foreach (KeyValuePair<string, ExternalPresenceProvider> pair in _ExternalPresenseProviders)
                {
                    ExternalPresenceProvider provider = new ExternalPresenceProvider(pair.Value);
                    clone.AddProvider(pair.Key, provider);
                }
            }

            return clone;
        }

        internal void
        AddProvider(string systemName, ExternalPresenceProvider provider)
        {
            // Locks on the dictionary, the same object Clone and the indexer lock; a duplicate key
            // throws ArgumentException.
            lock (_ExternalPresenseProviders)
            {
                _ExternalPresenseProviders.Add(systemName, provider);
            }
        }

        /// <summary>
        /// Gets a presenceProvider object from a specific provider name.
        /// </summary>
        /// <param name="providerName">Name of the external presence provider.</param>
        public ExternalPresenceProvider
        this[string providerName]
        {
            get
            {
                lock (_ExternalPresenseProviders)
                {
                    if (_ExternalPresenseProviders != null)
                    {
                        ExternalPresenceProvider provider = null;
                        // An unknown name returns null rather than throwing; a null providerName
                        // makes TryGetValue throw ArgumentNullException.
                        if (_ExternalPresenseProviders.TryGetValue(providerName, out provider))
                        {
                            return provider;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets an enumerator.
        /// </summary>
        public IEnumerator<KeyValuePair<string, ExternalPresenceProvider>>
        GetEnumerator()
        {
            // A lazy iterator over the live dictionary; this body runs only as the caller
            // advances, and it takes no lock.
            foreach (KeyValuePair<string, ExternalPresenceProvider> pair in _ExternalPresenseProviders)
            {
                yield return
                    new KeyValuePair<string, ExternalPresenceProvider>(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// The non-generic form required by IEnumerable, returning the same iterator.
        /// </summary>
        IEnumerator
        IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
