namespace Devart.Shell
{
  // Image ids of the shared image strip for the search commands.
  internal static class StockImageIndex
  {
    public const int MagnifyingGlass = ImageConsts.Find;
    public const int MagnifyingGlassAndPencil = ImageConsts.Replace;
    public const int MagnifyingGlasses = ImageConsts.FindInFiles;
    public const int MagnifyingGlassesAndPencil = ImageConsts.ReplaceInFiles;
  }
}
