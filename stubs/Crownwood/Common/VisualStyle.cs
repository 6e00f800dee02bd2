// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Common
{
  public enum VisualStyle
  {
    Plain,
    IDE2005,
    Office2003,
    Office2007Blue,
    Office2007Silver,
    Office2007Black,
    Office2007Seven
  }
}
