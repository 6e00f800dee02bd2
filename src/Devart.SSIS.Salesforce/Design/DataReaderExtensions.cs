using System.Data.Common;

namespace Devart.SSIS.Salesforce.Design
{
  internal static class DataReaderExtensions
  {
    // A column's value by the column's name.
    public static string GetString(this DbDataReader reader, string name)
    {
      return reader.GetString(reader.GetOrdinal(name));
    }
  }
}
