using System;
using System.ComponentModel;

namespace Devart.Common
{
    // The licence of a provider component; Message tells why it does not allow use.
    public class CRLicense : License
    {
        private readonly string key;

        public CRLicense(string key, string message)
        {
            this.key = key;
            Message = message;
        }

        public string Message { get; private set; }

        public override string LicenseKey { get { return key; } }

        public override void Dispose()
        {
        }
    }

    // The licence provider of the provider components. No licence key is installed here, so it grants no licence:
    // GetLicense answers null (or throws when asked to), and Validate throws.
    public class CRLicenseProvider : LicenseProvider
    {
        public static readonly CRLicenseProvider SingletonInstance = new CRLicenseProvider();

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "No licence is installed for " + type.FullName + ".");
            return null;
        }

        public void Validate(LicenseContext context, Type type, bool allowExceptions)
        {
            GetLicense(context, type, null, allowExceptions);
        }
    }
}
