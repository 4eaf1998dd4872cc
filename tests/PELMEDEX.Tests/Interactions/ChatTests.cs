/*
 * Tests chat interactions between two sessions: one user starts the chat, and IncomingChat finds
 * the other side's copy in that user's queue. The event handlers add to lists under locks because
 * events come in on other threads, and WaitFor polls until the expected entries appear. The main
 * test follows the order a chat goes through: watch, send, show typing, add members, disconnect
 * and stop watching.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>Chats between users against the stand-in.</summary>
    public class ChatTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit shares one fixture across the tests of this class.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public ChatTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>The chat interaction that arrives in a user's queue.</summary>
        private static ChatInteraction IncomingChat(IceLib.Connection.Session session, string userId)
        {
            // Watching the interaction-type attribute lets the queue fill; LastOrDefault takes the
            // newest chat, and the watch is stopped once it is found.
            var queue = new InteractionQueue(InteractionsManager.GetInstance(session), new QueueId(QueueType.User, userId));
            queue.StartWatching(new[] { InteractionAttributeName.InteractionType });
            ChatInteraction chat = null;
            Assert.True(StandInFixture.WaitFor(() => (chat = queue.GetContents().OfType<ChatInteraction>().LastOrDefault()) != null));
            queue.StopWatching();
            return chat;
        }

        [Fact]
        public void MembersTalkTypeSendLinksFilesAndInviteUsers()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                // The first account starts the chat and the second account gets its own
                // ChatInteraction for it.
                var chat = InteractionsManager.GetInstance(alice).MakeChat("bob");
                var bobChat = IncomingChat(bob, "bob");
                var texts = new List<string>();
                var urls = new List<string>();
                var joined = new List<string>();
                // Handlers on the receiving side record text, links and members who join, under a
                // lock because events come from another thread.
                bobChat.TextAdded += (s, e) => { lock (texts) texts.Add(e.ChatMember.DisplayName + ": " + e.Text); };
                bobChat.UrlAdded += (s, e) => { lock (urls) urls.Add(e.Url); };
                bobChat.ChatMemberAdded += (s, e) => { lock (joined) joined.Add(e.ChatMember.UserId); };
                var typing = new List<bool>();
                chat.TypingChanged += (s, e) => { lock (typing) typing.Add(e.ChatMember.IsTyping); };

                // The first message goes out before the receiver watches, so it shows in the
                // history and not through TextAdded; that is why texts later holds one entry.
                chat.ChatStartWatching();
                chat.SendText("hello bob");
                bobChat.ChatStartWatching();
                Assert.Equal("hello bob", bobChat.GetHistory().Single().Text);

                chat.SendText("are you there?");
                chat.SendUrl(new Uri("http://example.invalid/doc"));
                Assert.True(StandInFixture.WaitFor(() => { lock (texts) return texts.Count == 1; }));
                // Text events carry the sender's display name, which the handler puts before the
                // message.
                Assert.Equal("Alice Stand-In: are you there?", texts[0]);
                Assert.True(StandInFixture.WaitFor(() => { lock (urls) return urls.Count == 1; }));
                Assert.Equal("http://example.invalid/doc", urls[0]);

                bobChat.SetTypingIndicator(true);
                // Typing started on the receiver must show on the sender's chat as exactly one
                // true change.
                Assert.True(StandInFixture.WaitFor(() => { lock (typing) return typing.SequenceEqual(new[] { true }); }));

                Assert.Equal(new[] { "alice", "bob" }, chat.GetMembers().Select(m => m.UserId).OrderBy(u => u).ToArray());
                chat.SendFile(new MemoryStream(Encoding.UTF8.GetBytes("notes")), "notes.txt");

                chat.AddUsers(new[] { "carol" });
                // Adding a user by id raises ChatMemberAdded on the receiver's chat.
                Assert.True(StandInFixture.WaitFor(() => { lock (joined) return joined.Contains("carol"); }));
                var daveChat = InteractionsManager.GetInstance(alice).MakeChat("dave");
                // The chat's own id is in the list along with the second chat's id, and joined
                // reaches exactly 2 entries.
                chat.AddMembers(new[] { daveChat.InteractionId, chat.InteractionId });
                Assert.True(StandInFixture.WaitFor(() => { lock (joined) return joined.Count == 2; }));
                Assert.Equal(4, bobChat.GetMembers().Count);
                // Adding an unknown user id throws.
                Assert.Throws<IceLibException>(() => chat.AddUsers(new[] { "nobody" }));

                var left = new List<string>();
                chat.ChatMemberRemoved += (s, e) => { lock (left) left.Add(e.ChatMember.UserId); };
                // Disconnecting the receiver raises ChatMemberRemoved on the sender's side and
                // removes it from the member list.
                bobChat.Disconnect();
                Assert.True(StandInFixture.WaitFor(() => { lock (left) return left.Contains("bob"); }));
                Assert.DoesNotContain("bob", chat.GetMembers().Select(m => m.UserId));

                chat.ChatStopWatching();
                bobChat.ChatStopWatching();
                Assert.False(chat.ChatIsWatching());
                // Once watching stops the history is no longer cached, so GetHistory throws
                // NotCachedException.
                Assert.Throws<NotCachedException>(() => chat.GetHistory());
            }
        }

        [Fact]
        public void ChatWithUnknownOrEmptyUserIsRefused()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = InteractionsManager.GetInstance(alice);
                // ThrowsAny also accepts subclasses of IceLibException for an unknown user; an
                // empty id fails with ArgumentException before that.
                Assert.ThrowsAny<IceLibException>(() => manager.MakeChat("nobody"));
                Assert.Throws<ArgumentException>(() => manager.MakeChat(string.Empty));
            }
        }
    }
}
