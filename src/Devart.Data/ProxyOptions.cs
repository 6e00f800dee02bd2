namespace Devart.Common
{
    // Where a connection goes through an HTTP proxy: host, port, user and password.
    public class ProxyOptions
    {
        private string host;
        private int port;
        private string user;
        private string password;

        public ProxyOptions(string host, int port, string user, string password)
        {
            this.host = host;
            this.port = port;
            this.user = user;
            this.password = password;
        }

        internal string b() { return host; }
        internal int c() { return port; }
        internal string d() { return user; }
        internal string e() { return password; }
        internal void a(string value) { host = value; }
        internal void a(int value) { port = value; }
        internal void b(string value) { user = value; }
        internal void c(string value) { password = value; }
    }
}
