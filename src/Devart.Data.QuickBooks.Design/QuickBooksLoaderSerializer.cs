using System;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
  // The code serializer that 057's QuickBooksLoader names in its [DesignerSerializer]: it writes the loader as the
  // serializer of its base type does.
  public class QuickBooksLoaderSerializer : DbComponentSerializer
  {
    protected override Type GetSerializedType()
    {
      return typeof(QuickBooksLoader);
    }
  }
}
