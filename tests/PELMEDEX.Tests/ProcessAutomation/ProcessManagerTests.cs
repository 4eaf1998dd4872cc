/*
 * Checks a session's process manager: which definitions a user may launch, a watch on that set,
 * launching instances by name or from a definition, a list of all saved definitions, cancelling
 * instances, and asking whether a definition has a running instance. Most calls come in a blocking
 * form and an async form. Completed runs the async form with a callback and waits for it. Names
 * sorts definition names, so results are compared without depending on the order the server sends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.ProcessAutomation;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.ProcessAutomation
{
    /// <summary>The process manager's jobs against the stand-in's process automation server (processautomation.txt).</summary>
    public class ProcessManagerTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Fixed definition ids the server is set up with, so tests can match definitions by id as
        /// well as by name.
        /// </summary>
        private const string ExpenseApproval = "4f1c2a60-0001-4c2e-9a51-000000000001";
        private const string NewHire = "4f1c2a60-0002-4c2e-9a51-000000000002";
        private const string Audit = "4f1c2a60-0003-4c2e-9a51-000000000003";

        private readonly StandInFixture _Fixture;

        public ProcessManagerTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>Waits for an async job's completion and hands back its arguments.</summary>
        private static T Completed<T>(Action<EventHandler<T>> start) where T : AsyncCompletedEventArgs
        {
            // The handler stores its event args, WaitFor polls until it has run, and the args are
            // returned whether or not Error is set.
            T done = null;
            start((sender, e) => done = e);
            Assert.True(StandInFixture.WaitFor(() => done != null));
            return done;
        }

        private static string[] Names(IEnumerable<ProcessDefinition> definitions)
        {
            // Sorting makes the comparisons independent of the server's order.
            return definitions.Select(d => d.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void LaunchableProcessesAreThoseTheUserMayLaunch()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ProcessManager.GetInstance(session);
                var launchable = manager.GetLaunchableProcesses();
                // Exactly these two are expected; Audit is not among them for this user.
                Assert.Equal(new[] { "Expense Approval", "New Hire" }, Names(launchable));
                Assert.Equal("2.1", launchable.Single(d => d.Id == ExpenseApproval).PublishedVersion);
                Assert.Equal(Names(launchable), Names(manager.LaunchableProcesses));

                // The async form is expected to give the same two names and no error.
                var done = Completed<AsyncGetLaunchableProcessesCompletedEventArgs>(callback => manager.GetLaunchableProcessesAsync(callback, null));
                Assert.Null(done.Error);
                Assert.Equal(new[] { "Expense Approval", "New Hire" }, Names(done.ProcessDefinitions));
            }
        }

        [Fact]
        public void WatchedLaunchableProcessesFollowTheServersChanges()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var manager = ProcessManager.GetInstance(session);
                var changes = new ConcurrentQueue<LaunchableProcessesEventArgs>();
                // The handler runs on another thread, so a ConcurrentQueue collects the args
                // without a lock.
                manager.LaunchableProcessesChanged += (sender, e) => changes.Enqueue(e);

                // The watch starts with the current list (event 605).
                manager.StartWatchingLaunchableProcesses();
                // One event follows the start, and the cached property holds the current list.
                Assert.True(StandInFixture.WaitFor(() => changes.Count == 1));
                Assert.Equal(new[] { "Expense Approval" }, Names(manager.LaunchableProcesses));

                // Saving a definition this user may launch raises a second event whose Added holds
                // it.
                _Fixture.Server.SaveProcessDefinition("4f1c2a60-0010-4c2e-9a51-000000000010", "Leave Request", "Books a leave", "1.0", "bob");
                Assert.True(StandInFixture.WaitFor(() => changes.Count == 2));
                Assert.Equal(new[] { "Leave Request" }, Names(changes.Last().Added));
                Assert.Equal(new[] { "Expense Approval", "Leave Request" }, Names(manager.LaunchableProcesses));

                // The delete returns true and raises a third event with the definition in Removed.
                Assert.True(_Fixture.Server.DeleteProcessDefinition("4f1c2a60-0010-4c2e-9a51-000000000010"));
                Assert.True(StandInFixture.WaitFor(() => changes.Count == 3));
                Assert.Equal(new[] { "Leave Request" }, Names(changes.Last().Removed));

                manager.StopWatchingLaunchableProcesses();
                // After the stop, the cached list is empty and server changes raise no event, so
                // the count stays at 3. GetLaunchableProcesses still asks the server and finds the
                // new definition.
                Assert.Empty(manager.LaunchableProcesses);
                _Fixture.Server.SaveProcessDefinition("4f1c2a60-0011-4c2e-9a51-000000000011", "Unwatched", "", "1.0", "bob");
                Assert.Equal(new[] { "Expense Approval", "Unwatched" }, Names(manager.GetLaunchableProcesses()));
                Assert.Equal(3, changes.Count);
            }
        }

        [Fact]
        public void ProcessesLaunchByNameOrFromTheirDefinition()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ProcessManager.GetInstance(session);
                var byName = manager.LaunchProcessByName("Expense Approval", new ProcessLaunchParameters());
                // The returned instance carries its definition id, running status, version and the
                // launcher's display name; the server's record of it reads "running".
                Assert.Equal(ExpenseApproval, byName.DefinitionId);
                Assert.Equal(FlowStatus.Running, byName.Status.Id);
                Assert.Equal("2.1", byName.Version);
                Assert.Equal("Alice Stand-In", byName.LaunchingUserDisplayName);
                Assert.Equal("running", _Fixture.Server.ProcessInstanceStatus(byName.Id));

                var newHire = manager.GetLaunchableProcesses().Single(d => d.Id == NewHire);
                // CreateInstance on a definition also launches. Its NumericId is expected to be
                // above the first instance's.
                var created = newHire.CreateInstance(new ProcessLaunchParameters());
                Assert.Equal("New Hire", created.Name);
                Assert.True(created.NumericId > byName.NumericId);

                // The async forms hand the instance back in Result.
                var launched = Completed<AsyncCompletedEventArgs<ProcessInstance>>(done => manager.LaunchProcessByNameAsync("New Hire", new ProcessLaunchParameters(), done, null));
                Assert.Equal(NewHire, launched.Result.DefinitionId);
                var fromDefinition = Completed<AsyncCompletedEventArgs<ProcessInstance>>(done => newHire.CreateInstanceAsync(new ProcessLaunchParameters(), done, null));
                Assert.Equal("running", _Fixture.Server.ProcessInstanceStatus(fromDefinition.Result.Id));

                // Alice may not launch the audit; a launch needs a name.
                Assert.Throws<IceLibException>(() => manager.LaunchProcessByName("Audit", new ProcessLaunchParameters()));
                // The two refusals throw different types: IceLibException for a definition the
                // user may not launch, ArgumentException for the empty name.
                Assert.Throws<ArgumentException>(() => manager.LaunchProcessByName("", new ProcessLaunchParameters()));
            }
        }

        [Fact]
        public void SavedDefinitionsAreWatchedThroughADefinitionList()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var list = new ProcessDefinitionList(ProcessManager.GetInstance(session));
                var changed = new ConcurrentQueue<ProcessDefinitionListEventArgs>();
                var replaced = new ConcurrentQueue<ProcessDefinitionListEventArgs>();
                list.ProcessDefinitionChanged += (sender, e) => changed.Enqueue(e);
                list.ProcessDefinitionsListChanged += (sender, e) => replaced.Enqueue(e);

                // StartWatching returns the saved definitions. A second start while watching
                // throws InvalidOperationException, and so does a stop when not watching, checked
                // at the end.
                Assert.Contains("Audit", Names(list.StartWatching()));
                Assert.True(list.IsWatching);
                Assert.Throws<InvalidOperationException>(() => list.StartWatching());

                // Saving an existing definition again raises ProcessDefinitionChanged with it in
                // Updated, and the list's copy takes the new version.
                _Fixture.Server.SaveProcessDefinition(Audit, "Audit", "Audits the year's books", "3.1", "dave");
                Assert.True(StandInFixture.WaitFor(() => changed.Count == 1));
                Assert.Equal("Audits the year's books", changed.Single().Updated.Single().Description);
                Assert.Equal("3.1", list.ProcessDefinitions.Single(d => d.Id == Audit).PublishedVersion);

                _Fixture.Server.SaveProcessDefinition("4f1c2a60-0020-4c2e-9a51-000000000020", "Scratch", "", "1.0");
                // The new definition is awaited by polling the list. Its delete then raises
                // ProcessDefinitionsListChanged, not ProcessDefinitionChanged, with it in Removed.
                Assert.True(StandInFixture.WaitFor(() => list.ProcessDefinitions.Any(d => d.Name == "Scratch")));
                _Fixture.Server.DeleteProcessDefinition("4f1c2a60-0020-4c2e-9a51-000000000020");
                Assert.True(StandInFixture.WaitFor(() => replaced.Count == 1));
                Assert.Equal(new[] { "Scratch" }, Names(replaced.Single().Removed));
                Assert.DoesNotContain("Scratch", Names(list.ProcessDefinitions));

                list.StopWatching();
                Assert.False(list.IsWatching);
                // Stopping empties ProcessDefinitions.
                Assert.Empty(list.ProcessDefinitions);
                Assert.Throws<InvalidOperationException>(() => list.StopWatching());
            }
        }

        [Fact]
        public void RunningInstancesAreCancelledAndUnknownOnesGiveTheirError()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ProcessManager.GetInstance(session);
                var first = manager.LaunchProcessByName("Expense Approval", new ProcessLaunchParameters());
                // Two instances of one definition, so one can be cancelled by id and the other by
                // number.
                var second = manager.LaunchProcessByName("Expense Approval", new ProcessLaunchParameters());

                // Results follow the input order. A known id succeeds, and an unknown one fails
                // with an ErrorString naming it instead of throwing.
                var results = manager.CancelProcessInstances(new[] { new ProcessInstanceCancelData(first.Id, "duplicate"), new ProcessInstanceCancelData("no-such-instance", "typo") });
                Assert.True(results[0].Success);
                Assert.False(results[1].Success);
                Assert.Contains("no-such-instance", results[1].ErrorString);
                Assert.Equal("cancelled", _Fixture.Server.ProcessInstanceStatus(first.Id));

                // The older overload takes numeric ids; an instance no longer running is refused.
#pragma warning disable 618
                var byNumber = manager.CancelProcessInstances(new List<long> { second.NumericId, first.NumericId }, new List<string> { "done", "again" });
                // The numeric overload pairs each id with the reason at the same index; an empty
                // reason list for one id throws ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => manager.CancelProcessInstances(new List<long> { second.NumericId }, new List<string>()));
#pragma warning restore 618
                // The second instance is cancelled, while the first, cancelled above, fails,
                // giving true then false.
                Assert.Equal(new[] { true, false }, byNumber.Select(r => r.Success).ToArray());
                Assert.Equal("cancelled", _Fixture.Server.ProcessInstanceStatus(second.Id));
                // An empty array throws ArgumentException.
                Assert.Throws<ArgumentException>(() => manager.CancelProcessInstances(new ProcessInstanceCancelData[0]));
            }
        }

        [Fact]
        public void CheckForRunningProcessTellsWhetherAnInstanceOfTheDefinitionRuns()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var manager = ProcessManager.GetInstance(session);
                // Expected true for New Hire and false for Audit in this user's session.
                Assert.True(manager.CheckForRunningProcess(NewHire));
                Assert.False(manager.CheckForRunningProcess(Audit));

                var done = Completed<AsyncCompletedEventArgs<bool>>(callback => manager.CheckForRunningProcessAsync(NewHire, callback, null));
                Assert.True(done.Result);
                // An empty id throws ArgumentNullException, not ArgumentException.
                Assert.Throws<ArgumentNullException>(() => manager.CheckForRunningProcess(""));
            }
        }
    }
}
