// Plays Visual Studio's part for the hosted shell (Devart.Shell.Vs): the IDE services the shell asks for are
// plain stand-ins handed out through an OLE service provider, as the IDE hands its services to a package; the
// shell package's CreateShell makes and starts VsShell on it, then the shell's services are asked.
// Runs in a process of its own (the test starts this host), since the shell's service manager is one per domain
// and the IDE's COM services can't cross domains here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Devart.Shell;
using Devart.Shell.Vs;
using EntityDeveloper;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VsHost
{
  public static class ShellHost
  {
    public static string[] Run()
    {
      RunShell();
      return (string[])AppDomain.CurrentDomain.GetData("result");
    }

    private static void RunShell()
    {
      HostServices services = new HostServices();
      // The IDE: its executable (here this host) and edition; the shell answers no properties.
      string devenv = typeof(ShellHost).Assembly.Location;
      services.Add(typeof(EnvDTE.DTE).GUID, new Automation<EnvDTE.DTE>().On("get_FileName", a => devenv).On("get_Edition", a => "Community").Object);
      services.Add(typeof(SVsShell).GUID, new Automation<IVsShell>().On("GetProperty", a => Microsoft.VisualStudio.VSConstants.E_NOTIMPL).On("AdviseBroadcastMessages", a => 0).On("UnadviseBroadcastMessages", a => 0).Object);
      services.Add(typeof(SLocalRegistry).GUID, new LocalRegistry());
      services.Add(typeof(SVsShellMonitorSelection).GUID, new Automation<IVsMonitorSelection>().On("AdviseSelectionEvents", a => 0).On("UnadviseSelectionEvents", a => 0).Object);
      services.Add(typeof(SVsUIShell).GUID, new Automation<IVsUIShell>().Object);
      // As the IDE's setup pass (devenv /setup) does once, the shell first only builds its UI cache and stops.
      AppCommandLine commandLine = new AppCommandLine { Setup = true };
      services.Add(typeof(SVsAppCommandLine).GUID, commandLine);
      try
      {
        ShellPackage.CreateShell(new HostProduct(), services);
      }
      catch (OperationAbortedException)
      {
      }
      commandLine.Setup = false;
      VsShell shell = ShellPackage.CreateShell(new HostProduct(), services);
      List<string> lines = new List<string>();
      lines.Add("shell: " + shell.GetType().FullName);
      lines.Add("documents: " + ServiceManager.Documents.GetType().FullName);
      lines.Add("commands: " + ServiceManager.Commands.GetType().FullName);
      lines.Add("windows: " + ServiceManager.Windows.GetType().FullName);
      // A tool window of the shell is one of the IDE's tool window frames.
      IToolWindow output = ServiceManager.Windows.FindToolWindow(new Guid("34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3"));
      lines.Add("output window: " + output.GetType().FullName + " " + output.Id);
      AppDomain.CurrentDomain.SetData("result", lines.ToArray());
    }

    // The designer as the product whose shell the package runs; unlicensed, so its edition is Express.
    private sealed class HostProduct : IProductInfo
    {
      public Version Version { get { return EdProductInfo.Instance.Version; } }
      public BuildType BuildType { get { return EdProductInfo.Instance.BuildType; } }
      public System.Drawing.Icon Icon { get { return EdProductInfo.Instance.Icon; } }
      public System.Drawing.Image GetImage(ProductImage kind) { return EdProductInfo.Instance.GetImage(kind); }

      public string GetString(ProductInfoString kind)
      {
        return kind == ProductInfoString.Edition ? "Express" : EdProductInfo.Instance.GetString(kind);
      }
    }

    // The IDE's command line: only the setup switch is ever asked.
    private sealed class AppCommandLine : IVsAppCommandLine
    {
      public bool Setup;

      public int GetOption(string pszOptionName, out int pfPresent, out string pbstrOptionValue)
      {
        pfPresent = pszOptionName == "setup" && Setup ? 1 : 0;
        pbstrOptionValue = null;
        return 0;
      }
    }

    // The IDE's registry root (its settings and user settings keys live below it); it makes no COM objects here.
    private sealed class LocalRegistry : ILocalRegistry2
    {
      public int GetLocalRegistryRoot(out string pbstrRoot)
      {
        pbstrRoot = @"Software\VsHost\17.0";
        return 0;
      }

      public int CreateInstance(Guid clsid, object punkOuter, ref Guid riid, uint dwFlags, out IntPtr ppvObj)
      {
        ppvObj = IntPtr.Zero;
        return unchecked((int)0x80040154); // REGDB_E_CLASSNOTREG
      }

      public int GetTypeLibOfClsid(Guid clsid, out System.Runtime.InteropServices.ComTypes.ITypeLib pptLib)
      {
        pptLib = null;
        return unchecked((int)0x80040154);
      }

      public int GetClassObjectOfClsid(ref Guid clsid, uint dwClsContext, IntPtr lpReserved, ref Guid riid, IntPtr ppvClassObject)
      {
        return unchecked((int)0x80040154);
      }

      int ILocalRegistry.GetClassObjectOfClsid(ref Guid clsid, uint dwClsContext, IntPtr lpReserved, ref Guid riid, out IntPtr ppvClassObject)
      {
        ppvClassObject = IntPtr.Zero;
        return unchecked((int)0x80040154);
      }
    }

    // The IDE's service provider: services by GUID, handed out as COM pointers.
    private sealed class HostServices : IOleServiceProvider
    {
      private readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();

      public void Add(Guid id, object service)
      {
        services[id] = service;
      }

      public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
      {
        object service;
        if (!services.TryGetValue(guidService, out service))
        {
          ppvObject = IntPtr.Zero;
          return Microsoft.VisualStudio.VSConstants.E_NOINTERFACE;
        }
        ppvObject = Marshal.GetIUnknownForObject(service);
        return 0;
      }
    }
  }
}
