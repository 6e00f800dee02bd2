using System;
using System.Threading;

namespace QuickBooksOnlineServer
{
    // Usage: QuickBooksOnlineServer <port> <company id> <consumer key> <consumer secret> <access token> <token secret>.
    // Serves one company (see Server) on http://127.0.0.1:<port>/ until stopped. A program reaches it by sending
    // the service's address there (Redirect, registered for https://quickbooks.api.intuit.com/).
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            if (args.Length != 6 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: QuickBooksOnlineServer <port> <company id> <consumer key> <consumer secret> <access token> <token secret>");
                return 2;
            }
            using (Server server = new Server(port, args[1], args[2], args[3], args[4], args[5]))
            {
                Console.WriteLine("Serving company {0} on {1} (Ctrl+C stops)", args[1], server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
