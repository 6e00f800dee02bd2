using System;
using System.Threading;

namespace UpdateServer
{
    // Usage: UpdateServer <port> <folder>. Serves the folder (see Server) on http://127.0.0.1:<port>/
    // until stopped; the program asks it once the update option UpdateServiceUrl holds that address.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: UpdateServer <port> <folder>");
                return 2;
            }
            using (Server server = new Server(port, args[1], Console.Out))
            {
                Console.WriteLine("Serving {0} on {1} (Ctrl+C stops)", args[1], server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
