namespace Devart.Common.Web
{
  ///<summary>
  /// Determines data paging mode on a database server.
  ///</summary>
  public enum DataPagingMode
  {
    ///<summary>
    /// Disables paging.
    ///</summary>
    Disabled = 0,
    ///<summary>
    /// Enables paging.
    ///</summary>
    Auto = 1
  }
}
