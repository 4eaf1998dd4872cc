using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Connection;
using Xunit;

namespace PELMEDEX.Tests.Part001
{
    public class ConfigurationCoreTests
    {
        private static XPathNavigator Property(string xml)
        {
            return new XPathDocument(new StringReader(xml)).CreateNavigator().SelectSingleNode("/*");
        }

        [Fact]
        public void ConfigurationIdsAreEqualByIdIgnoringCaseAndDisplayName()
        {
            var a = new ConfigurationId("User1", "First");
            var b = new ConfigurationId("user1");
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.False(b.IsDisplayNameDefined);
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
            Assert.Equal("custom", ConfigurationMetadataRegistry.GetPropertyId(UserConfiguration.Property.StandardProperties_CustomAttributes));
            var map = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(WorkgroupConfiguration.Property.MonitoredMailboxes);
            Assert.Equal(InternalAdminObjectType.AcdMailbox, map.SubObjectAdminObjectType);
        }

        [Fact]
        public void PhoneNumberConverterKeepsPipesAndRejectsMissingValue()
        {
            var converter = PropertyConverterRegistry.GetConverter<BasicPhoneNumber>();
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("p");
                converter.ConvertValueToWire(writer, new BasicPhoneNumber("555|1", "12", true));
                writer.WriteEndElement();
            }

            bool defined;
            var back = converter.ConvertValueFromWire(Property(text.ToString()), out defined);
            Assert.True(defined);
            Assert.Equal("555|1", back.Number);
            Assert.Equal("12", back.Extension);
            Assert.True(back.DialExtensionAutomatically);

            converter.ConvertValueFromWire(Property("<p hasValue=\"false\" />"), out defined);
            Assert.False(defined);
        }

        [Fact]
        public void UnparseableDateLeavesPropertyUndefined()
        {
            bool defined;
            PropertyConverterRegistry.GetConverter<System.DateTime>().ConvertValueFromWire(Property("<p><value>not a date</value></p>"), out defined);
            Assert.False(defined);
        }

        [Fact]
        public void ManagerIsOnePerSessionAndUpdatesReachTheTypeCache()
        {
            var session = new PELMEDEX.IceLib.Connection.Session();
            var manager = ConfigurationManager.GetInstance(session);
            Assert.Same(manager, ConfigurationManager.GetInstance(session));

            var cache = manager.GetConfigurationListCache<SkillConfiguration, SkillConfiguration.Property>(InternalAdminObjectType.Skill);
            Assert.Same(cache, manager.GetConfigurationListCache<SkillConfiguration, SkillConfiguration.Property>(InternalAdminObjectType.Skill));

            var found = cache.HandleObjectsFoundMessageReturnResults(null,
                "<results more_results=\"true\"><skill id=\"s1\" display_name=\"Spanish\" /></results>", string.Empty).ToList();
            Assert.Single(found);
            Assert.Equal("Spanish", found[0].ConfigurationId.DisplayName);
            Assert.True(cache.MoreResultsAvailable);
        }
    }
}
