// Stand-in for the game's login and shard server:
// `dotnet run --project stubs/GameServer -- [port] [settings.json]` (settings: gameserver.json beside
// the program). Listens on 127.0.0.1 only; the client finds it through Start/Data/WWW/loginInfo.txt.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : GameService.DefaultPort;
            string path = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "gameserver.json");
            using (var service = new GameService(port, ServerSettings.Load(path)))
            {
                service.Log = Console.WriteLine;
                service.Start();
                Console.WriteLine("game server listening on 127.0.0.1:" + service.Port);
                var done = new ManualResetEvent(false);
                // Ctrl-C or a termination request stops it.
                using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); }))
                using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); }))
                    done.WaitOne();
            }
            return 0;
        }
    }
}
