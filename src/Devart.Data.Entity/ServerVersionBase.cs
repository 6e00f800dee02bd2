// Own code: the shared engine of the Entity Framework providers (namespace Devart.Common.Entity as the provider
// layers call it). The server version a provider writes its SQL for, taken from the manifest token.
using System;

namespace Devart.Common.Entity
{
    public abstract class ServerVersionBase
    {
        private readonly Version version;

        protected ServerVersionBase(Version version)
        {
            ValidateVersion(version);
            this.version = version;
        }

        public Version Version
        {
            get { return version; }
        }

        protected abstract void ValidateVersion(Version version);

        protected abstract string DescribeServer(Version version);

        protected abstract string ServerName { get; }

        protected Exception ValidateVersionException(string required)
        {
            return new NotSupportedException(string.Format("{0} is not supported: {1} is required.", DescribeServer(version ?? new Version(0, 0)), required));
        }

        public override string ToString()
        {
            return DescribeServer(version);
        }
    }
}
