/*
 * Keeps a hidden virtual project in the Visual Studio solution that holds document nodes for
 * monikers the document service does not treat as file documents. On construction it subscribes to
 * solution events and checks whether it is already in an open solution. When a solution or project
 * opens later, it makes sure it is present, adding itself as a virtual project excluded from
 * build, debug launch, deploy, source control, output enumeration and configuration UI.
 * IsDocumentInProject creates items for such monikers the first time they are asked about. Dispose
 * unsubscribes from solution events before the base cleanup runs.
 */
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using System.Runtime.InteropServices;
using System;
using System.Windows.Forms;

namespace Devart.Shell.Vs
{
  /// <summary>
  /// The GUID declared here is what ProjectType returns, and so it is the project type
  /// EnsureSolutionExists filters the solution's virtual projects by.
  /// </summary>
  [GuidAttribute("DDDBB320-9CF9-4035-AE22-26FE5F9E4E6E")]
  public class VsInvisibleProject : VsProject, IVsSolutionEvents, IDisposable
  {
    IVsServiceProvider vsServiceProvider;
    IVsSolution solution;
    /// <summary>
    /// The cookie returned by AdviseSolutionEvents; Dispose passes it back to unsubscribe.
    /// </summary>
    uint solutionEventsCookie = 0;

    public VsInvisibleProject(IVsServiceProvider serviceProvider)
      : this(serviceProvider, "Devart Files", null)
    { }

    public VsInvisibleProject(IVsServiceProvider serviceProvider, string name, VsHierarchyNode.IconDesc icon)
      : base(serviceProvider, null, string.Empty, false)
    {
      vsServiceProvider = serviceProvider;
      Name = name;
      Expandable = true;
      Icon = icon;

      // The constructor expects the SVsSolution service to be available, since the next line calls
      // it directly.
      solution = vsServiceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
      solution.AdviseSolutionEvents(this, out solutionEventsCookie);
      // Passing false means that with no solution open, the call returns without creating
      // anything.
      EnsureSolutionExists(false);
    }

    /// <summary>
    /// Adds this object to the solution as a virtual project unless that exact instance is already
    /// present. It returns false when a query or the add fails. With no solution open, false
    /// returns true at once, while true first requires the external files manager to return its
    /// project.
    /// </summary>
    public bool EnsureSolutionExists(bool fCreateSolution)
    {
      if (solution == null)
        return false;

      int hr;
      object value;
      bool fSolutionOpen;

      bool fCreateInvisibleProject = true;

      hr = solution.GetProperty((int)__VSPROPID.VSPROPID_IsSolutionOpen, out value);
      // A failed query, or a value that is not a bool, counts as failure.
      if (hr != VSConstants.S_OK || !(value is bool))
        return false;

      fSolutionOpen = (bool)value;

      if (!fSolutionOpen)
      {
        if (!fCreateSolution)
          return true; // nothing to do
        else
        {
          //if we can get the external files manager, don't bother checking
          //if the solution has been created
          IVsExternalFilesManager pExtFilesMgr =
             vsServiceProvider.GetService(typeof(SVsExternalFilesManager).GUID) as IVsExternalFilesManager;

          IVsProject prjVsFiles;
          hr = pExtFilesMgr.GetExternalFilesProject(out prjVsFiles);
          if (hr < 0 || prjVsFiles == null)
            return false;
        }
      }

      // First see whether our invisible project has been created
      IEnumHierarchies pEnum;

      Guid iType = ProjectType;
      // Enumerates only virtual projects whose type matches ProjectType.
      hr = solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_ALLVIRTUAL, ref iType, out pEnum);
      if (hr != VSConstants.S_OK || pEnum == null)
        return false;

      hr = pEnum.Reset();
      if (hr != VSConstants.S_OK)
        return false;

      // Fetches one hierarchy at a time until the enumerator runs out or fails. Only a reference
      // to this very instance counts as found, so another VsInvisibleProject in the solution does
      // not stop the add.
      while (true)
      {
        uint pceltFetched = 0;
        IVsHierarchy[] pelt = new IVsHierarchy[1];
        hr = pEnum.Next(1, pelt, out pceltFetched);

        if (hr == VSConstants.S_OK && pceltFetched == 1)
        {
          // found project, we're done
          if (pelt[0] is VsInvisibleProject
            && ((VsInvisibleProject)pelt[0]) == this)
          {
            fCreateInvisibleProject = false;
            break;
          }
        }
        else
          break;

      }

