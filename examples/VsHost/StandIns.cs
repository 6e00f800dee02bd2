// Stand-ins for the objects Visual Studio hands to its add-ons (EnvDTE's automation objects and the service
// provider of a custom tool): a project is a folder on disk with a list of items. Each object answers the members
// the add-on calls; any other member fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VsHost
{
  // An automation interface answered member by member (by the names of the getters and methods).
  public sealed class Automation<T> : RealProxy where T : class
  {
    private readonly Dictionary<string, Func<object[], object>> members = new Dictionary<string, Func<object[], object>>();

    public Automation() : base(typeof(T)) { }

    public Automation<T> On(string member, Func<object[], object> answer)
    {
      members[member] = answer;
      return this;
    }

    public T Object { get { return (T)GetTransparentProxy(); } }

    public override IMessage Invoke(IMessage message)
    {
      IMethodCallMessage call = (IMethodCallMessage)message;
      Func<object[], object> answer;
      if (!members.TryGetValue(call.MethodName, out answer))
        return new ReturnMessage(new NotSupportedException(typeof(T).Name + "." + call.MethodName), call);
      try { return new ReturnMessage(answer(call.Args), null, 0, call.LogicalCallContext, call); }
      catch (Exception ex) { return new ReturnMessage(ex, call); }
    }
  }

  // EnvDTE.Properties over a dictionary.
  public static class PropertyBag
  {
    public static EnvDTE.Properties Create(Dictionary<string, object> values)
    {
      return new Automation<EnvDTE.Properties>().On("Item", a =>
      {
        string name = (string)a[0];
        if (!values.ContainsKey(name))
          throw new ArgumentException(name);
        return new Automation<EnvDTE.Property>()
          .On("get_Name", x => name)
          .On("get_Value", x => values[name])
          .On("set_Value", x => values[name] = x[0]).Object;
      }).Object;
    }
  }

  // A file of a project, with the files nested under it.
  public sealed class HostItem
  {
    public readonly string FullPath;
    public readonly HostItemList Children;
    public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
    public readonly EnvDTE.ProjectItem Object;
    public int CustomToolRuns;

    public HostItem(HostProject project, HostItemList owner, string fullPath)
    {
      FullPath = fullPath;
      Properties["FullPath"] = fullPath;
      Properties["ItemType"] = Path.GetExtension(fullPath) == ".cs" ? "Compile" : "None";
      Properties["CustomTool"] = "";
      Children = new HostItemList(project);
      Object = new Automation<EnvDTE.ProjectItem>()
        .On("get_Name", a => Path.GetFileName(FullPath))
        .On("get_ProjectItems", a => Children.Object)
        .On("get_ContainingProject", a => project.Object)
        .On("get_Properties", a => PropertyBag.Create(Properties))
        .On("get_FileCount", a => (short)1)
        .On("get_FileNames", a => FullPath)
        .On("get_Object", a => new Automation<VSLangProj.VSProjectItem>().On("RunCustomTool", x => { CustomToolRuns++; return null; }).Object)
        .On("Remove", a => { owner.Items.Remove(this); return null; }).Object;
    }
  }

  public sealed class HostItemList
  {
    public readonly List<HostItem> Items = new List<HostItem>();
    public readonly EnvDTE.ProjectItems Object;

    public HostItemList(HostProject project)
    {
      Object = new Automation<EnvDTE.ProjectItems>()
        .On("GetEnumerator", a => Items.Select(i => i.Object).ToList().GetEnumerator())
        .On("get_Count", a => Items.Count)
        .On("get_ContainingProject", a => project.Object)
        .On("AddFromFile", a => Add(project, (string)a[0]).Object).Object;
    }

    public HostItem Add(HostProject project, string fullPath)
    {
      HostItem item = Items.FirstOrDefault(i => string.Equals(i.FullPath, fullPath, StringComparison.OrdinalIgnoreCase));
      if (item == null)
        Items.Add(item = new HostItem(project, this, fullPath));
      return item;
    }
  }

  // A project in a folder: its kind (an SDK-style C# project or an old-style one), properties and items.
  public sealed class HostProject
  {
    public const string SdkCSharpKind = "{9A19103F-16F7-4668-BE54-9A1E7A4F7556}";
    public const string CSharpKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

    public readonly string Folder;
    public readonly HostItemList Items;
    public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
    public readonly EnvDTE.Project Object;

    public HostProject(string folder, string name, string kind)
    {
      Folder = folder;
      Items = new HostItemList(this);
      Properties["DefaultNamespace"] = name;
      Properties["FullPath"] = folder + Path.DirectorySeparatorChar;
      Object = new Automation<EnvDTE.Project>()
        .On("get_Name", a => name)
        .On("get_Kind", a => kind)
        .On("get_FullName", a => Path.Combine(folder, name + ".csproj"))
        .On("get_ProjectItems", a => Items.Object)
        .On("get_Properties", a => PropertyBag.Create(Properties)).Object;
    }
  }

  // The DTE of a solution with one project selected; the commands it runs are kept in Commands, the items selected
  // in Solution Explorer in Selected.
  public sealed class HostDte
  {
    public readonly List<string> Commands = new List<string>();
    public readonly List<HostItem> Selected = new List<HostItem>();
    public readonly EnvDTE.DTE Object;

    public HostDte(HostProject project)
    {
      Object = new Automation<EnvDTE.DTE>()
        .On("get_SelectedItems", a => new Automation<EnvDTE.SelectedItems>().On("GetEnumerator", x => Selected
          .Select(i => new Automation<EnvDTE.SelectedItem>().On("get_ProjectItem", y => i.Object).Object).ToList().GetEnumerator()).Object)
        .On("get_ActiveSolutionProjects", a => new object[] { project.Object })
        .On("get_RegistryRoot", a => @"Software\Microsoft\VisualStudio\17.0")
        .On("get_Version", a => "17.0")
        .On("ExecuteCommand", a => { Commands.Add(a[0] + " " + a[1]); return null; }).Object;
    }
  }

  // The service provider Visual Studio sites a custom tool with: it serves the project item being generated.
  public sealed class HostServices : IServiceProvider
  {
    private readonly EnvDTE.ProjectItem projectItem;

    public HostServices(EnvDTE.ProjectItem projectItem)
    {
      this.projectItem = projectItem;
    }

    public object GetService(Type serviceType)
    {
      return serviceType == typeof(EnvDTE.ProjectItem) ? projectItem : null;
    }
  }
}
