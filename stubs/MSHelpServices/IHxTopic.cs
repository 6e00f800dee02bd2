// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public interface IHxTopic
  {
    string this[HxTopicGetTitleType titleType, HxTopicGetTitleDefVal defaultValue] { get; }
    int Rank { get; }
    string URL { get; }
  }
}
