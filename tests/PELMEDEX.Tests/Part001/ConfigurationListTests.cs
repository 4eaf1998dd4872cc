using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Part001
{
    public class ConfigurationListTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public ConfigurationListTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void QueryListFiltersSortsLimitsAndContainerCaches()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);
                var licenses = new FeatureLicenseConfigurationList(manager);
                var settings = licenses.CreateQuerySettings()
                    .SetFilterDefinition(FeatureLicenseConfiguration.Property.Id, "I3_FEATURE_", FilterMatchType.Prefix)
                    .SetSortOrder(FeatureLicenseConfiguration.Property.Id, ListSortDirection.Descending)
                    .SetResultCountLimit(2);
                licenses.StartCaching(settings);
                Assert.Equal(new[] { "I3_FEATURE_RECORDER", "I3_FEATURE_EMAIL" }, licenses.GetConfigurationList().Select(l => l.ConfigurationId.Id));
                Assert.True(licenses.MoreResultsAvailable);
                Assert.Throws<InvalidOperationException>(() => licenses.StartCaching(settings));
                licenses.StopCaching();
                Assert.Throws<PELMEDEX.IceLib.NotCachedException>(() => licenses.GetConfigurationList());

                // The default query asks for everything, here in the background.
                var all = new FeatureLicenseConfigurationList(manager);
                var done = new ManualResetEvent(false);
                AsyncCompletedEventArgs completed = null;
                all.StartCachingAsync((s, e) => { completed = e; done.Set(); }, null);
                Assert.True(done.WaitOne(5000));
                Assert.Null(completed.Error);
                Assert.Equal(6, all.GetConfigurationList().Count);
                Assert.False(all.MoreResultsAvailable);

                var system = new SystemConfigurationContainer(manager);
                system.StartCaching(new[] { SystemConfiguration.Property.DefaultLanguage, SystemConfiguration.Property.Languages });
                var item = system.GetConfigurationItem();
                Assert.Equal("en-US", item.DefaultLanguage.Value.Name);
                Assert.Equal(3, item.Languages.Value.Count);

                var mistake = Assert.Throws<NotSupportedException>(() => new WorkgroupConfigurationList(manager).CreateQuerySettings().SetSortOrder(WorkgroupConfiguration.Property.Extension, ListSortDirection.Ascending));
                Assert.Equal("The property Extension cannot be used to sort.", mistake.Message);
            }
        }
    }
}
