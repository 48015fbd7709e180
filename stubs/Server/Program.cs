// Stand-in for the game's server (not available): console entry, serves until killed.
using System;
using System.Threading;

namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using (var server = new GameServer(port, args.Length > 1 ? args[1] : null))
            {
                server.Start();
                Console.WriteLine(server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
