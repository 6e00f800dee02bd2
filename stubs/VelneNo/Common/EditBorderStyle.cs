// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Common
{
  // NotSet keeps the control's own (3D) border.
  public enum EditBorderStyle
  {
    None,
    NotSet
  }
}
