/*
 * Checks a user's watched settings: named attributes read and written as strings, plus the typed
 * rights, data and access-list views. A change written through one session is seen by another
 * session of the same user, and so is a change made on the server. Each view is started with the
 * attribute names it will read, its properties are then read, and StopWatching ends it.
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
    /// <summary>The user's own settings, rights, data and access lists against the stand-in.</summary>
    public class UserSettingsTests : IClassFixture<StandInFixture>
    {
        /// <summary>How long to wait for an event: generous, as the tests run side by side on a busy machine.</summary>
        private const int Patience = 15000;

        private readonly StandInFixture _Fixture;

        public UserSettingsTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void SettingsAreWatchedGotAndSet()
        {
            // Two sessions of one user, so a setting written through one can be read through the
            // other.
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            using (var other = _Fixture.Connect("alice", "alice-secret"))
            {
                var people = PeopleManager.GetInstance(session);
                var settings = new UserSettings(people);
                var changed = new List<string>();
                settings.WatchedAttributesChanged += (s, e) => { lock (changed) changed.AddRange(e.AttributeNames); };
                settings.StartWatching(new[] { "Greeting", "Colours" });
                Assert.Equal("Hello", settings.GetAttributeAsString("Greeting"));
                // A watched attribute with no value reads as an empty array.
                Assert.Empty(settings.GetAttributeAsStrings("Colours"));

                // The test waits for a change event naming "Colours" and only then reads the value
                // back.
                settings.SetAttributeFromStrings("Colours", new[] { "red", "blue" });
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Contains("Colours"); }, Patience));
                Assert.Equal(new[] { "red", "blue" }, settings.GetAttributeAsStrings("Colours"));

                // The user's other session sees it too, and so does an administrator's change.
                var otherSettings = new UserSettings(PeopleManager.GetInstance(other));
                otherSettings.StartWatching(new[] { "Colours" });
                Assert.Equal(new[] { "red", "blue" }, otherSettings.GetAttributeAsStrings("Colours"));
                // A single value set on the server reads back through GetAttributeAsString once it
                // reaches the other session.
                _Fixture.Server.SetUserSetting("alice", "Colours", "green");
                Assert.True(StandInFixture.WaitFor(() => otherSettings.GetAttributeAsString("Colours") == "green", Patience));
                otherSettings.StopWatching();

                // Writing "Workgroups" as a setting throws IceLibException; an empty name list to
                // StartWatching throws ArgumentException.
                Assert.ThrowsAny<IceLibException>(() => settings.SetAttributeFromStrings("Workgroups", new[] { "Support" }));
                Assert.Throws<ArgumentException>(() => settings.StartWatching(new string[0]));
                settings.StopWatching();
                Assert.False(settings.IsWatching());
            }
        }

        [Fact]
        public void RightsDataAndAccessListsReadTheUsersSettings()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var people = PeopleManager.GetInstance(session);
                var rights = new UserRightsSettings(people);
                rights.StartWatching(new[] { UserRightsAttributes.CanShowCoachButton, UserRightsAttributes.AllowIntercomChat });
                // Each property gives one watched right as a bool; only the two names passed to
                // StartWatching are read.
                Assert.True(rights.CanShowCoachButton);
                Assert.False(rights.AllowIntercomChat);
                rights.StopWatching();

                var data = new UserDataSettings(people);
                data.StartWatching(new[] { UserDataAttributes.Workgroups, UserDataAttributes.SupervisedWorkgroups });
                // The data lists come back as sequences; an empty one means no supervised
                // workgroups.
                Assert.Equal(new[] { "Sales" }, data.Workgroups.ToArray());
                Assert.Empty(data.SupervisedWorkgroups);
                data.StopWatching();

                var access = new UserAccessListsSettings(people);
                access.StartWatching(new[] { UserAccessListsAttributes.ViewWorkgroupQueueList });
                // The access list is expected in this order, "Sales" then "Support".
                Assert.Equal(new[] { "Sales", "Support" }, access.ViewWorkgroupQueueList.ToArray());
                access.StopWatching();
            }
        }
    }
}
