// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public enum HxTopicGetTitleType
  {
    HxTopicGetTOCTitle = 0,
    HxTopicGetRLTitle = 1,
    HxTopicGetHTMTitle = 2
  }
}
