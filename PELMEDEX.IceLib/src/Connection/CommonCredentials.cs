/*
 * Keeps a per-user, encrypted cache of StoredCredentials in one file under the application data
 * path, keyed by application name, with one key marked as the default. Every public read reloads
 * the file into the static dictionary while holding _LockObject, then picks an entry from it.
 * SetCredentials also reloads first, merges in the new entry, rebuilds the whole XML document and
 * writes it back. The file is XML with version and default attributes on its root, encrypted with
 * DPAPI for the current user and stored as Base64 text. Load failures and file write failures are
 * traced rather than thrown; SetCredentials wraps errors from its own steps in IceLibException.
 */
namespace PELMEDEX.IceLib.Connection
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Xml;

    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// This class retrieves, creates, and updates stored credentials.
    /// </summary>
    public static class CommonCredentials
    {
        /// <summary>
        /// Shared by all callers. PopulateFromXml only adds or overwrites entries and nothing here
        /// removes them, so entries seen in earlier loads or saves stay for the life of the
        /// process.
        /// </summary>
        private static readonly Dictionary<string, StoredCredentials> _CredentialsDictionary = new Dictionary<string, StoredCredentials>();
        /// <summary>
        /// Application name of the default entry. It is reset to empty at the start of each
        /// PopulateFromXml and then set from the root's default attribute.
        /// </summary>
        private static string _DefaultCredentialsKey = string.Empty;
        /// <summary>
        /// Guards the dictionary and the default key within this process. Each public method holds
        /// it across both the reload and the lookup, so another thread cannot replace the default
        /// key between the two.
        /// </summary>
        private static readonly object _LockObject = new object();
        /// <summary>
        /// Highest file format version accepted on load, and the version written into every saved
        /// file.
        /// </summary>
        private static readonly int _Version = 1;
        private static readonly string _FileLocation = Path.Combine(PathUtilities.GetApplicationDataPath(), "Example Vendor", "creds");
        /// <summary>
        /// Both reading and writing make up to five attempts, with a 10 ms pause between them and
        /// no pause after the last one.
        /// </summary>
        private const int _FileOpenAttempts = 5;
        private const int _FileWaitTime = 10;

        // Salt to protect the files encryption
        private const string _Entropy = "<CREDENTIAL_ENTROPY_PLACEHOLDER>";
        /// <summary>
        /// Element and attribute names that PopulateFromXml reads and SetCredentials writes; the
        /// two must stay in step.
        /// </summary>
        private const string _XmlRoot = "CommonCredentials";
        private const string _XmlVersion = "version";
        private const string _XmlDefault = "default";

        #region Load methods

        /// <summary>
        /// Opens, reads, and loads the credential file from the disk.
        /// </summary>
        /// <returns>True if there was a credential file and it was loaded</returns>
        private static bool LoadFromFile()
        {
            bool result;

            try
            {
                // An empty result covers a missing file, an empty file and content that failed to
                // decrypt. All of these are treated as nothing to load.
                string fileContents = GetCredentialFileContents();
                if (!string.IsNullOrEmpty(fileContents))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities named in
                    // the document.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(fileContents);
                    result = PopulateFromXml(xmlDoc);
                }
                else
                {
                    TraceTopics.Session.note("The credential file is empty or does not exist, nothing was retrieved");
                    result = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure here is traced and reported as false rather than thrown. This
                // includes malformed XML, a non-numeric version or a failing StoredCredentials
                // constructor.
                TraceTopics.Session.exception(ex);
                result = false;
            }

            if (result)
            {
                TraceTopics.Session.status("Successfully loaded the stored credentials cache.");
            }
            else
            {
                TraceTopics.Session.status("Unable to load the stored credentials cache.");
            }

            return result;
        }

        private static bool PopulateFromXml(XmlDocument xmlDoc)
        {
            bool result;

            XmlElement xmlRoot = xmlDoc.DocumentElement;
            int version = 0;
            _DefaultCredentialsKey = string.Empty;

            foreach (XmlAttribute attr in xmlRoot.Attributes)
            {
                if (_XmlVersion == attr.Name)
                {
                    // A non-numeric value throws FormatException, which LoadFromFile catches.
                    version = Convert.ToInt32(attr.Value);
                }

                if (_XmlDefault == attr.Name)
                {
                    _DefaultCredentialsKey = attr.Value;
                }
            }

            // A missing version attribute leaves 0. A file written with version 2 exceeds _Version
            // 1. Both are rejected, while version 1 passes. The default key read above stays set
            // even when the file is rejected.
            if (_Version < version || version == 0)
            {
                TraceTopics.Session.note("Incompatible Common Credentials version.  Unable to load stored credentials. Expected: {}, Actual: {}", _Version, version);
                result = false;
            }
            else
            {
                // Only direct children of the root with StoredCredentials' element name are read,
                // and each is parsed by the StoredCredentials constructor.
                XmlNodeList nodeList = xmlRoot.SelectNodes("./" + StoredCredentials._XmlRoot);

                foreach (XmlNode node in nodeList)
                {
                    var creds = new StoredCredentials(node);
                    // Entries are keyed by ApplicationName, so a later node with the same name
                    // replaces an earlier one.
                    _CredentialsDictionary[creds.ApplicationName] = creds;
                }

                result = true;
            }

            return result;
        }

        #endregion

        #region Get methods

        /// <summary>
        /// This method fetches the application credentials.
        /// The default application is used if it exists; otherwise, null is returned.
        /// </summary>
        /// <returns>Application credentials.</returns>
        public static StoredCredentials GetCredentials()
        {
            StoredCredentials storedCredentials;

            lock (_LockObject)
            {
                // Because of short-circuiting, a failed load returns null without any lookup, even
                // if the dictionary still holds entries from an earlier load.
                if (!LoadFromFile() || !_CredentialsDictionary.TryGetValue(_DefaultCredentialsKey, out storedCredentials))
                {
                    storedCredentials = null;
                }
            }

            return storedCredentials;
        }

        /// <summary>
        /// This method fetches the application credentials.  It based upon the preference it will return the application,
        /// default, one of any, or most recently loaded credential based upon the accepted credentials
        /// </summary>
        /// <param name="applicationName">Name of the application to which the credential pertains.</param>
        /// <param name="acceptedCreds">The accepted credentials the method will fall back upon and accept.</param>
        /// <param name="preference">The preferred loading credential.</param>
        /// <returns>Application credentials.</returns>
        public static StoredCredentials GetCredentials(string applicationName, LoadFlags acceptedCreds, LoadPreference preference)
        {
            Guard.ArgumentNotNull(applicationName, "applicationName");
            StoredCredentials storedCredentials = null;
            DateTime lastUpdated;

            lock (_LockObject)
            {
                if (LoadFromFile())
                {
                    // Newest scans every entry. Application, and any other preference value, tries
                    // a fixed order instead: the named application, then the default, then any
                    // other application.
                    switch (preference)
                    {
                        case LoadPreference.Newest:
                            // DateTime(0) is the smallest DateTime, so the first accepted entry
                            // with a later Updated value wins the first comparison.
                            lastUpdated = new DateTime(0);

                            foreach (var kvp in _CredentialsDictionary)
                            {
                                // The comparison is strict, so among entries with equal Updated
                                // values the one enumerated first is kept.
                                if (lastUpdated < kvp.Value.Updated)
                                {
                                    // Because && binds tighter than ||, the test reads as: Any; or
                                    // Application with a matching key; or Default with the default
                                    // key; or OtherApplications with a different key. Example:
                                    // with flags Default|OtherApplications, where A is the
                                    // requested application and newer, and B is the default and
                                    // older, B is returned, because A matches neither flag.
                                    if (((acceptedCreds & LoadFlags.Any) == LoadFlags.Any)
                                        || (((acceptedCreds & LoadFlags.Application) == LoadFlags.Application) && (kvp.Key == applicationName)
                                            ||
                                            (((acceptedCreds & LoadFlags.Default) == LoadFlags.Default) && (kvp.Key == _DefaultCredentialsKey)
                                             || ((acceptedCreds & LoadFlags.OtherApplications) == LoadFlags.OtherApplications)
                                                && (kvp.Key != applicationName))))
                                    {
                                        storedCredentials = kvp.Value;
                                        lastUpdated = kvp.Value.Updated;
                                    }
                                }
                            }

                            break;

                        case LoadPreference.Application:
                        default:
                            // Each level is tried only when its flag is set and the previous level
                            // missed. A failed TryGetValue leaves storedCredentials null before
                            // the next level is tried.
                            if (((acceptedCreds & LoadFlags.Application) != LoadFlags.Application)
                                || (_CredentialsDictionary.TryGetValue(applicationName, out storedCredentials) == false))
                            {
                                if (((acceptedCreds & LoadFlags.Default) != LoadFlags.Default)
                                    || (_CredentialsDictionary.TryGetValue(_DefaultCredentialsKey, out storedCredentials) == false))
                                {
                                    if (((acceptedCreds & LoadFlags.OtherApplications) != LoadFlags.OtherApplications)
                                        || (TryGetOtherApplicationCredentials(applicationName, out storedCredentials) == false))
                                    {
                                        storedCredentials = null;
                                    }
                                }
                            }

                            break;
                    }
                }
            }

            return storedCredentials;
        }

        /// <summary>
        /// This method fetches the application credentials.  If the supplied application name does not exist
        /// or there are no credentials, it will return null.
        /// </summary>
        /// <param name="applicationName">Application credential to get.</param>
        /// <returns>Application credentials.</returns>
        public static StoredCredentials GetCredentials(string applicationName)
        {
            StoredCredentials storedCredentials;

            lock (_LockObject)
            {
                Guard.ArgumentNotNull(applicationName, "applicationName");

                if (!LoadFromFile() || !_CredentialsDictionary.TryGetValue(applicationName, out storedCredentials))
                {
                    storedCredentials = null;
                }
            }

            return storedCredentials;
        }

        /// <summary>
        /// Returns the first entry in the dictionary's enumeration order whose key differs from
        /// applicationName. When several entries qualify, which one is returned depends on that
        /// order.
        /// </summary>
        private static bool TryGetOtherApplicationCredentials(string applicationName, out StoredCredentials storedCredentials)
        {
            foreach (var kvp in _CredentialsDictionary)
            {
                if (kvp.Key != applicationName)
                {
                    storedCredentials = kvp.Value;
                    return true;
                }
            }

            storedCredentials = null;
            return false;
        }

        #endregion

        #region Save methods

        /// <summary>
        /// Creates a XML document from the credentials, encrypts, and saves the file to disk.
        /// </summary>
        /// <param name="credentials">Credentials to be saved.</param>
        /// <param name="setAsDefault">Set this set of credentials as the default.</param>
        /// <exception cref="ArgumentException">The host settings are null.</exception>
        /// <exception cref="IceLibException">An error saving or encrypting the credentials</exception>
        public static void SetCredentials(StoredCredentials credentials, bool setAsDefault)
        {
            // The outer catch traces every exception and rethrows it unchanged. The argument
            // checks throw before the inner try, so their exceptions reach the caller unwrapped.
            try
            {
                Guard.ArgumentNotNull(credentials, "credentials");

                if (credentials.HostSettings == null)
                {
                    throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"), "HostSettings"));
                }

                StringWriter sw = null;
                try
                {
                    lock (_LockObject)
                    {
                        // Reloading first merges in the entries already on disk, so saving one
                        // application does not drop the others. The result is ignored: a missing
                        // or unreadable file means only what is held in memory gets written.
                        LoadFromFile();

                        // set the updated date so that save stored credentials can configure things
                        credentials.Updated = DateTime.Now;
                        // An existing entry for the same application is replaced, so each
                        // application has at most one stored entry.
                        _CredentialsDictionary[credentials.ApplicationName] = credentials;

                        // When no default is known, for example after a load that found no file,
                        // the entry being saved becomes the default even if setAsDefault is false.
                        if (setAsDefault || _DefaultCredentialsKey.Length == 0)
                        {
                            _DefaultCredentialsKey = credentials.ApplicationName;
                            TraceTopics.Session.status("Setting default credentials to: {}.", credentials.ApplicationName);
                        }

                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement xmlRoot = xmlDoc.CreateElement(_XmlRoot);
                        XmlAttribute xmlAtr = xmlDoc.CreateAttribute(_XmlVersion);

                        xmlAtr.Value = _Version.ToString();
                        xmlRoot.SetAttributeNode(xmlAtr);

                        xmlAtr = xmlDoc.CreateAttribute(_XmlDefault);
                        xmlAtr.Value = _DefaultCredentialsKey;
                        xmlRoot.SetAttributeNode(xmlAtr);

                        // The whole dictionary is serialized on each call, so the file is
                        // rewritten in full every time.
                        foreach (var key in _CredentialsDictionary.Keys)
                        {
                            _CredentialsDictionary[key].AddXml(ref xmlRoot);
                        }

                        xmlDoc.AppendChild(xmlRoot);

                        sw = new StringWriter(new StringBuilder());
                        xmlDoc.Save(sw);

                        // SetCredentialFileContents traces and returns on encryption, directory or
                        // write failures instead of throwing. Those failures therefore do not
                        // reach the catch below, and the caller is not told.
                        SetCredentialFileContents(sw.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Errors from reloading, building or serializing the XML reach the caller as
                    // IceLibException, with the original as the inner exception.
                    throw new IceLibException(Localization.LoadStringWithThreadCulture("SET_STORED_CREDENTIALS_ERROR"), ex);
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Opens and reads the contents of the credential file into a string.
        /// </summary>
        /// <returns>Unencrypted contents of the file.</returns>
        private static string GetCredentialFileContents()
        {
            // Holds the Base64 text read from disk, then the decrypted XML after success. It is
            // reset to empty when decryption fails.
            string encryptedString = string.Empty;

            if (File.Exists(_FileLocation))
            {
                int attempts = 0;
                bool fileRead = false;

                // Because attempts++ is evaluated before the body runs, the loop runs at most five
                // times.
                while ((attempts++ < _FileOpenAttempts) && !fileRead)
                {
                    try
                    {
                        TextReader tr = File.OpenText(_FileLocation);
                        encryptedString = tr.ReadToEnd();
                        tr.Close();

                        if (!string.IsNullOrEmpty(encryptedString))
                        {
                            try
                            {
                                byte[] fileEncryptionEntropySalt = Encoding.UTF8.GetBytes(_Entropy);
                                var encryptedBytes = Convert.FromBase64String(encryptedString);

                                // Decryption needs the same entropy bytes and CurrentUser scope
                                // that SetCredentialFileContents used to encrypt. A file written
                                // under another user account, or with other entropy, fails here.
                                var decryptedBytes = ProtectedData.Unprotect(encryptedBytes, fileEncryptionEntropySalt, DataProtectionScope.CurrentUser);
                                encryptedString = Encoding.UTF8.GetString(decryptedBytes);
                            }
                            catch (CryptographicException ex)
                            {
                                TraceTopics.Session.exception(ex, "Caught CryptographicException while decrypting credential file.");
                                // A decryption failure still sets fileRead, so it is not retried
                                // and the caller receives empty content.
                                encryptedString = string.Empty;
                            }
                            catch (Exception ex)
                            {
                                TraceTopics.Session.exception(ex, "Error decrypting credential file.");
                                encryptedString = string.Empty;
                            }
                        }

                        fileRead = true;
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.verbose("Exception received while attempting to open credential file, retrying: {}", ex.Message);

                        // There is no pause after the fifth failed attempt; the loop simply ends.
                        if (attempts < _FileOpenAttempts)
                        {
                            Thread.Sleep(_FileWaitTime);
                            encryptedString = string.Empty;
                        }
                    }
                }
            }

            return encryptedString;
        }

        /// <summary>
        /// Encrypts the credentials and saves them to disk.
        /// The function will retry the amount of attempts specified every specified wait seconds.
        /// </summary>
        /// <param name="contents">Credentials to be encrypted and saved xml string.</param>
        private static void SetCredentialFileContents(string contents)
        {
            try
            {
                // Encrypted with the same entropy bytes and scope that GetCredentialFileContents
                // uses to decrypt.
                byte[] credPlainContent = Encoding.UTF8.GetBytes(contents);
                byte[] fileEncryptionEntropySalt = Encoding.UTF8.GetBytes(_Entropy);

                var encryptedBytes = ProtectedData.Protect(credPlainContent, fileEncryptionEntropySalt, DataProtectionScope.CurrentUser);

                // Stored as a single line of Base64 so the file can be read back as text with
                // ReadToEnd.
                contents = Convert.ToBase64String(encryptedBytes, Base64FormattingOptions.None);
            }
            catch (CryptographicException ex)
            {
                TraceTopics.Session.exception(ex, "CryptographicException caught while encrypting the credential file");
                // Returning here writes nothing, so the file already on disk is left unchanged.
                return;
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Encrypting of the credential file failed with a general error");
                return;
            }

            try
            {
                string dir = Path.GetDirectoryName(_FileLocation);
                if (!Directory.Exists(dir))
                {
                    TraceTopics.Session.status("The directory where credentials are stored does not exist. Attempting to create '{}'", dir);
                    // Creates any missing parent folders of the credential file's location as
                    // well.
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Unable to create directory for credentials. No credentials were saved.");
                return;
            }

            int attempts = 0;
            bool filesaved = false;

            while ((attempts++ < _FileOpenAttempts) && !filesaved)
            {
                try
                {
                    // Passing false truncates and overwrites the file rather than appending to it.
                    var sw = new StreamWriter(_FileLocation, false, Encoding.UTF8);
                    sw.Write(contents);
                    sw.Close();
                    filesaved = true;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.status("Exception received while attempting to open credential file for writing, waiting and retrying: {}", ex.Message);

                    if (attempts < _FileOpenAttempts)
                    {
                        Thread.Sleep(_FileWaitTime);
                    }
                }
            }

            // After five failed opens, the old file, if any, is left as it was.
            if (!filesaved)
            {
                TraceTopics.Session.status("Retrying failed while trying to write stored credentials.  No credentials were saved.");
                return;
            }

            TraceTopics.Session.status("Successfully wrote stored credentials file.");
        }

        #endregion
    }
}
