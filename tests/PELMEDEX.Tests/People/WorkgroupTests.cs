/*
 * Checks workgroup activation from both sides, and workgroup details. An agent reads and changes
 * its own activations through static calls and update objects. A supervisor lists and sets a whole
 * workgroup's activations. Details watches follow one workgroup's attributes and raise a change
 * when one of them moves. Each test puts back the activations it changes, since the server is
 * shared by the class's tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.People;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.People
{
    /// <summary>Workgroup activations and details against the stand-in.</summary>
    public class WorkgroupTests : IClassFixture<StandInFixture>
    {
        /// <summary>How long to wait for an event: generous, as the tests run side by side on a busy machine.</summary>
        private const int Patience = 15000;

        private readonly StandInFixture _Fixture;

        public WorkgroupTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void AgentsActivateThemselvesInTheirWorkgroups()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var people = PeopleManager.GetInstance(session);
                // GetUserWorkgroupActivations answers in the order of the names passed: Sales
                // false, Support true. GetActivationsForUser lists Support first, so the tests
                // pick entries from it by name.
                Assert.Equal(new[] { "Sales", "Support" }, UserWorkgroupActivation.GetUserWorkgroups(people).ToArray());
                Assert.Equal(new[] { false, true }, UserWorkgroupActivation.GetUserWorkgroupActivations(people, new[] { "Sales", "Support" }).ToArray());
                var all = UserWorkgroupActivation.GetActivationsForUser(people, "dave");
                Assert.Equal(new[] { "Support:True", "Sales:False" }, all.Select(a => a.Workgroup + ":" + a.IsActive).ToArray());

                var list = new UserWorkgroupActivationList(people);
                var changed = new List<string>();
                list.WatchedObjectsChanged += (s, e) => { lock (changed) changed.AddRange(e.Changed.Keys); };
                list.StartWatching(new[] { "Sales", "Support" });
                // The update starts from the Sales entry read above and changes only IsActive. The
                // watch then raises a change keyed by the workgroup name.
                new UserWorkgroupActivationUpdate(people, all.Single(a => a.Workgroup == "Sales")) { IsActive = true }.UpdateRequest();
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Contains("Sales"); }, Patience));
                Assert.True(UserWorkgroupActivation.GetUserWorkgroupActivations(people, new[] { "Sales" }).Single());
                list.StopWatching();

                // Only a supervisor may change another user's activation.
                var other = new UserWorkgroupActivationUpdate(people, all.Single(a => a.Workgroup == "Support")) { UserId = "bob", IsActive = false };
                Assert.ThrowsAny<IceLibException>(() => other.UpdateRequest());
                // Sets Sales back to inactive for the other tests.
                new UserWorkgroupActivationUpdate(people, all.Single(a => a.Workgroup == "Sales")) { IsActive = false }.UpdateRequest();
            }
        }

        [Fact]
        public void SupervisorsSeeAndSetTheWorkgroupsActivations()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var activations = new WorkgroupActivationList(PeopleManager.GetInstance(session));
                var listed = activations.GetUserActivationList("Sales");
                // Each listed activation carries a user id, a state and a display name; the order
                // alice, carol, dave is expected.
                Assert.Equal(new[] { "alice:True", "carol:True", "dave:False" }, listed.Select(a => a.UserId + ":" + a.IsActive).ToArray());
                Assert.Equal("Alice Stand-In", listed[0].DisplayName);

                GetUserActivationListCompletedEventArgs done = null;
                activations.GetUserActivationListAsync("Support", (s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null, Patience));
                Assert.Equal(new[] { "bob", "dave" }, done.WorkgroupActivations.Select(a => a.UserId).ToArray());

                var changes = new List<WorkgroupActivation>();
                activations.WatchedObjectsChanged += (s, e) => { lock (changes) changes.AddRange(e.Changed); };
                activations.StartWatching("Sales");
                // The watched cache fills after StartWatching, so the count is polled until all
                // three users are in it.
                Assert.True(StandInFixture.WaitFor(() => activations.GetActivationList("Sales").Count == 3, Patience));
                // Setting one user inactive raises a change carrying the new WorkgroupActivation,
                // and the cached list shows it. The user is made active again straight after.
                activations.SetUserActivations(new[] { new WorkgroupActivation("alice", false) }, "Sales");
                Assert.True(StandInFixture.WaitFor(() => { lock (changes) return changes.Any(c => c.UserId == "alice" && !c.IsActive); }, Patience));
                Assert.False(activations.GetActivationList("Sales").Single(a => a.UserId == "alice").IsActive);
                activations.SetUserActivations(new[] { new WorkgroupActivation("alice", true) }, "Sales");
                activations.StopWatching();

                // After the watch ends, setting activations in "Support" throws for this user, and
                // so does listing a workgroup the server does not know.
                Assert.ThrowsAny<IceLibException>(() => activations.SetUserActivations(new[] { new WorkgroupActivation("bob", false) }, "Support"));
                Assert.ThrowsAny<IceLibException>(() => activations.GetUserActivationList("Nowhere"));
            }
        }

        [Fact]
        public void WorkgroupDetailsFollowTheWorkgroup()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var people = PeopleManager.GetInstance(session);
                var details = new WorkgroupDetails(people, "Support");
                var changed = new List<string>();
                details.WatchedAttributesChanged += (s, e) => { lock (changed) changed.AddRange(e.AttributeNames); };
                details.StartWatching(new[] { WorkgroupAttributes.Extension, WorkgroupAttributes.HasQueue, WorkgroupAttributes.Supervisors, WorkgroupAttributes.Members, WorkgroupAttributes.ActiveMembers });
                // Details are read straight after StartWatching, with no wait.
                Assert.Equal("8002", details.Extension);
                Assert.True(details.HasQueue);
                Assert.Equal(new[] { "bob" }, details.Supervisors.ToArray());
                Assert.Equal(new[] { "bob", "dave" }, details.ActiveMembers.ToArray());

                // A separate WorkgroupActivationList makes the change. The details watch then sees
                // ActiveMembers change and drop "dave", who is set active again afterwards.
                new WorkgroupActivationList(people).SetUserActivations(new[] { new WorkgroupActivation("dave", false) }, "Support");
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Contains(WorkgroupAttributes.ActiveMembers); }, Patience));
                Assert.Equal(new[] { "bob" }, details.ActiveMembers.ToArray());
                new WorkgroupActivationList(people).SetUserActivations(new[] { new WorkgroupActivation("dave", true) }, "Support");
                details.StopWatching();

                var sales = new WorkgroupDetails(people, "Sales");
                sales.StartWatching(new[] { WorkgroupAttributes.WrapUpCodes, WorkgroupAttributes.WrapUpClientTimeout });
                // Wrap-up codes are compared by description in the server's order; the client
                // timeout is a plain number, 30 here.
                Assert.Equal(new[] { "A sale was made", "Nothing was sold" }, sales.WrapUpCodes.Select(c => c.Description).ToArray());
                Assert.Equal(30, sales.WrapUpClientTimeout);
                sales.StopWatching();

                // Stopping one workgroup's details leaves the watch of another on.
                details.StartWatching(new[] { WorkgroupAttributes.ActiveMembers });
                // A second details object starts and stops a watch on Sales while the Support
                // watch is live.
                sales.StartWatching(new[] { WorkgroupAttributes.Extension });
                sales.StopWatching();
                // Clearing under the lock means only a change raised after the Sales stop can
                // satisfy the wait.
                lock (changed) changed.Clear();
                new WorkgroupActivationList(people).SetUserActivations(new[] { new WorkgroupActivation("dave", false) }, "Support");
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Contains(WorkgroupAttributes.ActiveMembers); }, Patience));
                new WorkgroupActivationList(people).SetUserActivations(new[] { new WorkgroupActivation("dave", true) }, "Support");
                details.StopWatching();
                // Watching an unknown workgroup throws straight from StartWatching.
                Assert.ThrowsAny<IceLibException>(() => new WorkgroupDetails(people, "Nowhere").StartWatching(new[] { WorkgroupAttributes.Extension }));
            }
        }
    }
}
