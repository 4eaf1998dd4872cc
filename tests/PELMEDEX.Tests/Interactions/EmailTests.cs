/*
 * Tests e-mail interactions on one received message in a user's queue. The first test waits for a
 * content update event before reading the subject, body, sender and both kinds of attachment, then
 * resolves a name through EmailResolver. The second test writes a reply: it uploads and removes
 * attachments, edits the content in place, saves, and sends once a recipient is set. Both tests
 * must start watching before they read content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Interactions
{
    /// <summary>E-mail interactions against the stand-in: a received message (910001, in carol's queue) and answers to it.</summary>
    public class EmailTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public EmailTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void ReceivedEmailIsReadWithAttachmentsAndNamesResolve()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            {
                var manager = InteractionsManager.GetInstance(carol);
                // CreateInteraction returns the base interaction type, so the cast is needed to
                // use the e-mail members.
                var email = (EmailInteraction)manager.CreateInteraction(new InteractionId(910001));
                int updates = 0;
                // Only updates without an exception are counted, and Interlocked is used because
                // the event runs on another thread.
                email.EmailContentUpdated += (s, e) => { if (e.Exception == null) System.Threading.Interlocked.Increment(ref updates); };
                email.EmailStartWatchingWithEvent();
                // GetContent is called only after at least one successful update has loaded the
                // content.
                Assert.True(StandInFixture.WaitFor(() => updates > 0));
                var content = email.GetContent();
                Assert.Equal("Order 1234", content.Subject);
                Assert.Equal("The box arrived damaged.", content.Body);
                Assert.Equal("pat.customer@example.com", content.Sender.Address);
                Assert.True(email.SupportsResponseType(EmailResponseType.Reply));

                var photo = new MemoryStream();
                email.DownloadFileAttachment(content.FileAttachments.Single(), photo);
                Assert.Equal("A photo of the damaged box.", Encoding.UTF8.GetString(photo.ToArray()));
                Assert.Null(_Fixture.Server.GetFile("PersonalStorage/carol/photo.txt")); // over HTTP, with no copy in personal storage
                // A message attachment is downloaded as a whole e-mail, and its body is checked.
                Assert.Equal("The first box was late.", email.DownloadMessageAttachment(content.MessageAttachments.Single()).Body);

                var resolver = new EmailResolver(manager);
                var found = new List<EmailAddress>();
                resolver.EmailResolved += (s, e) => { lock (found) found.AddRange(e.Results); };
                // The lookup result comes through EmailResolved, so the test polls until one
                // address arrives.
                resolver.ResolveName("pat");
                Assert.True(StandInFixture.WaitFor(() => { lock (found) return found.Count == 1; }));
                Assert.Equal("Pat Customer", found[0].DisplayName);
                email.EmailStopWatching();
                // Keeps the resolver reachable up to this point, so its event handler stays in
                // place while the test waits.
                GC.KeepAlive(resolver);
            }
        }

        [Fact]
        public void ResponseIsWrittenWithAttachmentsSavedAndSent()
        {
            using (var carol = _Fixture.Connect("carol", "carol-secret1"))
            {
                var manager = InteractionsManager.GetInstance(carol);
                var email = (EmailInteraction)manager.CreateInteraction(new InteractionId(910001));
                // Watching the State attribute is what lets the reply's state be read at the end.
                email.StartWatching(new[] { InteractionAttributeName.State });
                email.EmailStartWatching();
                // The reply is built from a copy of the received content with no attachments.
                var reply = email.CreateResponse(email.GetContent().CloneForResponse(EmailCloneAttachmentType.NoAttachments), EmailResponseType.Reply);
                reply.EmailStartWatching();

                reply.UploadFileAttachment(new MemoryStream(Encoding.UTF8.GetBytes("label")), "label.txt");
                reply.UploadFileAttachment(new MemoryStream(Encoding.UTF8.GetBytes("notes")), "notes.txt");
                // Uploads finish on their own time, so the test polls for both before removing
                // one.
                Assert.True(StandInFixture.WaitFor(() => reply.GetContent().FileAttachments.Count == 2));
                reply.RemoveFileAttachment(reply.GetContent().FileAttachments.Single(a => a.Name == "notes.txt"));
                Assert.True(StandInFixture.WaitFor(() => reply.GetContent().FileAttachments.Count == 1));
                var label = new MemoryStream();
                reply.DownloadFileAttachment(reply.GetContent().FileAttachments.Single(), label);
                Assert.Equal("label", Encoding.UTF8.GetString(label.ToArray()));

                // The subject and body are set on the object GetContent returns, and SaveEmail
                // stores those edits, as the Eic_Subject check shows.
                var draft = reply.GetContent();
                draft.Subject = "Re: Order 1234";
                draft.Body = "A new box is on its way.";
                reply.SaveEmail();
                Assert.Equal("Re: Order 1234", reply.GetStringAttribute("Eic_Subject"));
                // Sending with no recipients throws.
                Assert.Throws<IceLibException>(() => reply.SendEmail());

                reply.GetContent().ToRecipients.Add(new EmailAddress("pat.customer@example.com", "Pat Customer"));
                // After a To recipient is added the same reply sends, and its state attribute
                // becomes "I".
                reply.SendEmail();
                Assert.Equal("I", reply.GetStringAttribute(InteractionAttributeName.State));

                // Making an e-mail on behalf of an unknown workgroup throws.
                Assert.Throws<IceLibException>(() => manager.MakeEmail(new EmailInteractionParameters(new EmailContent()) { OnBehalfOfWorkgroup = "Nobody" }));
                var composed = new EmailContent { Subject = "Order 1234" };
                Assert.True(composed.Equals(composed));
                // CloneForResponse keeps the subject.
                Assert.Equal("Order 1234", composed.CloneForResponse(EmailCloneAttachmentType.NoAttachments).Subject);
                reply.EmailStopWatching();
                email.EmailStopWatching();
                email.StopWatching();
            }
        }
    }
}
