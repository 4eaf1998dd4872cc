/*
 * Drives UnifiedMessagingManager and the voicemail objects it returns through sessions opened on
 * the shared fixture. It covers the summary and its events, playback to the handset, a station or
 * a number, saving an attachment to disk, and deletion. Sessions that must handle audio pass
 * WorkstationSettings with a station. A second session for the same user shows either that an
 * action needs a station, or that another session sees a removal. xUnit builds a new instance for
 * each test, so each test gets its own temp folder, created in the constructor and deleted in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.UnifiedMessaging;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.UnifiedMessaging
{
    /// <summary>Voicemail summary, playing, saving and deleting through UnifiedMessagingManager against the stand-in.</summary>
    public class VoicemailTests : IClassFixture<StandInFixture>, IDisposable
    {
        private readonly StandInFixture _Fixture;
        /// <summary>
        /// A fresh GUID in N format, 32 hex digits without dashes, keeps concurrent or repeated
        /// runs from sharing a folder.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "pelmedex-um-" + Guid.NewGuid().ToString("N"));

        public VoicemailTests(StandInFixture fixture)
        {
            _Fixture = fixture;
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            // The recursive flag removes any files saved during the test together with the folder.
            Directory.Delete(_Folder, true);
        }

        [Fact]
        public void SummaryListsTheVoicemailsAndANewOneIsAdded()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            using (var dave = _Fixture.Connect("dave", "dave-secret1", new WorkstationSettings("7004", SupportedMedia.Call)))
            {
                var manager = new UnifiedMessagingManager(session);
                var added = new List<string>();
                // The event may be raised on another thread, so the list is only touched under its
                // lock, both here and in the wait below.
                manager.VoicemailAdded += (s, e) => { lock (added) added.Add(e.Message.Id); };

                var summary = manager.GetVoicemailSummary();
                // The summary lists this user's two messages in a fixed order. The first is unread
                // and the second is read.
                Assert.Equal(new[] { "vm-alice-1", "vm-alice-2" }, summary.Select(v => v.Id).ToArray());
                var first = summary[0];
                Assert.Equal("Call me back", first.Subject);
                Assert.Equal("Bob Baker", first.From.Name);
                Assert.Equal("message.wav", first.Attachments.Single().Name);
                // The session takes its measured clock skew out of the server's time.
                Assert.InRange((first.DateReceived - new DateTime(2026, 12, 1, 9, 30, 0, DateTimeKind.Utc).ToLocalTime()).TotalSeconds, -5, 5);
                Assert.False(first.HasBeenRead);
                Assert.True(summary[1].HasBeenRead);

                // A call that alice sends to her voicemail leaves one there: the message light lights and
                // the manager fetches the list again.
                var queue = new InteractionQueue(InteractionsManager.GetInstance(session), new QueueId(QueueType.User, "alice"));
                queue.StartWatching(new[] { InteractionAttributeName.State });
                // The call is placed from the session that has a station configured.
                InteractionsManager.GetInstance(dave).MakeCall(new CallInteractionParameters("alice", CallMadeStage.Completed));
                Interaction call = null;
                // The assignment inside the lambda keeps the first queued interaction for use
                // after the wait.
                Assert.True(StandInFixture.WaitFor(() => (call = queue.GetContents().FirstOrDefault()) != null));
                call.Voicemail();
                // The wait polls the shared list under the same lock the handler uses, until it
                // holds three ids.
                Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Count == 3; }));

                GetVoicemailSummaryCompletedEventArgs done = null;
                // The async form reports through a callback with its own event args. Error and the
                // collection are read only after the wait sees the callback has run.
                manager.GetVoicemailSummaryAsync((s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null));
                Assert.Null(done.Error);
                // Assert.Same shows that the manager returns the existing object for a message it
                // already knew rather than building a new one. The new message comes last, at
                // index 2.
                Assert.Same(first, done.VoicemailCollection[0]);
                Assert.Equal(3, done.VoicemailCollection.Count);
                Assert.Equal("Dave Stand-In", done.VoicemailCollection[2].From.Name);
            }
        }

        [Fact]
        public void PlayToHandsetReportsTheServersResult()
        {
            // Two sessions for the same user: one with a station and one with none. Only the first
            // may play to a handset.
            using (var session = _Fixture.Connect("bob", "bob-secret", new WorkstationSettings("7002", SupportedMedia.Call)))
            using (var stationless = _Fixture.Connect("bob", "bob-secret"))
            {
                var manager = new UnifiedMessagingManager(session);
                var results = new List<VoiceMessageServerPlayResult>();
                manager.VoicemailServerPlayResult += (s, e) => { lock (results) results.Add(e.Result); };
                // Single() expects exactly one voicemail for this user.
                var voicemail = manager.GetVoicemailSummary().Single();

                // Even the synchronous play reports its outcome through the
                // VoicemailServerPlayResult event, hence the wait.
                voicemail.PlayToHandset(voicemail.Attachments[0], false);
                Assert.True(StandInFixture.WaitFor(() => { lock (results) return results.Count == 1; }));
                // The result points back to the same message and attachment objects, and code 0
                // comes with the success text.
                Assert.Same(voicemail, results[0].Message);
                Assert.Same(voicemail.Attachments[0], results[0].Attachment);
                Assert.Equal(0, results[0].ResultCode);
                Assert.Equal("Played to station 7002.", results[0].ResultText);

                System.ComponentModel.AsyncCompletedEventArgs done = null;
                voicemail.PlayToHandsetAsync(voicemail.Attachments[0], true, (s, e) => done = e, null);
                // Both the completion callback and a second play result must arrive, and either
                // may come first, so the wait checks both.
                Assert.True(StandInFixture.WaitFor(() => { lock (results) return done != null && results.Count == 2; }));
                Assert.Null(done.Error);
                // After the second play, whose flag was true, a fresh manager's summary shows the
                // message as read.
                Assert.True(new UnifiedMessagingManager(session).GetVoicemailSummary().Single().HasBeenRead);

                var other = new UnifiedMessagingManager(stationless).GetVoicemailSummary().Single();
                // The session without a station is refused with an IceLibException for the same
                // play.
                Assert.Throws<IceLibException>(() => other.PlayToHandset(other.Attachments[0], false));
                // An attachment built by hand rather than taken from this voicemail's Attachments
                // is rejected with an ArgumentException, even though it has an id and a name.
                var foreign = new VoicemailAttachment(new IceLib.Internal.XmlMessageAttachment { Id = "att-alice-1", Name = "message.wav" });
                Assert.Throws<ArgumentException>(() => voicemail.PlayToHandset(foreign, false));
            }
        }

        [Fact]
        public void PlayToStationAndNumberPlayOnACall()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret", new WorkstationSettings("7002", SupportedMedia.Call)))
            {
                var voicemail = new UnifiedMessagingManager(session).GetVoicemailSummary().Single();
                int completed = 0;
                // Interlocked keeps the count right if PlaybackComplete fires on another thread.
                voicemail.PlaybackComplete += (s, e) => Interlocked.Increment(ref completed);

                // Each play raises PlaybackComplete once, so the count reaches 1 here and 2 after
                // the number play.
                voicemail.PlayToStation(voicemail.Attachments[0], "7101", false, false);
                Assert.True(StandInFixture.WaitFor(() => completed == 1));
                // Stop is called after playback has already completed. The test only requires that
                // it does not throw.
                voicemail.StopPlayToStation();

                System.ComponentModel.AsyncCompletedEventArgs done = null;
                voicemail.PlayToNumberAsync(voicemail.Attachments[0], "3175550100", false, true, (s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null && completed == 2));
                Assert.Null(done.Error);
                voicemail.StopPlayToNumber();

                // An unknown station is refused by the server with an IceLibException, while an
                // empty number is rejected as an ArgumentException.
                Assert.Throws<IceLibException>(() => voicemail.PlayToStation(voicemail.Attachments[0], "9999", false, false));
                Assert.Throws<ArgumentException>(() => voicemail.PlayToNumber(voicemail.Attachments[0], string.Empty, false, false));
            }
        }

        [Fact]
        public void SaveAsFileDownloadsTheAttachment()
        {
            // A second session for the same user yields a separate voicemail object, used for the
            // cancel case.
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            using (var other = _Fixture.Connect("carol", "carol-secret1"))
            {
                var voicemail = new UnifiedMessagingManager(session).GetVoicemailSummary().Single();
                var attachment = voicemail.Attachments[0];
                var progress = new List<long>();
                // Progress is reported in bytes transferred. The saved text below is 26
                // characters, so a single report of 26 covers the whole attachment.
                voicemail.DownloadProgressChanged += (s, e) => { lock (progress) progress.Add(e.BytesTransferred); };

                string path = Path.Combine(_Folder, "carol.wav");
                // SaveAsFile returns true once the copy has finished and the file holds the
                // attachment's content.
                Assert.True(voicemail.SaveAsFile(attachment, path, false));
                Assert.Equal("RIFF carol message to save", File.ReadAllText(path));
                Assert.Equal(new long[] { 26 }, progress.ToArray());

                AsyncSaveAsFileCompletedEventArgs done = null;
                string second = Path.Combine(_Folder, "carol2.wav");
                voicemail.SaveAsFileAsync(attachment, second, true, (s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null));
                // SaveAsCompleted is the async form's counterpart to the true that SaveAsFile
                // returns.
                Assert.True(done.SaveAsCompleted);
                Assert.Equal("RIFF carol message to save", File.ReadAllText(second));

                // A save cancelled before it began copies nothing.
                var fresh = new UnifiedMessagingManager(other).GetVoicemailSummary().Single();
                // Cancelling before any save makes the next save return false and leave no file at
                // the target path.
                fresh.CancelSaveAsFile(fresh.Attachments[0]);
                string third = Path.Combine(_Folder, "carol3.wav");
                Assert.False(fresh.SaveAsFile(fresh.Attachments[0], third, false));
                Assert.False(File.Exists(third));
                // An empty target path is rejected with an ArgumentException.
                Assert.Throws<ArgumentException>(() => voicemail.SaveAsFile(attachment, string.Empty, false));
            }
        }

        [Fact]
        public void DeletedVoicemailLeavesTheSummaryOfEachSession()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            using (var other = _Fixture.Connect("dave", "dave-secret1"))
            {
                // Both sessions fetch the summary first, so both managers know about the message
                // that gets deleted.
                var manager = new UnifiedMessagingManager(session);
                var otherManager = new UnifiedMessagingManager(other);
                var removed = new List<string>();
                manager.VoicemailRemoved += (s, e) => { lock (removed) removed.Add(e.Message.Id); };
                var otherRemoved = new List<string>();
                otherManager.VoicemailRemoved += (s, e) => { lock (otherRemoved) otherRemoved.Add(e.Message.Id); };
                var summary = manager.GetVoicemailSummary();
                otherManager.GetVoicemailSummary();

                // The synchronous delete raises VoicemailRemoved in this session before it
                // returns, which is why the list is read here without waiting.
                summary[0].Delete();
                Assert.Equal(new[] { "vm-dave-1" }, removed.ToArray());
                Assert.Equal(new[] { "vm-dave-2" }, manager.GetVoicemailSummary().Select(v => v.Id).ToArray());
                // The other session learns of the removal later, so its list is polled under its
                // lock.
                Assert.True(StandInFixture.WaitFor(() => { lock (otherRemoved) return otherRemoved.Contains("vm-dave-1"); }));

                System.ComponentModel.AsyncCompletedEventArgs done = null;
                // Deleting the second message asynchronously leaves the summary empty once the
                // callback has run.
                summary[1].DeleteAsync((s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null));
                Assert.Null(done.Error);
                Assert.Empty(manager.GetVoicemailSummary());

                // The server no longer holds it.
                Assert.Throws<IceLibException>(() => summary[1].Delete());
            }
        }
    }
}
