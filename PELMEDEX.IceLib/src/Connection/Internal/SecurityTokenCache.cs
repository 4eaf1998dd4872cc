/*
 * Caches security tokens keyed by endpoint, auth provider context and user name. The tokens live
 * in a process-wide dictionary and in a per-user file that is DPAPI-protected for the current user
 * and Base64-encoded. Every public call takes the one lock and first reloads the file into the
 * dictionary, so entries written by another process are merged in before a read or a change.
 * SetToken and ClearToken then rewrite the whole file from the dictionary. Loading runs file text,
 * decryption, XML parsing and PopulateFromXml; saving reverses this through SaveToFile and
 * SetTokensFileContents. Failures are traced and swallowed, except a null context passed to
 * TryGetToken.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using System.Xml.XPath;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.Security;
    using IceLib;

    internal static class SecurityTokenCache
    {
        /// <summary>
        /// Written to the root's version attribute. PopulateFromXml rejects a file whose version is
        /// missing (0) or greater than this.
        /// </summary>
        private const int _Version = 1;
        /// <summary>
        /// Read and write loops each make up to this many attempts, sleeping _FileWaitTime
        /// milliseconds between failed ones.
        /// </summary>
        private const int _FileOpenAttempts = 5;
        private const int _FileWaitTime = 10;
        /// <summary>
        /// Passed as extra entropy to both Protect and Unprotect. The value must stay the same on
        /// both sides, or existing files no longer decrypt.
        /// </summary>
        private const string _Entropy = "ENTROPY_PLACEHOLDER";
        private const string _XmlRoot = "Tokens";
        private const string _XmlVersion = "version";
        private const string _XmlTokenMappingTag = "TokenMapping";
        private const string _XmlHostTag = "Host";
        private const string _XmlPortTag = "Port";
        private const string _XmlProviderIdTag = "ProviderId";
        private const string _XmlAuthenticationFieldsTag = "AuthenticationFields";
        private const string _XmlUserNameTag = "UserName";
        private const string _XmlTokenTag = "Token";
        private const string _XmlTokenExpirationTag = "Expiration";
        /// <summary>
        /// Guards _TokensDictionary and the file across all public calls. The private helpers
        /// assume the caller already holds it.
        /// </summary>
        private static readonly object _LockObject = new object();
        /// <summary>
        /// SecurityTokenContext overrides Equals and GetHashCode over its members, so a context
        /// rebuilt from the file finds the same entry as an equal context supplied by a caller.
        /// </summary>
        private static readonly Dictionary<SecurityTokenContext, SecurityTokenDetails> _TokensDictionary = new Dictionary<SecurityTokenContext, SecurityTokenDetails>();
        /// <summary>
        /// Computed once, on first use of the class, under the application data path.
        /// </summary>
        private static readonly string _FileLocation = Path.Combine(PathUtilities.GetApplicationDataPath(), @"Sample Vendor\tokens");

        /// <summary>
        /// Returns true with the cached token only if the file loads and holds an entry for the
        /// context whose expiry is still ahead. If the load fails (missing file, bad version,
        /// decryption error), entries already in memory are not consulted at all.
        /// </summary>
        public static bool TryGetToken(SecurityTokenContext tokenContext, out SecureString token)
        {
            var result = false;
            token = null;
            lock (_LockObject)
            {
                Guard.ArgumentNotNull(tokenContext, "tokenContext");

                if (LoadFromFile())
                {
                    SecurityTokenDetails details;

                    if (_TokensDictionary.TryGetValue(tokenContext, out details))
                    {
                        // File entries are filtered for expiry on load, but a token set in this
                        // process may have expired since then. The test is strict, so a token
                        // expiring exactly now is not returned.
                        if (details.TokenExpirationUtc > DateTime.UtcNow)
                        {
                            token = details.Token;
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        public static void SetToken(SecurityTokenContext tokenContext, SecureString token, DateTime tokenExpirationUtc)
        {
            try
            {
                Guard.ArgumentNotNull(tokenContext, "tokenContext");
                Guard.ArgumentNotNull(token, "token");

                // SaveToFile writes the endpoint's host and port for every entry, so a context
                // without an endpoint is refused here.
                if (tokenContext.Endpoint == null)
                {
                    throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"), "tokenContext"));
                }

                // Errors from loading, saving or the dictionary are traced by this inner catch.
                // Argument errors fall to the outer catch. Neither kind reaches the caller.
                try
                {
                    lock (_LockObject)
                    {
                        // Reloading first keeps tokens saved by other processes when the whole
                        // file is rewritten below. The result is ignored, so a missing or
                        // unreadable file is simply replaced.
                        LoadFromFile();
                        TraceTopics.Session.note("Updating security token in cache.");
                        var details = new SecurityTokenDetails(token, tokenExpirationUtc);
                        // The indexer overwrites any existing token for an equal context.
                        _TokensDictionary[tokenContext] = details;
                        SaveToFile();
                    }
                }
                catch (Exception e1)
                {
                    TraceTopics.Session.note("Error setting security token.\nException={} [{}]", e1.Message, e1.GetType().FullName);
                }
            }
            catch (Exception e2)
            {
                TraceTopics.Session.exception(e2);
            }
        }

        public static void ClearToken(SecurityTokenContext tokenContext)
        {
            try
            {
                Guard.ArgumentNotNull(tokenContext, "tokenContext");

                if (tokenContext.Endpoint == null)
                {
                    throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"), "tokenContext"));
                }

                try
                {
                    lock (_LockObject)
                    {
                        // Removing an absent context changes nothing, but the file is still
                        // rewritten from the reloaded dictionary.
                        LoadFromFile();
                        TraceTopics.Session.note("Clearing security token in cache.");
                        _TokensDictionary.Remove(tokenContext);
                        SaveToFile();
                    }
                }
                catch (Exception e1)
                {
                    TraceTopics.Session.note("Error clearing security token.\nException={} [{}]", e1.Message, e1.GetType().FullName);
                }
            }
            catch (Exception e2)
            {
                TraceTopics.Session.exception(e2);
            }
        }

        /// <summary>
        /// Returns true only when non-empty decrypted text parses as XML and PopulateFromXml
        /// accepts it. A missing or empty file, a decryption failure (returned as empty text),
        /// malformed XML and a version mismatch all give false. The dictionary is never cleared
        /// here, only added to or overwritten.
        /// </summary>
        private static bool LoadFromFile()
        {
            bool result;

            try
            {
                var content = GetTokensFileContents();
                if (!string.IsNullOrEmpty(content))
                {
                    using (var stringReader = new StringReader(content))
                    using (var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        var xpathDocument = new XPathDocument(xmlReader);
                        var navigator = xpathDocument.CreateNavigator();
                        result = PopulateFromXml(navigator);
                    }
                }
                else
                {
                    TraceTopics.Session.note("The security tokens file is empty or does not exist, nothing was retrieved");
                    result = false;
                }
            }
            catch (Exception e)
            {
                TraceTopics.Session.status("Error retrieving security tokens.\nException={} [{}]", e.Message, e.GetType().FullName);
                result = false;
            }

            if (result)
            {
                TraceTopics.Session.status("Successfully loaded the security tokens cache.");
            }
            else
            {
                TraceTopics.Session.status("Unable to load the security tokens cache.");
            }

            return result;
        }

        /// <summary>
        /// Writes every dictionary entry as a TokenMapping element under a versioned Tokens root,
        /// with no XML declaration, then hands the text to SetTokensFileContents. Errors are traced
        /// only, so after a failed save the dictionary holds the change but the file does not.
        /// </summary>
        private static void SaveToFile()
        {
            try
            {
                var stringWriter = new StringBuilder();
                var xmlWriterSettings = new XmlWriterSettings();   
                xmlWriterSettings.OmitXmlDeclaration = true;
				
                using (var xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings))
                {
                    xmlWriter.WriteStartElement(_XmlRoot);
                    xmlWriter.WriteAttributeString(_XmlVersion, _Version.ToString(CultureInfo.InvariantCulture));

                    foreach (var pair in _TokensDictionary)
                    {
                        var tokenContext = pair.Key;
                        var details = pair.Value;
                        var securityToken = details.Token;
                        var tokenExpiration = details.TokenExpirationUtc;

                        xmlWriter.WriteStartElement(_XmlTokenMappingTag);
                        xmlWriter.WriteAttributeString(_XmlHostTag, null, tokenContext.Endpoint.Host);

                        // Port and expiry use the invariant culture so that PopulateFromXml parses
                        // them back the same way on any locale.
                        var port = tokenContext.Endpoint.Port.ToString(CultureInfo.InvariantCulture);
                        xmlWriter.WriteAttributeString(_XmlPortTag, null, port);

                        xmlWriter.WriteAttributeString(_XmlProviderIdTag, null, tokenContext.ProviderContext.Id);

                        // The authentication fields are flattened to one string attribute here and
                        // restored with ToAuthenticationFields on load.
                        var authenticationFields = AuthProviderContext.FromAuthenticationFields(tokenContext.ProviderContext.AuthenticationFields).ToString();
                        xmlWriter.WriteAttributeString(_XmlAuthenticationFieldsTag, null, authenticationFields);

                        xmlWriter.WriteAttributeString(_XmlUserNameTag, null, tokenContext.UserName);

                        // The token is written as plain text into this XML string. The whole
                        // document is encrypted afterwards, in SetTokensFileContents.
                        xmlWriter.WriteElementString(_XmlTokenTag, securityToken.ConvertToUnsecureString());

                        // The "u" pattern ends in Z and is read back with AssumeUniversal and
                        // AdjustToUniversal, so the value round-trips as UTC.
                        var expiration = tokenExpiration.ToString("u", CultureInfo.InvariantCulture);
                        xmlWriter.WriteElementString(_XmlTokenExpirationTag, expiration);
                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndElement();
                }

                SetTokensFileContents(stringWriter.ToString());
                TraceTopics.Session.status("Successfully saved the security tokens cache.");
            }
            catch (Exception e)
            {
                TraceTopics.Session.status("Error storing security tokens.\nException={} [{}]", e.Message, e.GetType().FullName);
            }
        }

        /// <summary>
        /// Adds entries from the Tokens root to the dictionary. It returns false for a null
        /// navigator, a missing root or an unsupported version; otherwise it returns true, even
        /// when every entry was skipped.
        /// </summary>
        private static bool PopulateFromXml(XPathNavigator navigator)
        {
            if (navigator == null)
            {
                return false;
            }

            bool result;

            var rootNode = navigator.SelectSingleNode(_XmlRoot);
            if (rootNode == null)
            {
                return false;
            }

            // A missing version stays 0 and is rejected; 1 is accepted; 2 is rejected. A
            // non-numeric value throws from Convert.ToInt32, which LoadFromFile catches and
            // reports as a failed load.
            var version = 0;
            var versionString = rootNode.GetAttribute(_XmlVersion, string.Empty);
            if (!string.IsNullOrEmpty(versionString))
            {
                version = Convert.ToInt32(versionString);
            }

            // Currently we only support reading version 1.
            if (_Version < version || version == 0)
            {
                TraceTopics.Session.note("Incompatible Tokens version.  Unable to load security tokens. Expected: '{}', Actual: '{}'", _Version, version);
                result = false;
            }
            else
            {
                var tokenMappings = rootNode.Select(_XmlTokenMappingTag);
                foreach (XPathNavigator tokenNode in tokenMappings)
                {
                    var host = tokenNode.GetAttribute(_XmlHostTag, string.Empty);
                    var portString = tokenNode.GetAttribute(_XmlPortTag, string.Empty);
                    var providerId = tokenNode.GetAttribute(_XmlProviderIdTag, string.Empty);
                    var authenticationFieldsString = tokenNode.GetAttribute(_XmlAuthenticationFieldsTag, string.Empty);
                    var userName = tokenNode.GetAttribute(_XmlUserNameTag, string.Empty);

                    // A mapping without a Token element keeps an empty SecureString.
                    var securityToken = new SecureString();
                    var stNode = tokenNode.SelectSingleNode(_XmlTokenTag);
                    if (stNode != null)
                    {
                        securityToken = stNode.Value.ConvertToSecureString();
                    }

                    string expirationString = null;
                    var expNode = tokenNode.SelectSingleNode(_XmlTokenExpirationTag);
                    if (expNode != null)
                    {
                        expirationString = expNode.Value;
                    }

                    DateTime expiration;
                    // Entries with no Expiration, or one that does not parse, are skipped without
                    // a trace. The style flags produce a UTC value that can be compared with
                    // DateTime.UtcNow.
                    if (!string.IsNullOrEmpty(expirationString) && DateTime.TryParse(expirationString, CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expiration))
                    {
                        // An expired entry in the file is skipped, but an in-memory entry for the
                        // same context is left untouched.
                        if (expiration <= DateTime.UtcNow)
                        {
                            TraceTopics.Session.status("Token expired, so skipping token: '{}'", expiration);
                            continue;
                        }

                        var authenticationFields = AuthProviderContext.ToAuthenticationFields(authenticationFieldsString);

                        int port;
                        // A missing or non-numeric port falls back to 3952.
                        if (!int.TryParse(portString, NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
                        {
                            port = 3952;
                        }

                        var hostEndpoint = new HostEndpoint(host, port);
                        var providerContext = new AuthProviderContext(providerId, authenticationFields);
                        var tokenContext = new SecurityTokenContext(hostEndpoint, providerContext, userName);

                        var details = new SecurityTokenDetails(securityToken, expiration);
                        // Overwrites any in-memory entry for an equal context, so the file's value
                        // wins over what this process held.
                        _TokensDictionary[tokenContext] = details;
                    }
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the decrypted XML text, or empty when the file is missing, empty, fails to
        /// decrypt, or cannot be opened within the allowed attempts. Decryption errors are not
        /// retried: they reset the result to empty and still count as success, which ends the loop.
        /// </summary>
        private static string GetTokensFileContents()
        {
            var result = string.Empty;
            if (File.Exists(_FileLocation))
            {
                // I would just use a FileShare mode that allowed for shared reading/writing, but since
                // writing will delete and recreate the file you can't guarantee that someone doesn't already 
                // have the file open for writing.
                var tryCount = 0;
                var succeeded = false;
                // tryCount++ is a post-increment, so the body sees tryCount 1 to 5. After the
                // fifth failure, tryCount < _FileOpenAttempts is false, so there is no final
                // sleep.
                while (tryCount++ < _FileOpenAttempts && !succeeded)
                {
                    try
                    {
                        using (var sr = File.OpenText(_FileLocation))
                        {
                            result = sr.ReadToEnd();
                        }

                        if (!string.IsNullOrEmpty(result))
                        {
                            try
                            {
                                // The file holds Base64 of bytes protected for the current Windows
                                // user. Content protected for another user fails here and is
                                // treated as empty.
                                var bArr = ProtectedData.Unprotect(Convert.FromBase64String(result), Encoding.UTF8.GetBytes(_Entropy), DataProtectionScope.CurrentUser);
                                result = Encoding.UTF8.GetString(bArr);
                            }
                            catch (CryptographicException e)
                            {
                                TraceTopics.Session.exception(e, "Caught CryptographicException while decrypting security tokens file.");
                                result = string.Empty;
                            }
                            catch (Exception e)
                            {
                                TraceTopics.Session.exception(e, "Error decrypting security tokens file.");
                                result = string.Empty;
                            }
                        }

                        succeeded = true;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Session.verbose("Exception received while attempting to open security tokens file, retrying: {}", e.Message);
                        if (tryCount < _FileOpenAttempts)
                        {
                            Thread.Sleep(_FileWaitTime);
                            result = string.Empty;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Encrypts the text, makes sure the folder exists, then overwrites the file. Each stage
        /// abandons the save with only a trace if it fails, and the caller is never told.
        /// </summary>
        private static void SetTokensFileContents(string contents)
        {
            // At this point contents is an xml document with all security tokens
            try
            {
                // Uses the same entropy and CurrentUser scope as the Unprotect call in
                // GetTokensFileContents, so the two stay a matching pair.
                var contentBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(contents), Encoding.UTF8.GetBytes(_Entropy), DataProtectionScope.CurrentUser);
                contents = Convert.ToBase64String(contentBytes, Base64FormattingOptions.None);
            }
            catch (CryptographicException e)
            {
                TraceTopics.Session.exception(e, "CryptographicException caught while encrypting the security tokens file");
                return;
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e, "Encrypting of the security tokens file failed with a general error");
                return;
            }

            try
            {
                // Make the directory path to the tokens file if it doesn't exist.
                var parentFolder = Path.GetDirectoryName(_FileLocation);
                if ((parentFolder != null) && !Directory.Exists(parentFolder))
                {
                    TraceTopics.Session.status("The directory where security tokens are stored does not exist. Attempting to create '{}'", parentFolder);
                    Directory.CreateDirectory(parentFolder);
                }
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e, "Unable to create directory for security tokens. No security tokens were saved.");
                return;
            }

            var tryCount = 0;
            var succeeded = false;
            // Same retry pattern as reading: up to five attempts, with a short sleep after each
            // failure except the last.
            while (tryCount++ < _FileOpenAttempts && !succeeded)
            {
                try
                {
                    // append is false, so the file is truncated and replaced whole on every save.
                    using (TextWriter tw = new StreamWriter(_FileLocation, false, Encoding.UTF8))
                    {
                        tw.Write(contents);
                    }

                    succeeded = true;
                }
                catch (Exception e)
                {
                    TraceTopics.Session.status("Exception received while attempting to open security tokens file for writing, waiting and retrying: {}", e.Message);
                    if (tryCount < _FileOpenAttempts)
                    {
                        Thread.Sleep(_FileWaitTime);
                    }
                }
            }

            if (!succeeded)
            {
                TraceTopics.Session.status("Retrying failed while trying to write security tokens.  No security tokens were saved.");
                return;
            }

            TraceTopics.Session.status("Successfully wrote security tokens file.");
        }

        /// <summary>
        /// Pairs a token with its UTC expiry. The SecureString is stored and handed out by
        /// reference, so the cache and TryGetToken callers share one instance.
        /// </summary>
        private class SecurityTokenDetails
        {
            public SecurityTokenDetails(SecureString token, DateTime tokenExpirationUtc)
            {
                Token = token;
                TokenExpirationUtc = tokenExpirationUtc;
            }

            public SecureString Token { get; private set; }
            public DateTime TokenExpirationUtc { get; private set; }
        }
    }
}
