namespace Devart.Common
{
    // A change of one proxy setting: the connection-string keyword and its new value.
    public delegate void ProxyOptionsPropertyChanged(string propertyName, object propertyValue);

    // Where a connection goes through an HTTP proxy: host, port, user and password.
    public class ProxyOptions
    {
        private string host;
        private int port;
        private string user;
        private string password;

        /// <summary>
        /// The default port 3128 must stay the same as the one ShouldSerialize compares against, or
        /// a default instance would count as changed.
        /// </summary>
        public ProxyOptions() : this("", 3128, "", "")
        {
        }

        public event ProxyOptionsPropertyChanged PropertyChanged;

        /// <summary>
        /// The public setters turn null into "" and raise PropertyChanged with the
        /// connection-string keyword, even when the value is unchanged.
        /// </summary>
        public string Host { get { return host; } set { host = value ?? ""; OnChanged("Proxy Host", host); } }
        public int Port { get { return port; } set { port = value; OnChanged("Proxy Port", port); } }
        public string User { get { return user; } set { user = value ?? ""; OnChanged("Proxy User", user); } }
        public string Password { get { return password; } set { password = value ?? ""; OnChanged("Proxy Password", password); } }

        // Whether any setting differs from its default (no proxy).
        public bool ShouldSerialize()
        {
            // Any one difference is enough. For example, only Port = 8080 gives true.
            return !string.IsNullOrEmpty(host) || port != 3128 || !string.IsNullOrEmpty(user) || !string.IsNullOrEmpty(password);
        }

        private void OnChanged(string keyword, object value)
        {
            ProxyOptionsPropertyChanged handler = PropertyChanged;
            if (handler != null)
                handler(keyword, value);
        }

        /// <summary>
        /// Stores the values as given. A null stays null here, and no PropertyChanged is raised.
        /// </summary>
        public ProxyOptions(string host, int port, string user, string password)
        {
            this.host = host;
            this.port = port;
            this.user = user;
            this.password = password;
        }

        /// <summary>
        /// The internal accessors skip both the null-to-empty rule and the PropertyChanged event.
        /// </summary>
        internal string GetHost() { return host; }
        internal int GetPort() { return port; }
        internal string GetUser() { return user; }
        internal string GetPassword() { return password; }
        internal void SetHost(string value) { host = value; }
        internal void SetPort(int value) { port = value; }
        internal void SetUser(string value) { user = value; }
        internal void SetPassword(string value) { password = value; }
    }
}
