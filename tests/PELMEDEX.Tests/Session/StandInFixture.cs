using System;
using System.IO;
using PELMEDEX.StandIn;

namespace PELMEDEX.Tests.Session
{
    /// <summary>The stand-in server on a free loopback port, shared by the tests of a class.</summary>
    public sealed class StandInFixture : IDisposable
    {
        public StandInFixture()
        {
            Server = new StandInServer(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt"));
            Server.Start();
        }

        public StandInServer Server { get; private set; }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
