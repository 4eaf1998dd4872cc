/*
 * Keeps an encrypted on-disk cache of one contact directory for one server, directory id and user.
 * Construction builds the cache file name and full path, then copies any older isolated storage
 * copy into that path once. A write stores three parts in order: a binary-serialized header naming
 * server, directory and user; the AES key and IV wrapped with Windows data protection for the
 * current user; and the entries as AES-encrypted XML. A read takes the same parts in the same
 * order and turns every failure into an empty list. Only plain I/O errors are retried, with a
 * short sleep between attempts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using PELMEDEX.IceLib.Internal;
using System.Threading;
using System.Xml;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Owns the cache file for the directory described by its parameters; the file name and full
    /// path are fixed at construction.
    /// </summary>
    internal class ContactDirectoryFile
    {
        //  Revision changed to identify changes after initial release.
        private const string            _Revision               = "1";
        /// <summary>
        /// ContactDirectoryFileHelper.GetFileName appends this to the three encoded name parts.
        /// </summary>
        internal const string           FileExtension           = ".inincd";

        private readonly ContactDirectoryParameters _Parameters;
        /// <summary>
        /// Null when any of server, directory or user cannot be encoded; every read, write and
        /// migration path checks it before touching a file.
        /// </summary>
        private readonly string         _CacheFilename;
        /// <summary>
        /// The one path that reading and writing both use; stays null if building it throws in the
        /// constructor.
        /// </summary>
        private readonly string         _MigratedCacheFullPath;

        public ContactDirectoryFile( ContactDirectoryParameters parameters )
        {
            _Parameters              = parameters;
            // This call sits outside the try, so an exception that GetFileName rethrows escapes
            // the constructor. A null result instead makes Path.Combine throw inside the try,
            // which is traced and leaves the full path null.
            _CacheFilename           = ContactDirectoryFileHelper.GetFileName( _Parameters );

            try
            {
                // Reading BaseMigrationPath here also fills the helper's static field that
                // EnsureBaseMigrationPathExists reads directly, so this must run before any write
                // or migration.
                _MigratedCacheFullPath   = Path.Combine( ContactDirectoryFileHelper.BaseMigrationPath, _CacheFilename );
                TryPerformMigration();
            }
            catch (Exception ex)
            {
                // Path and migration failures are traced and swallowed, so the object still
                // constructs; later reads then find no file and return an empty list.
                TraceTopics.Directories.exception(ex);
            }
        }

        /// <summary>
        /// Reads only the migrated file path; the isolated storage reader serves migration alone.
        /// </summary>
        public List<ContactEntryImpl> ReadContactDirectory()
        {
            return ReadContactDirectoryFromGlobalCache();
        }

        /// <summary>
        /// Returns the cached entries, or an empty list when caching is off, no file name could be
        /// made, or any attempt fails.
        /// </summary>
        private List<ContactEntryImpl> ReadContactDirectoryFromGlobalCache()
        {
            using (TraceTopics.Directories.scope())
            {
                var contactList = new List<ContactEntryImpl>();

                if (!_Parameters.CachingEnabled)
                {
                    TraceTopics.Directories.note("Caching is not enabled. Ignoring READING client side cache");
                    return contactList;
                }

                // With MaxRetryCount at 10 the loop makes at most ten attempts: failures one
                // through nine count the value down from 9 to 1 and sleep before retrying, and the
                // tenth drops it to 0 and stops.
                var retryCount = ContactDirectoryFileHelper.MaxRetryCount;
                bool retry;
                do
                {
                    retry = false;
                    if (_CacheFilename == null)
                    {
                        TraceTopics.Directories.error("Unable to make file name for contact directory read! parameters={}", _Parameters.ToString());
                        return contactList;
                    }

                    try
                    {
                        TraceTopics.Directories.status("Reading cached directory: fileName={}, retryCount={}, parameters={}", _CacheFilename, retryCount, _Parameters.ToString());

                        using (FileStream sourceStream = File.OpenRead(_MigratedCacheFullPath))
                        {
                            // Returning inside the using closes the file; parse and decrypt errors
                            // thrown by ReadContactDirectoryImpl reach the handlers below.
                            return ReadContactDirectoryImpl(sourceStream);
                        }
                    }
                    catch (FileNotFoundException ex)
                    {
                        // A missing file is the normal state before the first write and ends the
                        // loop with no retry. This handler and the PathTooLongException one must
                        // stay above the IOException handler, because both types derive from
                        // IOException and would otherwise be retried.
                        TraceTopics.Directories.status("Ignoring IO FileNotFoundException - fileName={}; parameters={}; Message={}", 
                            _CacheFilename, _Parameters.ToString(), ex.Message);
                    }
                    catch (PathTooLongException ex)
                    {
                        TraceTopics.Directories.exception(ex, "PathTooLongException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (IOException ex)
                    {
                        TraceTopics.Directories.status("Ignoring IOException - fileName={}; parameters={}; Message={}", 
                            _CacheFilename, _Parameters.ToString(), ex.Message);
                        // Only this handler sets retry; every other failure leaves it false and
                        // ends the loop after a single attempt.
                        retry = --retryCount > 0;
                        if (retry)
                        {
                            TraceTopics.Directories.status("Writing contact directory file trying again in {} ms: {}",
                                ContactDirectoryFileHelper.MaxRetrySleepMilliseconds, _CacheFilename);
                            Thread.Sleep(ContactDirectoryFileHelper.MaxRetrySleepMilliseconds);
                        }
                    }
                    catch (XmlException ex)
                    {
                        TraceTopics.Directories.exception(ex, "XmlException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (SerializationException ex)
                    {
                        // Also catches the SerializationException that ByteArrayOnlyBinder throws
                        // when the file holds anything but byte arrays.
                        TraceTopics.Directories.exception(ex, "SerializationException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (CryptographicException ex)
                    {
                        // these could come from decryption if the user key changed
                        TraceTopics.Directories.exception(ex, "CryptographicException - fileName={}; parameters={}", 
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (Exception ex)
                    {
                        // Exceptions rethrown by AddPropertyAttribute land here, so a single
                        // unparseable attribute discards the whole read.
                        TraceTopics.Directories.exception(ex, "Exception - fileName={}; parameters={}", 
                            _CacheFilename, _Parameters.ToString());
                    }
                }
                while (retry);

                // A failed ReadContactDirectoryImpl drops its own list, so the caller gets an
                // empty list here, never partial entries.
                contactList.Clear();
                return contactList;
            }
        }

        /// <summary>
        /// Same flow as the global cache reader, but opens the bare cache file name in isolated
        /// storage; only TryPerformMigration calls it.
        /// </summary>
        private List<ContactEntryImpl> ReadContactDirectoryFromIsolatedStorage()
        {
            using (TraceTopics.Directories.scope())
            {
                var contactList = new List<ContactEntryImpl>();

                if (!_Parameters.CachingEnabled)
                {
                    TraceTopics.Directories.note("Caching is not enabled. Ignoring READING client side cache");
                    return contactList;
                }

                var retryCount = ContactDirectoryFileHelper.MaxRetryCount;
                bool retry;
                do
                {
                    retry = false;
                    if (_CacheFilename == null)
                    {
                        TraceTopics.Directories.error("Unable to make file name for contact directory read! parameters={}", _Parameters.ToString());
                        return contactList;
                    }

                    try
                    {
                        TraceTopics.Directories.status("Reading cached directory: fileName={}, retryCount={}, parameters={}", _CacheFilename, retryCount, _Parameters.ToString());

                        // FileShare.Read lets other readers open the file at the same time as this
                        // one.
                        using (var sourceStream = new IsolatedStorageFileStream(_CacheFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            return ReadContactDirectoryImpl(sourceStream);
                        }
                    }
                    catch (FileNotFoundException ex)
                    {
                        TraceTopics.Directories.status("Ignoring IO FileNotFoundException - fileName={}; parameters={}; Message={}",
                            _CacheFilename, _Parameters.ToString(), ex.Message);
                    }
                    catch (System.IO.PathTooLongException ex)
                    {
                        TraceTopics.Directories.exception(ex, "PathTooLongException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (IOException ex)
                    {
                        TraceTopics.Directories.status("Ignoring IOException - fileName={}; parameters={}; Message={}",
                            _CacheFilename, _Parameters.ToString(), ex.Message);
                        // Same count as the global reader: at most ten attempts, with a 100 ms
                        // sleep before each retry.
                        retry = --retryCount > 0;
                        if (retry)
                        {
                            TraceTopics.Directories.status("Writing contact directory file trying again in {} ms: {}",
                                ContactDirectoryFileHelper.MaxRetrySleepMilliseconds, _CacheFilename);
                            Thread.Sleep(ContactDirectoryFileHelper.MaxRetrySleepMilliseconds);
                        }
                    }
                    catch (XmlException ex)
                    {
                        TraceTopics.Directories.exception(ex, "XmlException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (SerializationException ex)
                    {
                        TraceTopics.Directories.exception(ex, "SerializationException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (CryptographicException ex)
                    {
                        // these could come from decryption if the user key changed
                        TraceTopics.Directories.exception(ex, "CryptographicException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (IsolatedStorageException ex)
                    {
                        // Isolated storage failures end the loop without retry and yield an empty
                        // list.
                        TraceTopics.Directories.exception(ex, "IsolatedStorageException - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Directories.exception(ex, "Exception - fileName={}; parameters={}",
                            _CacheFilename, _Parameters.ToString());
                    }
                }
                while (retry);

                contactList.Clear();
                return contactList;
            }
        }

        /// <summary>
        /// Parses a stream laid out by WriteContactDirectoryImpl: the header object, then the
        /// wrapped key object, then encrypted XML running to the end of the stream. Any exception
        /// is left to the caller.
        /// </summary>
        private List<ContactEntryImpl> ReadContactDirectoryImpl(Stream sourceStream)
        {
            var contactList = new List<ContactEntryImpl>();

            var cdHeader = new ContactDirectoryHeader();
            var cryptor = new Cryptor();

            // The binder makes deserialization accept only byte[] and byte[][], which are the only
            // types the writer stores.
            var formatter = new BinaryFormatter { Binder = new ByteArrayOnlyBinder() };

            cdHeader.HeaderData = (byte[][])formatter.Deserialize(sourceStream);
            TraceTopics.Directories.status("Got cached directory header={}", cdHeader.ToString());
            // The comparisons are ordinal and ignore case, so "SRV1" matches "srv1". A mismatch
            // only logs a warning; the entries are still decrypted and returned.
            if ((string.Compare(cdHeader.Server, _Parameters.Server, StringComparison.OrdinalIgnoreCase) != 0) ||
                (string.Compare(cdHeader.DirectoryId, _Parameters.DirectoryId, StringComparison.OrdinalIgnoreCase) != 0) ||
                (string.Compare(cdHeader.User, _Parameters.User, StringComparison.OrdinalIgnoreCase) != 0))
            {
                TraceTopics.Directories.warning("Header failed sanity check:\n\tcdHeader={}\n\tparameters={}", cdHeader.ToString(), _Parameters.ToString());
            }

            // This must come before the CryptoStream below, because CreateDecryptor takes the key
            // and IV current at that moment. Unwrapping under a different Windows user throws
            // CryptographicException.
            cryptor.KeyData = (byte[][])formatter.Deserialize(sourceStream);

            // The CryptoStream reads the source from its current position, which is just past the
            // two serialized objects.
            using (var cs = new CryptoStream(sourceStream, cryptor.DecryptorTransform, CryptoStreamMode.Read))
            using (var reader = new XmlTextReader(cs))
            {
                if (reader.NameTable == null)
                {
                    TraceTopics.Directories.warning("Unable to set name table, cannot read cached directory.");
                    contactList.Clear();
                    return contactList;
                }

                reader.NameTable.Add("ContactDirectory");
                reader.NameTable.Add("Entry");

                // If there is no ContactDirectory element, the list comes back empty with no
                // error.
                if (reader.ReadToFollowing("ContactDirectory"))
                {
                    var revision = string.Empty;
                    var name = string.Empty;

                    // Revision and Name are only traced; unknown attributes are logged and
                    // skipped.
                    for (var index = 0; index < reader.AttributeCount; ++index)
                    {
                        reader.MoveToAttribute(index);

                        switch (reader.Name)
                        {
                            case "Revision":
                                revision = reader.Value;
                                break;

                            case "Name":
                                name = reader.Value;
                                break;
                            default:
                                TraceTopics.Directories.verbose("Unknown contact directory attribute encountered:  \"{}\".", reader.Name);
                                break;
                        }
                    }

                    TraceTopics.Directories.note("Name: {}, Revision: {}", name, revision);

                    // Entries are read as consecutive Entry siblings; a root element with no Entry
                    // children yields an empty list.
                    if (reader.ReadToFollowing("Entry"))
                    {
                        do
                        {
                            var entryId = string.Empty;
                            var fields = new ContactFields();

                            // Id sets the entry id, names such as "x12" become fields, and every
                            // other attribute is ignored. An entry with no Id keeps the empty
                            // string.
                            for (var index = 0; index < reader.AttributeCount; ++index)
                            {
                                reader.MoveToAttribute(index);
                                if (reader.Name == "Id")
                                {
                                    entryId = reader.Value;
                                    continue;
                                }

                                if (IsPropertyAttribute(reader.Name))
                                {
                                    AddPropertyAttribute(reader.Name, reader.Value, fields);
                                }
                            }

                            // The -1 is passed as it stands.
                            contactList.Add(new ContactEntryImpl(entryId, fields, -1));
                        }
                        while (reader.ReadToNextSibling("Entry"));
                    }
                }
            }

            return contactList;
        }

        /// <summary>
        /// Does nothing when caching is off; otherwise it unwraps each public entry to its Impl and
        /// writes them.
        /// </summary>
        public void WriteContactDirectory( DirectoryMetadata metadata, List<ContactEntry> contactList )
        {
            using (TraceTopics.Directories.scope())
            {
                if (!_Parameters.CachingEnabled)
                {
                    TraceTopics.Directories.note("Caching is not enabled. Ignoring WRITING client side cache");
                    return;
                }

                // metadata.Id becomes the Name attribute, while the header still uses
                // _Parameters.DirectoryId.
                WriteContactDirectoryImpl( metadata.Id, contactList.Select( d => d.Impl ).ToList() );
            }
        }

        /// <summary>
        /// Replaces the cache file with the given entries. Unlike the public writer it does not
        /// check CachingEnabled, so the migration path reaches it directly.
        /// </summary>
        private void WriteContactDirectoryImpl(string directoryId, List<ContactEntryImpl> contactList)
        {
            var retryCount = ContactDirectoryFileHelper.MaxRetryCount;
            bool retry;

            do
            {
                retry = false;
                try
                {
                    // A break inside the try leaves the do-while, so these two failures are never
                    // retried.
                    if (!ContactDirectoryFileHelper.EnsureBaseMigrationPathExists())
                    {
                        TraceTopics.Directories.error("Unable to write the contact directory File, there was a problem creating the save folder path.");
                        break;
                    }

                    if (_CacheFilename == null)
                    {
                        TraceTopics.Directories.error("Unable to make file name for contact directory write! parameters={}", _Parameters.ToString());
                        break;
                    }

                    TraceTopics.Directories.status("Writing cached directory: fileName={}, retryCount={}, parameters={}", _MigratedCacheFullPath, retryCount, _Parameters.ToString());

                    // Null server, directory or user strings make the HeaderData getter throw;
                    // that exception lands in the final catch-all.
                    var cdHeader = new ContactDirectoryHeader(_Parameters.Server, _Parameters.DirectoryId, _Parameters.User);
                    // A new Cryptor gives every write a fresh random AES key and IV, stored in
                    // wrapped form in the same file.
                    var cryptor = new Cryptor();

                    // File.Create truncates an existing file, so a write that fails part way
                    // leaves a short file; later reads then fail in their handlers and return an
                    // empty list.
                    using (var destinationStream = File.Create(_MigratedCacheFullPath))
                    {
                        var formatter = new BinaryFormatter();

                        // Header first, key second: ReadContactDirectoryImpl deserializes them in
                        // exactly this order.
                        formatter.Serialize(destinationStream, cdHeader.HeaderData);
                        TraceTopics.Directories.status("Writing cached directory header={}", cdHeader.ToString());
                        formatter.Serialize(destinationStream, cryptor.KeyData);

                        // Disposing the writer and then the CryptoStream at the end of these
                        // usings flushes the final PKCS7-padded block; a file closed before that
                        // cannot be decrypted.
                        using (var cs = new CryptoStream(destinationStream, cryptor.EncryptorTransform, CryptoStreamMode.Write))
                        using (var writer = new XmlTextWriter(cs, Encoding.UTF8))
                        {
                            writer.WriteStartDocument();
                            // Set after the declaration, the indenting still applies to every
                            // element written after it.
                            writer.Formatting = Formatting.Indented;
                            writer.WriteStartElement("ContactDirectory");
                            writer.WriteAttributeString("Revision", _Revision);
                            writer.WriteAttributeString("Name", directoryId);

                            foreach (var entry in contactList)
                            {
                                writer.WriteStartElement("Entry");
                                writer.WriteAttributeString("Id", entry.EntryId);

                                foreach (var property in entry.Fields)
                                {
                                    // The attribute name is "x" plus the key's integer value, so a
                                    // key with value 7 becomes "x7"; the invariant culture keeps
                                    // the digits plain ASCII for Enum.Parse on the way back.
                                    writer.WriteAttributeString(
                                        string.Format(CultureInfo.InvariantCulture, "x{0}", (int)property.Key), property.Value);
                                }

                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement();
                            writer.WriteEndDocument();
                            writer.Flush();
                        }
                    }
                }
                catch (CryptographicException ex)
                {
                    TraceTopics.Directories.exception(ex, "CryptographicException - fileName={}; parameters={}",
                        _MigratedCacheFullPath, _Parameters.ToString());
                }
                catch (PathTooLongException ex)
                {
                    TraceTopics.Directories.exception(ex, "PathTooLongException - fileName={}; parameters={}",
                        _MigratedCacheFullPath, _Parameters.ToString());
                }
                catch (IOException ex)
                {
                    TraceTopics.Directories.exception(ex, "IOException - fileName={}; parameters={}",
                        _MigratedCacheFullPath, _Parameters.ToString());
                    // Only I/O errors retry: at most ten attempts, with a 100 ms sleep before each
                    // retry.
                    retry = --retryCount > 0;
                    if (retry)
                    {
                        TraceTopics.Directories.status("Writing contact directory file trying again in {} ms: {}",
                            ContactDirectoryFileHelper.MaxRetrySleepMilliseconds, _MigratedCacheFullPath);
                        Thread.Sleep(ContactDirectoryFileHelper.MaxRetrySleepMilliseconds);
                    }
                }
                catch (IsolatedStorageException ex)
                {
                    TraceTopics.Directories.exception(ex, "IsolatedStorageException - fileName={}; parameters={}",
                        _MigratedCacheFullPath, _Parameters.ToString());
                }
                catch (XmlException ex)
                {
                    TraceTopics.Directories.exception(ex, "XmlException - fileName={}; parameters={}",
                        _MigratedCacheFullPath, _Parameters.ToString());
                }
                catch ( Exception ex )
                {
                    TraceTopics.Directories.exception(ex, "Exception - fileName={}; parameters={}",
                        _MigratedCacheFullPath, _Parameters.ToString());
                }
            }
            while (retry);
        }

        // Private methods ...
        private void TryPerformMigration()
        {
            // Migration is skipped when the migrated file already exists, FIPS mode is on, or the
            // folder cannot be found or created. Otherwise the isolated storage copy is read and
            // rewritten to the migrated path.
            if ( _CacheFilename == null )
            {
                TraceTopics.Directories.error("Unable to make file name for contact directory migration! parameters={}", _Parameters.ToString());
                return;
            }

            if ( File.Exists( _MigratedCacheFullPath ) )
            {
                TraceTopics.Session.status("Contact Directory File has already been migrated, no migration necessary.");
                return;
            }

            // When this returns, no migrated file is created, so reads find nothing until the
            // first write.
            if (Internal.EnvironmentUtilities.IsFipsEnabled)
            {
                TraceTopics.Session.status("FIPS is enabled, cannot perform migration.");
                return;
            }

            TraceTopics.Session.status("Contact Directory File has not been migrated, and FIPS is not enabled, performing migration.");

            if ( ContactDirectoryFileHelper.BaseMigrationPath == null )
            {
                TraceTopics.Directories.error("Unable to migrate the Contact Directory File, there was a problem getting the save folder path.");
                return;
            }

            // An empty list from the isolated storage read, for instance when no old copy exists,
            // is still written. That creates the migrated file, so every later construction skips
            // migration.
            if ( !ContactDirectoryFileHelper.EnsureBaseMigrationPathExists() )
            {
                TraceTopics.Directories.error("Unable to migrate the Contact Directory File, there was a problem creating the save folder path.");
                return;
            }

            // Read the contact directory file from isolated storage into memory.
            var contactList = ReadContactDirectoryFromIsolatedStorage();

            // Write the contact list into the file encrypted for the current user.
            WriteContactDirectoryImpl( _Parameters.DirectoryId, contactList);
        }

        /// <summary>
        /// "x7" passes; "x", "Id" and any name not starting with a lowercase x fail.
        /// </summary>
        private static bool IsPropertyAttribute(string nameToken)
        {
            // These should start with the property name - like "xA", so ignore anything that doesn't.
            // If the name is just "x" it's something else....
            return ((nameToken.Length >= 2) && (nameToken[0] == 'x'));
        }

        /// <summary>
        /// Turns an attribute such as "x7" with its value into a field keyed by ContactProperty 7.
        /// Undefined numbers and FormatException are skipped with a warning; other failures are
        /// rethrown.
        /// </summary>
        private static void AddPropertyAttribute( string nameToken, string propertyValue, ContactFields fields )
        {
            try
            {
                if (!IsPropertyAttribute(nameToken))
                {
                    return;
                }

                // The attribute's name is the property value of the contact property.
                string indexValue = nameToken.Substring(startIndex: 1);

                try
                {
                    // Enum.Parse accepts digits and member names alike, and a number with no
                    // matching member still parses. IsDefined then rejects it, so "x99" is skipped
                    // when 99 is not a member.
                    var propertyIndex = (ContactProperty)Enum.Parse(typeof(ContactProperty), indexValue);
                    if ( Enum.IsDefined( typeof( ContactProperty ), propertyIndex ) )
                    {
                        fields.Add(propertyIndex, propertyValue);
                    }
                    else
                    {
                        TraceTopics.Directories.warning("Unexpected ContactProperty value; skipping attribute: Name={} Value={}", nameToken, propertyValue);
                    }
                }
                catch (FormatException ex)
                {
                    TraceTopics.Directories.warning("Unexpected format; skipping attribute: Name={} Value={} - Message = {}", nameToken, propertyValue, ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Other failures, such as ArgumentException for text that is neither a number nor
                // a member name, are traced and rethrown, which ends the whole read.
                TraceTopics.Directories.exception(ex);
                throw;
            }
        }

        // Internal helper classes...
        private sealed class ByteArrayOnlyBinder : SerializationBinder
        {
            /// <summary>
            /// Type.GetType with false returns null for a name it cannot resolve, and that null
            /// falls through to the throw like any other disallowed type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(byte[][]) || type == typeof(byte[]))
                {
                    return type;
                }

                throw new SerializationException("Unexpected type in cached directory file: " + typeName);
            }
        }

        /// <summary>
        /// Holds the server, directory id and user written in plain form at the start of the file,
        /// so a read can check that the file belongs to its parameters.
        /// </summary>
        private class ContactDirectoryHeader
        {
            private string _Server      = string.Empty;
            private string _DirectoryId = string.Empty;
            private string _User        = string.Empty;

            public ContactDirectoryHeader( string server, string directoryId, string user )
            {
                _Server      = server;
                _DirectoryId = directoryId;
                _User        = user;
            }

            public ContactDirectoryHeader()
            {
            }

            public string Server
            { get { return _Server; } }

            public string DirectoryId
            { get { return _DirectoryId; } }

            public string User
            { get { return _User; } }

            public override string ToString()
            {
                return string.Format("Server={0}||DirectoryId={1}||User={2}", _Server, _DirectoryId, _User);
            }

            /// <summary>
            /// Three UTF-8 byte arrays in the fixed order server, directory, user; the setter
            /// decodes them by the same positions.
            /// </summary>
            public byte[][] HeaderData
            {
                get
                {
                    try
                    {
                        return new[]
                        {
                            Encoding.UTF8.GetBytes(_Server), 
                            Encoding.UTF8.GetBytes(_DirectoryId), 
                            Encoding.UTF8.GetBytes(_User) 
                        };
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Directories.exception(ex);
                        throw;
                    }
                }

                set
                {
                    try
                    {
                        var headerPair = value;
                        // Any other count leaves the fields at their previous values (empty for a
                        // new header), so the later sanity check warns instead of failing.
                        if (headerPair.Length == 3)
                        {
                            _Server = Encoding.UTF8.GetString(headerPair[0]);
                            _DirectoryId = Encoding.UTF8.GetString(headerPair[1]);
                            _User = Encoding.UTF8.GetString(headerPair[2]);
                        }
                        else
                        {
                            TraceTopics.Directories.error("CDHeader keys not set: Invalid pair of keys expected 3 got: {}",
                                headerPair.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Directories.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps one AES instance whose key and IV serve both transforms; a new instance starts
        /// with a key and IV the provider generates.
        /// </summary>
        private class Cryptor
        {
            private readonly AesCryptoServiceProvider _Aes;

            public Cryptor()
            {
                _Aes = new AesCryptoServiceProvider { Padding = PaddingMode.PKCS7 };
            }

            public ICryptoTransform EncryptorTransform
            {
                get { return _Aes.CreateEncryptor(); }
            }
            public ICryptoTransform DecryptorTransform
            {
                get { return _Aes.CreateDecryptor(); }
            }

            /// <summary>
            /// The getter wraps the key and IV with ProtectedData under CurrentUser scope; the
            /// setter unwraps them into the AES instance. Only the same Windows user can unwrap
            /// them.
            /// </summary>
            public byte[][] KeyData
            {
                get
                {
                    try
                    {
                        return new[]
                        {
                            Encrypt(_Aes.Key),
                            Encrypt(_Aes.IV)
                        };
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Directories.exception(ex);
                        throw;
                    }
                }

                set
                {
                    try
                    {
                        var keyPair = value;
                        // A wrong count leaves this instance's generated key in place, so
                        // decrypting the file's data with it will not recover the XML.
                        if (keyPair.Length == 2)
                        {
                            _Aes.Key = Decrypt(keyPair[0]);
                            _Aes.IV = Decrypt(keyPair[1]);
                        }
                        else
                        {
                            TraceTopics.Directories.error("Crypto keys not set: Invalid pair of keys expected 2 got: {}", 
                                keyPair.Length);
                        }
                    }
                    catch ( Exception ex )
                    {
                        TraceTopics.Directories.exception(ex);
                        throw;
                    }
                }
            }

            private static byte[] Encrypt(byte[] plainBytes)
            {
                try
                {
                    // No extra entropy is used, so the user's data protection key alone decides
                    // whether Unprotect succeeds.
                    return ProtectedData.Protect(plainBytes, null, DataProtectionScope.CurrentUser);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }

            private static byte[] Decrypt(byte[] cipherBytes)
            {
                try
                {
                    return ProtectedData.Unprotect(cipherBytes, null, DataProtectionScope.CurrentUser);
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }
    }
}
