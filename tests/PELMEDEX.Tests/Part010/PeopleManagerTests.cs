using PELMEDEX.IceLib.People;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Part010
{
    /// <summary>The people manager of a connected session, against the stand-in.</summary>
    public class PeopleManagerTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public PeopleManagerTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void PeopleManagerStartsWithItsDefaultIcons()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var people = PeopleManager.GetInstance(session);
                Assert.Same(people, PeopleManager.GetInstance(session));
                Assert.Equal(16, StatusMessageDetailsCache.DefaultAvailableIcon.Width);
                Assert.NotNull(StatusMessageDetailsCache.DefaultUnavailableIcon);
            }
        }
    }
}
