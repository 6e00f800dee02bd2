/*
 * Wraps one license's data in a System.ComponentModel.License: the key, a tool name, an evaluation
 * flag, two values stored as Edition and ProductVersion, and a value computed from them once in
 * the constructor. The getters return these stored values unchanged, and Dispose does nothing.
 */
using System.ComponentModel;
using Devart.Common;

namespace Devart.Common
{
  internal class ProductLicense : System.ComponentModel.License
  {
    private string licenseKey;
    private string toolName;
    private string licenceHash;
    private bool bExpires;
    internal int Edition;
    internal string ProductVersion;

    public ProductLicense(string licenseKey, string toolName, bool bExpires, int days, string isoDate)
    {
      // An empty key is stored as null, so LicenseKey returns null rather than an empty string.
      if (licenseKey == "")
        this.licenseKey = null;
      else
        this.licenseKey = licenseKey;
      this.toolName = toolName;
      this.bExpires = bExpires;
      this.Edition = days;
      this.ProductVersion = isoDate;
      // Computed once from days and isoDate; GetSignedKey returns this same stored string.
      licenceHash = LicenseValidator.b().b(days, isoDate);
    }

    public override void Dispose()
    {
    }

    public override string LicenseKey
    {
      get { return licenseKey; }
    }

    public string GetProductName()
    {
      return toolName;
    }

    public string GetSignedKey()
    {
      return licenceHash;
    }

    public bool IsEvaluation()
    {
      return bExpires;
    }
  }
}
