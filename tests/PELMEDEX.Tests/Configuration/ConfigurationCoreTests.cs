/*
 * Tests configuration metadata and data handling: how ConfigurationId compares, the registry's
 * wire names and sub-object maps, how property converters read and write wire XML, and the
 * per-session ConfigurationManager with its list cache. The last test queues a server event on the
 * fixture and needs a later request on the session to deliver it. That event must then change an
 * object the cache already holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Configuration
{
    /// <summary>
    /// xUnit makes one StandInFixture for this class and shares it across its tests, so objects on
    /// the server can persist between tests.
    /// </summary>
    public class ConfigurationCoreTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public ConfigurationCoreTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>
        /// Parses an XML fragment and returns its root element, which is the node a converter reads
        /// in ConvertValueFromWire.
        /// </summary>
        private static XPathNavigator Property(string xml)
        {
            return new XPathDocument(new StringReader(xml)).CreateNavigator().SelectSingleNode("/*");
        }

        [Fact]
        public void ConfigurationIdsAreEqualByIdIgnoringCaseAndDisplayName()
        {
            // Ids compare case-insensitively and ignore the display name, so "User1" with a
            // display name equals "user1" and both must hash alike.
            var a = new ConfigurationId("User1", "First");
            var b = new ConfigurationId("user1");
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            // "a" sorts before "B" only when case is ignored; ordinal ordering would put 'B' (66)
            // before 'a' (97).
            Assert.True(new ConfigurationId("a").CompareTo(new ConfigurationId("B")) < 0);
            Assert.True(ConfigurationId.None != a);
        }

        [Fact]
        public void RegistryGivesWireDetailsPropertyIdsAndSubObjects()
        {
            var details = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<WorkgroupConfiguration>();
            Assert.Equal(InternalAdminObjectType.Workgroup, details.AdminObjectType);
            Assert.Equal("workgroup", details.ObjectTypeForWire);
            Assert.Equal("id", ConfigurationMetadataRegistry.GetPropertyId(UserConfiguration.Property.Id));
            // The custom-attributes property goes on the wire under a name that differs from its
            // member name.
            Assert.Equal("custom", ConfigurationMetadataRegistry.GetPropertyId(UserConfiguration.Property.StandardProperties_CustomAttributes));
            var map = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(WorkgroupConfiguration.Property.MonitoredMailboxes);
            Assert.Equal(InternalAdminObjectType.AcdMailbox, map.SubObjectAdminObjectType);
        }

        [Fact]
        public void PhoneNumberConverterKeepsPipesAndRejectsMissingValue()
        {
            var converter = PropertyConverterRegistry.GetConverter<BasicPhoneNumber>();
            var text = new StringWriter();
            // The converter writes into an element opened here, so the output has a single root
            // that Property can parse back.
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("p");
                // The pipe in the number checks that the wire format keeps that character inside
                // the value.
                converter.ConvertValueToWire(writer, new BasicPhoneNumber("555|1", "12", true));
                writer.WriteEndElement();
            }

            bool defined;
            var back = converter.ConvertValueFromWire(Property(text.ToString()), out defined);
            Assert.True(defined);
            Assert.Equal("555|1", back.Number);
            Assert.Equal("12", back.Extension);
            Assert.True(back.DialExtensionAutomatically);

            // A hasValue="false" attribute reports the property as undefined rather than as a
            // default value.
            converter.ConvertValueFromWire(Property("<p hasValue=\"false\" />"), out defined);
            Assert.False(defined);
        }

        [Fact]
        public void UnparseableDateLeavesPropertyUndefined()
        {
            bool defined;
            // Text that will not parse as a date leaves the property undefined, and no exception
            // reaches the test.
            PropertyConverterRegistry.GetConverter<System.DateTime>().ConvertValueFromWire(Property("<p><value>not a date</value></p>"), out defined);
            Assert.False(defined);
        }

        [Fact]
        public void ManagerIsOnePerSessionAndServerEventsReachTheTypeCache()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);
                // A second GetInstance call on the same session gives back the same manager
                // object.
                Assert.Same(manager, ConfigurationManager.GetInstance(session));

                var cache = manager.GetConfigurationListCache<SkillConfiguration, SkillConfiguration.Property>(InternalAdminObjectType.Skill);
                // The results XML is passed straight to the cache, and its more_results="true"
                // attribute sets MoreResultsAvailable.
                var found = cache.HandleObjectsFoundMessageReturnResults(null,
                    "<results more_results=\"true\"><skill id=\"s1\" display_name=\"Spanish\" /></results>", string.Empty).ToList();
                Assert.Equal("Spanish", found.Single().ConfigurationId.DisplayName);
                Assert.True(cache.MoreResultsAvailable);

                var updated = new PELMEDEX.ThinBridge.Message();
                // Writes an update event for the same skill id into a message payload, then queues
                // those bytes on the server as an event.
                new AdminObjectsUpdatedEvent { EventMessageVersion = 1, ObjectType = InternalAdminObjectType.Skill, EventXml = "<results><skill id=\"s1\" display_name=\"Castilian\" /></results>" }
                    .SendTo(session, updated.Payload.Writer);
                _Fixture.Server.QueueEvent(0xa9, 0, 453, updated.Payload.GetBytes(0, updated.GetPayloadSize()), false);
                session.GetAuthenticationToken(); // any reply brings the queued event along
                SkillConfiguration cached = null;
                // Polls until the cached object for id s1 shows the display name from the event.
                Assert.True(StandInFixture.WaitFor(() => cache.TryGetCachedObject("s1", out cached) && cached.ConfigurationId.DisplayName == "Castilian"));
                GC.KeepAlive(found); // the cache holds its objects weakly
            }
        }
    }
}
