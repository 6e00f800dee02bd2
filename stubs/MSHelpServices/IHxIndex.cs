// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public interface IHxIndex
  {
    IHxTopicList GetTopicsFromString(string bstrTerm, int options);
    int GetSlotFromString(string bstrTerm);
    IHxTopicList GetTopicsFromSlot(int iSlot);
    string GetFullStringFromSlot(int iSlot, string bstrSep);
  }
}
