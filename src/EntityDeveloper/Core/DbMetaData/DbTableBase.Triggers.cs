using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
  public partial class DbTableBase
  {
    private readonly List<DbTrigger> triggers = new List<DbTrigger>();

    /// <summary>
    /// Hidden from property grids. The list is exposed as is, so callers edit it in place.
    /// </summary>
    [Browsable(false)]
    public List<DbTrigger> Triggers
    {
      get { return triggers; }
    }
  }
}
