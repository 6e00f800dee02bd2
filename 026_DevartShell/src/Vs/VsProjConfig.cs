using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
#pragma warning disable IDE0060

namespace Devart.Shell.Vs
{

/// <summary>
/// Represents the project configuration.
/// </summary>
public class VsProjConfig : IVsCfg, IVsProjectCfg2, IVsProjectCfg, IVsDebuggableProjectCfg2, IVsDebuggableProjectCfg
{
  #region Fields

  protected string name = string.Empty;
  protected VsProjCfgProvider provider;

  #endregion Fields

  #region Constructors

  /// <summary>
  /// Initializes a new instance of the <see cref="VsProjConfig"/> class
  /// </summary>
  /// <param name="provider">Configuration provider.</param>
  /// <param name="name">Configuration name.</param>
	public VsProjConfig(VsProjCfgProvider provider, string name)
	{
		// The provider is stored for subclasses; get_ProjectCfgProvider does not return it.
		this.provider = provider;
		this.name = name;
	}

  #endregion Constructors

  #region Properties

  /// <summary>
	/// Gets/sets configuration name
	/// </summary>
	public virtual string Name
	{
		get { return name; }
    set { name = value; }
	}

  #endregion Properties
  
  #region Methods

  /// <summary>
  /// Always reports success without copying anything from cfg.
  /// </summary>
  public bool Copy(VsProjConfig cfg)
  {
    return true;
  }

  /// <summary>
  /// Returns the object handed out for interface ids not covered by the build, deploy and debug
  /// branches of get_CfgType.
  /// </summary>
  public virtual object GetCfgObject(Guid iid)
  {
    return this;
  }

  /// <summary>
  /// Returns null unless overridden; get_BuildableProjectCfg and get_CfgType then report E_NOTIMPL.
  /// </summary>
  public virtual IVsBuildableProjectCfg GetBuildableObj()
  {
    return null;
  }

  public virtual IVsDeployableProjectCfg GetDeployableObj()
  {
    return null;
  }

  public virtual IVsDebuggableProjectCfg GetDebuggableObj()
  {
    return null;
  }
  #endregion Methods

