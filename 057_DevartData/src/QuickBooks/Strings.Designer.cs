using System.Text;

namespace Devart.Data.QuickBooks
{
  [System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  internal class Strings
  {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (Strings.resourceMan == null)
          Strings.resourceMan = new global::System.Resources.ResourceManager("Devart.Data.QuickBooks.Strings", typeof (Strings).Assembly);
        return Strings.resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        return Strings.resourceCulture;
      }
      set
      {
        Strings.resourceCulture = value;
      }
    }

    internal static string QuickBooksConnectionString_AccessToken
    {
      get
      {
        return Strings.ResourceManager.GetString("QuickBooksConnectionString_AccessToken", Strings.resourceCulture);
      }
    }

    internal static string QuickBooksConnectionString_AccessTokenSecret
    {
      get
      {
        return Strings.ResourceManager.GetString("QuickBooksConnectionString_AccessTokenSecret", Strings.resourceCulture);
      }
    }

    internal static string QuickBooksConnectionString_CompanyId
    {
      get
      {
        return Strings.ResourceManager.GetString("QuickBooksConnectionString_CompanyId", Strings.resourceCulture);
      }
    }

    internal static string QuickBooksConnectionString_ConsumerKey
    {
      get
      {
        return Strings.ResourceManager.GetString("QuickBooksConnectionString_ConsumerKey", Strings.resourceCulture);
      }
    }

    internal static string QuickBooksConnectionString_ConsumerSecret
    {
      get
      {
        return Strings.ResourceManager.GetString("QuickBooksConnectionString_ConsumerSecret", Strings.resourceCulture);
      }
    }

    internal static string QuickBooksConnectionString_Sandbox
    {
      get
      {
        return Strings.ResourceManager.GetString("QuickBooksConnectionString_Sandbox", Strings.resourceCulture);
      }
    }

    internal static string QuickBooksConnection_Description
    {
      get
      {
        return Strings.ResourceManager.GetString("QuickBooksConnection_Description", Strings.resourceCulture);
      }
    }

    internal Strings()
    {
    }
  }
}
