// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor.TextSource
{
  public interface ITextNotify
  {
    NotifyState State { get; set; }
  }
}
