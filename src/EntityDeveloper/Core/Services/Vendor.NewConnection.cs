using System.Data.Common;

namespace EntityDeveloper
{
  public abstract partial class Vendor
  {
    // Fills the defaults of a connection string that is being made anew; most providers have none.
    public virtual void InitializeNewConnectionString(DbConnectionStringBuilder connectionString)
    {
    }
  }
}
