using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the DbDataAdapterSerializer class.
  /// </summary>
	public class QuickBooksDataAdapterSerializer : DbDataAdapterSerializer
	{
    /// <summary>
    /// Gets the current serialized type.
    /// </summary>
    /// <returns>Returns the type of component being serialized.</returns>
    protected override Type GetSerializedType()
    {
      return typeof(QuickBooksDataAdapter);
    }
  }
}
