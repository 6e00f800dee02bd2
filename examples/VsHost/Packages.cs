// Plays Visual Studio's part for the providers' packages (Devart.Data.<Provider>.Vs). Visual Studio's package
// framework can't site or initialize a package here (its thread helper and its resources need WPF), so the host does
// what Visual Studio does with a package it has loaded: when Server Explorer asks for the DDEX object factory service
// the package registers ([ProvideService]), the package's service-creator callback makes it; the About box reads the
// product from the package's IVsInstalledProduct.
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Data.Core;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace VsHost
{
  public sealed class PackageReport
  {
    public string Name, Id, Details, Title;
    public IVsDataProviderObjectFactory Factory;

    public string[] Lines()
    {
      return new[] { Title, "name: " + Name, "id: " + Id, "details: " + Details.Replace("\r\n", " | "), "factory: " + Factory.GetType().FullName };
    }
  }

  public static class PackageHost
  {
    public static PackageReport Load(Type packageType)
    {
      // Visual Studio's asynchronous package base can't be constructed here (its constructor needs the thread helper):
      // such a package is made without its constructors.
      object package = typeof(AsyncPackage).IsAssignableFrom(packageType)
        ? System.Runtime.Serialization.FormatterServices.GetUninitializedObject(packageType)
        : Activator.CreateInstance(packageType, true);
      Type service = packageType.GetCustomAttributes(typeof(ProvideServiceAttribute), true).Cast<ProvideServiceAttribute>().Single().Service;
      IVsInstalledProduct product = (IVsInstalledProduct)package;
      PackageReport report = new PackageReport();
      product.OfficialName(out report.Name);
      product.ProductID(out report.Id);
      product.ProductDetails(out report.Details);
      report.Title = (string)packageType.GetProperty("ProductTitle").GetValue(package);
      report.Factory = (IVsDataProviderObjectFactory)ServiceCreator(packageType, package)(service);
      return report;
    }

    // Runs a menu command of the LINQ package (its handler, as the menu command service the package fills in
    // InitializeAsync runs it) with the DTE of the host. Visual Studio's asynchronous package base can't be
    // constructed here, so the package is made without its constructors and given the DTE InitializeAsync would.
    public static void RunLinqCommand(string handler, HostDte dte)
    {
      Type type = typeof(Devart.Data.Linq.Vs.LinqConnectProviderPackage);
      object package = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
      const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
      type.GetField("Dte", statics).SetValue(null, dte.Object);
      type.GetField("Instance", statics).SetValue(null, new Devart.Data.Linq.Vs.DteHelper(dte.Object));
      type.GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(package, new object[] { null, EventArgs.Empty });
    }

    // The callback the package hands to its service container (a method of the package or a lambda of it), or to its
    // asynchronous service container (an AsyncServiceCreatorCallback, awaited here as Visual Studio awaits it).
    private static Func<Type, object> ServiceCreator(Type packageType, object package)
    {
      const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
      MethodInfo method = new[] { packageType }.Concat(packageType.GetNestedTypes(BindingFlags.NonPublic)).SelectMany(t => t.GetMethods(all))
        .Single(m => m.ReturnType == typeof(object) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(IServiceContainer), typeof(Type) })
          || m.ReturnType == typeof(Task<object>) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(IAsyncServiceContainer), typeof(CancellationToken), typeof(Type) }));
      object target = method.IsStatic ? null : method.DeclaringType == packageType ? package : Activator.CreateInstance(method.DeclaringType, true);
      if (method.ReturnType == typeof(object))
      {
        ServiceCreatorCallback creator = (ServiceCreatorCallback)Delegate.CreateDelegate(typeof(ServiceCreatorCallback), target, method);
        return type => creator(null, type);
      }
      AsyncServiceCreatorCallback callback = (AsyncServiceCreatorCallback)Delegate.CreateDelegate(typeof(AsyncServiceCreatorCallback), target, method);
      return type => callback((IAsyncServiceContainer)package, CancellationToken.None, type).GetAwaiter().GetResult();
    }
  }
}
