using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.Studio
{
	// The "Windows" dialog: the open windows of the document area, most recently used first, to
	// activate one, save or close several. The window to activate is read after the dialog closes.
	internal sealed class OpenWindowListForm : Form
	{
		private readonly ListView lvWindows = new ListView();
		private readonly Button btActivate = new Button();
		private readonly Button btSave = new Button();
		private readonly Button btCloseWindow = new Button();
		private readonly Button btClose = new Button();
		private IWindow windowToActivate;

		public OpenWindowListForm()
		{
			Text = ShellRes.OpenWindowListForm_this_Text;
			Font = WinUtils.FontTahoma;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(520, 300);

			lvWindows.View = View.Details;
			lvWindows.FullRowSelect = true;
			// Keeps the selection visible while a button has focus.
			lvWindows.HideSelection = false;
			lvWindows.MultiSelect = true;
			lvWindows.Bounds = new Rectangle(8, 8, 400, 284);
			lvWindows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvWindows.Columns.Add(ShellRes.OpenWindowListForm_clName_Text, 150);
			lvWindows.Columns.Add(ShellRes.OpenWindowListForm_clPath_Text, 240);
			lvWindows.SelectedIndexChanged += delegate { UpdateButtons(); };
			// Double-click acts as Activate, which does nothing unless exactly one row is
			// selected.
			lvWindows.DoubleClick += delegate { Activate_Click(this, EventArgs.Empty); };
			Controls.Add(lvWindows);

			AddButton(btActivate, ShellRes.OpenWindowListForm_btActivate_Text, 0, Activate_Click);
			AddButton(btSave, ShellRes.OpenWindowListForm_btSave_Text, 1, Save_Click);
			AddButton(btCloseWindow, ShellRes.OpenWindowListForm_btCloseWindow_Text, 2, CloseWindow_Click);
			// Close gets no handler; its Cancel DialogResult closes the dialog.
			AddButton(btClose, ShellRes.OpenWindowListForm_btClose_Text, 3, null);
			btClose.DialogResult = DialogResult.Cancel;
			CancelButton = btClose;
			// Enter activates the selected window.
			AcceptButton = btActivate;

			// Each row's Tag holds its IWindow; the buttons read the selection through it.
			FillList();
		}

		public IWindow WindowToActivate
		{
			get { return windowToActivate; }
		}

		private void AddButton(Button button, string text, int index, EventHandler click)
		{
			button.Text = text;
			// Buttons are stacked 30 pixels apart down the right side: index 2 sits at y 68.
			button.Bounds = new Rectangle(416, 8 + index * 30, 96, 24);
			button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			if (click != null)
				button.Click += click;
			Controls.Add(button);
		}

		private void FillList()
		{
			lvWindows.Items.Clear();
			StudioWindowService windows = ServiceManager.Windows as StudioWindowService;
			// Only a StudioWindowService supplies the window stack. Without one, the list stays
			// empty and every button is disabled.
			if (windows != null && windows.WindowStack != null)
				foreach (IWindow window in windows.WindowStack)
				{
					IDocumentWindow documentWindow = window as IDocumentWindow;
					// Windows without a document show an empty path.
					string path = documentWindow != null && documentWindow.Document != null ? documentWindow.Document.Moniker : string.Empty;
					ListViewItem item = new ListViewItem(new string[] { window.Caption, path });
					item.Tag = window;
					lvWindows.Items.Add(item);
				}
			// The first row, the most recent window, is preselected so that Enter activates it.
			if (lvWindows.Items.Count > 0)
				lvWindows.Items[0].Selected = true;
			UpdateButtons();
		}

		private List<IWindow> SelectedWindows()
		{
			List<IWindow> result = new List<IWindow>();
			foreach (ListViewItem item in lvWindows.SelectedItems)
				result.Add((IWindow)item.Tag);
			return result;
		}

		private List<IDocument> SelectedDocuments()
		{
			List<IDocument> result = new List<IDocument>();
			foreach (IWindow window in SelectedWindows())
			{
				IDocumentWindow documentWindow = window as IDocumentWindow;
				if (documentWindow != null && documentWindow.Document != null)
					result.Add(documentWindow.Document);
			}
			return result;
		}

		private void UpdateButtons()
		{
			int count = lvWindows.SelectedItems.Count;
			btActivate.Enabled = count == 1;
			btCloseWindow.Enabled = count > 0;
			// Save needs at least one selected window that has a document.
			btSave.Enabled = SelectedDocuments().Count > 0;
		}

		private void Activate_Click(object sender, EventArgs e)
		{
			if (lvWindows.SelectedItems.Count != 1)
				return;
			windowToActivate = (IWindow)lvWindows.SelectedItems[0].Tag;
			// Setting DialogResult closes the modal dialog. The caller then reads
			// WindowToActivate.
			DialogResult = DialogResult.OK;
		}

		private void Save_Click(object sender, EventArgs e)
		{
			ServiceManager.Documents.SaveDocuments(SelectedDocuments(), SaveOptions.SaveIfDirty);
			// Refilled so the rows reflect the saved documents. The selection goes back to the
			// first row.
			FillList();
		}

		private void CloseWindow_Click(object sender, EventArgs e)
		{
			List<IDocument> documents = SelectedDocuments();
			// Documents are closed first. If CloseDocuments returns false, no window is closed.
			// Document windows are skipped in the loop below.
			if (documents.Count > 0 && !ServiceManager.Documents.CloseDocuments(documents, SaveOptions.None))
				return;
			foreach (IWindow window in SelectedWindows())
				if (!(window is IDocumentWindow))
					window.Close();
			FillList();
		}
	}
}
