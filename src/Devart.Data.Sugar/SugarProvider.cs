// Own code: the provider singleton, its factory (045 names it by string), the exception, the data reader and the
// parameter collection of the SugarCRM provider, written from their callers in 066.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Common
{
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SugarDescriptionAttribute : Devart.Data.Sugar.LocalizedDescriptionAttribute
  {
    public SugarDescriptionAttribute(string description) : base(description) { }
  }
}

namespace Devart.Data.Sugar
{
  internal sealed class SugarProvider : DataProviderBase
  {
    public static readonly SugarProvider Instance = new SugarProvider();

    private SugarProvider()
    {
    }

    public override DbProviderFactory GetProviderFactory()
    {
      return SugarProviderFactory.Instance;
    }

    internal override DbMonitor GetMonitor()
    {
      return SugarMonitor.SingletonInstance;
    }

    protected override DbConnectionOptions CreateConnectionOptions(string connectionString, DbConnectionOptions options)
    {
      return new SugarConnectionOptions(connectionString);
    }

    internal override IQuickBooksMetadata CreateSchemaProvider(ProviderConnection connection)
    {
      return new SugarConnection2((SugarConnectionOptions)connection);
    }

    protected override string GetProviderName()
    {
      return "Sugar";
    }
  }

  // The provider factory the program names by string (Devart.Data.Sugar.SugarProviderFactory).
  public sealed class SugarProviderFactory : DbProviderFactory
  {
    public static readonly SugarProviderFactory Instance = new SugarProviderFactory();

    private SugarProviderFactory()
    {
    }

    public override DbConnection CreateConnection() { return new SugarConnection(); }
    public override DbCommand CreateCommand() { return new SugarCommand(); }
    public override DbParameter CreateParameter() { return new SugarParameter(); }
    public override System.Data.Common.DbDataAdapter CreateDataAdapter() { return new SugarDataAdapter(); }
    public override System.Data.Common.DbCommandBuilder CreateCommandBuilder() { return new SugarCommandBuilder(); }
    public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder() { return new SugarConnectionStringBuilder(); }
  }

  public class SugarException : SqlShimException
  {
    public SugarException(string message)
      : base(message, null)
    {
    }

    public SugarException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }

  public sealed class SugarDataReader : SqlShimDataReader
  {
    internal SugarDataReader(SugarCommand command, ShimDataReader reader, CommandBehavior behavior)
      : base((DbCommandBase)command, reader, behavior)
    {
    }
  }

  [ListBindable(false)]
  public sealed class SugarParameterCollection : SqlShimParameterCollection<SugarParameter>
  {
    internal SugarParameterCollection(SugarCommand command)
      : base((DbCommandBase)command)
    {
    }
  }

  // Whether the provider was installed as a library (by its installer): nothing installs it here.
  internal static class SugarLibProvider
  {
    internal static bool ProviderInstalled
    {
      get { return false; }
    }
  }

  // Resource texts: none are shipped, so a key stands for itself (as Localization does for the layer).
  internal static class Strings
  {
    internal static string IncorrectLibraryInstall
    {
      get { return Localization.GetString("IncorrectLibraryInstall"); }
    }
  }
}

namespace Devart.Common
{
  // A licence that carries the reason it can't be used.
  internal interface IDevartLicense
  {
    string Error { get; }
  }

  // The provider assembly and the Devart assemblies it was built with must be of one version.
  internal static class AssemblyVersionCheck
  {
    internal static void CheckAssemblyVer()
    {
      System.Reflection.Assembly assembly = typeof(AssemblyVersionCheck).Assembly;
      Version version = assembly.GetName().Version;
      foreach (System.Reflection.AssemblyName reference in assembly.GetReferencedAssemblies())
        if (reference.Name.StartsWith("Devart.", StringComparison.Ordinal) && reference.Version != version)
          throw new InvalidOperationException(string.Format("Assembly '{0}' has version {1}; '{2}' requires version {3}.",
            reference.Name, reference.Version, assembly.GetName().Name, version));
    }
  }
}

namespace Devart.Data
{
  // Where a traced error came from (SugarMonitor.TraceError takes it; no caller names one yet).
  internal enum ErrorSource
  {
  }
}