  #region IVsCfg Members
  /// <summary>
  /// Interface IVsProjectCfg. Used to obtain project outputs. Not supported.
  /// </summary>
  public int EnumOutputs(out IVsEnumOutputs ppIVsEnumOutputs)
  {
    ppIVsEnumOutputs = null;
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
  /// Interface IVsProjectCfg. Returns the IVsBuildableProjectCfg associated with this configuration.
  /// </summary>
  public int get_BuildableProjectCfg(out IVsBuildableProjectCfg ppIVsBuildableProjectCfg)
  {
    ppIVsBuildableProjectCfg = GetBuildableObj();
    // A subclass that returns no buildable object makes this report E_NOTIMPL rather than S_OK
    // with a null pointer.
    return ppIVsBuildableProjectCfg == null ? VSConstants.E_NOTIMPL : VSConstants.S_OK;
  }

  /// <summary>
  /// Interface IVsProjectCfg. Returns the configuration name as the canonical name.
  /// </summary>
  public int get_CanonicalName(out string pbstrCanonicalName)
  {
    // The canonical name and display name both come from the configuration name, so renaming
    // through Name changes both at once.
    pbstrCanonicalName = Name;
    return VSConstants.S_OK;
  }

  /// <summary>
  /// Interface IVsProjectCfg2. Returns a specified extensibility object corresponding to the called project configuration. 
  /// </summary>
  public int get_CfgType(ref Guid iidCfg, out IntPtr ppCfg)
  {
    object cfgObject = null;

    // Requests for the base and the "2" variant of each interface go to the same factory method,
    // so one object must serve both, or the later QueryInterface fails for the variant it lacks.
    if (iidCfg == typeof(IVsDeployableProjectCfg).GUID
      || iidCfg == typeof(IVsDeployableProjectCfg2).GUID)
      cfgObject = GetDeployableObj();
    else if (iidCfg == typeof(IVsBuildableProjectCfg).GUID || iidCfg == typeof(IVsBuildableProjectCfg2).GUID)
      cfgObject = GetBuildableObj();
    else if (iidCfg == typeof(IVsDebuggableProjectCfg).GUID || iidCfg == typeof(IVsDebuggableProjectCfg2).GUID)
      cfgObject = GetDebuggableObj();
    else
      cfgObject = GetCfgObject(iidCfg);

    // A null from a factory means the subclass supplies no such object; the host gets E_NOTIMPL
    // and a zero pointer instead of an exception.
    if (cfgObject == null)
    {
      ppCfg = IntPtr.Zero;
      return VSConstants.E_NOTIMPL;
    }

    // The object is turned into a COM pointer and queried for the exact interface the caller asked
    // for, so a returned object that lacks that interface yields the QueryInterface failure code
    // and a null pointer rather than a wrong interface.
    IntPtr pUnknown = Marshal.GetIUnknownForObject(cfgObject);
    int hr = Marshal.QueryInterface(pUnknown, ref iidCfg, out ppCfg);
    // Only the temporary IUnknown reference taken here is released; the reference handed out in
    // ppCfg belongs to the caller.
    Marshal.Release(pUnknown);
    return hr;
  }
  /// <summary>
  /// Interface IVsCfg. Display name of configuration. The same as the canonical name. 
  /// </summary>
  public int get_DisplayName(out string pbstrDisplayName)
  {
    // Reads the field directly, so an override of Name does not change the display name, while
    // get_CanonicalName does go through Name.
    pbstrDisplayName = name;
    return VSConstants.S_OK;
  }

  public int get_IsDebugOnly(out int pfIsDebugOnly)
  {
    pfIsDebugOnly = 0;
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
  /// Interface IVsProjectCfg. If TRUE, the output from the current configuration is packaged into some form, such as
  /// a cabinet file or a zip file. This is used when opening a web site. If FALSE, the output from the
  /// current configuration is drop-copied. 
  /// </summary>
  public int get_IsPackaged(out int pfIsPackaged)
  {
    pfIsPackaged = 0;
    return VSConstants.E_NOTIMPL;
  }
  /// <summary>
  /// Interface IVsProjectCfg2. Indicates whether the configuration is public or private. These are advanced concepts.
  /// <para>
  /// If TRUE, the configuration is private and will not appear in the UI.
  /// </para>
  /// <para>
  /// For example, an XBOX or Pocket PC project may use this flag to distinguish between the different
  /// configurations offered. One may be offered to build in-place in VS, while the other may not. 
  /// </para>
  /// </summary>
  public int get_IsPrivate(out int pfPrivate)
  {
    pfPrivate = 0;
    return VSConstants.E_NOTIMPL;
  }

  public int get_IsReleaseOnly(out int pfIsReleaseOnly)
  {
    pfIsReleaseOnly = 0;
    return VSConstants.E_NOTIMPL;
  }

  public int get_IsSpecifyingOutputSupported(out int pfIsSpecifyingOutputSupported)
  {
    pfIsSpecifyingOutputSupported = 0;
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
  /// Interface IVsProjectCfg2. Retrives symbolic representations of an array of output groups for the project configuration. 
  /// Each element of the rgpcfg array cannot be NULL.
  /// The first output group is the primary output of the project.
  /// </summary>
  public int get_OutputGroups(uint celt, IVsOutputGroup[] rgpcfg, uint[] pcActual)
  {
    // The count is written through the first element, so pcActual must hold at least one entry or
    // this throws before returning.
    pcActual[0] = 0;
    return VSConstants.E_NOTIMPL;
  }
     
  /// <summary>
 /// Interface IVsProjectCfg. Returns the platform for the target environment that the configuration is set to.
 /// </summary>
 public int get_Platform(out Guid pguidPlatform)
 {
   pguidPlatform = Guid.Empty;
   return VSConstants.E_NOTIMPL;
 }

  /// <summary>
  /// Interface IVsProjectCfg. Retrieves a reference to the IVSProjectCfgProvider object that defines 
  /// the project configuration for this IVSCfg object. 
  /// </summary>
  public int get_ProjectCfgProvider(out IVsProjectCfgProvider ppIVsProjectCfgProvider)
  {
    ppIVsProjectCfgProvider = null;
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
 ///  Interface IVsProjectCfg. Returns the RootURL. This value would be a URL such as: "http://www.contoso.com".
 /// </summary>
 public int get_RootURL(out string pbstrRootURL)
 {
   pbstrRootURL = string.Empty;
   return VSConstants.E_NOTIMPL;
 }

 public int get_TargetCodePage(out uint puiTargetCodePage)
 {
   puiTargetCodePage = 0;
   return VSConstants.E_NOTIMPL;
 }

  /// <summary>
  /// Interface IVsProjectCfg. Returns the update sequence number, which is usually a time stamp.
  /// <para>
  ///  Sometimes an IVsCfg instance may need to communicate to the outside world whether it has been
  ///  modified since the last read. This is the purpose of this property.
  /// </para>
  /// </summary>
  public int get_UpdateSequenceNumber(ULARGE_INTEGER[] puliUSN)
  {
    // The output array is left untouched; callers get only the failure code.
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
  /// Interface IVsProjectCfg2. Returns the virtual root of the project configuration.
  /// </summary>
  public int get_VirtualRoot(out string pbstrVRoot)
  {
    pbstrVRoot = string.Empty;
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
  /// Interface IVsProjectCfg.  Opens a specified output object for this IVsCfg object.
  /// </summary>
  public int OpenOutput(string szOutputCanonicalName, out IVsOutput ppIVsOutput)
  {
    ppIVsOutput = null;
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
  /// Interface IVsProjectCfg2. Opens a specified output group for this IVsCfg object.
  /// </summary>
  public int OpenOutputGroup(string szCanonicalName, out IVsOutputGroup ppIVsOutputGroup)
  {
     ppIVsOutputGroup = null;
    return VSConstants.E_NOTIMPL;
  }

  /// <summary>
  /// Interface IVsProjectCfg2. Indicates whether the outputs require an application root.
  /// </summary>
  public int OutputsRequireAppRoot(out int pfRequiresAppRoot)
  {
    pfRequiresAppRoot = 0;
    return VSConstants.E_NOTIMPL;
  }

  #endregion

  #region IVsDebuggableProjectCfg2 Members

  public int DebugLaunch(uint grfLaunch)
  {
    // Launches are always refused here; a debuggable object from GetDebuggableObj is reached only
    // through get_CfgType.
    return VSConstants.E_FAIL;
  }

  public int OnBeforeDebugLaunch(uint grfLaunch)
  {
    return VSConstants.E_FAIL;
  }

  public int QueryDebugLaunch(uint grfLaunch, out int pfCanLaunch)
  {
    pfCanLaunch = 0;
    // S_FALSE with pfCanLaunch set to zero tells the host a launch is not possible without raising
    // an error.
    return VSConstants.S_FALSE;
  }
  #endregion

}
}
