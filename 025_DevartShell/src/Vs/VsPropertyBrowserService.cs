/*
 * Connects selections in Visual Studio tool windows to the shell's property browser. The static
 * UpdateSelectionContainer finds the ITrackSelection service on a window frame's site. It wraps
 * the selected objects in a SelectionContainer whose selectable list is filtered through the
 * SelectableListFilter event. It then raises SelectionChanged on the instance registered as
 * ServiceManager.PropertyBrowser. Most IPropertyBrowserService members return fixed values or do
 * nothing. UpdateSelectedObject asks the UI shell to refresh the browser, and Unload clears the
 * shell so later refreshes do nothing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using Microsoft.VisualStudio.Shell;
using SVsUIShell = Microsoft.VisualStudio.Shell.Interop.SVsUIShell;

using Microsoft.VisualStudio.Shell.Interop;

using OleConstants = Microsoft.VisualStudio.OLE.Interop.Constants;
using Microsoft.VisualStudio.TextManager.Interop;

using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.Shell.Vs
{
	internal sealed class VsPropertyBrowserService : IPropertyBrowserService
	{
		private VsToolWindow propertyWindow;
		private IVsUIShell uishell;

		public VsPropertyBrowserService(IVsServiceProvider serviceProvider)
		{
			// The "as" cast leaves this null when the found window is not a VsToolWindow, and
			// Window then returns null.
			propertyWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.PropertyBrowser) as VsToolWindow;

			// May be null if the provider lacks SVsUIShell; UpdateSelectedObject checks for that.
			uishell = ((System.IServiceProvider)serviceProvider).GetService(typeof(SVsUIShell)) as IVsUIShell;
		}

		/// <summary>
		/// Pushes the selected objects to the frame's ITrackSelection so the property browser shows
		/// them. The property browser frame itself is skipped, and so is any frame without a
		/// service site.
		/// </summary>
		public static void UpdateSelectionContainer(IVsWindowFrame windowFrame, ICollection selectedObjects)
		{
			if (windowFrame == null)
				return;

			Guid guidType;
			windowFrame.GetGuidProperty((int)__VSFPROPID.VSFPROPID_GuidPersistenceSlot, out guidType);

			// The property browser's own frame is matched by its persistence slot guid.
			if (guidType == ToolWindows.PropertyBrowser)
				return;

			object oSite = null;
			System.IServiceProvider windowSite = null;
			windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_SPFrame, out oSite);

			// The frame site arrives as a COM object, so it is wrapped in a managed
			// ServiceProvider to allow GetService by type.
			if ((oSite != null) && (oSite is Microsoft.VisualStudio.OLE.Interop.IServiceProvider))
				windowSite = new ServiceProvider((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)oSite);

			if (windowSite == null)
				return;

			ITrackSelection trackSel = null;
			SelectionContainer container;

			// A throwing GetService is traced and treated like a missing service, so the method
			// returns without changing the selection.
			try
			{
				trackSel = windowSite.GetService(typeof(ITrackSelection)) as ITrackSelection;
			}
			catch (Exception e)
			{
				// oSite is reused here to hold the window caption for the trace message.
				windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out oSite);
				Tracer.WriteLine(String.Format("Failed to retrieve TrackSelection for \"{0}\": {1}", oSite, e.Message));
			}

			if (trackSel == null)
				return;


			container = new SelectionContainer(false, false);
			container.SelectedObjects = selectedObjects;
			// This may be null when nothing passes the filter, while SelectedObjects keeps the
			// full input.
			container.SelectableObjects = GetSelectableObjects(selectedObjects);

			// After the shell is told, SelectionChanged is raised through the registered service,
			// which the cast there requires to be this class.
			trackSel.OnSelectChange(container as ISelectionContainer);

			((VsPropertyBrowserService)ServiceManager.PropertyBrowser).OnSelectionChanged(selectedObjects);

		}

		/// <summary>
		/// Keeps only the components that the filter allows. Returns null, not an empty list, when
		/// the input is null or nothing passes.
		/// </summary>
		private static ICollection GetSelectableObjects(ICollection selectedObjects)
		{
			ArrayList selectableObjects = null;

			if (selectedObjects == null)
				return null;

			IEnumerator enumerator = selectedObjects.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				IComponent component = enumerator.Current as IComponent;

				// Non-components are dropped. For example, [component A allowed, string "x",
				// component B rejected] yields a list holding only A.
				if (!(component == null) && ((VsPropertyBrowserService)ServiceManager.PropertyBrowser).OnSelectableListFilter(component))
				{
					if (selectableObjects == null)
					{
						// The list is created lazily, which is why an all-rejected input returns
						// null rather than an empty list.
						selectableObjects = new ArrayList();
					}

					selectableObjects.Add(component);
				}
			}

			return selectableObjects;
		}

		/// <summary>
		/// With no subscribers every component is shown; otherwise the handler's Display value
		/// decides.
		/// </summary>
		private bool OnSelectableListFilter(IComponent component)
		{
			if (SelectableListFilter != null)
			{
				string typeName = component.GetType().FullName;
				IDesignerHost host = null;
				ISite site = component.Site;
				if (site != null)
				{
					host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}

				SelectableListFilterEventArgs args = new SelectableListFilterEventArgs(host, component, typeName);
				// Every subscriber receives the same args object, so with several handlers the
				// last one to set Display decides.
				SelectableListFilter(this, args);

				if (!args.Display)
					return false;
			}

			return true;
		}

		private void OnSelectionChanged(ICollection newSelection)
		{
			if (SelectionChanged != null)
			{
				// The new selection is passed as the event sender.
				SelectionChanged(newSelection, null);
			}
		}

		#region IPropertyBrowserService Members

		public bool AllowShowDescription
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public object SelectedObject
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public ICollection SelectedObjects
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public IWindow Window
		{
			get { return propertyWindow; }
		}

		public void ClearSelectedObject()
		{
		}

		public void UpdateSelectedObject(bool force)
		{
			// DISPID_UNKNOWN refreshes the browser as a whole rather than one property.
			if (uishell != null)
				uishell.RefreshPropertyBrowser(Constants.DISPID_UNKNOWN);
		}

		public void Unload()
		{
			// Once this is cleared, UpdateSelectedObject becomes a no-op.
			uishell = null;
		}

		public event BrowseObjectChangedEventHandler SelectionChanged;

		public event EventHandler<SelectableListFilterEventArgs> SelectableListFilter;

		#endregion
	}
}
