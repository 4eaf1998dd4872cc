/*
 * Turns an interaction's segment log, held as an XML string, into a list of InteractionSegment
 * objects. GetInteractionSegments loads the XML and visits each Event element. For each event it
 * maps the Name attribute to a segment type and converts ServerUTC with TimeFunctions.GetTime. It
 * also gathers parameter values from the event's nested Attribute elements, plus two values built
 * from the event's own ClientUTC and ServerSeq attributes. Both name lookups go through
 * dictionaries that are built on first use and then kept in Memoizer's shared cache, so every
 * later parse reads the same instances. Names missing from either dictionary map to the Unknown
 * member instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Reporting.Interactions.Details;

namespace PELMEDEX.IceLib.Reporting.Internal
{
    internal class SegmentXmlParser
    {
        /// <summary>
        /// The segment list is filled eagerly. Malformed XML or a bad ServerUTC value therefore
        /// throws during this call, and no partial list is returned.
        /// </summary>
        internal static IEnumerable<InteractionSegment> GetInteractionSegments(Interaction interaction)
        {
            var document = new XmlDocument();
            // Clearing the resolver stops LoadXml from fetching external resources, such as an
            // external DTD or entity, that the log text may reference.
            document.XmlResolver = null;

            // Throws XmlException when the log is not well-formed XML; nothing here catches it.
            document.LoadXml(interaction.SegmentLog);

            // The leading // matches Event elements at any depth. Nesting does not change which
            // events are found, and segments come out in document order.
            var sgmntEvents = document.SelectNodes("//Event");

            if (sgmntEvents == null)
            {
                throw new Exception("No Segments Found");
            }

            var segments = new List<InteractionSegment>();

            // OfType casts the non-generic node list and also skips any node that is not an
            // element.
            foreach (var sgmntEvent in sgmntEvents.OfType<XmlElement>())
            {
                // GetAttribute returns an empty string for a missing attribute. An event without
                // Name therefore becomes a segment of type Unknown instead of failing.
                var eventName = sgmntEvent.GetAttribute("Name");

                var segmentType = GetSegmentTypeForEventName(eventName);
                // This value is later parsed by position in TimeFunctions.GetTime. A missing
                // ServerUTC comes back as an empty string and makes Substring throw, which aborts
                // the whole parse.
                var serverUtc = sgmntEvent.GetAttribute("ServerUTC");
                var clientUtc = sgmntEvent.GetAttribute("ClientUTC");

                // Client time is kept as the raw attribute text, with an empty display value.
                // Unlike ServerUTC it is never parsed, so a malformed value causes no error here.
                var clientUtcValue = new InteractionSegmentParameterValue(InteractionSegmentParameterType.ClientUtc, clientUtc, string.Empty);

                var serverSeq = sgmntEvent.GetAttribute("ServerSeq");
                // ServerSeq is carried as a SegmentSequence value with an empty display value. An
                // event can also hold its own SEGMENT SEQ NUM attribute of the same type.
                var sequenceNumberValue = new InteractionSegmentParameterValue(InteractionSegmentParameterType.SegmentSequence, serverSeq, string.Empty);

                // The event's attributes come first, then the client time, then the sequence
                // value. Union is deferred and drops items that compare equal under
                // InteractionSegmentParameterValue's default equality. Neither Union nor
                // GetParameters is enumerated here, so the Attribute nodes are read only when
                // attribs is enumerated.
                var attribs = GetParameters(sgmntEvent).Union(new[] { clientUtcValue, sequenceNumberValue });

                // The segment's timestamp is the ServerUTC text with its hour offset removed,
                // giving a UTC DateTime.
                var segment = new InteractionSegment(interaction, segmentType, TimeFunctions.GetTime(serverUtc), attribs);

                segments.Add(segment);
            }

            return segments;
        }

        /// <summary>
        /// This iterator runs lazily, once per enumeration, and yields one value per Attribute
        /// element in document order. The raw Name attribute picks the parameter type, and the
        /// trimmed texts of the Value and DisplayValue children supply the two strings.
        /// </summary>
        private static IEnumerable<InteractionSegmentParameterValue> GetParameters(XmlElement segmentEvent)
        {
            // This is a relative path, so it matches only Attribute children of Attributes
            // elements directly under this event. Deeper elements and those of other events are
            // not included.
            var attributes = segmentEvent.SelectNodes("Attributes/Attribute");

            foreach (var attribute in attributes.OfType<XmlElement>())
            {
                var rawName = attribute.GetAttribute("Name");
                var attributeName = attribute.SelectSingleNode("AttrNameResourceString");
                var attributeValue = attribute.SelectSingleNode("Value");
                var displayValue = attribute.SelectSingleNode("DisplayValue");

                // An unrecognised or missing Name gives Unknown, so the value is still kept but
                // carries no specific type.
                var parameter = GetParameterForEventAttribute(rawName);

                // A missing Value or DisplayValue child gives an empty string rather than null.
                // For example, Name="SGMNT IVR QUEUE" with <Value> Q1 </Value> and no DisplayValue
                // yields (Queue, "Q1", "").
                yield return new InteractionSegmentParameterValue(parameter, attributeValue != null ? attributeValue.InnerText.Trim() : string.Empty, displayValue != null ? displayValue.InnerText.Trim() : string.Empty);
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive, because the dictionary uses the default string
        /// comparer. Different case or extra spaces give Unknown.
        /// </summary>
        private static InteractionSegmentParameterType GetParameterForEventAttribute(string eventAttribute)
        {
            // After the first call this is a cache lookup and does not rebuild the map.
            var parameterMapping = GetParameterMapping();

            if (!parameterMapping.ContainsKey(eventAttribute))
            {
                return InteractionSegmentParameterType.Unknown;
            }

            return parameterMapping[eventAttribute];
        }

        /// <summary>
        /// Each key joins a segment's event name and a field name, and several segment kinds share
        /// the same parameter types. Not every kind lists every field: ACW has no END CODE or
        /// DETAILS entry, MESSAGING has no DETAILS entry and SUSPEND has no entries, so those
        /// attributes map to Unknown. Adding a key that already exists would throw
        /// ArgumentException when the map is first built, which happens at the first lookup.
        /// </summary>
        private static Dictionary<string, InteractionSegmentParameterType> GetParameterMapping()
        {
            // The lambda captures nothing, so the delegate obtained on each call refers to the
            // same method and target. Such delegates compare equal, which lets Memoizer return the
            // dictionary built on the first call.
            Func<Dictionary<string, InteractionSegmentParameterType>> memoized = () =>
            {
                return new Dictionary<string, InteractionSegmentParameterType>
                       {
                           {    "SGMNT IVR INTERACTION KEY",            InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT IVR SEGMENT SEQ NUM",            InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT IVR DURATION",                   InteractionSegmentParameterType.Duration},
                           {    "SGMNT IVR LOCAL PARTY",                InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT IVR QUEUE",                      InteractionSegmentParameterType.Queue},
                           {    "SGMNT IVR END CODE",                   InteractionSegmentParameterType.EndCode},
                           {    "SGMNT IVR DETAILS",                    InteractionSegmentParameterType.Details},

				           {    "SGMNT SYSTEM INTERACTION KEY",         InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT SYSTEM SEGMENT SEQ NUM",         InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT SYSTEM DURATION",                InteractionSegmentParameterType.Duration},
                           {    "SGMNT SYSTEM LOCAL PARTY",             InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT SYSTEM QUEUE",                   InteractionSegmentParameterType.Queue},
                           {    "SGMNT SYSTEM END CODE",                InteractionSegmentParameterType.EndCode},
                           {    "SGMNT SYSTEM DETAILS",                 InteractionSegmentParameterType.Details},

				           {    "SGMNT DELAY INTERACTION KEY",          InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT DELAY SEGMENT SEQ NUM",          InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT DELAY DURATION",                 InteractionSegmentParameterType.Duration},
                           {    "SGMNT DELAY LOCAL PARTY",              InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT DELAY QUEUE",                    InteractionSegmentParameterType.Queue},
                           {    "SGMNT DELAY END CODE",                 InteractionSegmentParameterType.EndCode},
                           {    "SGMNT DELAY DETAILS",                  InteractionSegmentParameterType.Details},

				           {    "SGMNT ALERT INTERACTION KEY",          InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT ALERT SEGMENT SEQ NUM",          InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT ALERT DURATION",                 InteractionSegmentParameterType.Duration},
                           {    "SGMNT ALERT PARTIES",                 InteractionSegmentParameterType.AlertParties},
                           {    "SGMNT ALERT QUEUE",                    InteractionSegmentParameterType.Queue},
                           {    "SGMNT ALERT END CODE",                 InteractionSegmentParameterType.EndCode},
                           {    "SGMNT ALERT DETAILS",                  InteractionSegmentParameterType.Details},

				           {    "SGMNT CONNECT INTERACTION KEY",        InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT CONNECT SEGMENT SEQ NUM",        InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT CONNECT DURATION",               InteractionSegmentParameterType.Duration},
                           {    "SGMNT CONNECT LOCAL PARTY",            InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT CONNECT QUEUE",                  InteractionSegmentParameterType.Queue},
                           {    "SGMNT CONNECT END CODE",               InteractionSegmentParameterType.EndCode},
                           {    "SGMNT CONNECT DETAILS",                InteractionSegmentParameterType.Details},
                           {    "SGMNT CONNECT WRAPUP",                 InteractionSegmentParameterType.WrapupCode},
                           {    "SGMNT CONNECT WRAPUP SEG NUM",         InteractionSegmentParameterType.WrapupSegmentNumber},

				           {    "SGMNT HOLD INTERACTION KEY",           InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT HOLD SEGMENT SEQ NUM",           InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT HOLD DURATION",                  InteractionSegmentParameterType.Duration},
                           {    "SGMNT HOLD LOCAL PARTY",               InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT HOLD QUEUE",                     InteractionSegmentParameterType.Queue},
                           {    "SGMNT HOLD END CODE",                  InteractionSegmentParameterType.EndCode},
                           {    "SGMNT HOLD DETAILS",                   InteractionSegmentParameterType.Details},

				           {    "SGMNT CONSULT INTERACTION KEY",        InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT CONSULT SEGMENT SEQ NUM",        InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT CONSULT DURATION",               InteractionSegmentParameterType.Duration},
                           {    "SGMNT CONSULT LOCAL PARTY",            InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT CONSULT QUEUE",                  InteractionSegmentParameterType.Queue},
                           {    "SGMNT CONSULT END CODE",               InteractionSegmentParameterType.EndCode},
                           {    "SGMNT CONSULT DETAILS",                InteractionSegmentParameterType.Details},

				           {    "SGMNT CONFERENCE INTERACTION KEY",     InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT CONFERENCE SEGMENT SEQ NUM",     InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT CONFERENCE DURATION",            InteractionSegmentParameterType.Duration},
                           {    "SGMNT CONFERENCE PARTIES",             InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT CONFERENCE QUEUE",               InteractionSegmentParameterType.Queue},
                           {    "SGMNT CONFERENCE END CODE",            InteractionSegmentParameterType.EndCode},
                           {    "SGMNT CONFERENCE DETAILS",             InteractionSegmentParameterType.Details},

				           {    "SGMNT EXTERNAL TRANSFER INTERACTION KEY",         InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT EXTERNAL TRANSFER SEGMENT SEQ NUM",         InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT EXTERNAL TRANSFER DURATION",                InteractionSegmentParameterType.Duration},
                           {    "SGMNT EXTERNAL TRANSFER LOCAL PARTY",             InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT EXTERNAL TRANSFER QUEUE",                   InteractionSegmentParameterType.Queue},
                           {    "SGMNT EXTERNAL TRANSFER END CODE",                InteractionSegmentParameterType.EndCode},
                           {    "SGMNT EXTERNAL TRANSFER DETAILS",                 InteractionSegmentParameterType.Details},
                           {    "SGMNT EXTERNAL TRANSFER REMOTE ADDR",             InteractionSegmentParameterType.RemoteAddress},
                           {    "SGMNT EXTERNAL TRANSFER REMOTE NAME",             InteractionSegmentParameterType.RemoteName},

				           {    "SGMNT ACW INTERACTION KEY",            InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT ACW SEGMENT SEQ NUM",            InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT ACW DURATION",                   InteractionSegmentParameterType.Duration},
                           {    "SGMNT ACW LOCAL PARTY",                InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT ACW QUEUE",                      InteractionSegmentParameterType.Queue},

				           {    "SGMNT MESSAGING INTERACTION KEY",      InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT MESSAGING SEGMENT SEQ NUM",      InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT MESSAGING DURATION",             InteractionSegmentParameterType.Duration},
                           {    "SGMNT MESSAGING LOCAL PARTY",          InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT MESSAGING QUEUE",                InteractionSegmentParameterType.Queue},
                           {    "SGMNT MESSAGING END CODE",             InteractionSegmentParameterType.EndCode},

				           {    "SGMNT DIALING INTERACTION KEY",        InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT DIALING SEGMENT SEQ NUM",        InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT DIALING DURATION",               InteractionSegmentParameterType.Duration},
                           {    "SGMNT DIALING LOCAL PARTY",            InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT DIALING QUEUE",                  InteractionSegmentParameterType.Queue},
                           {    "SGMNT DIALING END CODE",               InteractionSegmentParameterType.EndCode},
                           {    "SGMNT DIALING DETAILS",                InteractionSegmentParameterType.Details},

				           {    "SGMNT PARK INTERACTION KEY",        InteractionSegmentParameterType.InteractionKey},
                           {    "SGMNT PARK SEGMENT SEQ NUM",        InteractionSegmentParameterType.SegmentSequence},
                           {    "SGMNT PARK DURATION",               InteractionSegmentParameterType.Duration},
                           {    "SGMNT PARK LOCAL PARTY",            InteractionSegmentParameterType.LocalParty},
                           {    "SGMNT PARK QUEUE",                  InteractionSegmentParameterType.Queue},
                           {    "SGMNT PARK END CODE",               InteractionSegmentParameterType.EndCode},
                           {    "SGMNT PARK DETAILS",                InteractionSegmentParameterType.Details},
                       };
            };

            // Every caller gets this same instance, so changing its contents would change all
            // later lookups.
            return memoized.GetCachedValue();
        }

        /// <summary>
        /// Event names must match a key exactly. For example, "SGMNT HOLD" gives Hold, while "SGMNT
        /// HOLD " or "sgmnt hold" gives Unknown.
        /// </summary>
        private static InteractionSegmentType GetSegmentTypeForEventName(string eventName)
        {
            var segmentTypeMapping = GetSegmentTypeMapping();

            if (!segmentTypeMapping.ContainsKey(eventName))
            {
                return InteractionSegmentType.Unknown;
            }

            return segmentTypeMapping[eventName];
        }

        /// <summary>
        /// Holds fourteen event names, one per segment type, and is built once through Memoizer in
        /// the same way as the parameter map.
        /// </summary>
        private static Dictionary<string, InteractionSegmentType> GetSegmentTypeMapping()
        {
            Func<Dictionary<string, InteractionSegmentType>> memoized = () =>
            {
                return new Dictionary<string, InteractionSegmentType>
                       {
                           {"SGMNT IVR", InteractionSegmentType.Ivr},
              		       {"SGMNT SYSTEM", InteractionSegmentType.System},
              		       {"SGMNT DELAY", InteractionSegmentType.Delay},
              		       {"SGMNT ALERT", InteractionSegmentType.Alert},
              		       {"SGMNT CONNECT", InteractionSegmentType.Connect},
              		       {"SGMNT HOLD", InteractionSegmentType.Hold},
              		       {"SGMNT SUSPEND", InteractionSegmentType.Suspend},
              		       {"SGMNT CONSULT", InteractionSegmentType.Consult},
              		       {"SGMNT CONFERENCE", InteractionSegmentType.Conference},
              		       {"SGMNT EXTERNAL TRANSFER", InteractionSegmentType.ExternalTransfer},
              		       {"SGMNT ACW", InteractionSegmentType.Acw},
              		       {"SGMNT MESSAGING", InteractionSegmentType.Messaging},
              		       {"SGMNT DIALING", InteractionSegmentType.Dialing},
              		       {"SGMNT PARK", InteractionSegmentType.Park},
                       };
            };
            return memoized.GetCachedValue();
        }
    }
}
