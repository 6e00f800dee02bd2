namespace Devart.Shell
{
  // The object view's button images, in the project image strip (after ImageConsts' project images).
  internal enum ShellImageIndex
  {
    ImgStartSearch = 110,
    ImgClearSearch,
    ImgNavigateBackward,
    ImgNavigateForward,
  }
}
