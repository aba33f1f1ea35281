// Stand-in for the shore-side packet store server, which is not in the repository: starts PacketStoreServer
// on 127.0.0.1 for runs by hand. Usage: PacketStore.exe <folder> [port] [secret]
using System;
using System.Threading;

namespace PacketStore
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: PacketStore.exe <folder> [port (27641)] [secret (the ship account's password)]");
                return;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 27641;
            using (var server = new PacketStoreServer($"http://127.0.0.1:{port}/", args[0], args.Length > 2 ? args[2] : string.Empty))
            {
                server.Start();
                Console.WriteLine($"Packet store on http://127.0.0.1:{port}/, packets in {server.Folder}; Ctrl+C ends it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
