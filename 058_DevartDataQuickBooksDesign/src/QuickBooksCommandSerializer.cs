using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Devart.Common;
using Devart.Common.Design;


namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the DbCommandSerializer class.
  /// </summary>
	public class QuickBooksCommandSerializer : DbCommandSerializer
	{
    /// <summary>
    /// Gets the current serialized type.
    /// </summary>
    /// <returns>Returns the type of component being serialized.</returns>
    protected override Type GetSerializedType()
    {
      // Only components of exactly this type are handled by this serializer.
      return typeof(QuickBooksCommand);
    }
  }
}
