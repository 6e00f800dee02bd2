/*
 * Feeds the Visual Studio property browser. UpdateSelectionContainer pushes a set of selected
 * objects into a tool window frame's ITrackSelection, and the selectable list is narrowed by
 * SelectableListFilter handlers. Afterwards it raises SelectionChanged. The static methods reach
 * instance events through ServiceManager.PropertyBrowser, so the service registered there must be
 * of this type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Devart.Shell.Utils;

namespace Devart.Shell.Vs {

	internal sealed partial class VsPropertyBrowserService : IPropertyBrowserService, IService  {

		/// <summary>
		/// These are window frame property ids for the persistence slot GUID, the frame's service
		/// provider and its caption.
		/// </summary>
		private const int FramePropGuidPersistenceSlot = -5000;
		private const int FramePropServiceProvider = -3002;
		private const int FramePropCaption = -3004;

		VsToolWindow propertyWindow = null;
		IVsUIShell uishell = null;
		

		public VsPropertyBrowserService(IVsServiceProvider serviceProvider)
		{
			System.Diagnostics.Debug.Assert(serviceProvider != null);
			// The property window must already be registered with the window service when this
			// service is built.
			this.propertyWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.PropertyBrowser) as VsToolWindow;
			System.Diagnostics.Debug.Assert(this.propertyWindow != null);
			this.uishell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;			
		}
		
		#region General Methods 
		
		public static void UpdateSelectionContainer(IVsWindowFrame windowFrame, ICollection selectedObjects) 
		{					
			if (windowFrame == null)
				return;
			
			int result;
			Guid toolGuid;
			result = windowFrame.GetGuidProperty(FramePropGuidPersistenceSlot, out toolGuid);
			// Selection changes coming from the property browser frame itself are ignored.
			if (toolGuid == ToolWindows.PropertyBrowser)
				return;
						
			object obj = null;			
			System.IServiceProvider serviceProvider = null;				
			result = windowFrame.GetProperty(FramePropServiceProvider, out obj);
			// Only a frame exposing the OLE IServiceProvider is served, wrapped in a managed
			// ServiceProvider. Other frames are skipped.
			if (obj is Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
				serviceProvider = new Microsoft.VisualStudio.Shell.ServiceProvider( (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)obj );
			if (serviceProvider == null)
				return;											
						
			Microsoft.VisualStudio.Shell.Interop.ITrackSelection trackSelection = null;
			try {				
				trackSelection = (Microsoft.VisualStudio.Shell.Interop.ITrackSelection)serviceProvider.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.ITrackSelection));
			}
			catch (Exception ex) {				
				// A failed lookup is traced with the frame caption and then handled like a missing
				// ITrackSelection.
				result = windowFrame.GetProperty(FramePropCaption, out obj);
				Tracer.WriteLine(String.Format("Failed to retrieve TrackSelection for \"{0}\": {1}", obj, ex.Message));
			}
			if (trackSelection == null)
				return;			
			
			Microsoft.VisualStudio.Shell.SelectionContainer sc = new Microsoft.VisualStudio.Shell.SelectionContainer(false, false);
			sc.SelectedObjects = selectedObjects;
			// SelectableObjects may be null when no selected item passes the filter.
			sc.SelectableObjects = GetSelectableObjects(selectedObjects);
			result = trackSelection.OnSelectChange(sc);
			(ServiceManager.PropertyBrowser as VsPropertyBrowserService).OnSelectionChanged(selectedObjects);			
		}
			
		/// <summary>
		/// Keeps only the IComponent items that the filter accepts. The result is null rather than
		/// an empty list when the input is null or nothing passes.
		/// </summary>
		private static ICollection GetSelectableObjects(ICollection selectedObjects) 
		{
			ArrayList list = null;
			if (selectedObjects != null) 
			{
				IEnumerator enumerator = selectedObjects.GetEnumerator();
				enumerator.Reset();
				while (enumerator.MoveNext()) 
				{
					IComponent component = enumerator.Current as IComponent;
					if (component == null)
						continue;

					if ((ServiceManager.PropertyBrowser as VsPropertyBrowserService).OnSelectableListFilter(component))
					{
						if (list == null)
							list = new ArrayList();
						list.Add(component);
					}
				}
			}
			return list;
		}		
		#endregion
		
		#region OnEvents
		
		private bool OnSelectableListFilter(IComponent component) 
		{
			// With no handlers every component is accepted. The designer host comes from the
			// component's site and stays null for an unsited component.
			if (SelectableListFilter != null) 
			{				
				string className = component.GetType().FullName;
				IDesignerHost designer = null;
				
				System.IServiceProvider sp = component.Site;
				if (sp != null)				
					designer = sp.GetService(typeof(IDesignerHost)) as IDesignerHost;			
				
				SelectableListFilterEventArgs e = new SelectableListFilterEventArgs(designer, component, className);					
				SelectableListFilter(this, e);				

				// Handlers all see the same event args, so the last value of Display left by the
				// handler chain decides.
				if (!e.Display)
					return false;
			}	
			return true;
		}

		private void OnSelectionChanged(ICollection newSelection) 
		{
			if (SelectionChanged != null)
				SelectionChanged(newSelection, null);
		}
		
		#endregion

		#region IPropertyBrowserService Members

		public bool AllowShowDescription 
		{
			get { return true; }
			set {}
		}	

		public IWindow Window 
		{			
			get { return propertyWindow; }
		}
		
		public void ClearSelectedObject() {}

		public void UpdateSelectedObject(bool force) 
		{
			// The force flag is ignored, and the browser is refreshed whenever the shell is still
			// held.
			if (uishell != null)
				uishell.RefreshPropertyBrowser(-1);
		}
		#endregion

		#region IService Members

		public void Unload() 
		{			
			// After Unload, UpdateSelectedObject no longer refreshes anything.
			uishell = null;			
		}
		#endregion
		
		public event BrowseObjectChangedEventHandler SelectionChanged;
		public event EventHandler<SelectableListFilterEventArgs> SelectableListFilter;
	}
}
