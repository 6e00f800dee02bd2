using System;

namespace Devart.Shell.Controls
{
  public struct AboutFormInitParameters
  {
    public string ProductTitle;
    public string ProductFullName;
    public string Edition;
    public string Localization;
    public string Status;
    public Version ProductVersion;
    public string ForumAddress;
    public string ProductPageTitle;
    public string ProductPage;
    public string SupportTitle;
    public string Support;
    public int Reserved1;
    public int Reserved2;
    public string AdditionalInfo;
    public string Copyright;

    public static AboutFormInitParameters FromProductInfo(IProductInfo productInfo)
    {
      AboutFormInitParameters result = new AboutFormInitParameters();
      result.ProductTitle = productInfo.GetString(ProductInfoString.Title);
      // The full name starts out equal to the title; no separate source string is read for it.
      result.ProductFullName = result.ProductTitle;
      result.ProductVersion = productInfo.Version;
      switch (productInfo.BuildType)
      {
        case BuildType.Alpha: result.Status = GlossaryRes.Alpha; break;
        case BuildType.Beta: result.Status = GlossaryRes.Beta; break;
        case BuildType.CTP: result.Status = GlossaryRes.CTP; break;
        // Any build type other than Alpha, Beta or CTP gets an empty status rather than null.
        default: result.Status = String.Empty; break;
      }
      result.Edition = productInfo.GetString(ProductInfoString.Edition);
      result.ForumAddress = productInfo.GetString(ProductInfoString.SupportForum);
      result.ProductPageTitle = productInfo.GetString(ProductInfoString.WebSite);
      result.ProductPage = productInfo.GetString(ProductInfoString.WebSiteUrl);
      result.SupportTitle = productInfo.GetString(ProductInfoString.Support);
      result.Support = productInfo.GetString(ProductInfoString.SupportEmail);
      ILaysenseInfo licInfo = productInfo as ILaysenseInfo;
      if (licInfo != null)
      {
        int status = licInfo.LaysenseStatus;
        // A zero code leaves both numbers at 0 and AdditionalInfo null.
        if (status != 0)
        {
          // Splits the packed code into its upper and lower 16 bits: 0x00030005 gives Reserved1 3
          // and Reserved2 5. Because >> keeps the sign, a negative code yields a negative
          // Reserved1.
          result.Reserved1 = status >> 16;
          result.Reserved2 = status & 0xFFFF;
          result.AdditionalInfo = productInfo.GetString(ProductInfoString.LicenseKey);
        }
      }
      result.Copyright = productInfo.GetString(ProductInfoString.Copyright);
      return result;
    }
  }
}
