/*
 * Hosts documents that belong to no real project as a virtual project inside the current solution.
 * It subscribes to solution events and re-adds itself whenever a solution or project is opened. It
 * checks the solution's virtual projects first, so the same instance is not added twice. It is
 * added with a fresh GUID and is excluded from build, debug launch, deploy, source control, output
 * enumeration and configuration UI. IsDocumentInProject claims any moniker that is not a file
 * document by creating an item for it on the fly. Dispose unregisters the solution event sink
 * before base cleanup.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
/// <summary>
///   The invisible project
/// </summary>
[Guid("DDDBB320-9CF9-4035-AE22-26FE5F9E4E6E")]
public class VsInvisibleProject : VsProject, IVsSolutionEvents, IDisposable
{
	IVsServiceProvider vsServiceProvider = null;
	IVsSolution solution = null;
	/// <summary>
	/// Returned by AdviseSolutionEvents and required by UnadviseSolutionEvents in Dispose.
	/// </summary>
	uint solutionEventsCookie = 0;

	[DllImport("ole32.dll")]
	static public extern int CoCreateGuid(ref Guid pGuid);

	/// <summary>
	/// Uses a default display name and no icon.
	/// </summary>
	public VsInvisibleProject(IVsServiceProvider serviceProvider) : this(serviceProvider, "Devart Files", null)
	{
	}

	/// <summary>
	/// The constructor passes false, so the project is added only if a solution is already open.
	/// Otherwise it waits for OnAfterOpenSolution.
	/// </summary>
	public VsInvisibleProject(IVsServiceProvider serviceProvider, string name, IconDesc icon) : base(serviceProvider, null, string.Empty, false)
	{
		vsServiceProvider = serviceProvider;
		Name = name;
		Expandable = true;
		Icon = icon;

		solution = this.vsServiceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
		// cache the events cookie for this object to support unadvise.
		solution.AdviseSolutionEvents(this, out solutionEventsCookie);

		this.EnsureSolutionExists(false);
	}
	
	/// <summary>
	/// Returns true without doing anything when no solution is open and fCreateSolution is false.
	/// When creation is requested and no solution is open, the external files manager must first
	/// hand back its project. Otherwise the method returns false. Enumeration or add failures also
	/// return false.
	/// </summary>
	public bool EnsureSolutionExists(bool fCreateSolution)
	{
		if(solution == null)
			return false;
		object value;
		bool fCreateProject = true;
		// Find the property that tells us if the solution is open.
		if(solution.GetProperty((int)(__VSPROPID.VSPROPID_IsSolutionOpen), out value) != VSConstants.S_OK || !(value is bool))
			return false;
		if(!(bool) value)
		{
			if(!fCreateSolution)
				return true;
			IVsProject ovsp;
			if((vsServiceProvider.GetService(typeof(SVsExternalFilesManager).GUID) as IVsExternalFilesManager).GetExternalFilesProject(out ovsp) < 0 || ovsp == null)
				return false;
		}
		Guid projectType = ProjectType;
		IEnumHierarchies ieh;
		if(solution.GetProjectEnum(unchecked((uint)__VSENUMPROJFLAGS.EPF_ALLVIRTUAL), ref projectType, out ieh) != 0 || ieh == null)
			return false;
		if(ieh.Reset() != 0)
			return false;
		// Check whether this project was already added to the solution
		while (true)
		{
			// Fetches one virtual project at a time. Projects other than this instance are
			// skipped. The loop ends on a failed fetch, an empty fetch or a match with this
			// instance.
			uint fetched = 0;
			IVsHierarchy[] hierarchy = new IVsHierarchy[1];
			// We parse until we get the info we need.
			if(ieh.Next(1, hierarchy, out fetched) != 0)
				break;
			if(fetched != 0)
			{
				if(hierarchy[0] as VsInvisibleProject == null || hierarchy[0] as VsInvisibleProject != this)
					continue;
				fCreateProject = false;
			}
			break;
		}
		if(fCreateProject)
		{
			// This project doesn't exist yet create one and add it
			CoCreateGuid(ref projectGuid);
			if(solution.AddVirtualProjectEx(this, unchecked((uint)__VSADDVPFLAGS.ADDVP_ExcludeFromBuild|(uint)__VSADDVPFLAGS.ADDVP_ExcludeFromDebugLaunch|(uint)__VSADDVPFLAGS.ADDVP_ExcludeFromDeploy|(uint)__VSADDVPFLAGS.ADDVP_ExcludeFromSCC|(uint)__VSADDVPFLAGS.ADDVP_ExcludeFromEnumOutputs|(uint)__VSADDVPFLAGS.ADDVP_ExcludeFromCfgUI), ref projectGuid) != 0)
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// An empty moniker returns E_INVALIDARG. Monikers that map to file documents and have no item
	/// yet are reported as not found with S_OK. Every other moniker is found, creating its item if
	/// needed, with external priority.
	/// </summary>
	public override int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
	{
		pitemid = UInt32.MaxValue;
		pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Unsupported;
		pfFound = 0;
		if(pszMkDocument == null || pszMkDocument == string.Empty)
			return VSConstants.E_INVALIDARG;
		
		// Filtering first makes the lookup and any new item use the filtered moniker.
		pszMkDocument = VsDebuggerService.FilterMoniker(pszMkDocument);

		VsInvProjItem item = GetItem(pszMkDocument) as VsInvProjItem;
		if(item == null && !ServiceManager.Documents.IsFileDocument(pszMkDocument))
		{
			item = new VsInvProjItem(pszMkDocument);
			AddItem(item);
		}
		if(item != null)
		{
			pfFound = 1;
			pdwPriority[0] = VSDOCUMENTPRIORITY.DP_External;
			pitemid = item.ItemId;
			return 0;
		}			
		return 0;
	}

	/// <summary>
	/// Comes from the class's Guid attribute and is used to enumerate only projects of this type.
	/// </summary>
	public override Guid ProjectType
	{
		get { return GetType().GUID; }
	}

	public override System.Windows.Forms.ImageList ImageList
	{
		get { return ServiceManager.Images.ImageList; }
	}

	public override VsProjCfgProvider CreateCfgProvider()
	{
		return null;
	}
	
	/// <summary>
	/// Caption is refused so the base caption is not used, while Name is still set in the
	/// constructor.
	/// </summary>
	public override bool GetProperty(VsHIProperty propId, out object pvar)
	{
		if(propId == VsHIProperty.Caption)
		{
			pvar = null;
			return false;
		}
		return base.GetProperty(propId, out pvar);
	}
	
	public virtual uint AddItem(string moniker)
	{
		VsInvProjItem item = new VsInvProjItem(moniker);
		AddItem(item);
		return item.ItemId;
	}

	internal void RemoveItem(uint itemId)
	{
		VsHierarchyNode item = GetItem(itemId);
		if(item != null)
			RemoveItem(item, false);
	}

	#region IVsSolutionEvents Members
	int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
	{
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
	{
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
	{
		this.EnsureSolutionExists(true);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Passing true also lets the project be added to a solution opened after construction.
	/// </summary>
	int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
	{
		// We need that flag to make the project added again
		this.EnsureSolutionExists(true);
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
	{
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
	{
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
	{
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
	{
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
	{
		return VSConstants.S_OK;
	}

	int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
	{
		return VSConstants.S_OK;
	}
	#endregion

	/// <summary>
	/// Unadvising before base.Dispose stops solution events from reaching a disposed project.
	/// </summary>
	public void Dispose()
	{
		// unregister solution events
		if(solution != null)
		{
			solution.UnadviseSolutionEvents(solutionEventsCookie);
			solutionEventsCookie = 0;
			solution = null;
		}
		base.Dispose();
	}
}
}
