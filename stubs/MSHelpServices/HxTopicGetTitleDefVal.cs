// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public enum HxTopicGetTitleDefVal
  {
    HxTopicGetTitleNoDefault = 0,
    HxTopicGetTitleFileName = 1,
    HxTopicGetTitleFullURL = 2
  }
}
