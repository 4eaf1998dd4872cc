/*
 * Tests memo lists against the fixture's server: a user's own list, the general list, and the list
 * of one alert set. A memo is committed through one list and shows up on other lists through
 * MemoAdded and MemoDeleted events raised on other threads, so each test records events under a
 * lock and polls with StandInFixture.WaitFor before checking. Each list is watched before it is
 * read and stopped at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Statistics;
using PELMEDEX.IceLib.Statistics.Alerts;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Statistics
{
    /// <summary>Memo lists (my, general, an alert set's): watched, committed to and deleted from against the stand-in.</summary>
    public class MemoTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Shared through IClassFixture, so both tests use one server and delete the memos they
        /// commit.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public MemoTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void MemosReachTheRecipientsListsAndAreDeleted()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                var aliceMine = MemoList.CreateMyMemoList(StatisticsManager.GetInstance(alice));
                aliceMine.StartWatching();
                Assert.Equal("Support meets at ten.", aliceMine.GetMemos().Single().MessageText);
                var bobGeneral = MemoList.CreateGeneralMemoList(StatisticsManager.GetInstance(bob));
                bobGeneral.StartWatching();
                Assert.Equal("Welcome", bobGeneral.GetMemos().Single().MessageName);

                var bobMine = MemoList.CreateMyMemoList(StatisticsManager.GetInstance(bob));
                var added = new List<Memo>();
                var deleted = new List<Memo>();
                bobMine.MemoAdded += (sender, e) => { lock (added) added.Add(e.Memo); };
                bobMine.MemoDeleted += (sender, e) => { lock (deleted) deleted.Add(e.Memo); };
                bobMine.StartWatching();
                // This snapshot must still be empty after the list gains a memo, so GetMemos has
                // to return a copy rather than a live view.
                var before = bobMine.GetMemos();
                Assert.Empty(before);

                var memo = Memo.CreateMemo(alice, "Lunch is on me.", "Lunch", string.Empty, false, null, false, DateTime.Now.AddDays(1), string.Empty);
                // The first array holds the user recipients; the sender's own list keeps only its
                // seeded memo, as the check after the event confirms.
                aliceMine.CommitMemo(new[] { "bob" }, new string[0], memo);
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Count == 1; }));
                Assert.Equal("alice", added[0].SenderId);
                Assert.Equal("Lunch is on me.", bobMine.GetMemos().Single().MessageText);
                Assert.Empty(before);
                Assert.Single(aliceMine.GetMemos());

                // Deleting by the memo's id reaches bob's list as a MemoDeleted event; a second
                // delete of the same id throws IceLibException, and an empty id throws
                // ArgumentException.
                aliceMine.DeleteMemo(memo.MessageId);
                Assert.True(StandInFixture.WaitFor(() => { lock (deleted) return deleted.Count == 1; }));
                Assert.Empty(bobMine.GetMemos());
                Assert.ThrowsAny<IceLibException>(() => aliceMine.DeleteMemo(memo.MessageId));
                Assert.Throws<ArgumentException>(() => aliceMine.DeleteMemo(string.Empty));

                bobMine.StopWatching();
                Assert.False(bobMine.IsWatching());
                // Once the list has stopped watching, stopping it again throws.
                Assert.Throws<InvalidOperationException>(() => bobMine.StopWatching());
            }
        }

        [Fact]
        public void AlertMemosReachTheAlertSetsList()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            {
                var manager = StatisticsManager.GetInstance(carol);
                // This list is tied to one alert set through the set's id.
                var list = MemoList.CreateAlertMemoList(manager, "queue-alerts");
                var added = new List<Memo>();
                list.MemoAdded += (sender, e) => { lock (added) added.Add(e.Memo); };
                list.StartWatching();
                Assert.Empty(list.GetMemos());

                var memo = Memo.CreateAlertMemo(carol, "Support is swamped.", "Swamped", string.Empty, true, null, string.Empty, "queue-alerts", true);
                // No user or role recipients are given; the memo comes back with
                // SendToAlertSetSubscribers set, and its AlertSetId names the set.
                list.CommitMemo(new string[0], new string[0], memo);
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Count == 1; }));
                Assert.True(added[0].SendToAlertSetSubscribers);
                Assert.Equal("queue-alerts", list.GetMemos().Single().AlertSetId);
                // The alert memo must not appear on the general list.
                Assert.Empty(MemoListOf(manager, MemoList.CreateGeneralMemoList(manager)).Where(m => m.MessageName == "Swamped"));
                list.DeleteMemo(memo.MessageId);
                list.StopWatching();
            }
        }

        /// <summary>
        /// Starts a watch, copies the memos with ToList and stops the watch, so the returned
        /// sequence no longer depends on the list.
        /// </summary>
        private static IEnumerable<Memo> MemoListOf(StatisticsManager manager, MemoList list)
        {
            list.StartWatching();
            var memos = list.GetMemos().ToList();
            list.StopWatching();
            return memos;
        }
    }
}
