// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
namespace MSHelpServices
{
  public interface IHxRegNamespace
  {
    string Name { get; }
  }
}
