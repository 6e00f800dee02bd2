using System;
using System.Collections;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Devart.Shell.Studio
{
	// Common part of the studio's tool and document windows: the tab page a window shows in the
	// document area, its selection and help context. Focus entering the page makes the window the
	// active one.
	internal abstract class StudioWindow : IWindow, IDisposable
	{
		protected StudioWindowService windows;
		protected TabPage documentPage;
		private ArrayList selectedObjects;
		private IHelpContext helpContext;

		protected StudioWindow(StudioWindowService windows)
		{
			this.windows = windows;
		}

		public TabPage DocumentPage
		{
			get { return documentPage; }
		}

		protected TabbedGroups DocumentManager
		{
			get { return (TabbedGroups)windows.DocumentManager; }
		}

		public abstract string Caption { get; set; }

		public abstract bool Visible { get; set; }

		public object SelectedObject
		{
			get { return selectedObjects != null && selectedObjects.Count > 0 ? selectedObjects[0] : null; }
			set { SetSelectedObjects(value, false); }
		}

		public ICollection SelectedObjects
		{
			get { return selectedObjects; }
			set { SetSelectedObjects(value, true); }
		}

		public IHelpContext HelpContext
		{
			get { return helpContext; }
			set { helpContext = value; }
		}

		private void SetSelectedObjects(object selection, bool addAsCollection)
		{
			WindowService.SetSelectedObjects(ref selectedObjects, selection, addAsCollection);
			if (windows.ActiveWindow == this)
			{
				IPropertyBrowserService browser = ServiceManager.TryGetService<IPropertyBrowserService>();
				if (browser != null)
					browser.UpdateSelectedObject(false);
			}
		}

		public virtual void Activate()
		{
			InternalActivate(documentPage);
		}

		// Brings the window's page to the front of its tab group and makes the group active, without
		// focus or activation; a window without a page is just shown.
		public virtual void ShowNoActivate()
		{
			TabGroupLeaf leaf = FindLeaf();
			if (leaf != null)
				leaf.TabControl.SelectedTab = documentPage;
			else if (!Visible)
				Visible = true;
		}

		public abstract void Close();

		public abstract void Dispose();

		protected void InternalActivate(Control focusControl)
		{
			TabGroupLeaf leaf = FindLeaf();
			if (leaf != null)
			{
				DocumentManager.ActiveLeaf = leaf;
				leaf.TabControl.SelectedTab = documentPage;
			}
			if (focusControl != null && focusControl.CanFocus && !focusControl.ContainsFocus)
				focusControl.Focus();
			windows.ActiveWindow = this;
		}

		private TabGroupLeaf FindLeaf()
		{
			if (documentPage == null || windows.DocumentManager == null)
				return null;
			for (TabGroupLeaf leaf = DocumentManager.FirstLeaf(); leaf != null; leaf = DocumentManager.NextLeaf(leaf))
				if (leaf.TabPages.Contains(documentPage))
					return leaf;
			return null;
		}

		protected void RemoveTabWindow()
		{
			TabGroupLeaf leaf = FindLeaf();
			if (leaf != null)
				leaf.TabPages.Remove(documentPage);
		}

		protected void DocumentPageCreated()
		{
			documentPage.Enter += DocumentPage_Enter;
		}

		protected void DocumentPageRemoved()
		{
			if (documentPage != null)
				documentPage.Enter -= DocumentPage_Enter;
		}

		private void DocumentPage_Enter(object sender, EventArgs e)
		{
			if (windows.ActiveWindow != this)
				windows.ActiveWindow = this;
		}
	}
}
