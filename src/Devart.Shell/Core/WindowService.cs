using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Crownwood.DotNetMagic.Controls;

namespace Devart.Shell
{
	// The list of the shell's windows and the tracking of the active one. Activating a window
	// switches the UI contexts of its control or active document view and republishes its selection
	// to the property browser. Tool windows are declared in the registry under
	// <RegistryRoot>Tool Windows\{window id}: default value the module id, "Name" the caption
	// (or "#Resource.Key" with "ResourceAssembly"), "ImageId" the image in the image repository.
	public abstract class WindowService : CollectionBase, IWindowService, IService
	{
		private IWindow activeWindow;
		private IDocumentWindow activeDocumentWindow;
		private WindowsLayout layout = WindowsLayout.Default;
		private readonly ArrayList modalHandles = new ArrayList();
		protected bool suppressEvents;
		// Set while the active window changes without the UI contexts following it (the hosted shell
		// clears the active window when the IDE's frame goes away).
		protected bool suppressContextChange;
		// Set while a document is being shown in a dialog of its own.
		protected bool creatingDocumentDialog;

		protected WindowService()
		{
			Initialize();
			LoadToolWindows();
		}

		protected virtual void Initialize()
		{
		}

		protected abstract IToolWindow CreateToolWindow(Guid windowId, Guid moduleId, string caption, Image icon);

		// The Studio's docking keeps the floating size of a tool window; the IDE hosting the shell keeps its
		// frames' sizes itself.
		internal virtual void SetFloatingSize(IToolWindow toolWindow, Size size)
		{
		}

		private void LoadToolWindows()
		{
			RegistryKey key = null;
			try
			{
				key = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + Constants.RegKeyToolWindows, false);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (key == null)
				return;
			using (key)
			{
				foreach (string name in key.GetSubKeyNames())
				{
					try
					{
						using (RegistryKey windowKey = key.OpenSubKey(name, false))
						{
							Guid windowId = new Guid(name);
							if (windowKey == null || FindToolWindow(windowId) != null)
								continue;
							Guid moduleId = new Guid((string)windowKey.GetValue(null));
							string caption = MiscUtils.GetStringResource(windowKey, "Name", name);
							object imageId = windowKey.GetValue("ImageId");
							Image image = imageId is int && ServiceManager.Images != null ? ServiceManager.Images.GetImage((int)imageId) : null;
							CreateToolWindow(windowId, moduleId, caption, image == null ? null : new Bitmap(image));
						}
					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
					}
				}
			}
		}

		// Copies a selection into a window's list: a collection item by item when addAsCollection
		// is set, anything else as a single object; null clears the list.
		public static void SetSelectedObjects(ref ArrayList selectedObjects, object selection, bool addAsCollection)
		{
			if (selectedObjects == null)
				selectedObjects = new ArrayList();
			else
				selectedObjects.Clear();
			if (selection == null)
				return;
			ICollection collection = selection as ICollection;
			if (addAsCollection && collection != null)
				selectedObjects.AddRange(collection);
			else
				selectedObjects.Add(selection);
		}

		internal void OnWindowActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView)
		{
			if (window != null && window == activeDocumentWindow)
			{
				SetViewContext(oldView, false);
				SetViewContext(view, true);
			}
			if (!suppressEvents && WindowActiveViewChanged != null)
				WindowActiveViewChanged(window, view, oldView);
			if (window == activeWindow)
				UpdatePropertyBrowser();
		}

		protected virtual void OnWindowCreated(IWindow window)
		{
			if (window == activeWindow)
				UpdatePropertyBrowser();
		}

		private static void UpdatePropertyBrowser()
		{
			IPropertyBrowserService browser = ServiceManager.TryGetService<IPropertyBrowserService>();
			if (browser != null)
				browser.UpdateSelectedObject(false);
		}

		private static void SetUIContext(string context, bool active)
		{
			if (!string.IsNullOrEmpty(context) && ServiceManager.UIContexts != null)
				ServiceManager.UIContexts.SetUIContextActive(context, active);
		}

		private static void SetViewContext(IDocumentView view, bool active)
		{
			if (view != null)
				SetUIContext(view.UIContext, active);
		}

		private static void SetToolWindowContext(IWindow window, bool active)
		{
			IToolWindow toolWindow = window as IToolWindow;
			if (toolWindow != null && toolWindow.IsControlCreated)
			{
				IToolWindowControl control = toolWindow.HostedControl as IToolWindowControl;
				if (control != null)
				{
					SetUIContext(control.UIContext, active);
					if (active)
						control.OnToolWindowActivated();
				}
			}
		}

		#region IWindowService

		public IWindow this[int index]
		{
			get { return (IWindow)List[index]; }
		}

		public IWindow ActiveWindow
		{
			get { return activeWindow; }
			set
			{
				if (activeWindow == value)
					return;
				IWindow oldWindow = activeWindow;
				activeWindow = value;
				if (!suppressContextChange)
					SetToolWindowContext(oldWindow, false);
				IDocumentWindow documentWindow = value as IDocumentWindow;
				if (documentWindow != null && documentWindow != activeDocumentWindow)
				{
					if (activeDocumentWindow != null && !suppressContextChange)
						SetViewContext(activeDocumentWindow.ActiveView, false);
					activeDocumentWindow = documentWindow;
					if (!suppressContextChange)
						SetViewContext(documentWindow.ActiveView, true);
				}
				if (!suppressContextChange)
					SetToolWindowContext(value, true);
				if (!suppressEvents)
				{
					if (oldWindow != null && WindowDeactivated != null)
						WindowDeactivated(oldWindow);
					if (value != null && WindowActivated != null)
						WindowActivated(value);
				}
				UpdatePropertyBrowser();
			}
		}

