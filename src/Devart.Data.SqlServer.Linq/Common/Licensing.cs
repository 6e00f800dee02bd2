using System;
using System.Linq;

namespace Devart.Common
{
  // The licence validator of the provider: no licence is installed here, so every licence it reads carries a
  // refusal.
  internal class LicenseValidator
  {
    private static readonly LicenseValidator instance = new LicenseValidator();

    public static LicenseValidator SingletoneInstance
    {
      get { return instance; }
    }

    // The message of a licence error: the given text, or the refusal when there is none.
    public string GetErrorMessage(int errorCode, string errorMessage)
    {
      if (errorCode == 0 && string.IsNullOrEmpty(errorMessage))
        return null;
      return string.IsNullOrEmpty(errorMessage) ? "The licence is not valid." : errorMessage;
    }
  }

  // Encrypted resource texts. The key is not installed here: a text stays encoded and is answered as the
  // hexadecimal of its bytes.
  internal static class ResourceEncryptor
  {
    public static string Decrypt(byte[] data)
    {
      return string.Concat(data.Select(b => b.ToString("X2")));
    }
  }
}

namespace Devart.Data.SqlServer.Linq.Provider
{
  // The licence validator of the SQL Server LINQ provider (made once, when the provider type is first used).
  internal sealed class SqlLinkLicenseValidator : Devart.Common.LicenseValidator
  {
    private static readonly SqlLinkLicenseValidator instance = new SqlLinkLicenseValidator();

    public static new SqlLinkLicenseValidator SingletoneInstance
    {
      get { return instance; }
    }
  }
}
