// Connects a session to a server as the given user, prints what the session reports, and
// disconnects. Usage: Example.exe host[:port] user password [station]
using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.Example
{
    /// <summary>
    /// Turns the arguments into a host endpoint, credentials and an optional station, connects one
    /// Session, prints what it reports and disconnects; the exit code is 2 for too few arguments, 1
    /// when Connect throws IceLibException, and 0 otherwise.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Example.exe host[:port] user password [station]");
                return 2;
            }

            string host = args[0];
            int port = HostEndpoint.DefaultPort;
            // The last colon splits off the port, so "srv:3952" gives host "srv" and port 3952; a
            // port that is not a number makes int.Parse throw.
            int colon = host.LastIndexOf(':');
            // A colon at index 0 stays in the host, because splitting there would leave an empty
            // host name.
            if (colon > 0)
            {
                port = int.Parse(host.Substring(colon + 1));
                host = host.Substring(0, colon);
            }

            // A fourth argument names a workstation set up for calls; without one, the session
            // gets stationless settings.
            StationSettings station = args.Length > 3
                ? (StationSettings)new WorkstationSettings(args[3], SupportedMedia.Call)
                : new StationlessSettings();

            using (var session = new Session())
            {
                // The handler is added before Connect, so any state change raised while connecting
                // is printed too.
                session.ConnectionStateChanged += (sender, e) => Console.WriteLine("Connection state: {0} ({1})", e.State, e.Message);
                try
                {
                    session.Connect(new SessionSettings(), new HostSettings(new HostEndpoint(host, port)), new ICAuthSettings(args[1], args[2]), station);
                }
                catch (IceLibException ex)
                {
                    Console.WriteLine("Login refused: {0} (error 0x{1:X8})", ex.Message, ex.ErrorCode);
                    return 1;
                }

                Console.WriteLine("State: {0}", session.ConnectionState);
                Console.WriteLine("User: {0} ({1})", session.UserId, session.DisplayName);
                // An empty EffectiveStation prints as "none".
                Console.WriteLine("Station: {0}", session.EffectiveStation.Length > 0 ? session.EffectiveStation : "none");
                Console.WriteLine("Server: {0} on {1}", session.ICServer, session.SessionManagerNameFQDN);
                Console.WriteLine("Versions: session manager {0}, release {1}; server release {2}",
                    session.SessionManagerVersion, session.SessionManagerReleaseVersion, session.InteractionCenterReleaseVersion);

                session.Disconnect();
                Console.WriteLine("State: {0}", session.ConnectionState);
            }
            return 0;
        }
    }
}
