/*
 * Keeps a project's configuration objects and platform name strings in two lists and exposes them
 * through the IVsCfgProvider2 calls. Names are matched without regard to case by lower-casing both
 * sides. Each add, delete or rename updates a list and then calls every sink registered through
 * AdviseCfgProviderEvents; the sinks are kept in a table keyed by cookie. The name and object
 * getters use a two-call pattern: a zero count or a mismatched array length returns only the
 * total, and a second call fills the array.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;

namespace Devart.Shell.Vs
{
  public class VsProjCfgProvider : IVsCfgProvider2
  {
    // Data fields.
    VsProject			project = null;
    /// <summary>
    /// Next cookie to hand out; starting at 1 means 0 is never issued.
    /// </summary>
    uint			cookieNumber = 1;
    /// <summary>
    /// Maps each issued cookie to its IVsCfgProviderEvents sink.
    /// </summary>
    Hashtable		eventSinks = null;

    // Pojects properties
    protected ArrayList platforms = null;
    /// <summary>
    /// Holds VsProjConfig objects, while platforms holds plain strings.
    /// </summary>
    protected ArrayList	configs = null;

    # region Constructors

    public VsProjCfgProvider(VsProject project)
    {
      this.project = project;
      eventSinks = new Hashtable();
      platforms =  new ArrayList();
      configs =  new ArrayList();
    }

    #endregion

    #region Properties

    public virtual VsProject Project
    {
      get {return project;}
    }

    /// <summary>
    /// Case-insensitive linear search; null names and unknown names both give null.
    /// </summary>
    public VsProjConfig GetConfig(string name)
    {
      if (name == null)
        return null;

      name = name.ToLower();

      foreach(VsProjConfig config in configs)
      {
        if (config.Name.ToLower() == name)
          return config;
      }

      return null;
    }

    public bool IsPlatformExists(string name)
    {
      if (name == null)
        return false;

      name = name.ToLower();

      foreach(string plName in platforms)
      {
        if (plName.ToLower() == name)
          return true;
      }

      return false;
    }

    public ArrayList Configs
    {
      get { return configs;}
    }

    public ArrayList Platforms
    {
      get { return platforms; }
    }

    /// <summary>
    /// Reported to the shell by GetCfgProviderProperty; both are false here, so the provider claims
    /// no support for adding, deleting or renaming unless a derived class overrides them.
    /// </summary>
    protected virtual bool CanModifyConfigs
    {
      get { return false; }
    }

    protected virtual bool CanModifyPlatforms
    {
      get { return false; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// The base ignores copyFromName and creates a new VsProjConfig from only this provider and the
    /// new name.
    /// </summary>
    protected virtual VsProjConfig CreateConfig(string name, string copyFromName)
    {
      return new VsProjConfig(this, name);
    }

    /// <summary>
    /// index must point at config within configs; the entry is removed first, and sinks are then
    /// told the removed config's name.
    /// </summary>
    protected virtual void RemoveConfig(VsProjConfig config, int index)
    {
      configs.RemoveAt(index);

      // Notify all eventsinks that a config has been deleted.
      foreach(DictionaryEntry entry in eventSinks)
      {
        IVsCfgProviderEvents events = entry.Value as IVsCfgProviderEvents;
        events.OnCfgNameDeleted(config.Name);
      }
    }

    #endregion

    #region IVsCfgProvider Members

    /// <summary>
    /// A name already present in any casing is refused with E_FAIL; otherwise the new config is
    /// appended, and sinks see the name exactly as passed.
    /// </summary>
    public int AddCfgsOfCfgName(string pszCfgName, string pszCloneCfgName, int fPrivate)
    {
      if (GetConfig(pszCfgName) != null)
        return VSConstants.E_FAIL;

      VsProjConfig newConfig = CreateConfig(pszCfgName, pszCloneCfgName);
      configs.Add(newConfig);

      // Notify all eventsinks that a new config has been added.
      foreach(DictionaryEntry entry in eventSinks)
      {
        IVsCfgProviderEvents events = entry.Value as IVsCfgProviderEvents;
        events.OnCfgNameAdded(pszCfgName);
      }

      return VSConstants.S_OK;
    }

    public int AddCfgsOfPlatformName(string pszPlatformName, string pszClonePlatformName)
    {
      if (IsPlatformExists(pszPlatformName))
        return VSConstants.E_FAIL;

      platforms.Add(pszPlatformName);

      // Notify all eventsinks that a new platform has been added.
      foreach(DictionaryEntry entry in eventSinks)
      {
        IVsCfgProviderEvents events = entry.Value as IVsCfgProviderEvents;
        events.OnPlatformNameAdded(pszPlatformName);
      }

      return VSConstants.S_OK;
    }

    /// <summary>
    /// Only the first config whose name matches in any casing is removed; no match gives
    /// E_INVALIDARG.
    /// </summary>
    public int DeleteCfgsOfCfgName(string pszCfgName)
    {
      pszCfgName = pszCfgName.ToLower();

      for(int i = 0; i < configs.Count; i++)
      {
        VsProjConfig config = (VsProjConfig)configs[i];

        if (config.Name.ToLower() == pszCfgName)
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

      for(int i = 0; i < platforms.Count; i++)
      {
        string platformName = (string)platforms[i];

        if (platformName.ToLower() == pszPlatformName)
        {
          platforms.RemoveAt(i);

          // Notify all eventsinks that a platform has been deleted.
          foreach(DictionaryEntry entry in eventSinks)
          {
            IVsCfgProviderEvents events = entry.Value as IVsCfgProviderEvents;
            // Sinks receive the lower-cased form of the argument, because pszPlatformName was
            // reassigned above.
            events.OnPlatformNameDeleted(pszPlatformName);
          }

          return VSConstants.S_OK;
        }
      }

      return VSConstants.E_INVALIDARG;
    }

    /// <summary>
    /// Example with two configs: celt 0 sets pcActual[0] to 2, then celt 2 with a two-element array
    /// copies both names and sets 2. A larger matching celt copies only the existing names and
    /// reports that count.
    /// </summary>
    public int GetCfgNames(uint celt, string[] rgbstr, uint[] pcActual)
    {
      if (celt == 0 || rgbstr.Length != celt)
        pcActual[0] = (uint)configs.Count;
      else
      {
        int i = 0;
        for(; i < (int)celt && i < configs.Count; i++)
          rgbstr[i] = ((VsProjConfig)configs[i]).Name;

        pcActual[0] = (uint)i;
      }

      return VSConstants.S_OK;
    }

    public int GetCfgOfName(string pszCfgName, string pszPlatformName, out IVsCfg ppCfg)
    {
      ppCfg = null;

      // A platform name is only checked for existence and a null platform skips the check; the
      // returned config does not depend on it.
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
      if (celt == 0 || celt != rgpcfg.Length)
        pcActual[0] = (uint)configs.Count;
      else
      {
        int i = 0;
        for(; i < (int)celt && i < configs.Count; i++)
        {
          rgpcfg[i] = configs[i] as IVsCfg;

          // Flags are zeroed only when the flags array has the same length as celt.
          if (prgfFlags != null && prgfFlags.Length == celt)
            prgfFlags[i] = 0;
        }

        pcActual[0] = (uint)i;
      }

      return VSConstants.S_OK;
    }

    public int GetCfgProviderProperty(int propid, out object pvar)
    {
      pvar = null;

      // Adding, deleting and renaming configs all report CanModifyConfigs, and private configs are
      // never supported. Unknown ids return E_NOTIMPL with pvar null.
      switch(propid)
      {
        case (int)__VSCFGPROPID.VSCFGPROPID_SupportsCfgAdd:
          pvar = CanModifyConfigs;
          break;
        case (int)__VSCFGPROPID.VSCFGPROPID_SupportsCfgDelete:
          pvar = CanModifyConfigs;
          break;
        case (int)__VSCFGPROPID.VSCFGPROPID_SupportsCfgRename:
          pvar = CanModifyConfigs;
          break;
        case (int)__VSCFGPROPID.VSCFGPROPID_SupportsPlatformAdd:
          pvar = CanModifyPlatforms;
          break;
        case (int)__VSCFGPROPID.VSCFGPROPID_SupportsPlatformDelete:
          pvar = CanModifyPlatforms;
          break;
        case (int)__VSCFGPROPID.VSCFGPROPID_SupportsPrivateCfgs:
          pvar = false;
          break;

        default:
          return VSConstants.E_NOTIMPL;
      }

      return VSConstants.S_OK;
    }

    public int GetPlatformNames(uint celt, string[] rgbstr, uint[] pcActual)
    {
      // With no platforms the call reports E_NOTIMPL instead of a zero count.
      if (platforms.Count == 0)
        return VSConstants.E_NOTIMPL;

      if (celt == 0 || celt != rgbstr.Length)
        pcActual[0] = (uint)platforms.Count;
      else
      {
        int i = 0;
        for(; i < (int)celt && i < platforms.Count; i++)
          rgbstr[i] = (string)platforms[i];

        pcActual[0] = (uint)i;
      }

      return VSConstants.S_OK;
    }

    public int GetSupportedPlatformNames(uint celt, string[] rgbstr, uint[] pcActual)
    {
      if (platforms.Count == 0)
        return VSConstants.E_NOTIMPL;

      // Supported platforms are the same list as the known platforms.
      pcActual[0] = 0;
      return GetPlatformNames(celt, rgbstr, pcActual);
    }

    public int RenameCfgsOfCfgName(string pszOldName, string pszNewName)
    {
      VsProjConfig cfg = GetConfig(pszOldName);

      if (cfg == null)
        return VSConstants.E_INVALIDARG;

      // The new name is checked against all configs, cfg included, so renaming Debug to DEBUG
      // finds cfg itself and returns E_FAIL.
      if (GetConfig(pszNewName) != null)
        return VSConstants.E_FAIL;

      cfg.Name = pszNewName;

      // Notify all eventsinks that a config has been renamed.
      foreach(DictionaryEntry entry in eventSinks)
      {
        IVsCfgProviderEvents events = entry.Value as IVsCfgProviderEvents;
        events.OnCfgNameRenamed(pszOldName, pszNewName);
      }

      return VSConstants.S_OK;
    }

    #endregion

    #region IVsCfgProvider2 Members

		public int AdviseCfgProviderEvents(IVsCfgProviderEvents pCPE, out uint pdwCookie)
		{
			pdwCookie = 0;

			// The same sink cannot be advised twice; a duplicate gets E_FAIL and cookie 0.
			if (eventSinks.ContainsValue(pCPE))
				return VSConstants.E_FAIL;

			eventSinks.Add(cookieNumber, pCPE);

			pdwCookie = cookieNumber;
			cookieNumber++;
			
			return VSConstants.S_OK;
		}

		public int UnadviseCfgProviderEvents(uint dwCookie)
		{
			// The uint is boxed for the lookup, matching the boxed keys stored by
			// AdviseCfgProviderEvents, so an unknown cookie reads null and yields E_INVALIDARG.
			if (eventSinks[dwCookie] == null)
				return VSConstants.E_INVALIDARG;

			eventSinks.Remove(dwCookie);
			return VSConstants.S_OK;
		}

    #endregion
  }
}
