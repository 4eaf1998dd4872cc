namespace PELMEDEX.IceLib.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;
    using PELMEDEX.IceLib.Configuration.Internal.Messages;
    using PELMEDEX.ThinBridge;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// These helpers read the server's XML reply into response info records and turn any reported
    /// problem into an exception.
    /// </summary>
    internal static class StreamConfigurationResponseInformation
    {
        /// <summary>
        /// Reads the response information and throws if it holds an error.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="reader">The reader.</param>
        public static void ReadAndThrowIfError<TPropertyEnum>(CultureInfo cultureInfo, NotifierReader reader) where TPropertyEnum : struct
        {
            // Any exception is traced and then rethrown unchanged with throw, which keeps the
            // original stack trace.
            try
            {
                // Read the list of responses
                var responseInformation = ReadResponseInformation<TPropertyEnum>(cultureInfo, reader);

                // Check for any errors
                ThrowIfError(cultureInfo, responseInformation);
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.note("Exception={} [{}]", e.Message, e.GetType().FullName);
                throw;
            }
        }

        /// <summary>
        /// Reads the response information.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        public static ReadOnlyCollection<ConfigurationResponseInfo<TPropertyEnum>> ReadResponseInformation<TPropertyEnum>(CultureInfo cultureInfo, NotifierReader reader)
            where TPropertyEnum : struct
        {
            List<ConfigurationResponseInfo<TPropertyEnum>> responses = null;

            // A null or empty string means there are no responses, and the method then returns
            // null, not an empty collection.
            string responseXml = reader.ReadString();

            if (!string.IsNullOrEmpty(responseXml))
            {
                // DTD processing is ignored and no resolver is set, so the parser neither fetches
                // outside entities nor expands declared entities.
                using (StringReader stringReader = new StringReader(responseXml))
                using (XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    XPathDocument doc = new XPathDocument(xmlReader);
                    XPathNavigator navigator = doc.CreateNavigator();
                    // The // selects response elements under any responses element, at any depth
                    // in the document.
                    XPathNodeIterator iterator = navigator.Select("//responses/response");
                    foreach (XPathNavigator responseInfoStr in iterator)
                    {
                        var responseInfo = ConfigurationResponseInfo<TPropertyEnum>.GetValueFromWire(cultureInfo, responseInfoStr);
                        // Entries that GetValueFromWire returns as null are skipped.
                        if (responseInfo != null)
                        {
                            // The list is created lazily, so a reply with no usable responses
                            // gives null.
                            if (responses == null)
                            {
                                responses = new List<ConfigurationResponseInfo<TPropertyEnum>>();
                            }

                            responses.Add(responseInfo);
                        }
                    }
                }
            }

            // Callers must handle null. ThrowIfError treats null as having no errors.
            if (responses == null)
            {
                return null;
            }

            return responses.AsReadOnly();
        }

        /// <summary>
        /// Reads the response information and throws if it holds an error.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="response">The response.</param>
        public static void ReadAndThrowIfError<TPropertyEnum>(CultureInfo cultureInfo, ConfigurationBaseResponse response) where TPropertyEnum : struct
        {
            // This overload is the same as the NotifierReader overload, except that it reads the
            // XML from the response object.
            try
            {
                // Read the list of responses
                var responseInformation = ReadResponseInformation<TPropertyEnum>(cultureInfo, response);

                // Check for any errors
                ThrowIfError(cultureInfo, responseInformation);
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.note("Exception={} [{}]", e.Message, e.GetType().FullName);
                throw;
            }
        }

        /// <summary>
        /// Reads the response information.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public static ReadOnlyCollection<ConfigurationResponseInfo<TPropertyEnum>> ReadResponseInformation<TPropertyEnum>(CultureInfo cultureInfo, ConfigurationBaseResponse response)
            where TPropertyEnum : struct
        {
            List<ConfigurationResponseInfo<TPropertyEnum>> responses = null;

            string responseXml = response.ResponseXml;
            // Like the reader overload, this returns null for an empty reply or a reply with no
            // parsed entries.
            if (!string.IsNullOrEmpty(responseXml))
            {
                using (StringReader reader = new StringReader(responseXml))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    XPathDocument doc = new XPathDocument(xmlReader);
                    XPathNavigator navigator = doc.CreateNavigator();
                    XPathNodeIterator iterator = navigator.Select("//responses/response");
                    foreach (XPathNavigator responseInfoStr in iterator)
                    {
                        ConfigurationResponseInfo<TPropertyEnum> responseInfo = ConfigurationResponseInfo<TPropertyEnum>.GetValueFromWire(cultureInfo, responseInfoStr);
                        if (responseInfo != null)
                        {
                            if (responses == null)
                            {
                                responses = new List<ConfigurationResponseInfo<TPropertyEnum>>();
                            }

                            responses.Add(responseInfo);
                        }
                    }
                }
            }

            if (responses == null)
            {
                return null;
            }

            return responses.AsReadOnly();
        }

        /// <summary>
        /// Throws if an error is found in the response information.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="responseInformation">The list of response information.</param>
        /// <exception cref="IceLibException">An exception that provides no valuable information.</exception>
        /// <exception cref="InsufficientRightsException">The authenticated user does not have the correct rights.</exception>
        /// <exception cref="ConfigurationLicenseException">The configuration cannot be completed due to a license issue.</exception>
        /// <exception cref="ConfigurationValidationException">Occurs when one or more of the configuration properties do not validate against the current configuration set.</exception>
        public static void ThrowIfError<TPropertyEnum>(CultureInfo cultureInfo, IEnumerable<ConfigurationResponseInfo<TPropertyEnum>> responseInformation)
            where TPropertyEnum : struct
        {
            // Checks run in this order: general issues, then license issues, then validation
            // issues. The first problem found throws, so later ones are never reported.
            if (responseInformation != null)
            {
                foreach (var responseInfo in responseInformation)
                {
                    // Check General issues
                    if (responseInfo.GeneralIssues != null)
                    {
                        foreach (ConfigurationGeneralIssue issue in responseInfo.GeneralIssues)
                        {
                            // The first general issue always throws. InsufficientRights gets its
                            // own exception type, and every other issue type becomes a generic
                            // failure with a localized message.
                            switch (issue.IssueType)
                            {
                                case ConfigurationGeneralIssueType.InsufficientRights:
                                    throw new InsufficientRightsException(cultureInfo);
                                default:
                                    throw new IceLibException(Localization.LoadString(cultureInfo, "CONFIGURATION_OPERATION_FAILED"));
                            }
                        }
                    }

                    // Check license issues
                    if (responseInfo.LicenseIssues != null)
                    {
                        foreach (var licenseIssue in responseInfo.LicenseIssues)
                        {
                            // Only ErrorExceedsThreshold throws, and the exception carries every
                            // license issue in that response. Other license issue types are passed
                            // over.
                            switch (licenseIssue.IssueType)
                            {
                                case ConfigurationLicenseIssueType.ErrorExceedsThreshold:
                                    throw new ConfigurationLicenseException(cultureInfo, responseInfo.LicenseIssues);
                            }
                        }
                    }

                    // Check for validation issues - the only place this would come in is in AddItem/AddItems/SetItem/SetItems
                    if (responseInfo.ValidationIssues != null && responseInfo.ValidationIssues.Count > 0)
                    {
                        ConfigurationValidationException validationException = new ConfigurationValidationException(cultureInfo);
                        validationException.SetValidationIssues(responseInfo.ValidationIssues);
                        throw validationException;
                    }
                }
            }
        }
    }
}
