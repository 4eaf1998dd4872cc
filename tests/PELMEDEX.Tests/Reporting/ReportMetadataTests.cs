/*
 * Drives the reporting configuration lists and the report manager through sessions opened on the
 * shared class fixture, and checks what the server stores and returns. Listed restarts a list's
 * caching before each read, so every assertion sees the server's current objects. New creates an
 * object, opens it for edit and gives it a fresh Guid id, and the caller then fills it in and
 * commits it. xUnit's class fixture shares one server across all tests in the class, and several
 * tests assert exact list contents at their start, so each test that creates objects deletes them
 * again. Later steps reuse objects fetched by earlier ones, so the steps within a test must run in
 * the order written.
 */
using System;
using System.Linq;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.Reporting;
using PELMEDEX.IceLib.Reporting.Metadata;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Reporting
{
    /// <summary>The report metadata through part 001's reporting configuration lists, as an administrator edits it.</summary>
    public class ReportMetadataTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Id of a report the server already holds. Parameters, tables, sections, custom data and
        /// flexible columns are attached to it, and it is looked up by id while disconnected.
        /// </summary>
        private const string AgentSummary = "8a0d4e21-5b62-4f70-8c13-2d3e4f5a6b01";

        private readonly StandInFixture _Fixture;

        public ReportMetadataTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>A list's objects as the stand-in has them now (cached again, so that they can be edited).</summary>
        private static T[] Listed<T, TProperty>(EditableConfigurationList<T, TProperty> list)
            where T : EditableListConfigurationObject<TProperty>
            where TProperty : struct
        {
            // Caching is stopped and started anew so the returned objects reflect any commit or
            // delete made since the previous call, rather than what an earlier call cached.
            if (list.IsCaching)
            {
                list.StopCaching();
            }
            list.StartCaching();
            // ToArray takes a snapshot, so arrays already handed out are not changed by later
            // listings.
            return list.GetConfigurationList().ToArray();
        }

        private static T New<T, TProperty>(EditableConfigurationList<T, TProperty> list)
            where T : EditableListConfigurationObject<TProperty>
            where TProperty : struct
        {
            var created = list.CreateObject();
            created.PrepareForEdit();
            // Each created object gets a new random Guid string as its configuration id before any
            // property is set; later steps read it back through ConfigurationId.Id.
            created.SetConfigurationId(Guid.NewGuid().ToString());
            return created;
        }

        [Fact]
        public void CategoriesAndReportsListCreateCommitAndDelete()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);
                var categories = new ReportCategoryConfigurationList(manager);
                // The server starts with exactly these two categories, and they are compared in
                // the order listed, not sorted.
                Assert.Equal(new[] { "Agent Performance", "Queue Statistics" }, Listed(categories).Select(c => c.Name.Value));
                var created = New(categories);
                created.Name.Value = "Campaigns";
                created.License.Value = "_NO_LICENSE_REQUIRED_";
                created.Commit();
                var campaigns = Listed(categories).Single(c => c.Name.Value == "Campaigns");
                // The test never sets a sequence. With two categories already listed, the
                // committed one is expected at 3, the next after them.
                Assert.Equal(3, campaigns.Sequence.Value);
                // The server stamps the connecting user's name as the last modifier.
                Assert.Equal("alice", campaigns.LastModifiedUser.Value);

                var reports = new ReportMasterConfigurationList(manager);
                // Exactly one report exists to begin with; Single throws on any other count.
                Assert.Equal("Agent Summary", Listed(reports).Single().Name.Value);
                var taken = New(reports);
                taken.CategoryId.Value = campaigns.ConfigurationId.Id;
                taken.Name.Value = "Agent Summary";
                // A second report with an existing name is refused at commit with an
                // IceLibException whose message quotes the name. The refused object is not used
                // again.
                Assert.Equal("A report named Agent Summary already exists.", Assert.Throws<PELMEDEX.IceLib.IceLibException>(() => taken.Commit()).Message);

                var report = New(reports);
                report.CategoryId.Value = campaigns.ConfigurationId.Id;
                report.Name.Value = "Campaign Results";
                report.License.Value = "_NO_LICENSE_REQUIRED_";
                report.Commit();
                var results = Listed(reports).Single(r => r.Name.Value == "Campaign Results");
                // The category id set before the commit comes back unchanged on the listed report.
                Assert.Equal(campaigns.ConfigurationId.Id, results.CategoryId.Value);
                // The server assigns the DSKey, and the test expects 102 for this new report.
                Assert.Equal(102, results.DSKey.Value);
                // A listed object must be opened with PrepareForEdit before its properties are set
                // and committed again.
                results.PrepareForEdit();
                results.Description.Value = "Calls by campaign";
                results.Commit();
                Assert.Equal("Calls by campaign", Listed(reports).Single(r => r.Name.Value == "Campaign Results").Description.Value);

                // A report moved to the end (a negative sequence) of a category that has no reports yet becomes its first, in the cached listing too.
                var queues = Listed(categories).Single(c => c.Name.Value == "Queue Statistics");
                // The report is fetched again so the move starts from the state committed just
                // above.
                results = Listed(reports).Single(r => r.Name.Value == "Campaign Results");
                results.PrepareForEdit();
                results.CategoryId.Value = queues.ConfigurationId.Id;
                results.Sequence.Value = -1;
                results.Commit();
                // Checked twice, through the report manager's masters and through the
                // configuration list, so both views must agree on sequence 1.
                Assert.Equal(1, ReportManager.GetInstance(session).GetReportMasters().Single(m => m.Name == "Campaign Results").Sequence);
                Assert.Equal(1, Listed(reports).Single(r => r.Name.Value == "Campaign Results").Sequence.Value);

                // A session that never listed the reports lists all of them after it updates one.
                using (var other = _Fixture.Connect("bob", "bob-secret"))
                {
                    // The report is read through the first session's report manager, and every
                    // field is copied into the update sent by the second session.
                    var r = ReportManager.GetInstance(session).GetReportMasters().Single(m => m.Name == "Campaign Results");
                    // Only the text argument and the version differ from what was read; the
                    // version is passed as the read value plus one.
                    ReportManager.GetInstance(other).UpdateReportMaster(new UpdateReportMasterParameters(r.Id, r.CategoryId, r.DSKey, r.Name, r.NameResource,
                        r.Description, r.DescriptionResource, r.SubTitle, r.SubTitleResource, r.FriendlyKey, r.LinkedReportFriendlyKey, r.AssemblyName,
                        r.ClassName, r.ReportXml, r.LogoFile, r.Orientation, r.MaxRows, r.LastRunDateTimeUtc, r.LastRunUserId, r.RunCount, r.IsLocked,
                        r.IsVisible, r.ICDataSource, r.StoredProcedure, r.StoredProcedureCount, r.StoredProcedureSample, r.ReportType, r.License,
                        r.ParameterPageHelpId, r.ReportPageHelpId, r.AllowParameterEdit, r.AllowCount, r.RequireAcl, r.Sequence, "Checked", r.IsReleased,
                        r.Version + 1, r.TimeoutPeriod, r.FileName));
                    // Sorted by name so the assertion does not depend on the order the server
                    // returns.
                    Assert.Equal(new[] { "Agent Summary", "Campaign Results" }, ReportManager.GetInstance(other).GetReportMasters().Select(m => m.Name).OrderBy(n => n));
                }

                // This category object was listed before the reports were edited, yet it can still
                // be opened for edit and committed.
                campaigns.PrepareForEdit();
                campaigns.Description.Value = "Outbound campaigns";
                campaigns.Commit();
                Assert.Equal("Outbound campaigns", Listed(categories).Single(c => c.Name.Value == "Campaigns").Description.Value);

                // The report is deleted before its category. Afterwards both lists hold exactly
                // what the test started with.
                Listed(reports).Single(r => r.Name.Value == "Campaign Results").Delete();
                Listed(categories).Single(c => c.Name.Value == "Campaigns").Delete();
                Assert.Equal(new[] { "Agent Performance", "Queue Statistics" }, Listed(categories).Select(c => c.Name.Value));
                Assert.Equal("Agent Summary", Listed(reports).Single().Name.Value);

                // A listing that can't reach the server raises its callback with the failure.
                session.Disconnect();
                // Each callback stores its event args here, and WaitFor polls until both are set.
                // A null means that call has not called back yet.
                GetReportMastersCompletedEventArgs listed = null, shallow = null;
                ReportManager.GetInstance(session).GetReportMastersAsync(true, (s, e) => listed = e, null);
                ReportManager.GetInstance(session).GetReportMastersShallowAsync(true, (s, e) => shallow = e, null);
                Assert.True(StandInFixture.WaitFor(() => listed != null && shallow != null));
                // The failure arrives in the event args' Error rather than being thrown from the
                // call.
                Assert.NotNull(listed.Error);
                Assert.NotNull(shallow.Error);
                GetReportMastersByCategoryIdCompletedEventArgs inCategory = null;
                // The category's id string is converted to a Guid for the by-category query.
                ReportManager.GetInstance(session).GetReportMastersByCategoryIdAsync(new GetReportMastersByCategoryIdParameters(new Guid(queues.ConfigurationId.Id), true), (s, e) => inCategory = e, null);
                Assert.True(StandInFixture.WaitFor(() => inCategory != null));
                Assert.NotNull(inCategory.Error);
                GetReportMasterByIdCompletedEventArgs byId = null;
                ReportManager.GetInstance(session).GetReportMasterByIdAsync(new GetReportMasterByIdParameters(new Guid(AgentSummary), true), (s, e) => byId = e, null);
                Assert.True(StandInFixture.WaitFor(() => byId != null));
                Assert.NotNull(byId.Error);
                GetReportMasterByFriendlyKeyCompletedEventArgs byKey = null;
                ReportManager.GetInstance(session).GetReportMasterByFriendlyKeyAsync(new GetReportMasterByFriendlyKeyParameters(Guid.Empty, "agent-summary", true), (s, e) => byKey = e, null);
                Assert.True(StandInFixture.WaitFor(() => byKey != null));
                Assert.NotNull(byKey.Error);
            }
        }

        [Fact]
        public void AWatchedCategoryListHearsAnotherSessionsChanges()
        {
            // Two sessions are used: the first only watches and the second makes every change, so
            // each event the watcher receives must have come through the server.
            using (var watching = _Fixture.Connect("alice", "alice-secret"))
            using (var editing = _Fixture.Connect("bob", "bob-secret"))
            {
                var watched = new ReportCategoryConfigurationList(ConfigurationManager.GetInstance(watching));
                ConfigurationWatchEventArgs<ReportCategoryConfiguration> added = null;
                ConfigurationObjectChangesEventArgs<ReportCategoryConfiguration, ReportCategoryConfiguration.Property> changes = null;
                ConfigurationWatchEventArgs<ReportCategoryConfiguration> removed = null;
                // The handlers are attached before StartWatching, so they are in place for any
                // event raised once watching begins.
                watched.ConfigurationObjectsAdded += (s, e) => added = e;
                watched.ConfigurationObjectsChanged += (s, e) => changes = e;
                watched.ConfigurationObjectsRemoved += (s, e) => removed = e;
                // Only Name and Description are retrieved for watched objects, and the later
                // checks read only those two properties.
                watched.StartWatching(watched.CreateQuerySettings().SetPropertiesToRetrieve(ReportCategoryConfiguration.Property.Name, ReportCategoryConfiguration.Property.Description));
                // The fixture's server keeps a record of the watch per user and object type, which
                // is queried here and again after StopWatching.
                Assert.True(_Fixture.Server.WatchesConfiguration("alice", "reportCategory"));

                var categories = new ReportCategoryConfigurationList(ConfigurationManager.GetInstance(editing));
                var created = New(categories);
                created.Name.Value = "Surveys";
                created.License.Value = "_NO_LICENSE_REQUIRED_";
                created.Commit();
                // Events arrive asynchronously, so the test polls until the handler has stored
                // them.
                Assert.True(StandInFixture.WaitFor(() => added != null));
                Assert.Equal("Surveys", added.ObjectsAffected.Single().Name.Value);

                var surveys = Listed(categories).Single(c => c.Name.Value == "Surveys");
                surveys.PrepareForEdit();
                surveys.Description.Value = "Customer surveys";
                surveys.Commit();
                Assert.True(StandInFixture.WaitFor(() => changes != null));
                // ObjectsChanged maps each object to its changed properties. Only Description was
                // edited, so it is the single entry.
                Assert.Equal(ReportCategoryConfiguration.Property.Description, changes.ObjectsChanged.Single().Value.Single());
                // The watched list's own cache holds the new description even though Listed is
                // never called on it.
                Assert.Equal("Customer surveys", watched.GetConfigurationList().Single(c => c.Name.Value == "Surveys").Description.Value);

                surveys.Delete();
                Assert.True(StandInFixture.WaitFor(() => removed != null));
                Assert.DoesNotContain(watched.GetConfigurationList(), c => c.Name.Value == "Surveys");
                watched.StopWatching();
                // Stopping the watch removes the server-side record that was checked after
                // StartWatching.
                Assert.False(_Fixture.Server.WatchesConfiguration("alice", "reportCategory"));
            }
        }

        [Fact]
        public void AReportsPartsListCreateCommitAndDelete()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);

                var parameters = new ReportParameterConfigurationList(manager);
                // One parameter exists to begin with.
                Assert.Equal("Start date", Listed(parameters).Single().Name.Value);
                var parameter = New(parameters);
                parameter.ReportId.Value = AgentSummary;
                parameter.Name.Value = "Workgroup";
                parameter.FriendlyKey.Value = "workgroup";
                parameter.AssemblyName.Value = "Reports.Parameters";
                parameter.ClassName.Value = "Reports.Parameters.WorkgroupParameter";
                parameter.Commit();
                var workgroup = Listed(parameters).Single(p => p.Name.Value == "Workgroup");
                // Added after the report's one existing parameter, it is given sequence 2.
                Assert.Equal(2, workgroup.Sequence.Value);
                workgroup.PrepareForEdit();
                workgroup.DefaultValue.Value = "Sales";
                workgroup.Commit();
                Assert.Equal("Sales", Listed(parameters).Single(p => p.Name.Value == "Workgroup").DefaultValue.Value);
                // Deleting another report's first parameter leaves this report's ones in place.
                var region = New(parameters);
                // A different report id, so Region is the first parameter of that report.
                region.ReportId.Value = "9b1e5f32-6c73-4081-9d24-3e4f5a6b7c02";
                region.Name.Value = "Region";
                region.FriendlyKey.Value = "region";
                region.AssemblyName.Value = "Reports.Parameters";
                region.ClassName.Value = "Reports.Parameters.RegionParameter";
                region.Commit();
                Listed(parameters).Single(p => p.Name.Value == "Region").Delete();
                Assert.Equal(2, Listed(parameters).Single(p => p.Name.Value == "Workgroup").Sequence.Value);

                var tables = new ReportTableConfigurationList(manager);
                Assert.Equal("AgentActivityLog", Listed(tables).Single().TableName.Value);
                var table = New(tables);
                table.ReportId.Value = AgentSummary;
                table.TableName.Value = "IWrkgrpQueueStats";
                table.IcDataSource.Value = "IC Tracker";
                table.Commit();

                var sections = new ReportSectionConfigurationList(manager);
                Assert.Equal("Totals", Listed(sections).Single().Name.Value);
                var section = New(sections);
                section.ReportId.Value = AgentSummary;
                section.Name.Value = "Details";
                section.Commit();

                var customData = new ReportCustomDataConfigurationList(manager);
                Assert.Equal("blue,green", Listed(customData).Single().Data.Value);
                var data = New(customData);
                data.ReportId.Value = AgentSummary;
                data.Name.Value = "PageSize";
                data.Data.Value = "A4";
                data.Commit();

                var flexibleColumns = new ReportFlexibleColumnConfigurationList(manager);
                Assert.Equal("Region", Listed(flexibleColumns).Single().Name.Value);
                var column = New(flexibleColumns);
                column.ReportId.Value = AgentSummary;
                column.Name.Value = "Account";
                column.ColumnName.Value = "CustomString2";
                column.Commit();

                // Sorted, since the listing order is not what is being tested.
                Assert.Equal(new[] { "AgentActivityLog", "IWrkgrpQueueStats" }, Listed(tables).Select(t => t.TableName.Value).OrderBy(n => n));
                Assert.Equal(new[] { "Details", "Totals" }, Listed(sections).Select(s => s.Name.Value).OrderBy(n => n));
                Assert.Equal("A4", Listed(customData).Single(d => d.Name.Value == "PageSize").Data.Value);
                Assert.Equal("CustomString2", Listed(flexibleColumns).Single(c => c.Name.Value == "Account").ColumnName.Value);

                // Each item created above is deleted, so every list is left with just its one
                // original item.
                Listed(parameters).Single(p => p.Name.Value == "Workgroup").Delete();
                Listed(tables).Single(t => t.TableName.Value == "IWrkgrpQueueStats").Delete();
                var details = Listed(sections).Single(s => s.Name.Value == "Details");
                details.Delete();
                Listed(customData).Single(d => d.Name.Value == "PageSize").Delete();
                Listed(flexibleColumns).Single(c => c.Name.Value == "Account").Delete();
                Assert.Single(Listed(parameters));
                Assert.Single(Listed(tables));
                Assert.Single(Listed(sections));
                Assert.Single(Listed(customData));
                Assert.Single(Listed(flexibleColumns));

                // A delete that can't reach the server is refused, with the failure inside.
                session.Disconnect();
                // The object reused here is the section already deleted above; the test only
                // requires the thrown exception to wrap another.
                Assert.NotNull(Assert.Throws<ConfigurationReferenceException>(() => details.Delete()).InnerException);
            }
        }

        [Fact]
        public void SystemSettingsCommit()
        {
            // Two sessions under different users are used; the second reads the settings before
            // the first changes them.
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            using (var other = _Fixture.Connect("dave", "dave-secret1"))
            {
                var othersList = new ReportSystemSettingConfigurationList(ConfigurationManager.GetInstance(other));
                // This read leaves the second session's list caching the old value of 600.
                Assert.Equal(600, Listed(othersList).Single().TimeoutPeriod.Value);
                var settingsList = new ReportSystemSettingConfigurationList(ConfigurationManager.GetInstance(session));
                // There is a single system settings object; Single throws on any other count.
                var settings = Listed(settingsList).Single();
                Assert.Equal(600, settings.TimeoutPeriod.Value);
                settings.PrepareForEdit();
                settings.TimeoutPeriod.Value = 900;
                // System.DayOfWeek is used directly as the property value.
                settings.FirstDayOfWeek.Value = DayOfWeek.Sunday;
                settings.Commit();
                var changed = Listed(settingsList).Single();
                Assert.Equal(900, changed.TimeoutPeriod.Value);
                Assert.Equal(DayOfWeek.Sunday, changed.FirstDayOfWeek.Value);
                // dave's session, which read the settings before, now reads carol's.
                var seen = Listed(othersList).Single();
                Assert.Equal(900, seen.TimeoutPeriod.Value);
                Assert.Equal(DayOfWeek.Sunday, seen.FirstDayOfWeek.Value);
            }
        }
    }
}
