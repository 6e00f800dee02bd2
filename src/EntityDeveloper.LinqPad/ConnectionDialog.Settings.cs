using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.LinqPad
{
  // The dynamic driver reads and fills the dialog through properties; the dialog (a later version) keeps its
  // settings through Get/Set methods. These properties join the two.
  internal partial class ConnectionDialog
  {
    public string Vendor
    {
      get { return GetInvariantProviderName(); }
      set { SetInvariantProviderName(value); }
    }

    public string CustomCxString
    {
      get { return GetConnectionString(); }
      set { SetConnectionString(value); }
    }

    public bool IncludeAllSchemas
    {
      get { return GetIncludeAllSchemas(); }
      set { SetIncludeAllSchemas(value); }
    }

    public bool IncludeViews
    {
      get { return GetIncludeViews(); }
      set { SetIncludeViews(value); }
    }

    public bool IncludeRoutines
    {
      get { return GetIncludeRoutines(); }
      set { SetIncludeRoutines(value); }
    }

    public DatabaseFirstSettings DatabaseFirstSettings
    {
      get { return GetNamingSettings(); }
      set { SetNamingSettings(value); }
    }
  }
}
