using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Devart.SSIS.Salesforce
{
  // The lookup component's rule for joining an input column to a key field.
  internal static class SalesforceLookup
  {
    // Equal types join; so do the two string types.
    public static bool SelectColumn_IsCompatible(DataType inputType, DataType keyType)
    {
      if (inputType == keyType)
        return true;
      return (inputType == DataType.DT_WSTR || inputType == DataType.DT_STR) && (keyType == DataType.DT_WSTR || keyType == DataType.DT_STR);
    }
  }
}
