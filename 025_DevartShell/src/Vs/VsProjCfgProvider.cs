/*
 * Holds a project's configuration and platform name lists and answers the shell's IVsCfgProvider2
 * calls over them. Names are compared case-insensitively through ToLower. Each successful add,
 * delete or rename is sent to every sink registered through AdviseCfgProviderEvents, keyed by an
 * increasing cookie. The Get* enumerations use a two-step pattern: a size query fills pcActual
 * with the count, and a call with a matching array copies the names. Derived classes supply config
 * objects through CreateConfig and report editability through CanModifyConfigs and
 * CanModifyPlatforms.
 */
using System;
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{

  public class VsProjCfgProvider : IVsCfgProvider2
  {
    #region Constructor

    public VsProjCfgProvider(VsProject project)
    {
      this.project = project;
      eventSinks = new Hashtable();
      platforms = new ArrayList();
      configs = new ArrayList();
    }

    #endregion
    
    #region Properties

    public virtual VsProject Project
    {
      get
      {
        return project;
      }
    }

    /// <summary>
    /// Linear, case-insensitive lookup that returns null for a null name. Add and rename use it to
    /// reject duplicates.
    /// </summary>
    public VsProjConfig GetConfig(string name)
    {
      if (name == null)
        return null;

      name = name.ToLower();
      foreach (VsProjConfig item in configs)
      {
        if ((item.Name.ToLower() == name))
          return item;
      }
      return null;
    }

    /// <summary>
    /// Platforms are stored as plain strings and matched case-insensitively; a null name reports
    /// false.
    /// </summary>
    public bool IsPlatformExists(string name)
    {
      if (name == null)
        return false;

      name = name.ToLower();
      foreach (string item in platforms)
      {
        if (item.ToLower() == name)
          return true;
      }
      return false;
    }

    public ArrayList Configs
    {
      get
      {
        return configs;
      }
    }

    public ArrayList Platforms
    {
      get
      {
        return platforms;
      }
    }

    /// <summary>
    /// Both flags default to false, so GetCfgProviderProperty reports add, delete and rename as
    /// unsupported unless a subclass overrides them.
    /// </summary>
    protected virtual bool CanModifyConfigs
    {
      get
      {
        return false;
      }
    }

    protected virtual bool CanModifyPlatforms
    {
      get
      {
        return false;
      }
    }

    #endregion

    #region Fields
    
    private VsProject project;
    private Hashtable eventSinks;
    /// <summary>
    /// Next cookie to hand out. It starts at 1, and 0 is the value AdviseCfgProviderEvents writes
    /// when it fails.
    /// </summary>
    private uint cookieNumber = 1;
    protected ArrayList platforms;
    protected ArrayList configs;

    #endregion

    #region Methods

    /// <summary>
    /// The base ignores copyFromName, so a new config copies nothing from the clone source.
    /// </summary>
    protected virtual VsProjConfig CreateConfig(string name, string copyFromName)
    {
      return new VsProjConfig(this, name);
    }

    /// <summary>
    /// Removes the config by position first, then notifies every sink with the config's stored
    /// name.
    /// </summary>
    protected virtual void RemoveConfig(VsProjConfig config, int index)
    {
      configs.RemoveAt(index);
      foreach (DictionaryEntry pair in eventSinks)
        (pair.Value as IVsCfgProviderEvents).OnCfgNameDeleted(config.Name);
    }

    #endregion

    #region IVSCfgProvider2 Members

    /// <summary>
    /// A duplicate name in any case returns E_FAIL with no notification. Otherwise the config is
    /// appended and sinks receive the name exactly as passed.
    /// </summary>
    public int AddCfgsOfCfgName(string pszCfgName, string pszCloneCfgName, int fPrivate)
    {
      if (GetConfig(pszCfgName) != null)
        return VSConstants.E_FAIL;
      VsProjConfig config = CreateConfig(pszCfgName, pszCloneCfgName);
      configs.Add(config);

      foreach (DictionaryEntry pair in eventSinks)
        (pair.Value as IVsCfgProviderEvents).OnCfgNameAdded(pszCfgName);

      return VSConstants.S_OK;
    }

    public int AddCfgsOfPlatformName(string pszPlatformName, string pszClonePlatformName)
    {
      // The clone platform name is not used; only the new name is stored and announced.
      if (IsPlatformExists(pszPlatformName) == true)
        return VSConstants.E_FAIL;

      platforms.Add(pszPlatformName);

      foreach (DictionaryEntry pair in eventSinks)
        (pair.Value as IVsCfgProviderEvents).OnPlatformNameAdded(pszPlatformName);

      return VSConstants.S_OK;
    }

    public int DeleteCfgsOfCfgName(string pszCfgName)
    {
      // Unlike GetConfig, a null name throws here. Only the first match is removed, and
      // E_INVALIDARG means no config matched.
      pszCfgName = pszCfgName.ToLower();
      for (int i = 0; i < configs.Count; i++)
      {
        VsProjConfig config = (VsProjConfig)configs[i];

        if ((config.Name.ToLower() == pszCfgName))
        {
          RemoveConfig(config, i);
          return VSConstants.S_OK;
        }
      }
      return VSConstants.E_INVALIDARG;
    }

    public int DeleteCfgsOfPlatformName(string pszPlatformName)
    {
      pszPlatformName = pszPlatformName.ToLower();
      for (int i = 0; i < platforms.Count; i++)
      {
        if (((string)platforms[i]).ToLower() == pszPlatformName)
        {
          platforms.RemoveAt(i);

          // Sinks receive the lower-cased name, because the parameter was overwritten above.
          foreach (DictionaryEntry pair in eventSinks)
            (pair.Value as IVsCfgProviderEvents).OnPlatformNameDeleted(pszPlatformName);

          return VSConstants.S_OK;
        }
      }
      return VSConstants.E_INVALIDARG;
    }

    public int GetCfgNames(uint celt, string[] rgbstr, uint[] pcActual)
    {
      // Copies names only when celt is non-zero and equals the array length; for example, celt 3
      // with 2 configs copies 2 and sets pcActual[0] to 2. Any other call just reports the count.
      if (celt != 0 && rgbstr.Length == celt)
      {
        uint i = 0;
        for (; i < celt; i++)
        {
          if (i >= configs.Count)
            break;
          rgbstr[i] = ((VsProjConfig)configs[(int)i]).Name;
        }
        pcActual[0] = i;
      }
      else
        pcActual[0] = (uint)configs.Count;
      return VSConstants.S_OK;
    }

    public int GetCfgOfName(string pszCfgName, string pszPlatformName, out IVsCfg ppCfg)
    {
      ppCfg = null;
      // A null platform skips the check. The config is found by name alone, so every platform gets
      // the same object.
      if (pszPlatformName != null && !IsPlatformExists(pszPlatformName))
        return VSConstants.E_INVALIDARG;

      VsProjConfig config = GetConfig(pszCfgName);

      if (config == null)
        return VSConstants.E_INVALIDARG;

      ppCfg = config;
      return VSConstants.S_OK;
    }

    public int GetCfgs(uint celt, IVsCfg[] rgpcfg, uint[] pcActual, uint[] prgfFlags)
    {
      if (celt != 0 && celt == rgpcfg.Length)
      {
        uint i = 0;

        for (; i < celt; i++)
        {
          if (i >= configs.Count)
            break;
          rgpcfg[i] = configs[(int)i] as IVsCfg;
          // Flags are zeroed only when the flags array matches celt.
          if (prgfFlags != null && prgfFlags.Length == celt)
            prgfFlags[i] = 0;
        }
        pcActual[0] = i;
      }
      else
        pcActual[0] = (uint)configs.Count;
      return VSConstants.S_OK;
    }

    public int GetCfgProviderProperty(int propid, out object pvar)
    {
      pvar = null;
      // Rename support follows CanModifyConfigs, remapping is always reported false, and unknown
      // ids return E_NOTIMPL.
      switch ((__VSCFGPROPID2)propid)
      {
        case __VSCFGPROPID2.VSCFGPROPID_SupportsCfgAdd:
          pvar = CanModifyConfigs;
          break;

        case __VSCFGPROPID2.VSCFGPROPID_SupportsCfgDelete:
          pvar = CanModifyConfigs;
          break;

        case __VSCFGPROPID2.VSCFGPROPID_SupportsCfgRename:
          pvar = CanModifyConfigs;
          break;

        case __VSCFGPROPID2.VSCFGPROPID_SupportsPlatformAdd:
          pvar = CanModifyPlatforms;
          break;

        case __VSCFGPROPID2.VSCFGPROPID_SupportsPlatformDelete:
          pvar = CanModifyPlatforms;
          break;

        case __VSCFGPROPID2.VSCFGPROPID_SupportsCfgRemap:
          pvar = false;
          break;

        default:
          return VSConstants.E_NOTIMPL;
      }
      return VSConstants.S_OK;
    }

    public int GetPlatformNames(uint celt, string[] rgbstr, uint[] pcActual)
    {
      // An empty platform list is reported as E_NOTIMPL rather than as a zero count.
      if (platforms.Count == 0)
        return VSConstants.E_NOTIMPL;

      if (celt != 0 && rgbstr.Length == celt)
      {
        uint i = 0;
        for (; i < celt; i++)
        {
          if (i >= platforms.Count)
            break;
          rgbstr[i] = (string)platforms[(int)i];
        }
        pcActual[0] = i;
      }
      else
        pcActual[0] = (uint) platforms.Count;
      return VSConstants.S_OK;
    }

    public int GetSupportedPlatformNames(uint celt, string[] rgbstr, uint[] pcActual)
    {
      if (platforms.Count == 0)
        return VSConstants.E_NOTIMPL;

      // The supported platforms are the configured ones.
      pcActual[0] = 0;
      return GetPlatformNames(celt, rgbstr, pcActual);
    }

    public int RenameCfgsOfCfgName(string pszOldName, string pszNewName)
    {
      VsProjConfig config = GetConfig(pszOldName);
      if (config == null)
        return VSConstants.E_INVALIDARG;

      // Any existing match blocks the rename, including the config's own name in another case:
      // renaming "Debug" to "debug" finds "Debug" and returns E_FAIL.
      if (GetConfig(pszNewName) != null)
        return VSConstants.E_FAIL;

      config.Name = pszNewName;

      foreach (DictionaryEntry pair in eventSinks)
        (pair.Value as IVsCfgProviderEvents).OnCfgNameRenamed(pszOldName, pszNewName);

      return VSConstants.S_OK;
    }

    #endregion

    #region IVsCfgProvider2 Members

    public int AdviseCfgProviderEvents(IVsCfgProviderEvents pCPE, out uint pdwCookie)
    {
      pdwCookie = 0;
      // The same sink object cannot register twice.
      if (eventSinks.ContainsValue(pCPE))
        return VSConstants.E_FAIL;

      eventSinks.Add(cookieNumber, pCPE);
      pdwCookie = cookieNumber++;
      return VSConstants.S_OK;
    }

    public int UnadviseCfgProviderEvents(uint dwCookie)
    {
      // The Hashtable indexer returns null for a missing key, so an unknown cookie gives
      // E_INVALIDARG. The boxed uint key matches the uint cookies stored at advise time.
      if (eventSinks[dwCookie] == null)
        return VSConstants.E_INVALIDARG;

      eventSinks.Remove(dwCookie);
      return VSConstants.S_OK;
    }

    #endregion

  }

}
