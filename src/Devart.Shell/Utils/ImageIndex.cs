namespace Devart.Shell
{
  // Image ids (for IImageRepository) of the error list and other shell windows.
  internal static class ImageIndex
  {
    public const int ErrorInList = ImageConsts.Error;
    public const int WarningInList = ImageConsts.Warning;
    public const int InfoInList = ImageConsts.Information;
    public const int Document = ImageConsts.File;
    public const int Copy = ImageConsts.Copy;
  }
}
