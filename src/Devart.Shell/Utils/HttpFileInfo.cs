namespace Devart.Shell.Utils
{
  // The installation file the update service offers.
  public struct HttpFileInfo
  {
    public string Name;
    public long Size;
    public string Version;
    public string Url;
  }
}
