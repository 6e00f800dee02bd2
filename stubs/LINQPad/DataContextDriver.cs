// Stand-in for LINQPad's driver API (LINQPad.Extensibility.DataContext; the LINQPad host is not available here),
// written from the calls of the LINQPad driver (part 044): the connection info a driver reads and fills, the
// explorer tree items it returns, and the driver bases the host calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace LINQPad
{
  // Lists the members of an object the host writes out.
  public interface ICustomMemberProvider
  {
    IEnumerable<string> GetNames();
    IEnumerable<Type> GetTypes();
    IEnumerable<object> GetValues();
  }
}

namespace LINQPad.Extensibility.DataContext
{
  public interface IDatabaseInfo
  {
    string Provider { get; set; }
    string CustomCxString { get; set; }
    string Database { get; set; }
    string Server { get; set; }
    string DbVersion { get; set; }
  }

  public interface IDynamicSchemaOptions
  {
    bool ExcludeRoutines { get; set; }
  }

  public interface ICustomTypeInfo
  {
    string CustomAssemblyPath { get; set; }
    string CustomTypeName { get; set; }
    string[] GetCustomTypesInAssembly(string baseTypeName);
    string GetCustomTypeDescription();
  }

  public interface IConnectionInfo
  {
    IDatabaseInfo DatabaseInfo { get; }
    IDynamicSchemaOptions DynamicSchemaOptions { get; }
    ICustomTypeInfo CustomTypeInfo { get; }
    XElement DriverData { get; set; }
    string AppConfigPath { get; set; }
    bool Persist { get; set; }
  }

  // The connection a host keeps for a driver: what the driver's dialog fills in, and the driver's own data.
  public class ConnectionInfo : IConnectionInfo
  {
    private readonly DatabaseInfoData databaseInfo = new DatabaseInfoData();
    private readonly DynamicSchemaOptionsData schemaOptions = new DynamicSchemaOptionsData();
    private readonly CustomTypeInfoData customTypeInfo = new CustomTypeInfoData();

    public ConnectionInfo()
    {
      DriverData = new XElement("DriverData");
    }

    public IDatabaseInfo DatabaseInfo { get { return databaseInfo; } }
    public IDynamicSchemaOptions DynamicSchemaOptions { get { return schemaOptions; } }
    public ICustomTypeInfo CustomTypeInfo { get { return customTypeInfo; } }
    public XElement DriverData { get; set; }
    public string AppConfigPath { get; set; }
    public bool Persist { get; set; }

    private class DatabaseInfoData : IDatabaseInfo
    {
      public string Provider { get; set; }
      public string CustomCxString { get; set; }
      public string Database { get; set; }
      public string Server { get; set; }
      public string DbVersion { get; set; }
    }

    private class DynamicSchemaOptionsData : IDynamicSchemaOptions
    {
      public bool ExcludeRoutines { get; set; }
    }

    private class CustomTypeInfoData : ICustomTypeInfo
    {
      public string CustomAssemblyPath { get; set; }
      public string CustomTypeName { get; set; }

      // The public types of the custom assembly that derive from the named base type.
      public string[] GetCustomTypesInAssembly(string baseTypeName)
      {
        Assembly assembly = Assembly.LoadFrom(CustomAssemblyPath);
        return assembly.GetExportedTypes()
          .Where(t => !t.IsAbstract && BaseTypes(t).Any(b => b.FullName == baseTypeName))
          .Select(t => t.FullName).OrderBy(n => n).ToArray();
      }

      public string GetCustomTypeDescription()
      {
        return CustomTypeName + " in " + Path.GetFileName(CustomAssemblyPath);
      }

      private static IEnumerable<Type> BaseTypes(Type type)
      {
        for (Type t = type.BaseType; t != null; t = t.BaseType)
          yield return t;
      }
    }
  }

