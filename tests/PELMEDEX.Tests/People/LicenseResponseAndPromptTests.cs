/*
 * Checks the licence, response-management and voice-prompt features of the people part. The
 * fixture's server refuses every licence, serves a fixed set of responses and keeps prompt state
 * per user. Tests reach the server through the library and also directly through _Fixture.Server,
 * to seed a response or read prompt state. Waits use WaitFor with the Patience timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.People.ResponseManagement;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.People
{
    /// <summary>Licences, response management and voice prompts against the stand-in.</summary>
    public class LicenseResponseAndPromptTests : IClassFixture<StandInFixture>
    {
        /// <summary>How long to wait for an event: generous, as the tests run side by side on a busy machine.</summary>
        private const int Patience = 15000;

        /// <summary>
        /// Shared by every test in the class through IClassFixture, along with its Server.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public LicenseResponseAndPromptTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void TheLicenceServerRefusesEveryLicence()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var licenses = new LicenseManagement(PeopleManager.GetInstance(session));
                // Both names are watched first; IsLicenseAssigned is then read for a watched name.
                licenses.StartWatching(new[] { "I3_ACCESS_CLIENT", "I3_FEATURE_RECORDER" });
                Assert.False(licenses.IsLicenseAssigned("I3_ACCESS_CLIENT"));

                // One batch of a request, a query and an unknown name. Results come back in
                // request order, as the status array shows: LicenseUnavailable for the request,
                // NotAssigned for the query and FeatureUnavailable for the unknown name.
                var results = licenses.PerformLicenseOperation(new[]
                {
                    new LicenseRequest("I3_ACCESS_CLIENT", LicenseRequestType.Request),
                    new LicenseRequest("I3_FEATURE_RECORDER", LicenseRequestType.Query),
                    new LicenseRequest("I3_UNHEARD_OF", LicenseRequestType.Request)
                });
                Assert.All(results, r => Assert.False(r.IsAvailable));
                Assert.Equal(new[] { LicenseStatusType.LicenseUnavailable, LicenseStatusType.NotAssigned, LicenseStatusType.FeatureUnavailable }, results.Select(r => r.LicenseStatus).ToArray());
                Assert.Equal("No license is available.", results[0].ErrorDetails);

                // LicenseOperation returns only per-request availability, so the refused Replace
                // gives a single false.
                Assert.Equal(new[] { false }, licenses.LicenseOperation(new[] { new LicenseRequest("I3_ACCESS_CLIENT", LicenseRequestType.Replace) }).ToArray());
                Assert.False(licenses.IsLicenseAssigned("I3_ACCESS_CLIENT"));
                licenses.StopWatching();
                // A null batch is rejected with ArgumentNullException even after the watch has
                // stopped.
                Assert.Throws<ArgumentNullException>(() => licenses.PerformLicenseOperation(null));
            }
        }

        [Fact]
        public void ResponsesAreReadSavedAndWatched()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var responses = new ResponseManager(PeopleManager.GetInstance(session));
                var added = new List<ResponseChangedEventArgs>();
                var changed = new List<ResponseChangedEventArgs>();
                responses.ResponseAdded += (s, e) => { lock (added) added.Add(e); };
                responses.ResponseChanged += (s, e) => { lock (changed) changed.Add(e); };
                // Before GetAvailableResponses has run, reading the messages throws
                // InvalidOperationException with this exact text.
                Assert.Equal("The responses are not ready yet.", Assert.Throws<InvalidOperationException>(() => responses.InteractionMessages).Message);
                responses.GetAvailableResponses();
                Assert.Equal("Hello, how can I help you?", responses.InteractionMessages.Single(m => m.Name == "Greeting").Value);
                Assert.Equal("http://help.standin.localhost/desk", responses.InteractionUrls.Single().Value);
                Assert.Equal("prices.pdf", responses.InteractionFiles.Single().Value);
                var document = responses.ServerDocuments.Single();
                Assert.Equal("Answers for the support team", document.Description);
                // The document's items keep their order as checked here.
                Assert.Equal(new[] { "Reset", "Wait" }, document.ResponseItems.Select(i => i.Name).ToArray());

                responses.StartWatching();
                // The item is added locally and sent on SaveUserDocument; with the watch running,
                // the save raises ResponseChanged.
                responses.UserDocument.AddResponseItem(new EditableResponseItem(ResponseItemType.Message, "Thanks", "Thank you for calling."));
                responses.SaveUserDocument();
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Count > 0; }, Patience));
                // Seeded straight on the server; the watch brings it into InteractionMessages
                // without another GetAvailableResponses.
                _Fixture.Server.AddResponseMessage("Goodbye", "Have a nice day.");
                Assert.True(StandInFixture.WaitFor(() => responses.InteractionMessages.Any(m => m.Name == "Goodbye"), Patience));
                responses.StopWatching();

                // A second session for the same user reads the saved user document back, showing
                // the save persisted on the server.
                using (var again = _Fixture.Connect("bob", "bob-secret"))
                {
                    var reread = new ResponseManager(PeopleManager.GetInstance(again));
                    reread.GetAvailableResponses();
                    Assert.Equal("Thank you for calling.", reread.UserDocument.ResponseItems.Single().Value);
                }
            }
        }

        [Fact]
        public void VoicePromptsAreRecordedCommittedAndCleared()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1", new WorkstationSettings("7003", SupportedMedia.Call)))
            using (var stationless = _Fixture.Connect("dave", "dave-secret1"))
            {
                var prompts = new VoicePrompts(PeopleManager.GetInstance(session));
                // Preview fails with a library exception before anything has been recorded.
                Assert.ThrowsAny<IceLibException>(() => prompts.ManageVoicePrompts(VoicePromptActionTypes.Preview, VoicePromptType.Greeting));
                prompts.ManageVoicePrompts(VoicePromptActionTypes.Record, VoicePromptType.Greeting);
                // Prompt state is read straight from the fixture's server; after Record it reports
                // recording.
                Assert.Equal("recording", _Fixture.Server.VoicePromptState("carol", 23));

                System.ComponentModel.AsyncCompletedEventArgs done = null;
                // The async form reports through the callback; done is set on another thread and
                // polled, and a null Error means the commit succeeded.
                prompts.ManageVoicePromptsAsync(VoicePromptActionTypes.Commit, VoicePromptType.Greeting, (s, e) => done = e, null);
                Assert.True(StandInFixture.WaitFor(() => done != null, Patience));
                Assert.Null(done.Error);
                Assert.Equal("prompt", _Fixture.Server.VoicePromptState("carol", 23));
                prompts.ManageVoicePrompts(VoicePromptActionTypes.Preview, VoicePromptType.Greeting);
                prompts.ManageVoicePrompts(VoicePromptActionTypes.Clear, VoicePromptType.All);
                // Clearing All also empties the greeting's state.
                Assert.Equal(string.Empty, _Fixture.Server.VoicePromptState("carol", 23));

                // A session opened without station settings cannot record a prompt.
                Assert.ThrowsAny<IceLibException>(() => new VoicePrompts(PeopleManager.GetInstance(stationless)).ManageVoicePrompts(VoicePromptActionTypes.Record, VoicePromptType.Name));
            }
        }
    }
}
