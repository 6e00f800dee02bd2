// Stand-in for Wintellect PowerCollections (not available here), written from its callers.
namespace Wintellect.PowerCollections
{
  public struct Pair<TFirst, TSecond>
  {
    public TFirst First;
    public TSecond Second;

    public Pair(TFirst first, TSecond second)
    {
      First = first;
      Second = second;
    }

    public override string ToString()
    {
      return "First: " + First + ", Second: " + Second;
    }
  }
}
