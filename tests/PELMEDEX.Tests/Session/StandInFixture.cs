using System;
using System.IO;
using System.Threading;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.StandIn;

namespace PELMEDEX.Tests.Session
{
    /// <summary>The stand-in server on a free loopback port, shared by the tests of a class.</summary>
    public sealed class StandInFixture : IDisposable
    {
        static StandInFixture()
        {
            // Test classes run side by side, each blocking pool threads while the library's events
            // arrive on others; Mono adds pool threads slowly, so they are there from the start.
            ThreadPool.SetMinThreads(64, 64);
        }

        public StandInFixture()
        {
            Server = new StandInServer(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt"));
            Server.Start();
        }

        public StandInServer Server { get; private set; }

        /// <summary>A session logged in to the stand-in, as a program would connect it.</summary>
        public IceLib.Connection.Session Connect(string user, string password, StationSettings station = null, SessionSettings settings = null)
        {
            var session = new IceLib.Connection.Session();
            session.Connect(settings ?? new SessionSettings(), new HostSettings(new HostEndpoint("127.0.0.1", Server.Port)),
                new ICAuthSettings(user, password), station ?? new StationlessSettings());
            return session;
        }

        /// <summary>Waits until a condition holds (events arrive on other threads).</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            for (int waited = 0; !condition(); waited += 20)
            {
                if (waited > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
