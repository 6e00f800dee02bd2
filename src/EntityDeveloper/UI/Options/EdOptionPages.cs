using System;
using Devart.Shell;
using Devart.Shell.Utils;
using EntityDeveloper.Options.Diagram;
using Microsoft.Win32;

namespace EntityDeveloper.Options
{
  // The designer's option groups and Tools > Options pages. Register writes them into the shell's
  // registry tree (HKLM\<registry root>\Options\Groups and \Pages) under the module that serves
  // them, as an installer would; that module's IOptionProvider hands out the groups and pages
  // through CreateOptionGroup and CreateOptionPage. The shell reads the groups when its option
  // service starts, so Register has to run before that.
  public static class EdOptionPages
  {
    private const string BigQueryOptions = "BigQueryOptions";
    private const string ZohoBooksOptions = "ZohoBooksOptions";
    private const string ZohoDeskOptions = "ZohoDeskOptions";

    // The pages under the root node: registry path below the root, shown name, page id.
    private static readonly string[][] pages =
    {
      new[] { "General", "General", EntityDeveloperOptionPages.GeneralOptions },
      new[] { @"Diagram\General", "General", EntityDeveloperOptionPages.DiagramGeneral },
      new[] { @"Diagram\Default Document", "Default Document", EntityDeveloperOptionPages.DiagramDefaultDocument },
      new[] { @"Diagram\Page", "Page", EntityDeveloperOptionPages.DiagramPage },
      new[] { @"Diagram\Print", "Print", EntityDeveloperOptionPages.DiagramPrint },
      new[] { @"Servers\Oracle", "Oracle", EntityDeveloperOptionPages.OracleOptions },
      new[] { @"Servers\PostgreSQL", "PostgreSQL", EntityDeveloperOptionPages.PgSqlOptions },
      new[] { @"Servers\MySQL", "MySQL", EntityDeveloperOptionPages.MySqlOptions },
      new[] { @"Servers\SQL Server", "SQL Server", EntityDeveloperOptionPages.SqlOptions },
      new[] { @"Servers\SQLite", "SQLite", EntityDeveloperOptionPages.SQLiteOptions },
      new[] { @"Servers\Salesforce", "Salesforce", EntityDeveloperOptionPages.SalesforceOptions },
      new[] { @"Servers\BigQuery", "BigQuery", BigQueryOptions },
      new[] { @"Servers\Zoho Books", "Zoho Books", ZohoBooksOptions },
      new[] { @"Servers\Zoho Desk", "Zoho Desk", ZohoDeskOptions },
      new[] { "NHibernate", "NHibernate", EntityDeveloperOptionPages.NHibernateOptions },
    };

    private static readonly string[] groups =
    {
      EntityDeveloperOptionGroups.GeneralOptions,
      EntityDeveloperOptionGroups.NHibernateOptions,
      EntityDeveloperOptionGroups.DiagramOptions,
      EntityDeveloperOptionGroups.ServersOptions,
    };

    // rootName is the node of the Options dialog the pages are shown under, placed after the
    // shell's own nodes; moduleId is the module whose IOptionProvider serves them.
    public static void Register(string registryRoot, Guid moduleId, string rootName)
    {
      string module = moduleId.ToString("B");
      foreach (string group in groups)
        SetValues(registryRoot + @"Options\Groups\" + group, null, module);
      string root = registryRoot + @"Options\Pages\" + rootName + @"\";
      SetValues(root, "Name", rootName, "Position", 2);
      SetValues(root + "Diagram", "Name", "Diagram", "Position", 1);
      SetValues(root + "Servers", "Name", "Servers", "Position", 2);
      foreach (string[] page in pages)
        SetValues(root + page[0], "Name", page[1], "PageId", page[2], "Module", module);
    }

    private static void SetValues(string keyName, params object[] values)
    {
      try
      {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
          for (int i = 0; i < values.Length; i += 2)
            key.SetValue((string)values[i] ?? string.Empty, values[i + 1]);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }
    }

    // null for a group that is not the designer's.
    public static IOptionGroup CreateOptionGroup(string groupId)
    {
      switch (groupId)
      {
        case EntityDeveloperOptionGroups.GeneralOptions:
          return new GeneralOptionGroup();
        case EntityDeveloperOptionGroups.NHibernateOptions:
          return new NHibernateOptionGroup();
        case EntityDeveloperOptionGroups.DiagramOptions:
          return new EdDiagramOptionsGroup();
        case EntityDeveloperOptionGroups.ServersOptions:
          return new ServersOptionsGroup();
      }
      return null;
    }

    // null for a page that is not the designer's.
    public static IOptionPage CreateOptionPage(string pageId)
    {
      switch (pageId)
      {
        case EntityDeveloperOptionPages.GeneralOptions: return new GeneralOptionsPage();
        case EntityDeveloperOptionPages.NHibernateOptions: return new NHibernateOptionsPage();
        case EntityDeveloperOptionPages.DiagramGeneral: return new OptionsPageDiagram();
        case EntityDeveloperOptionPages.DiagramDefaultDocument: return new OptionsPageNotation();
        case EntityDeveloperOptionPages.DiagramPage: return new OptionsPagePage();
        case EntityDeveloperOptionPages.DiagramPrint: return new OptionsPagePrint();
        case EntityDeveloperOptionPages.OracleOptions: return new OracleOptionsPage();
        case EntityDeveloperOptionPages.PgSqlOptions: return new PgSqlOptionsPage();
        case EntityDeveloperOptionPages.MySqlOptions: return new MySqlOptionsPage();
        case EntityDeveloperOptionPages.SqlOptions: return new SqlOptionsPage();
        case EntityDeveloperOptionPages.SQLiteOptions: return new SQLiteOptionsPage();
        case EntityDeveloperOptionPages.SalesforceOptions: return new SalesforceOptionsPage();
        case BigQueryOptions: return new BigQueryOptionsPage();
        case ZohoBooksOptions: return new ZohoBooksOptionsPage();
        case ZohoDeskOptions: return new ZohoDeskOptionsPage();
      }
      return null;
    }
  }
}
