/*
 * Tests TrackerUser and TrackerInteraction against the tracker data on the fixture's server, which
 * every test in the class shares. TrackerUser wraps a session for reads and writes of
 * interactions, annotations and account codes, and failed server calls come back as
 * IceLibException. Some tests open two sessions to show what each user may see, and one test
 * places a call so that an interaction attribute can be watched while its account code is set.
 * Changes that one test makes, such as the incident id on INTX1, stay on the server for the tests
 * that run after it.
 */
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Tracker;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Tracker
{
    /// <summary>TrackerUser's interactions, annotations and account codes against the stand-in's tracker database.</summary>
    public class TrackerInteractionTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public TrackerInteractionTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>
        /// Annotation writes check the version: an update must carry the Version the caller last
        /// read, and a successful update changes it.
        /// </summary>
        [Fact]
        public void InteractionDetailsAndAnnotationsAreReadAndWritten()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var tracker = new TrackerUser(session);
                InteractionDetails details = tracker.GetInteractionDetails("INTX1", "INDJOHN");
                Assert.Equal("Support", details.InteractionSegment.Workgroup);
                Assert.Equal(120, details.InteractionSegment.Duration);
                // The participants are compared in order, so the details keep the server's
                // participant order, with John before Alice.
                Assert.Equal(new[] { "INDJOHN", "INDALICE" }, details.ParticipantViews.Select(p => p.IndividualId));
                Assert.Equal("Asked for a refund", details.AnnotationViews.Single().Text);

                // AddAnnotation returns the new annotation's id, which is then used to find,
                // update and delete it.
                long noteId = tracker.AddAnnotation(new Annotation { InteractionId = "INTX1", IndividualId = "INDJOHN", IsPrivate = true, Text = "Refund sent" });
                AnnotationView view = tracker.GetInteractionDetails("INTX1", "INDJOHN").AnnotationViews.Single(a => a.AnnotationId == noteId);
                // The server stamps the annotation with the user of the session that wrote it, not
                // with a value the caller supplies.
                Assert.Equal("alice", view.ICUserId);
                tracker.UpdateAnnotation(new Annotation { Id = noteId, InteractionId = "INTX1", IndividualId = "INDJOHN", IsPrivate = true, Text = "Refund sent twice", Version = view.Version });
                // Reusing the version that the first update made stale is refused, and the
                // assertion after it shows the stale text never got written.
                Assert.Throws<IceLibException>(() => tracker.UpdateAnnotation(new Annotation { Id = noteId, InteractionId = "INTX1", IndividualId = "INDJOHN", IsPrivate = true, Text = "Stale", Version = view.Version }));
                Assert.Equal("Refund sent twice", tracker.GetInteractionDetails("INTX1", "INDJOHN").AnnotationViews.Single(a => a.AnnotationId == noteId).Text);
                using (var bob = _Fixture.Connect("bob", "bob-secret"))
                {
                    // Alice's private annotation is hers alone.
                    Assert.Single(new TrackerUser(bob).GetInteractionDetails("INTX1", "INDJOHN").AnnotationViews);
                }
                tracker.DeleteAnnotation(noteId);
                // A refused delete still resets the per-call settings.
                tracker.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 5;
                // Deleting the same id a second time fails because the annotation no longer
                // exists.
                Assert.Throws<IceLibException>(() => tracker.DeleteAnnotation(noteId));
                // The scope's RowLimit was set to 5 just before the failed call, and it is back at
                // its default afterwards.
                Assert.Equal(TransactionSettingDefaults.RowLimit, tracker.TransactionClient.TransactionSettingsTransactionScope.RowLimit);

                tracker.UpdateApplicationIncidentId("INTX1", "INC-7");
                Assert.Equal("INC-7", tracker.GetInteractionDetails("INTX1", "INDJOHN").InteractionSegment.ApplicationIncidentId);
                // An unknown interaction id throws instead of returning empty details.
                Assert.Throws<IceLibException>(() => tracker.GetInteractionDetails("NOSUCH", "INDJOHN"));
            }
        }

        /// <summary>
        /// Alice and Bob have separate sessions, so each one's view rights are checked as that
        /// user.
        /// </summary>
        [Fact]
        public void WhoMayViewAnInteractionAndItsCurrentSegment()
        {
            using (var alice = _Fixture.Connect("alice", "alice-secret"))
            using (var bob = _Fixture.Connect("bob", "bob-secret"))
            {
                var aliceTracker = new TrackerUser(alice);
                Assert.True(aliceTracker.CanViewInteraction("INTX1", false));
                // INTX2 is Bob's private interaction.
                Assert.False(aliceTracker.CanViewInteraction("INTX2", false));
                // Passing true as the second argument lets Alice view INTX2 even though false does
                // not.
                Assert.True(aliceTracker.CanViewInteraction("INTX2", true));
                Assert.True(new TrackerUser(bob).CanViewInteraction("INTX2", false));

                // The call key together with the user name resolves to that user's current
                // segment, which here is Bob's private INTX2.
                SegmentOrganizationIndividualDetails segment = aliceTracker.GetCurrentSegmentOrganizationIndividual("CALLKEY2", "bob");
                Assert.Equal("INTX2", segment.SegmentId);
                Assert.Equal("INDBOB", segment.IndividualId);
                Assert.Equal("ORGACME", segment.OrganizationId);

                // An empty argument leaves that filter unused, so this call filters only by
                // location and the next one only by organization.
                Assert.Equal(new[] { "alice" }, aliceTracker.GetUsersCanViewInteractionOn("LOCACMEHQ", "").Select(u => u.UserId));
                // The names are sorted because only the set of users is asserted, not the order.
                Assert.Equal(new[] { "alice", "bob" }, aliceTracker.GetUsersCanViewInteractionOn("", "ORGACME").Select(u => u.UserId).OrderBy(u => u));
            }
        }

        [Fact]
        public void AccountCodesOfAnIndividualTheMostRecentAndAll()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var tracker = new TrackerUser(session);
                MultipartAccountCode code = tracker.GetIndividualMultipartAccountCodes("INDBOB").Single();
                Assert.Equal("AC-200", code.AccountCode);
                Assert.Equal("Doe", code.ExternalIndividualLastName);
                Assert.Equal("Globex Agency", code.ExternalIndividualOrganizationName);
                // An individual with no account codes gives an empty list rather than an
                // exception.
                Assert.Empty(tracker.GetIndividualMultipartAccountCodes("INDACMEUNKNOWN"));
                var recent = tracker.GetIndividualMultipartAccountCodeMRUList("INDALICE");
                // The order is asserted, with AC-200 ahead of AC-100 for Alice.
                Assert.Equal(new[] { "AC-200", "AC-100" }, recent.Select(c => c.AccountCode));
                Assert.Equal(new[] { "2", "Escalated", "Doe", "John", "Globex Agency" }, new[] { recent[0].WorkItemId, recent[0].DispositionDescription,
                    recent[0].ExternalIndividualLastName, recent[0].ExternalIndividualFirstName, recent[0].ExternalIndividualOrganizationName });
                // John has no entries in this list, and the call returns an empty result for him.
                Assert.Empty(tracker.GetIndividualMultipartAccountCodeMRUList("INDJOHN"));

                // The extended form adds the internal individual's name and organization details
                // to the external ones that the simpler lists return.
                MultipartAccountCodeExtended full = tracker.GetAllMultipartAccountCodes().Single(c => c.AccountCode == "AC-100");
                Assert.Equal("Archer", full.InternalIndividualLastName);
                Assert.Equal("Springfield", full.InternalIndividualOrganizationCity);
                Assert.Equal("+1 217 555 0100", full.InternalIndividualOrganizationDefaultInteractionAddress);
                Assert.Equal("Shelbyville", full.ExternalIndividualCity);
                Assert.Equal(7, full.WorkItemCodeId);
                // Column 0 is the account code's work item id, apart from its work item code.
                Assert.Equal("1", full.WorkItemId);
            }
        }

        [Fact]
        public void AnInteractionTakesAMultipartAccountCode()
        {
            // Bob needs a call-capable workstation so that he can place the call whose interaction
            // takes the account code.
            using (var session = _Fixture.Connect("bob", "bob-secret", new WorkstationSettings("7002", SupportedMedia.Call)))
            {
                var manager = InteractionsManager.GetInstance(session);
                var call = manager.MakeCall(new CallInteractionParameters("317 555 0100", CallMadeStage.Completed));
                var interaction = new TrackerInteraction(manager, call.InteractionId);
                // Only the account code attribute is watched, and its value arrives by event after
                // it is set.
                interaction.StartWatching(new[] { "Eic_MultipartAccountCode" });

                interaction.SetMultiPartAccountCodeId("1");
                // Setting the id "1" shows up as the code text AC-100 on the watched attribute, so
                // the test waits for that text.
                Assert.True(StandInFixture.WaitFor(() => interaction.MultiPartAccountCode == "AC-100"));
                // Bob had no recent account codes: the one just used is his first.
                Assert.Single(new TrackerUser(session).GetIndividualMultipartAccountCodeMRUList("INDBOB"));
                // An account code id that the server does not know is refused with an
                // IceLibException.
                Assert.Throws<IceLibException>(() => interaction.SetMultiPartAccountCodeId("99"));
            }
        }
    }
}
