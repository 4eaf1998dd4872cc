// Stands in for the Interaction Center server, which can't be had here. Start it with the port to
// listen on (127.0.0.1 only); it loads its users from users.txt beside it, its other state from
// server.txt next to that, and runs until Enter.
using System;
using System.IO;

namespace PELMEDEX.StandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: StandInServer.exe <port> [users file]");
                return 2;
            }

            string usersFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt");
            using (var server = new StandInServer(port, usersFile))
            {
                server.Start();
                Console.WriteLine("Stand-in server listening on 127.0.0.1:{0} with {1} users. Press Enter to stop.", server.Port, server.UserCount);
                // Without a console to read from (started in the background), it runs until killed.
                if (Console.ReadLine() == null)
                {
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                }
            }
            return 0;
        }
    }
}
