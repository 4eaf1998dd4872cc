/*
 * Checks two watched lists on a session's people manager. User entries follow user records that
 * are changed or deleted on the server. Custom buttons have their settings read and their actions
 * run. Handlers add to lists under a lock, and WaitFor polls those lists, because events arrive on
 * other threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.People
{
    /// <summary>User entries and custom buttons against the stand-in.</summary>
    public class UserEntryAndButtonTests : IClassFixture<StandInFixture>
    {
        /// <summary>How long to wait for an event: generous, as the tests run side by side on a busy machine.</summary>
        private const int Patience = 15000;

        private readonly StandInFixture _Fixture;

        public UserEntryAndButtonTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void UserEntriesFollowTheUserRecords()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var entries = new UserEntryList(PeopleManager.GetInstance(session));
                var events = new List<WatchedObjectsEventArgs<UserEntryProperty>>();
                entries.WatchedObjectsChanged += (s, e) => { lock (events) events.Add(e); };
                entries.StartWatching(new[] { "bob", "carol" });
                // Entries are read by user id straight after StartWatching returns, with no wait.
                Assert.Equal("Support", entries["bob"].Department);
                Assert.Equal("7003", entries["carol"].DefaultWorkstation);
                Assert.Equal("Stand-In Inc", entries["carol"].Company);

                // A department change on the server must raise a change naming the Department
                // property, after which the cache holds the new value.
                _Fixture.Server.SetUserDepartment("bob", "Escalations");
                Assert.True(StandInFixture.WaitFor(() => { lock (events) return events.Any(e => e.Changed.ContainsKey("bob") && e.Changed["bob"].Contains(UserEntryProperty.Department)); }, Patience));
                Assert.Equal("Escalations", entries["bob"].Department);
                // Deleting a record raises Removed for that user id.
                _Fixture.Server.DeleteUserEntry("carol");
                Assert.True(StandInFixture.WaitFor(() => { lock (events) return events.Any(e => e.Removed.Contains("carol")); }, Patience));

                entries.StopWatching();
                Assert.False(entries.IsWatching());
                // StartWatching with a null list throws ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => entries.StartWatching(null));
            }
        }

        [Fact]
        public void CustomButtonsListAndActivate()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var buttons = new CustomButtonList(PeopleManager.GetInstance(session));
                var changed = new List<string>();
                buttons.WatchedObjectsChanged += (s, e) => { lock (changed) changed.AddRange(e.Changed.Keys); };
                buttons.StartWatching();
                var survey = buttons["survey"];
                // Action, locations and interaction types are checked as read from the server.
                // Locations is a flag set, so "crm" can sit in two places at once.
                Assert.Equal(CustomButtonAction.CustomNotification, survey.Action);
                Assert.Equal(CustomButtonLocations.Interaction, survey.Locations);
                Assert.Equal(new[] { InteractionType.Call, InteractionType.Chat }, survey.InteractionTypes.ToArray());
                Assert.True(survey.DisplayNotification);
                Assert.Equal("crm.exe", buttons["crm"].LocalApplication);
                Assert.Equal(CustomButtonLocations.Queue | CustomButtonLocations.Interaction, buttons["crm"].Locations);

                // Activation blocks until the server has it: its "dave|survey|0" record is there
                // as soon as the call returns, so there is no wait.
                buttons.ActivateButtonAction("survey");
                Assert.Contains("dave|survey|0", _Fixture.Server.ButtonActivations);

                // The CRM button is deactivated after use; the change comes as an event.
                buttons.ActivateButtonAction("crm");
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Contains("crm"); }, Patience));
                // Once the button is disabled, another activation of it throws, and so does one
                // for an id with no button.
                Assert.False(buttons["crm"].Enabled);
                Assert.ThrowsAny<IceLibException>(() => buttons.ActivateButtonAction("crm"));
                Assert.ThrowsAny<IceLibException>(() => buttons.ActivateButtonAction("nothing"));
                buttons.StopWatching();
            }
        }
    }
}
