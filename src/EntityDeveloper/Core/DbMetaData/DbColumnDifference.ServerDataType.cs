namespace EntityDeveloper.UpdatingServices
{
  public partial class DbColumnDifference
  {
    // Records a server data type difference, as GetDifference does for differing type names.
    public void AddServerDataTypeDifference(string sourceServerDataType, string targetServerDataType)
    {
      Differences |= DbColumnDifferenceElements.ServerDataType;
      DifferenceValues[DbColumnDifferenceElements.ServerDataType] = new DifferenceContent()
      {
        NewValue = sourceServerDataType,
        OldValue = targetServerDataType
      };
    }
  }
}
