/*
 * Checks the status message table, users' statuses and the statuses each user may take, as a
 * client sees them through watched lists. In each test a list is built on a session's people
 * manager and StartWatching fills its cache. The server is then changed through the fixture, and
 * WaitFor polls until the change reaches the cache or an event handler. Handlers run on other
 * threads, so each one adds to its list under a lock, and every read of that list takes the same
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.People;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.People
{
    /// <summary>The status message table and users' statuses against the stand-in.</summary>
    public class StatusTests : IClassFixture<StandInFixture>
    {
        /// <summary>How long to wait for an event: generous, as the tests run side by side on a busy machine.</summary>
        private const int Patience = 15000;

        private readonly StandInFixture _Fixture;

        public StatusTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void StatusMessageListFollowsTheTable()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var list = new StatusMessageList(PeopleManager.GetInstance(session));
                var events = new List<WatchedObjectsEventArgs<StatusMessageProperty>>();
                // The handler runs off the test thread, which is why both this add and every later
                // read of events lock the list.
                list.WatchedObjectsChanged += (s, e) => { lock (events) events.Add(e); };
                list.StartWatching();
                // The indexer and GetList read the cached table by message id; "Away from desk" is
                // expected to be a do-not-disturb status that can carry a date.
                Assert.Contains("At lunch", list.GetList().Select(m => m.Id));
                Assert.True(list.IsValidStatus("Away from desk"));
                Assert.False(list.IsValidStatus("Sailing"));
                Assert.True(list["Away from desk"].IsDoNotDisturbStatus);
                Assert.True(list["Away from desk"].CanHaveDate);

                // The icon comes from the server's file store; until it is there the stock one shows.
                _Fixture.Server.PutFile("icons/lunch.ico", BlankIcon(32));
                // The 32-pixel width tells the icon from the file just stored apart from the stock
                // one.
                Assert.True(StandInFixture.WaitFor(() => list["At lunch"].Icon != null && list["At lunch"].Icon.Width == 32, Patience));
                // Swapping in a 48-pixel icon must reach the cache and also raise a change that
                // lists the Icon property for that message.
                _Fixture.Server.ChangeStatusMessageIcon("At lunch", BlankIcon(48));
                Assert.True(StandInFixture.WaitFor(() => list["At lunch"].Icon.Width == 48, Patience));
                Assert.True(StandInFixture.WaitFor(() => { lock (events) return events.Any(e => e.Changed.ContainsKey("At lunch") && e.Changed["At lunch"].Contains(StatusMessageProperty.Icon)); }, Patience));

                // Adding, editing and then deleting a message checks each step through the list:
                // valid, new text, then gone.
                _Fixture.Server.AddStatusMessage("In training", "In training", "SN", 40);
                Assert.True(StandInFixture.WaitFor(() => list.IsValidStatus("In training"), Patience));
                _Fixture.Server.ChangeStatusMessageText("In training", "Training");
                Assert.True(StandInFixture.WaitFor(() => list["In training"].MessageText == "Training", Patience));
                _Fixture.Server.DeleteStatusMessage("In training");
                Assert.True(StandInFixture.WaitFor(() => { lock (events) return events.Any(e => e.Removed.Contains("In training")); }, Patience));
                // The Added and Changed events are checked only after Removed has been seen, under
                // the same lock the handler takes.
                Assert.False(list.IsValidStatus("In training"));
                lock (events)
                {
                    Assert.Contains(events, e => e.Added.Contains("In training"));
                    Assert.Contains(events, e => e.Changed.ContainsKey("In training"));
                }
                list.StopWatching();
            }
        }

        [Fact]
        public void StatusUpdatesReachTheSessionsWatchingTheUser()
        {
            // One session watches statuses. The other is logged on at station "7003" and changes
            // its own user's status, so the update has to travel from one session to the other.
            using (var watcherSession = _Fixture.Connect("bob", "bob-secret"))
            using (var session = _Fixture.Connect("carol", "carol-secret1", new WorkstationSettings("7003", SupportedMedia.Call)))
            {
                var watched = new UserStatusList(PeopleManager.GetInstance(watcherSession));
                var changedUsers = new List<string>();
                watched.WatchedObjectsChanged += (s, e) => { lock (changedUsers) changedUsers.AddRange(e.Changed.Keys); };
                // The watch starts on one user. ChangeWatchedUsers then adds "carol" and drops
                // "dave" in one call. After that, dave is no longer watched, and carol's status
                // and stations come in.
                watched.StartWatching(new[] { "dave" });
                Assert.True(StandInFixture.WaitFor(() => watched["dave"].StatusMessageDetails.Id == "Gone home", Patience));
                watched.ChangeWatchedUsers(new[] { "carol" }, new[] { "dave" }, false);
                Assert.True(StandInFixture.WaitFor(() => watched.IsWatching("carol") && watched["carol"].StatusMessageDetails.Id == "Available", Patience));
                Assert.False(watched.IsWatching("dave"));
                Assert.Contains("7003", watched["carol"].Stations);

                var people = PeopleManager.GetInstance(session);
                // Before this session has the status message table, a status's details come one by one.
                var own = new UserStatusList(people);
                // GetUserStatus fetches one user's status without starting a watch on this list.
                Assert.True(own.GetUserStatus("dave").StatusMessageDetails.IsPersistentStatus);
                var list = new StatusMessageList(people);
                list.StartWatching();
                // The details object is taken from this session's watched table, so the update
                // carries the table's own entry for "Away from desk".
                var update = new UserStatusUpdate(people, "carol") { StatusMessageDetails = list["Away from desk"], Notes = "dentist" };
                // UpdateRequest sends the change. The watching session then sees the new status
                // and notes, and its handler records "carol" among the changed users.
                update.UpdateRequest();
                Assert.True(StandInFixture.WaitFor(() => watched["carol"].StatusMessageDetails.Id == "Away from desk", Patience));
                Assert.Equal("dentist", watched["carol"].Notes);
                Assert.True(StandInFixture.WaitFor(() => { lock (changedUsers) return changedUsers.Contains("carol"); }, Patience));

                Assert.Equal("Away from desk", own.GetUserStatus("carol").StatusMessageDetails.Id);
                GetUserStatusCompletedEventArgs done = null;
                own.GetUserStatusAsync("bob", (s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null, Patience));
                Assert.Equal("At lunch", done.UserStatus.StatusMessageDetails.Id);
                Assert.Equal("back at one", done.UserStatus.Notes);
                // An unknown user makes GetUserStatus throw IceLibException; the message is
                // matched word for word.
                Assert.Equal("The user status could not be got.", Assert.Throws<IceLibException>(() => own.GetUserStatus("nobody")).Message);

                new UserStatusUpdate(people, "carol") { StatusMessageDetails = list["Available"], Notes = "back" }.UpdateRequest();
                // After a second update, GetPreviousStatusInfo still holds the notes from the
                // status before it, "dentist".
                Assert.Equal("dentist", own.GetPreviousStatusInfo()["carol"].Notes);

                // Reusing the first update with a user id the server does not know makes
                // UpdateRequest throw.
                update.StatusMessageDetails = list["Gone home"];
                update.UserId = "nobody";
                Assert.ThrowsAny<IceLibException>(() => update.UpdateRequest());

                watched.StopWatching();
                // IsWatching with no argument is false once StopWatching has run.
                Assert.False(watched.IsWatching());
            }
        }

        [Fact]
        public void PresenceServerOutagesReachTheWatchers()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var watched = new UserStatusList(PeopleManager.GetInstance(session));
                var presence = new List<string>();
                // A change counts only if its property list is exactly PresenceServer alone; a
                // change that names other properties as well is skipped.
                watched.WatchedObjectsChanged += (s, e) => { lock (presence) presence.AddRange(e.Changed.Where(c => c.Value.SequenceEqual(new[] { UserStatusProperty.PresenceServer })).Select(c => c.Key)); };
                watched.StartWatching(new[] { "alice" });
                Assert.True(StandInFixture.WaitFor(() => watched["alice"].PresenceServer == "presence-one", Patience));
                // Taking the presence server down must raise a presence-only change for the
                // watched user. The state is restored afterwards because the server is shared
                // across the class.
                _Fixture.Server.SetPresenceServerState("presence-one", false);
                Assert.True(StandInFixture.WaitFor(() => { lock (presence) return presence.Contains("alice"); }, Patience));
                _Fixture.Server.SetPresenceServerState("presence-one", true);
            }
        }

        [Fact]
        public void AllowedStatusesFollowTheUsersRights()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var allowed = new FilteredStatusMessageList(PeopleManager.GetInstance(session));
                var changed = new List<string>();
                allowed.WatchedObjectsChanged += (s, e) => { lock (changed) changed.AddRange(e.Changed.Keys); };
                allowed.StartWatching(new[] { "bob", "carol" });
                // The allowed statuses come back in a fixed order. GetList has one entry per
                // watched user, two here.
                Assert.Equal(new[] { "Available", "At lunch", "Gone home" }, allowed["bob"].Select(m => m.Id).ToArray());
                Assert.True(allowed.CanHaveStatus("bob", "At lunch"));
                Assert.False(allowed.CanHaveStatus("bob", "Away from desk"));
                Assert.True(allowed.CanHaveStatus("carol", "Away from desk"));
                Assert.Equal(2, allowed.GetList().Count);

                // A server-side change flips CanHaveStatus both ways and raises a change keyed by
                // the user. The old set is put back afterwards.
                _Fixture.Server.SetAllowedStatuses("bob", "Available", "Away from desk");
                Assert.True(StandInFixture.WaitFor(() => allowed.CanHaveStatus("bob", "Away from desk"), Patience));
                Assert.False(allowed.CanHaveStatus("bob", "At lunch"));
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Contains("bob"); }, Patience));
                _Fixture.Server.SetAllowedStatuses("bob", "Available", "At lunch", "Gone home");

                allowed.StopWatching();

                // The server refuses an unknown user, so nothing is cached for it.
                allowed.StartWatching(new[] { "nobody" });
                // With nothing cached, the indexer throws NotCachedException.
                Assert.Throws<NotCachedException>(() => allowed["nobody"]);
                allowed.StopWatching();
            }
        }

        /// <summary>A blank square icon of the given size, as an .ico file holds it.</summary>
        private static byte[] BlankIcon(int size)
        {
            using (var stream = new System.IO.MemoryStream())
            using (var writer = new System.IO.BinaryWriter(stream))
            {
                // For size 32, pixels is 32*32*4 = 4096 and mask is 32 rows of (32+31)/32 = 1
                // four-byte word, 128 bytes. For 48 they are 9216 and 48*2*4 = 384, because mask
                // rows are padded to whole 32-bit words.
                int pixels = size * size * 4, mask = size * ((size + 31) / 32) * 4;
                // These three shorts are the 6-byte file header; the next line writes the first 8
                // bytes of the single 16-byte directory entry.
                writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);
                writer.Write((byte)size); writer.Write((byte)size); writer.Write((short)0); writer.Write((short)1); writer.Write((short)32);
                // The image size 40 + pixels + mask matches the bytes written after this line. The
                // offset 22 is the 6 header bytes plus the 16 entry bytes.
                writer.Write(40 + pixels + mask); writer.Write(22);
                // The 40-byte bitmap header gives a height of size * 2, because an icon bitmap's
                // height counts the colour rows and the mask rows together.
                writer.Write(40); writer.Write(size); writer.Write(size * 2); writer.Write((short)1); writer.Write((short)32);
                writer.Write(0); writer.Write(pixels + mask); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
                // All-zero colour and mask bytes make the blank image.
                writer.Write(new byte[pixels + mask]);
                // Flushes the writer so ToArray copies every byte written.
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
