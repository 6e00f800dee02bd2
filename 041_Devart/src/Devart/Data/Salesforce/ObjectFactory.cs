/*
 * Keeps one ObjectFactory, built by the static constructor and returned by Instance. Create builds
 * a CacheTransactionByName for the given name.
 */
using Devart.Data;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce
{
  internal sealed class ObjectFactory : ConnectionOptions2
  {
    private static ObjectFactory instance;

    private ObjectFactory()
    {
    }

    static ObjectFactory()
    {
      ObjectFactory.instance = new ObjectFactory();
    }

    internal static ObjectFactory Instance()
    {
      return ObjectFactory.instance;
    }

    public CacheTransaction Create(string name)
    {
      return new CacheTransactionByName(name);
    }
  }
}
