namespace Devart.Shell.Utils
{
  public static class UpdateHelper
  {
    // Registered: the product has a licence key and no trial or error licence state.
    public static bool IsShellRegistered(IProductInfo productInfo)
    {
      if (productInfo == null || string.IsNullOrEmpty(productInfo.GetString(ProductInfoString.LicenseKey)))
        return false;
      ILaysenseInfo licence = productInfo as ILaysenseInfo;
      return licence == null || licence.LaysenseStatus == Devart.Common.LaysenseStatus.None;
    }
  }
}
