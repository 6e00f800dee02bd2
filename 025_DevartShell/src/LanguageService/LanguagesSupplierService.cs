/*
 * Builds, at construction, a table of language services read from the Languages\Services subkeys
 * under the shell's registry root, keyed and sorted by service GUID. Each subkey gives the entry
 * name, its default value gives the service GUID, and its Module value gives the GUID of the
 * module that supplies the service. GetLanguageService loads that module through
 * ServiceManager.Modules on the first request and caches the returned service. Unload disposes the
 * cached services and empties the table. Read errors are traced, and the entry, or the whole
 * table, is left out.
 */
namespace Devart.Shell.LanguageService
{
  using System;
  using System.Collections.Generic;
  using Microsoft.VisualStudio.Shell.Interop;
  using System.Runtime.InteropServices;
  using Microsoft.VisualStudio;
  using Microsoft.Win32;
  using System.Collections;
  using System.Windows;
  using Devart.Shell;
  using Devart.Shell.Utils;

  // Internal class
  [CLSCompliant(false)]
  class LanguagesSupplierService : ILanguagesSupplierService
  {
    public LanguagesSupplierService()
    {
      // The registry is scanned only here, so registry changes after construction are not seen by
      // this instance.
      DetectLanguageServices();
    }

    private void DetectLanguageServices()
    {
      RegistryKey key = null;
      try
      {
        key = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Languages\Services");
      }
      catch (Exception e)
      {
        ServiceManager.TraceException(this, e);
      }
      // A missing key, or one that could not be opened, leaves the table empty.
      if (key == null)
        return;
      string[] subKeyNames = null;
      try
      {
        subKeyNames = key.GetSubKeyNames();
      }
      catch (Exception e)
      {
        ServiceManager.TraceException(this, e);
      }
      try
      {
        if (subKeyNames != null)
          foreach (string name in subKeyNames)
          {
            RegistryKey regKey = null;
            try
            {
              regKey = key.OpenSubKey(name);
            }
            catch (Exception e)
            {
              ServiceManager.TraceException(this, e);
            } 
            if (regKey != null)
              try
              {
                LangServiceHolder holder = new LangServiceHolder();

                holder.Name = name;
                // A value that is not a GUID string makes the Guid constructor throw, and the
                // catch below traces it and skips the entry.
                holder.ID = new Guid(regKey.GetValue(null, "") as string);
                holder.ModuleId = new Guid(regKey.GetValue("Module", "") as string);

                // SortedList.Add throws on a duplicate key, so when two subkeys share an ID the
                // first one read is kept.
                languages.Add(holder.ID, holder);
              }
              catch (Exception e)
              {
                ServiceManager.TraceException(this, e);
              }
              finally
              {
                regKey.Close();
              }
          }
      }
      finally
      {
        key.Close();
      }
    }

    /// <summary>
    /// Sorted by GUID, so LanguageServices returns the IDs in ascending order.
    /// </summary>
    private SortedList<Guid, LangServiceHolder> languages = new SortedList<Guid, LangServiceHolder>();

    // ILanguagesSupplierService
    public IList<Guid> LanguageServices
    {
      get { return languages.Keys; }
    }
    
    public string GetLanguageServiceName(Guid languageServiceId)
    {
      LangServiceHolder holder;
      
      if (!languages.TryGetValue(languageServiceId, out holder))
        throw new ArgumentException("Invalid language service ID");
      
      return holder.Name;
    }
    
    public ILanguageService GetLanguageService(Guid languageServiceId)
    {
      LangServiceHolder holder;
      
      if (!languages.TryGetValue(languageServiceId, out holder))
        throw new ArgumentException("Invalid language service ID");
      
      // If the module does not load, or GetService throws NotImplementedException, the result is
      // null and the load is tried again on the next call.
      if (holder.Service == null)
      {
        IModule package = ServiceManager.Modules.LoadModule(holder.ModuleId);
        if (package != null)
        {
          try
          {
            holder.Service = (ILanguageService)package.GetService(languageServiceId);
            // Writing the holder back keeps the loaded service for later calls.
            languages[languageServiceId] = holder;
          }
          catch (NotImplementedException e)
          {
            ServiceManager.TraceException(package, e);
          }
        }
      }

      return holder.Service;
    }
    
    public void Unload()
    {
      foreach (LangServiceHolder holder in languages.Values)
        if (holder.Service != null)
          ((IDisposable)holder.Service).Dispose();
      
      // Once the table is cleared, every lookup by ID throws ArgumentException.
      languages.Clear();
    }
  }
}
