namespace Devart.Shell
{
  // Image ids (for IImageRepository) of the property browser's sort buttons.
  internal static class ImageNames
  {
    public const int Category = ImageConsts.SortCategorized;
    public const int Sort = ImageConsts.SortAlphabetical;
  }
}
