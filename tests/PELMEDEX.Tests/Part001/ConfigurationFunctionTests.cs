using System;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Part001
{
    public class ConfigurationFunctionTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public ConfigurationFunctionTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void AdministratorSetsAUsersPasswordForItsNextLogin()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var users = new UserConfigurationList(ConfigurationManager.GetInstance(session));
                users.StartCaching();
                var carol = users.GetConfigurationList().Single(u => u.ConfigurationId.Id == "carol");
                Assert.Throws<IceLibPasswordPolicyViolationException>(() => carol.SetPassword("short", false));
                carol.SetPassword("carol-renewed1", true);
            }
            Assert.ThrowsAny<Exception>(() => _Fixture.Connect("carol", "carol-secret1").Dispose());
            using (var again = _Fixture.Connect("carol", "carol-renewed1"))
            {
                Assert.Equal("carol", again.UserId);
            }
        }

        [Fact]
        public void ErrorInformationNamesAnUnknownSkillOrWrapUpCode()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                Assert.Equal(string.Empty, SkillConfiguration.GetErrorInformation(session, "Spanish"));
                Assert.Equal("There is no skill named 'Klingon'.", SkillConfiguration.GetErrorInformation(session, "Klingon"));
                Assert.Equal(string.Empty, WrapUpCodeConfiguration.GetErrorInformation(session, "No sale"));
                Assert.Equal("There is no wrap-up code named 'Maybe'.", WrapUpCodeConfiguration.GetErrorInformation(session, "Maybe"));
            }
        }
    }
}
