// Stand-in for the game's server (not rebuilt): the program that runs it from a reply-book file.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        /// <summary>Server.exe book.json [port]: serves until stopped (Ctrl+C).</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Server.exe <reply-book.json> [port]");
                return 2;
            }
            var server = new GameServer(args.Length > 1 ? int.Parse(args[1]) : 8377);
            server.LoadBook(args[0]);
            server.Start();
            Console.WriteLine("game server at " + server.Url);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Dispose();
            return 0;
        }
    }
}
