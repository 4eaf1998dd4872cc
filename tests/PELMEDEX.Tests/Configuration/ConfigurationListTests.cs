/*
 * Integration tests for configuration lists and objects on the shared fixture server. They cover
 * queries with filters, sort orders and limits, caching and watching lists, and creating, editing,
 * cancelling and deleting objects. Most steps follow the same order: construct a list, call
 * StartCaching or StartWatching with query settings, then read GetConfigurationList. Objects are
 * edited through PrepareForEdit, setting values, then Commit. The watch test uses two sessions,
 * one editing and one watching, and polls with StandInFixture.WaitFor for the events raised by the
 * other session's commits. Each object a test creates is deleted again before the test ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Configuration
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
                // The builder methods return the settings, so the calls chain. The query asks for
                // ids starting with I3_FEATURE_, sorted descending, with at most 2 results.
                var settings = licenses.CreateQuerySettings()
                    .SetFilterDefinition(FeatureLicenseConfiguration.Property.Id, "I3_FEATURE_", FilterMatchType.Prefix)
                    .SetSortOrder(FeatureLicenseConfiguration.Property.Id, ListSortDirection.Descending)
                    .SetResultCountLimit(2);
                licenses.StartCaching(settings);
                // In descending order the first two matches are RECORDER and EMAIL. More licenses
                // match than the limit of 2, so MoreResultsAvailable is true.
                Assert.Equal(new[] { "I3_FEATURE_RECORDER", "I3_FEATURE_EMAIL" }, licenses.GetConfigurationList().Select(l => l.ConfigurationId.Id));
                Assert.True(licenses.MoreResultsAvailable);
                // A list that is already caching refuses a second StartCaching. StopCaching drops
                // the cache, after which reading the list throws NotCachedException.
                Assert.Throws<InvalidOperationException>(() => licenses.StartCaching(settings));
                licenses.StopCaching();
                Assert.Throws<PELMEDEX.IceLib.NotCachedException>(() => licenses.GetConfigurationList());

                // The default query asks for everything, here in the background.
                var all = new FeatureLicenseConfigurationList(manager);
                var done = new ManualResetEvent(false);
                AsyncCompletedEventArgs completed = null;
                // The result comes through the callback's AsyncCompletedEventArgs. A null Error
                // means the list was filled and can be read.
                all.StartCachingAsync((s, e) => { completed = e; done.Set(); }, null);
                Assert.True(done.WaitOne(5000));
                Assert.Null(completed.Error);
                // Without query settings all 6 licenses come back, so no further results are
                // available.
                Assert.Equal(6, all.GetConfigurationList().Count);
                Assert.False(all.MoreResultsAvailable);

                var system = new SystemConfigurationContainer(manager);
                // A container caches one item rather than a list. StartCaching takes the
                // properties to fetch, and the test reads only those two.
                system.StartCaching(new[] { SystemConfiguration.Property.DefaultLanguage, SystemConfiguration.Property.Languages });
                var item = system.GetConfigurationItem();
                Assert.Equal("en-US", item.DefaultLanguage.Value.Name);
                Assert.Equal(3, item.Languages.Value.Count);

                // Single sign-on identity providers are queried with their own rights filters.
                var providers = new SingleSignOnIdentityProviderConfigurationList(manager);
                providers.StartCaching(providers.CreateQuerySettings().SetRightsFilter(SingleSignOnIdentityProviderConfiguration.Rights.Admin, SingleSignOnIdentityProviderConfiguration.Rights.View));
                // With these rights filters alice gets no identity providers.
                Assert.Empty(providers.GetConfigurationList());

                // Sort support is checked when SetSortOrder is called, not when the query runs.
                // The message names the property that was refused.
                var mistake = Assert.Throws<NotSupportedException>(() => new WorkgroupConfigurationList(manager).CreateQuerySettings().SetSortOrder(WorkgroupConfiguration.Property.Extension, ListSortDirection.Ascending));
                Assert.Equal("The property Extension cannot be used to sort.", mistake.Message);
            }
        }

        [Fact]
        public void WatchedListHearsAnotherSessionsCommit()
        {
            using (var watching = _Fixture.Connect("alice", "alice-secret"))
            using (var editing = _Fixture.Connect("bob", "bob-secret"))
            {
                var watched = new WorkgroupConfigurationList(ConfigurationManager.GetInstance(watching));
                // Only Id and Extension are retrieved, and they are all the test reads from the
                // watched objects.
                var settings = watched.CreateQuerySettings().SetPropertiesToRetrieve(WorkgroupConfiguration.Property.Id, WorkgroupConfiguration.Property.Extension);
                ConfigurationObjectChangesEventArgs<WorkgroupConfiguration, WorkgroupConfiguration.Property> changes = null;
                // The handler keeps the last event's arguments. The test polls until they appear
                // because the event follows bob's commit in the other session.
                watched.ConfigurationObjectsChanged += (s, e) => changes = e;
                // StartWatching fills the list like StartCaching and also registers a watch on the
                // server, which WatchesConfiguration reports for alice's workgroups.
                watched.StartWatching(settings);
                Assert.Equal(3, watched.GetConfigurationList().Count);
                Assert.True(_Fixture.Server.WatchesConfiguration("alice", "workgroup"));

                var editable = new WorkgroupConfigurationList(ConfigurationManager.GetInstance(editing));
                // bob's own cached list gives him an editable copy of Support. His commit reaches
                // alice's list only through her watch.
                editable.StartCaching(editable.CreateQuerySettings().SetPropertiesToRetrieve(WorkgroupConfiguration.Property.Id, WorkgroupConfiguration.Property.Extension));
                var support = editable.GetConfigurationList().Single(w => w.ConfigurationId.Id == "Support");
                support.PrepareForEdit();
                support.Extension.Value = "8102";
                support.Commit();

                Assert.True(StandInFixture.WaitFor(() => changes != null));
                // The watched list is updated in place, so reading it again shows bob's new
                // extension.
                Assert.Equal("8102", watched.GetConfigurationList().Single(w => w.ConfigurationId.Id == "Support").Extension.Value);

                // A workgroup that bob creates joins alice's list, and its later edits reach her too.
                ConfigurationWatchEventArgs<WorkgroupConfiguration> added = null;
                watched.ConfigurationObjectsAdded += (s, e) => added = e;
                var training = editable.CreateObject();
                training.PrepareForEdit();
                training.SetConfigurationId("Training");
                training.Extension.Value = "8103";
                training.Commit();
                // A newly created workgroup raises Added, with the one new object in
                // ObjectsAffected.
                Assert.True(StandInFixture.WaitFor(() => added != null));
                Assert.Equal("Training", added.ObjectsAffected.Single().ConfigurationId.Id);
                Assert.Equal("8103", watched.GetConfigurationList().Single(w => w.ConfigurationId.Id == "Training").Extension.Value);
                // Resetting changes makes the wait below see only the event from this second edit.
                changes = null;
                training.PrepareForEdit();
                training.Extension.Value = "8104";
                training.Commit();
                Assert.True(StandInFixture.WaitFor(() => changes != null));
                Assert.Equal("8104", watched.GetConfigurationList().Single(w => w.ConfigurationId.Id == "Training").Extension.Value);

                // Two lists of the session watch Training; when bob deletes it, each hears it.
                var second = new WorkgroupConfigurationList(ConfigurationManager.GetInstance(watching));
                second.StartWatching(second.CreateQuerySettings().SetPropertiesToRetrieve(WorkgroupConfiguration.Property.Id, WorkgroupConfiguration.Property.Extension));
                var removed = new List<string>();
                // Both handlers lock removed because the two lists' events may arrive on different
                // threads.
                watched.ConfigurationObjectsRemoved += (s, e) => { lock (removed) removed.Add("watched " + e.ObjectsAffected.Single().ConfigurationId.Id); };
                second.ConfigurationObjectsRemoved += (s, e) => { lock (removed) removed.Add("second " + e.ObjectsAffected.Single().ConfigurationId.Id); };
                training.Delete();
                Assert.True(StandInFixture.WaitFor(() => removed.Count == 2));
                // Sorting makes the assertion independent of which list hears the delete first.
                Assert.Equal(new[] { "second Training", "watched Training" }, removed.OrderBy(r => r));
                Assert.DoesNotContain(second.GetConfigurationList(), w => w.ConfigurationId.Id == "Training");
                second.StopWatching();

                // Narrowed to the ids that start with S, the list hears neither of bob's edit of
                // Billing nor of his BarZeta, but his Sigma joins it.
                var joined = new List<string>();
                watched.ConfigurationObjectsAdded += (s, e) => joined.AddRange(e.ObjectsAffected.Select(w => w.ConfigurationId.Id));
                // ChangeWatchQuerySettings replaces the filter of the running watch, and the list
                // at once shows only Sales and Support.
                watched.ChangeWatchQuerySettings(watched.CreateQuerySettings().SetFilterDefinition(WorkgroupConfiguration.Property.Id, "S", FilterMatchType.Prefix));
                Assert.Equal(new[] { "Sales", "Support" }, watched.GetConfigurationList().Select(w => w.ConfigurationId.Id));
                var billing = editable.GetConfigurationList().Single(w => w.ConfigurationId.Id == "Billing");
                billing.PrepareForEdit();
                billing.Extension.Value = "8013";
                billing.Commit();
                // ToList forces the Select to run here, so both workgroups are committed now
                // rather than later when ForEach enumerates them.
                var created = new[] { "BarZeta", "Sigma" }.Select(id =>
                {
                    var workgroup = editable.CreateObject();
                    workgroup.PrepareForEdit();
                    workgroup.SetConfigurationId(id);
                    workgroup.Extension.Value = "8105";
                    workgroup.Commit();
                    return workgroup;
                }).ToList();
                // BarZeta is committed before Sigma, and neither it nor Billing's edit matches the
                // S prefix. Waiting for the first add therefore leaves joined holding only Sigma.
                Assert.True(StandInFixture.WaitFor(() => joined.Count > 0));
                Assert.Equal(new[] { "Sigma" }, joined);
                Assert.Equal(new[] { "Sales", "Support", "Sigma" }, watched.GetConfigurationList().Select(w => w.ConfigurationId.Id));
                created.ForEach(w => w.Delete());
                // After the deletes, RefreshWatch reloads the list back to Sales and Support.
                watched.RefreshWatch();
                Assert.Equal(2, watched.GetConfigurationList().Count);
                watched.StopWatching();
                // StopWatching also removes the watch from the server.
                Assert.False(_Fixture.Server.WatchesConfiguration("alice", "workgroup"));

                var lineGroups = new LineGroupConfigurationList(ConfigurationManager.GetInstance(watching));
                var started = new ManualResetEvent(false);
                // StartWatchingAsync signals through its callback once the list has been filled.
                lineGroups.StartWatchingAsync((s, e) => started.Set(), null);
                Assert.True(started.WaitOne(5000));
                Assert.Equal(new[] { "AllLines", "Outbound" }, lineGroups.GetConfigurationList().Select(g => g.ConfigurationId.Id));
                lineGroups.StopWatching();
                // watched has already stopped watching, so RefreshWatch is refused.
                Assert.Throws<InvalidOperationException>(() => watched.RefreshWatch());
            }
        }

        [Fact]
        public void CreateEditCancelAndDeleteObjects()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var workgroups = new WorkgroupConfigurationList(ConfigurationManager.GetInstance(session));
                var marketing = workgroups.CreateObject();
                Assert.True(marketing.HasQueue.Value); // from the server's defaults
                marketing.PrepareForEdit();
                marketing.SetConfigurationId("Marketing");
                marketing.Extension.Value = "8004";
                marketing.Commit();
                Assert.Equal("8004", _Fixture.Server.GetConfigurationValue("workgroup", "Marketing", "Extension"));

                marketing.PrepareForEdit();
                marketing.Extension.Value = "8005";
                // CancelEdit drops the pending extension and restores the committed 8004.
                marketing.CancelEdit();
                Assert.Equal("8004", marketing.Extension.Value);

                var done = new ManualResetEvent(false);
                // DeleteAsync reports completion through the callback. After it the server has no
                // id for Marketing.
                marketing.DeleteAsync((s, e) => done.Set(), null);
                Assert.True(done.WaitOne(5000));
                Assert.Null(_Fixture.Server.GetConfigurationValue("workgroup", "Marketing", "id"));

                // A beep tone's settings are numbers, written and read back as such.
                var tones = new RecordingBeepToneConfigurationList(ConfigurationManager.GetInstance(session));
                var soft = tones.CreateObject();
                soft.PrepareForEdit();
                soft.SetConfigurationId("Soft");
                soft.ToneFrequencyOne.Value = 440;
                soft.ToneDuration.Value = 200;
                soft.Commit();
                // The list is cached only after Soft was committed, so it reads the server's copy
                // rather than the local object.
                tones.StartCaching(tones.CreateQuerySettings().SetPropertiesToRetrieve(RecordingBeepToneConfiguration.Property.ToneFrequencyOne, RecordingBeepToneConfiguration.Property.ToneDuration));
                var stored = tones.GetConfigurationList().Single(t => t.ConfigurationId.Id == "Soft");
                Assert.Equal(440, stored.ToneFrequencyOne.Value);
                Assert.Equal(200, stored.ToneDuration.Value);
                soft.Delete();

                var duplicate = workgroups.CreateObject();
                duplicate.PrepareForEdit();
                duplicate.SetConfigurationId("Billing");
                duplicate.Extension.Value = "8009";
                // A duplicate id surfaces at commit as a validation issue typed by the workgroup's
                // property enum.
                var taken = Assert.Throws<ConfigurationValidationException>(() => duplicate.Commit());
                Assert.Equal("The id must be unique.", taken.GetValidationIssues<WorkgroupConfiguration.Property>().Single().DisplayMessage);

                workgroups.StartCaching();
                var sales = workgroups.GetConfigurationList().Single(w => w.ConfigurationId.Id == "Sales");
                // Sales is still referenced, so its delete is refused. The exception lists the
                // objects that refer to it, the user alice among them.
                var refused = Assert.Throws<ConfigurationReferenceException>(() => sales.Delete());
                Assert.Equal("The object Sales is referenced by other configuration objects.", refused.Message);
                Assert.Contains(refused.ConfigurationReferenceDetails.ReferenceList, r => r.Id.Id == "alice");
            }
        }

        [Fact]
        public void ValidatorsComeFromTheServerAndCheckACommit()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var workgroups = new WorkgroupConfigurationList(ConfigurationManager.GetInstance(session));
                workgroups.StartCaching(workgroups.CreateQuerySettings().SetPropertiesToRetrieve(WorkgroupConfiguration.Property.Id, WorkgroupConfiguration.Property.Extension));
                var billing = workgroups.GetConfigurationList().Single(w => w.ConfigurationId.Id == "Billing");
                // Validators are keyed by property. Extension has a single string-length validator
                // with a maximum of 6.
                var validators = billing.GetValidators();
                Assert.Equal(6, ((PELMEDEX.IceLib.Configuration.Validators.StringLengthValidator)validators[WorkgroupConfiguration.Property.Extension].Single()).MaximumValue);

                billing.PrepareForEdit();
                // Eight characters exceed the maximum of 6, so the commit fails with the
                // validator's message and the server keeps 8003.
                billing.Extension.Value = "80030000";
                var invalid = Assert.Throws<ConfigurationValidationException>(() => billing.Commit());
                Assert.Equal("The text needs from 1 to 6 characters for the WorkgroupConfiguration.", invalid.GetValidationIssues<WorkgroupConfiguration.Property>().Single().DisplayMessage);
                Assert.Equal("8003", _Fixture.Server.GetConfigurationValue("workgroup", "Billing", "Extension"));
            }
        }
    }
}