  public enum ExplorerItemKind { QueryableObject, Category, Schema, Parameter, Property, ReferenceLink, CollectionLink }

  public enum ExplorerIcon
  {
    Schema, Table, View, Column, Key, Parameter, StoredProc, ScalarFunction, TableFunction, Box,
    OneToOne, OneToMany, ManyToOne, ManyToMany
  }

  // One node of the host's schema explorer tree.
  public class ExplorerItem
  {
    public ExplorerItem(string text, ExplorerItemKind kind, ExplorerIcon icon)
    {
      Text = text;
      Kind = kind;
      Icon = icon;
    }

    public string Text { get; set; }
    public ExplorerItemKind Kind { get; set; }
    public ExplorerIcon Icon { get; set; }
    public string DragText { get; set; }
    public string SqlName { get; set; }
    public string SqlTypeDeclaration { get; set; }
    public string ToolTipText { get; set; }
    public bool IsEnumerable { get; set; }
    public object Tag { get; set; }
    public List<ExplorerItem> Children { get; set; }
    public ExplorerItem HyperlinkTarget { get; set; }
  }

  // A parameter of the data context's constructor.
  public class ParameterDescriptor
  {
    public ParameterDescriptor(string parameterName, string fullTypeName)
    {
      ParameterName = parameterName;
      FullTypeName = fullTypeName;
    }

    public string ParameterName { get; private set; }
    public string FullTypeName { get; private set; }
  }

  // What the host gives a running query: the writer the data context logs its SQL to.
  public class QueryExecutionManager
  {
    public QueryExecutionManager()
    {
      SqlTranslationWriter = new StringWriter();
    }

    public TextWriter SqlTranslationWriter { get; private set; }
  }

  public abstract class DataContextDriver
  {
    public abstract string Name { get; }
    public abstract string Author { get; }
    public virtual Version Version { get { return GetType().Assembly.GetName().Version; } }
    public abstract string GetConnectionDescription(IConnectionInfo cxInfo);
    public abstract bool ShowConnectionDialog(IConnectionInfo cxInfo, bool isNewConnection);
    public virtual IEnumerable<string> GetAssembliesToAdd(IConnectionInfo cxInfo) { return new string[0]; }
    public virtual void InitializeContext(IConnectionInfo cxInfo, object context, QueryExecutionManager executionManager) { }
    public virtual void TearDownContext(IConnectionInfo cxInfo, object context, QueryExecutionManager executionManager, object[] constructorArguments) { }
    public virtual ICustomMemberProvider GetCustomDisplayMemberProvider(object objectToWrite) { return null; }

    // A type's name as C# writes it (generic arguments included); namespaces are kept when asked.
    public static string FormatTypeName(Type type, bool includeNamespace)
    {
      string name = includeNamespace && type.Namespace != null ? type.Namespace + "." + type.Name : type.Name;
      if (!type.IsGenericType)
        return name;
      return name.Substring(0, name.IndexOf('`')) + "<" + string.Join(", ", type.GetGenericArguments().Select(a => FormatTypeName(a, includeNamespace))) + ">";
    }

    // By default a data context is made with its parameterless constructor.
    public virtual ParameterDescriptor[] GetContextConstructorParameters(IConnectionInfo cxInfo) { return null; }
    public virtual object[] GetContextConstructorArguments(IConnectionInfo cxInfo) { return null; }
  }

  // A driver that builds the data context assembly itself from the connection's schema.
  public abstract class DynamicDataContextDriver : DataContextDriver
  {
    public abstract List<ExplorerItem> GetSchemaAndBuildAssembly(IConnectionInfo cxInfo, AssemblyName assemblyToBuild, ref string nameSpace, ref string typeName);
  }

  // A driver for a data context type the user's own assembly holds.
  public abstract class StaticDataContextDriver : DataContextDriver
  {
    public abstract List<ExplorerItem> GetSchema(IConnectionInfo cxInfo, Type customType);
  }
}
