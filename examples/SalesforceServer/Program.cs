using System;
using System.Threading;

namespace SalesforceServer
{
    // Usage: SalesforceServer <port> <user> <password>. Serves the objects of Server on http://127.0.0.1:<port>/
    // until stopped; a connection reaches it with "Host=http://127.0.0.1:<port>;User Id=<user>;Password=<password>".
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            if (args.Length != 3 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SalesforceServer <port> <user> <password>");
                return 2;
            }
            using (Server server = new Server(port, args[1], args[2]))
            {
                Console.WriteLine("Serving on {0} (Ctrl+C stops); OAuth refresh token {1}", server.Url, server.RefreshToken);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