      if (fCreateInvisibleProject == true)
      {
        // projectGuid gets a fresh GUID before each add and is passed by reference to
        // AddVirtualProjectEx.
        CoCreateGuid(ref projectGuid);
        hr = solution.AddVirtualProjectEx(this, (uint)(__VSADDVPFLAGS.ADDVP_ExcludeFromBuild | __VSADDVPFLAGS.ADDVP_ExcludeFromDebugLaunch
          | __VSADDVPFLAGS.ADDVP_ExcludeFromDeploy | __VSADDVPFLAGS.ADDVP_ExcludeFromSCC
          | __VSADDVPFLAGS.ADDVP_ExcludeFromEnumOutputs | __VSADDVPFLAGS.ADDVP_ExcludeFromCfgUI), ref projectGuid);
        if (hr != VSConstants.S_OK)
          return false;
      }
      return true;
    }

    public override int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
    {
      pitemid = VSConstants.VSITEMID_NIL;
      // pdwPriority[0] is written before any check, so callers must pass an array with at least
      // one element.
      pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Unsupported;
      pfFound = 0;

      // A null or empty moniker is rejected with E_INVALIDARG, with the outputs left as not found.
      if (pszMkDocument == null || pszMkDocument == string.Empty)
        return VSConstants.E_INVALIDARG;

      VsInvProjItem it = GetItem(pszMkDocument) as VsInvProjItem;
      // An unknown moniker that is not a file document is added on the spot, so the project claims
      // it. An unknown file document is reported as not found, still with S_OK.
      if ((it == null) && !ServiceManager.Documents.IsFileDocument(pszMkDocument))
      {
        it = new VsInvProjItem(pszMkDocument);
        AddItem(it);
      }

      if (it != null)
      {
        pfFound = 1;
        pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Standard;
        pitemid = it.ItemId;
        return VSConstants.S_OK;
      }
      else
        return VSConstants.S_OK;
    }

    public override Guid ProjectType
    {
      get { return GetType().GUID; }
    }

    public override ImageList ImageList
    {
      get { return ServiceManager.Images.ImageList; }
    }

    public override VsProjCfgProvider CreateCfgProvider()
    {
      return null;
    }

    [DllImport("ole32.dll")]
    public static extern int CoCreateGuid(ref Guid pGuid);

    public override bool GetProperty(VsHIProperty propId, out object pvar)
    {
      // The caption is reported as unavailable (false with null) instead of the base value.
      if (propId == VsHIProperty.Caption)
      {
        pvar = null;
        return false;
      }

      return base.GetProperty(propId, out pvar);
    }

    /// <summary>
    /// Adds the file with the full path moniker given by itemName to the project.
    /// </summary>
    /// <returns>VSITEMID which can be used in subsequent calls to IVsProject methods.</returns>
    public virtual uint AddItem(string moniker)
    {
      VsInvProjItem funi = new VsInvProjItem(moniker);
      AddItem(funi);
      return funi.ItemId;
    }

    /// <summary>
    /// An item id that does not resolve to a node is ignored.
    /// </summary>
    internal void RemoveItem(uint itemId)
    {
      VsHierarchyNode item = GetItem(itemId);
      if (item != null)
        RemoveItem(item, false);
    }

    #region IVsSolutionEvents Members

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
    {
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
    {
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
    {
      // Opening a project or a solution calls EnsureSolutionExists with true, so the virtual
      // project is added to the newly opened solution.
      EnsureSolutionExists(true);
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
    {
      EnsureSolutionExists(true);
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
    {
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
    {
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
    {
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
    {
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
    {
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
    {
      return VSConstants.S_OK;
    }

    #endregion

    /// <summary>
    /// Because the class lists IDisposable again, calls through IDisposable reach this method,
    /// while calls through a VsProject reference reach only the base Dispose. Events are unadvised
    /// and the solution is dropped before the base cleanup; a second call skips that step because
    /// solution is then null.
    /// </summary>
    public new void Dispose()
    {
      if (solution != null)
      {
        solution.UnadviseSolutionEvents(solutionEventsCookie);
        solutionEventsCookie = 0;
        solution = null;
      }
      base.Dispose();
    }
  }
}
