using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// Conference party for a interaction segment.
    /// </summary>
    public class ConferenceParty
    {
        /// <summary>
        /// Participant's name.
        /// </summary>
        public string Name { get { return GetValueIfExists("Name"); } }

        /// <summary>
        /// Participant's user ID.
        /// If the participant is external this will be blank.
        /// </summary>
        public string UserId { get { return GetValueIfExists("UserID"); } }

        /// <summary>
        /// True, if the participant is external; otherwise false.
        /// </summary>
        public bool IsExternal { get { return GetValueIfExists("External") == "T"; } }

        /// <summary>
        /// Lazy sequence over the element's attributes; each property read enumerates it again.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> Attributes { get; set; }

        /// <summary>
        /// Parses the xml string into a collection of ConferenceParties.
        /// </summary>
        /// <param name="xml">Xml describing conference parties'</param>
        /// <example>
        /// Example format of XML for conferences:
        /// "<ConferenceParticipants><ConferenceParticipant><ConfParty Name="..." UserID="..." External="F" />
        /// <ConfParty Name="..." External="T" /></ConferenceParticipant></ConferenceParticipants>"
        /// </example>
        /// <returns>All the conference parties for the conference.</returns>
        internal static IEnumerable<ConferenceParty> ParseFromXmlString(string xml)
        {
            // Parsing is deferred until the result is enumerated, so an invalid string only shows
            // up then, as a trace error and an empty sequence.
            var document = new XmlDocument();
            try
            {
                document.LoadXml(xml);
            }
            catch (Exception)
            {
                TraceTopics.Reporting.error("Conference XML string was not valid XML");
                yield break;
            }

            // The descendant search finds ConfParty elements at any depth, not just under
            // ConferenceParticipant.
            var confPartyNodes = document.SelectNodes("//ConfParty");
            foreach (XmlElement confPartyElement in confPartyNodes.OfType<XmlElement>())
            {
                yield return new ConferenceParty
                                 {
                                     Attributes = confPartyElement.Attributes.OfType<XmlAttribute>().Select(a => new KeyValuePair<string, string>(a.Name, a.Value))
                                 };
            }
        }

        /// <summary>
        /// Returns the first attribute with a matching name, or empty when it is absent, so a
        /// missing attribute reads the same as a blank one.
        /// </summary>
        private string GetValueIfExists(string attributeName)
        {
            return !Attributes.Where(a => a.Key == attributeName).Any() ? string.Empty : Attributes.Where(a => a.Key == attributeName).First().Value;
        }
    }
}
