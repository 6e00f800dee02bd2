using System;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the QuickBooksConnectionSerializer class.
  /// </summary>
  public class QuickBooksConnectionSerializer : DbConnectionSerializer
  {
    /// <summary>
    /// Gets the current serialized type.
    /// </summary>
    /// <returns>Returns the type of component being serialized.</returns>
    protected override Type GetSerializedType()
    {
      // Only components of exactly this type are handled by this serializer.
      return typeof(QuickBooksConnection);
    }
  }
}
