/*
 * Builds, once at construction, a table of language services listed as subkeys of
 * Languages\Services under the shell's machine registry root. The table is keyed and sorted by
 * each entry's GUID. Each entry records the subkey name, the service GUID from the default value
 * and the owning module GUID from the Module value. GetLanguageService loads the module and asks
 * it for the service only on first request, then caches it in the table. Unload disposes the
 * loaded services and empties the table, after which every lookup throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Devart.Shell.LanguageService
{
  internal class LanguagesSupplierService : ILanguagesSupplierService, IService
  {
    SortedList<Guid, LangServiceHolder> languages = new SortedList<Guid, LangServiceHolder>();

    public LanguagesSupplierService()
    {
      DetectLanguageServices();
    }

    #region ILanguagesSupplierService Implementation

    /// <summary>
    /// Each registry step is guarded on its own. Failing to open the root or read its subkey names
    /// leaves the table empty, and a bad entry is traced and skipped without stopping the loop.
    /// </summary>
    private void DetectLanguageServices()
    {
      // found languages
      RegistryKey servicesKey = null;
      try
      {
        servicesKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Languages\Services", false);
      }
      catch (Exception ex)
      {
        ServiceManager.TraceException(this, ex);
      }

      if (servicesKey == null)
        return;

      string[] servicesNames = null;
      try
      {
        servicesNames = servicesKey.GetSubKeyNames();
      }
      catch (Exception ex)
      {
        ServiceManager.TraceException(this, ex);
      }

      try
      {
        if (servicesNames != null)
          foreach (string nextServiceName in servicesNames)
          {
            RegistryKey nextKey = null;
            try
            {
              nextKey = servicesKey.OpenSubKey(nextServiceName, false);
            }
            catch (Exception ex)
            {
              ServiceManager.TraceException(this, ex);
            }
            
            if (nextKey == null)
              continue;

            try
            {
              LangServiceHolder nextHolder = new LangServiceHolder();
              nextHolder.Name = nextServiceName;
              // A missing or non-string value makes the Guid constructor throw, so the entry is
              // traced and skipped; the Module value on the next line is handled the same way.
              nextHolder.ID = new Guid(nextKey.GetValue(null, "") as string);
              nextHolder.ModuleId = new Guid(nextKey.GetValue("Module", "") as string);
              // A second entry with a GUID already in the table makes Add throw, so only the first
              // one found is kept.
              languages.Add(nextHolder.ID, nextHolder);
            }
            catch (Exception ex)
            {
              ServiceManager.TraceException(this, ex);
              continue;
            }
            finally
            {
              // Runs for both added and skipped entries, so each subkey opened here is closed.
              nextKey.Close();
            }
          }
      }
      finally
      {
        servicesKey.Close();
      }
    }

    public IList<Guid> LanguageServices
    {
      get
      {
        // The keys come back in GUID sort order, not registry order, as a read-only view of the
        // table.
        return languages.Keys;
      }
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

      // Service stays null when the module can't be loaded or throws NotImplementedException. Null
      // is then returned, and the next call tries loading again.
      if (holder.Service == null)
      {
        IModule module = ServiceManager.Modules.LoadModule(holder.ModuleId);
        if (module != null)
        {
          try
          {
            holder.Service = (ILanguageService)module.GetService(languageServiceId);
            // Writing the holder back under its ID keeps the loaded service, so later calls skip
            // module loading.
            languages[languageServiceId] = holder;
          }
          catch (NotImplementedException ex)
          {
            ServiceManager.TraceException(module, ex);
          }
        }
      }

      return holder.Service;
    }

    public void Unload()
    {
      // dispose all language services
      foreach (LangServiceHolder holder in languages.Values)
        if (holder.Service != null)
          holder.Service.Dispose();

      languages.Clear();
    }
    #endregion
  }
}
