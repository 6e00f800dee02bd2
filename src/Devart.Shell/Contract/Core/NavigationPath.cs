using System;

namespace Devart.Shell
{
    /// A '/'-separated path to an object, e.g. "Model/Entities/Customer".
    public sealed class NavigationPath
    {
        private readonly string[] parts;

        public NavigationPath(string path)
        {
            Path = path ?? string.Empty;
            // Empty segments are dropped: "/a//b/" gives Parts {"a","b"}, while Path keeps the
            // text as given.
            parts = Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string Path { get; private set; }
        /// <summary>
        /// Returns a copy on each call so callers can't change the stored parts.
        /// </summary>
        public string[] Parts { get { return (string[])parts.Clone(); } }

        public override string ToString()
        {
            return Path;
        }
    }
}
