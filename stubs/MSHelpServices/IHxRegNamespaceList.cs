// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public interface IHxRegNamespaceList
  {
    int Count { get; }
    IHxRegNamespace ItemAt(int index);
  }
}