		// The document window activated last, while it is still open.
		public virtual IWindow ActiveDocumentWindow
		{
			get { return activeDocumentWindow != null && InnerList.Contains(activeDocumentWindow) ? activeDocumentWindow : null; }
		}

		public virtual WindowsLayout Layout
		{
			get { return layout; }
			set { layout = value; }
		}

		// The window owning modal input: the last dialog that entered modal mode with its handle,
		// otherwise the main window.
		public IWin32Window DialogOwner
		{
			get
			{
				for (int i = modalHandles.Count - 1; i >= 0; i--)
				{
					IntPtr handle = (IntPtr)modalHandles[i];
					if (handle == IntPtr.Zero)
						continue;
					Control control = Control.FromHandle(handle);
					if (control != null && !control.IsDisposed)
						return control;
					return new NativeWindowOwner(handle);
				}
				return ServiceManager.MainWindow;
			}
		}

		public virtual IToolWindow FindToolWindow(Guid windowId)
		{
			foreach (object window in InnerList)
			{
				IToolWindow toolWindow = window as IToolWindow;
				if (toolWindow != null && toolWindow.Id == windowId)
					return toolWindow;
			}
			return null;
		}

		public IWindow GetWindowFromControl(Control control)
		{
			for (Control c = control; c != null; c = c.Parent)
			{
				foreach (IWindow window in InnerList)
				{
					IToolWindow toolWindow = window as IToolWindow;
					if (toolWindow != null && toolWindow.IsControlCreated && toolWindow.HostedControl == c)
						return window;
					IDocumentWindow documentWindow = window as IDocumentWindow;
					if (documentWindow != null && documentWindow.Document != null)
						foreach (IDocumentView view in documentWindow.Document.Views)
							if (view.Control as Control == c)
								return window;
				}
			}
			return null;
		}

		// Gives the docking and tab controls inside a control the shell's current visual style.
		public void AdjustControlsStyle(Control control)
		{
			IVisualStyleService styles = ServiceManager.TryGetService<IVisualStyleService>();
			if (control == null || styles == null)
				return;
			Crownwood.DotNetMagic.Common.VisualStyle style = ControlsHelper.GetDotNetMagicStyle(styles.Style);
			AdjustControlStyle(control, style);
		}

		private static void AdjustControlStyle(Control control, Crownwood.DotNetMagic.Common.VisualStyle style)
		{
			if (control is Crownwood.DotNetMagic.Controls.TabControl)
				((Crownwood.DotNetMagic.Controls.TabControl)control).Style = style;
			else if (control is TabbedGroups)
				((TabbedGroups)control).Style = style;
			else if (control is ButtonWithStyle)
				((ButtonWithStyle)control).Style = style;
			foreach (Control child in control.Controls)
				AdjustControlStyle(child, style);
		}

		public abstract IDocumentWindow CreateDocumentWindow(IDocument document);

		// A further instance of a registered tool window, with the same module, caption and icon.
		public virtual IToolWindow CreateToolWindow(Guid windowId)
		{
			IToolWindow existing = FindToolWindow(windowId);
			if (existing == null)
				return null;
			return CreateToolWindow(windowId, existing.ModuleId, existing.Caption, existing.Icon == null ? null : new Bitmap(existing.Icon));
		}

		// Calls nest; IntPtr.Zero marks a modal state without a dialog of its own.
		public void EnterModalMode(IntPtr handle)
		{
			modalHandles.Add(handle);
		}

		public void LeaveModalMode()
		{
			if (modalHandles.Count > 0)
				modalHandles.RemoveAt(modalHandles.Count - 1);
		}

		public event WindowEventHandler WindowActivated;
		public event WindowEventHandler WindowDeactivated;
		public event DocumentWindowEventHandler WindowActiveViewChanged;

		#endregion

		// A closed tabbed (document) window leaves the list.
		protected void OnTabbedWindowClosed(IWindow window)
		{
			Remove(window);
		}

		public void Remove(IWindow window)
		{
			if (InnerList.Contains(window))
				List.Remove(window);
		}

		protected override void OnRemove(int index, object value)
		{
			if (value == activeDocumentWindow)
			{
				SetViewContext(activeDocumentWindow.ActiveView, false);
				activeDocumentWindow = null;
			}
			if (value == activeWindow)
				ActiveWindow = null;
		}

		public virtual void Unload()
		{
			activeWindow = null;
			activeDocumentWindow = null;
			modalHandles.Clear();
		}

		private sealed class NativeWindowOwner : IWin32Window
		{
			private readonly IntPtr handle;

			public NativeWindowOwner(IntPtr handle)
			{
				this.handle = handle;
			}

			public IntPtr Handle
			{
				get { return handle; }
			}
		}
	}
}
