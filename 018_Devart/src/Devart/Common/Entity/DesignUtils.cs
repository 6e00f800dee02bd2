/*
 * Works out which host tool is running the code, and declares drop actions that take part in the
 * visitor-based action model. DesignUtils classifies the process by its lowercased process name on
 * first use. For the generic dotnet host, it refines that result using the entry assembly name,
 * and it keeps the answer in a static field. DropColumnAction and DropForeignKeyAction are created
 * through static Create methods and pass themselves to a DbActionVisitor in Accept.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Devart.Common;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using Devart.Common.Entity;

namespace Devart.Common.Entity
{
  internal static class DesignUtils
  {
    /// <summary>
    /// Holds RunningApplication.None until the first read of the RunningApplication property
    /// classifies the process.
    /// </summary>
    private static RunningApplication runningApplication;

    public static RunningApplication RunningApplication
    {
      get
      {
        // None means "not yet classified". Any other value is returned without inspecting the
        // process again.
        if (runningApplication == RunningApplication.None)
          GetRunningApplication();
        return runningApplication;
      }
    }

    private static void GetRunningApplication()
    {
      string processName = null;
      try
      {
        processName = GetProcessName();
      }
      catch (Exception)
      {
        // If the process name cannot be read, for any reason, the process is classed as Untrusted
        // and no other check runs.
        runningApplication = RunningApplication.Untrusted;
        return;
      }

      // Any process name not listed here is classed as User.
      switch (processName)
      {
        case "devenv":
        case "VirtualBuilder":
        case "wdexpress":
          runningApplication = RunningApplication.VisualStudio;
          break;

        case "edmgen2":
        case "edmgen":
          runningApplication = RunningApplication.EdmGen;
          break;

        case "dotnet-ef":
        case "migrate":
          runningApplication = RunningApplication.Migrate;
          break;

        // The dotnet host starts as DotNet. The entry assembly name then refines it: the EF Core
        // CLI gives DotNetEF and "migrate" gives DotNetEF6. Any other name, or any exception,
        // leaves DotNet in place.
        case "dotnet":
          {
            runningApplication = RunningApplication.DotNet;

            try
            {
              string processSubName = GetProcessSubName();
              switch (processSubName)
              {
                case "Microsoft.EntityFrameworkCore.Cli":
                {
                  runningApplication = RunningApplication.DotNetEF;
                  break;
                }

                case "migrate":
                {
                  runningApplication = RunningApplication.DotNetEF6;
                  break;
                }
              }
            }
            catch
            {
            }
            break;
          }

        default:
          runningApplication = RunningApplication.User;
          break;
      }
    }

    /// <summary>
    /// Uses ProcessName when it is not empty. Otherwise it falls back to the main module's file
    /// name without its extension, so "dotnet-ef.exe" gives "dotnet-ef". Both results are
    /// lowercased with the invariant culture.
    /// </summary>
    private static string GetProcessName()
    {
      Process process = Process.GetCurrentProcess();
      string name = process.ProcessName;
      if (string.IsNullOrEmpty(name))
        name = Path.GetFileNameWithoutExtension(process.MainModule.FileName).ToLowerInvariant();
      else
        name = name.ToLowerInvariant();
      return name;
    }

    private static string GetProcessSubName()
    {
      // GetEntryAssembly returns null when called from unmanaged code. The resulting exception is
      // caught by the caller, which then keeps DotNet.
      return Assembly.GetEntryAssembly().GetName().Name;
    }
  }
}
namespace Devart.Common.Entity
{
  #region DropActions
  /// <summary>
  /// Adds a settable FullName to DbAction and passes the concrete action type to the base
  /// constructor.
  /// </summary>
  internal abstract class DropAction : DbAction
  {
    private string _fullName;

    protected DropAction(ActionType type)
      : base(type)
    {
    }

    public string FullName
    {
      get { return _fullName; }
      set { _fullName = value; }
    }
  }
  #endregion

  #region modify table

  #region DropTableItemAction

  #region DropColumnAction
  internal class DropColumnAction : DropTableItemAction
  {
    protected DropColumnAction()
      : base(ActionType.DropColumn)
    {
    }

    [Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
    public static DropColumnAction Create()
    {
      return new DropColumnAction();
    }

    /// <summary>
    /// Double dispatch: calling Visit with this selects the visitor overload for DropColumnAction.
    /// </summary>
    public override void Accept(DbActionVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
  #endregion
  #region DropForeignKeyAction
  /// <summary>
  /// Alongside SchemaName, it keeps unquoted forms of the schema, the object name and the key's
  /// columns. All are plain settable properties that stay null until assigned.
  /// </summary>
  internal class DropForeignKeyAction : DropTableItemAction, IDbObjectIdentifier
  {
    private List<string> _unquotedColumns;
    private string _schemaName;
    private string _unquotedSchemaName;
    private string _unquotedObjectName;

    protected DropForeignKeyAction()
      : base(ActionType.DropForeignKey)
    {
    }

    [Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
    public static DropForeignKeyAction Create()
    {
      return new DropForeignKeyAction();
    }

    public override void Accept(DbActionVisitor visitor)
    {
      // Double dispatch: calling Visit with this selects the visitor overload for
      // DropForeignKeyAction.
      visitor.Visit(this);
    }

    public List<string> UnquotedColumns
    {
      get { return _unquotedColumns; }
      set { _unquotedColumns = value; }
    }

    public string SchemaName
    {
      get { return _schemaName; }
      set { _schemaName = value; }
    }

    public string UnquotedSchemaName
    {
      get { return _unquotedSchemaName; }
      set { _unquotedSchemaName = value; }
    }

    public string UnquotedObjectName
    {
      get { return _unquotedObjectName; }
      set { _unquotedObjectName = value; }
    }
  }
  #endregion

  #endregion
  #endregion
}
