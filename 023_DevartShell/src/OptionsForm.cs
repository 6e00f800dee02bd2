/*
 * Shows a dialog with a tree of option pages built from the option service's root node, and loads
 * each page from its module only when it is first shown. Every tree node gets a holder in
 * nodesOrder, in depth-first order, and that list drives Ctrl+Tab cycling, validation, applying
 * and discarding. Selecting a node first validates all created pages in BeforeSelect, then
 * ShowPage swaps the control shown in pageArea. OK validates and applies the pages and clears
 * cancelChanges, and any other close discards edits. The active page is saved to the registry and
 * restored when the form becomes visible, unless NavigateTo names a path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using DevExpress.XtraEditors;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;

using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Devart.Common;
namespace Devart.Shell
{
	internal class OptionsForm: SizeableDialog {
		private IContainer components;
		private SimpleButton btOK;
		private SimpleButton btCancel;
		private TreeView treeView;
		private LineControl lbFooterPan;
		private SimpleButton btHelp;
		private Control pageArea;
		private LabelControl lbFailureMessage;
		private LinkLabel llNotice;
		private PanelControl pnNotice;
		private SimpleButton btResetDefaults;

		/// <summary>
		/// Holders in pre-order, as BuildOptionsTree adds them, so a parent comes right before its
		/// descendants; ShowPage relies on this when it searches a page-less node's children.
		/// </summary>
		private ArrayList nodesOrder = new ArrayList();
		/// <summary>
		/// The holder the user picked, while activePage is the one actually shown; they differ when
		/// the picked node has no page and a child's page is shown instead.
		/// </summary>
		private OptionNodeHolder selectedNode;
		private OptionNodeHolder activePage;
		private string lastActivePage = string.Empty;
		/// <summary>
		/// Stays true until OK succeeds, so closing the form any other way discards pending edits
		/// in OnClosing.
		/// </summary>
		private bool cancelChanges = true;
		/// <summary>
		/// Backslash-separated node names, optionally followed by an item name, which
		/// RestoreActivePage uses in place of the saved page.
		/// </summary>
		private string pathNavigateTo;

		public OptionsForm() {
			this.useRegistrySaving = true;
			this.InitializeComponent();
			this.InitializeStrings();
			UnsafeNativeMethods.ShowScrollBar(this.treeView.Handle, (int)ScrollBarType.Both, false);
			if (!this.DesignMode)
				this.BuildOptionsTree(((OptionService)ServiceManager.Options).RootNode, this.treeView.Nodes, null);
			// Must run after InitializeStrings, because it parses the localized notice text and
			// registers link ranges on it.
			UpdateLinkText();
		}

		/// <summary>
		/// Turns each %...% pair in the notice into a link by removing both percent signs and
		/// adding a link over the enclosed text. Example: "Go %here% now" yields the pair (3,8),
		/// the text "Go here now", and a link at start 3 with length 4. An unmatched trailing %
		/// stays in the text, and text with no pair is left unchanged.
		/// </summary>
		private void UpdateLinkText() {
			int iStartPos = -1;
			int iEndPos = -1;
			List<KeyValuePair<int, int>> iHrefPosList = new List<KeyValuePair<int, int>>();
			bool iHasHyperlink = true;

			while(iHasHyperlink) {
				// iEndPos starts at -1, so the first search begins at index 0 and each later
				// search begins just past the previous closing %.
				iStartPos = llNotice.Text.IndexOf('%', iEndPos + 1);
				if(iStartPos >= 0) {
					iEndPos = llNotice.Text.IndexOf('%', iStartPos + 1);
					if(iEndPos >= 0)
						iHrefPosList.Add(new KeyValuePair<int, int>(iStartPos, iEndPos));
					else
						iHasHyperlink = false;
				}
				else {
					iHasHyperlink = false;
				}
			}

			if(iHrefPosList.Count > 0) {
				StringBuilder sbText = new StringBuilder(llNotice.Text.Length);
				for(int i = 0; i < iHrefPosList.Count; i++) {
					KeyValuePair<int, int> iLinkPos = iHrefPosList[i];
					if(i == 0)
						sbText.Append(llNotice.Text.Substring(0, iLinkPos.Key));
					else
					{
						KeyValuePair<int, int> iLinkPosPrev = iHrefPosList[i - 1];
						sbText.Append(llNotice.Text.Substring(iLinkPosPrev.Value + 1, iLinkPos.Key - iLinkPosPrev.Value - 1));
					}
					sbText.Append(llNotice.Text.Substring(iLinkPos.Key + 1, iLinkPos.Value - iLinkPos.Key - 1));
					// Both percent signs of every earlier pair are removed before this point, so
					// the start shifts left by two per pair; a second pair opening at 10 gives a
					// link start of 8.
					int linkStart = iLinkPos.Key - i * 2;
					int linkLength = iLinkPos.Value - iLinkPos.Key - 1;
					llNotice.Links.Add(linkStart, linkLength);
					if(i == iHrefPosList.Count - 1)
						sbText.Append(llNotice.Text.Substring(iLinkPos.Value + 1, llNotice.Text.Length - iLinkPos.Value - 1));
				}
				llNotice.Text = sbText.ToString();
			}  
		}

		internal string NavigateTo {
			get { return pathNavigateTo; }
			set { pathNavigateTo = value; }
		}

		protected override void CreateHandle() {
			base.CreateHandle();
			this.Icon = ServiceManager.Shell.ProductInfo.Icon;
		}

		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null)
					components.Dispose();
				// Drops the holder's references to each created page control along with its page
				// after disposing the control.
				foreach(OptionNodeHolder holder in nodesOrder) {
					if(holder.PageControl != null) {
						holder.PageControl.Dispose();
						holder.PageControl = null;
						holder.OptionPage = null;
					}
				}
			}
			base.Dispose(disposing);
		}

		protected override string HelpKeyword {
			get {
				// Help follows the shown page, and is empty when no page is shown or its page
				// failed to load.
				if(this.activePage == null || this.activePage.OptionPage == null)
					return string.Empty;
				else
					return this.activePage.OptionPage.HelpKeyword;
			}
		}

		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			if(this.Visible) {
				RestoreActivePage();
				UnsafeNativeMethods.SendMessage(Handle, (uint)UnsafeNativeMethods.WindowsMessages.WM_UPDATEUISTATE, 3, 0);
				Invalidate(true);
			}
		}

		protected override void OnClosing(CancelEventArgs e) {
			base.OnClosing(e);
			if(cancelChanges)
				CancelChanges();
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			// Ctrl+Tab and Ctrl+Shift+Tab cycle through pages; KeyPreview lets the form see these
			// keys first. Focus goes back to the tree if it had focus, and otherwise to the first
			// control of the new page.
			if(e.KeyCode == Keys.Tab && e.Control) {
				Control activeControl = ActiveControl;
				if(e.Shift)
					SelectPreviousPage();
				else
					SelectNextPage();
				e.Handled = true;
				if(activeControl == this.treeView)
					ActiveControl = this.treeView;
				else {
					ActiveControl = this.pageArea;
					this.pageArea.SelectNextControl(this.pageArea, true, true, true, false);
				}
			}
			else
				base.OnKeyDown(e);
		}

		private void SelectNextPage() {
			if(nodesOrder.Count == 0)
				return;

			int count = nodesOrder.Count;
			// Starts the wrap-around search just after activePage. Example: with count 5 and
			// active index 3, it checks 4, 0, 1, 2, 3. With no active page, index -1 makes it
			// start at 0.
			int index = nodesOrder.IndexOf(activePage);
			if(index < 0)
				index = -1;
			for(int i = 0; i < count; i++) {
				OptionNodeHolder holder = (OptionNodeHolder)nodesOrder[(index + i + 1) % count];
				if(holder.HasPage) {
					SelectPage(holder);
					break;
				}
			}
		}

		private void SelectPreviousPage() {
			if(nodesOrder.Count == 0)
				return;

			int count = nodesOrder.Count;
			// Example: with count 5 and active index 1, it checks 0, 4, 3, 2, 1. With no active
			// page, index = count makes it start at the last holder.
			int index = nodesOrder.IndexOf(activePage);
			if(index < 0)
				index = count;
			for(int i = 0; i < count; i++) {
				OptionNodeHolder holder = (OptionNodeHolder)nodesOrder[(count + index - i - 1) % count];
				if(holder.HasPage) {
					SelectPage(holder);
					break;
				}
			}
		}

		/// <summary>
		/// A null holder falls back to the next page, which is the first page in the tree when none
		/// is active. Setting SelectedNode goes through BeforeSelect validation and then
		/// AfterSelect, which calls ShowPage.
		/// </summary>
		private void SelectPage(OptionNodeHolder holder) {
			if(holder == null)
				SelectNextPage();
			else
				this.treeView.SelectedNode = holder.TreeNode;
		}

		private void ShowPage(OptionNodeHolder holder) {
			OptionNodeHolder oldSelection = activePage;
			selectedNode = holder;

			// For a node without a page, shows the first page-bearing holder that directly follows
			// it among its children. Because the order is pre-order, a child's own subnodes end
			// the search: for H with children A (which has A1) and B, the loop breaks at A1, so B
			// is never reached.
			if(!holder.HasPage) {
				for(int i = nodesOrder.IndexOf(holder) + 1; i < nodesOrder.Count; i++) {
					OptionNodeHolder nextHolder = (OptionNodeHolder)nodesOrder[i];
					if(nextHolder.Node.ParentNode != holder.Node)
						break;
					if(nextHolder.HasPage) {
						holder = nextHolder;
						break;
					}
				}
			}
            
			// selectedNode has already been updated even when the shown page stays the same.
			if(holder == oldSelection)
				return;

			// Each page is created once; a failure is remembered, so loading is not retried on
			// later selections.
			if(holder.HasPage && holder.PageControl == null && !holder.PageLoadingFailed) {
				IOptionProvider provider = null;
				try {
					provider = ServiceManager.Modules.LoadModule(holder.Node.ModuleId) as IOptionProvider;
					if(provider != null) {
						holder.OptionPage = provider.CreateOptionPage(holder.Node.PageId);
						holder.PageControl = holder.OptionPage as Control;
					}
				}
				catch (Exception e) {
					ServiceManager.HandleException(provider, e);
				}

				// Marks failure when there is no provider, when creation returns null or a
				// non-Control, or when an exception leaves either reference unset.
				if(holder.OptionPage == null || holder.PageControl == null)
					holder.PageLoadingFailed = true;
			}

			Control pageControl = null;
			if(holder.PageLoadingFailed)
				pageControl = this.lbFailureMessage;
			else {
				pageControl = holder.PageControl;
				this.lbFailureMessage.Visible = false;
			}
			if(pageControl != null) {
				// Only the first placement of a control in pageArea parents it, docks it and loads
				// values into it, so later visits keep the edits already made on the page.
				if(pageControl.Parent != this.pageArea) {
					pageControl.Parent = this.pageArea;
					pageControl.Dock = DockStyle.Fill;
					try {
						if(holder.OptionPage != null)
							holder.OptionPage.LoadToControls();
					}
					catch (Exception e) {
						ServiceManager.HandleException(pageControl, e);
					}
				}
				pageControl.BringToFront();
				pageControl.Visible = true;
				if(holder.OptionPage != null) {
					pnNotice.Visible = !holder.OptionPage.IsPageAvailable;
					btResetDefaults.Visible = holder.OptionPage.CanResetPageDefaults;
					btResetDefaults.Enabled = holder.OptionPage.IsPageAvailable;
				}
				else {
					pnNotice.Visible = false;
					btResetDefaults.Visible = false;
				}
				ScalableControl page = pageControl as ScalableControl;
				if(page != null)
					page.PerformFontScaling();
			}
			// The previous page is hidden only after the new one has been brought to front.
			if(oldSelection != null && oldSelection.PageControl != null)
				oldSelection.PageControl.Visible = false;
			activePage = holder;
		}

		private bool ConfirmApplyChanges() {
			// Stops at the first page that throws, shows that exception's message as a warning and
			// returns false, which blocks both a node change and OK.
			try {
				foreach(OptionNodeHolder holder in nodesOrder)
					if(holder.OptionPage != null)
						holder.OptionPage.ValidateControls();
				return true;
			}
			catch(Exception e) {
				ServiceManager.Messages.ShowWarning(this, e.Message);
			}
			return false;
		}

		private void ApplyChanges() {
			// Each page is applied on its own, so one failing page is reported while the rest
			// still apply.
			foreach(OptionNodeHolder holder in nodesOrder)
				if(holder.OptionPage != null) {
					try {
						holder.OptionPage.ApplyChanges();
					}
					catch(Exception e) {
						ServiceManager.HandleException(holder.OptionPage, e);
					}
				}
		}

		private void CancelChanges() {
			// Each page is discarded on its own, so one failing page is reported while the rest
			// still discard.
			foreach(OptionNodeHolder holder in nodesOrder)
				if(holder.OptionPage != null) {
					try {
						holder.OptionPage.DiscardChanges();
					}
					catch(Exception e) {
						ServiceManager.HandleException(holder.OptionPage, e);
					}
				}
		}

		protected override void LoadRegistryAdditionalInfo(RegistryKey key) {
			base.LoadRegistryAdditionalInfo(key);
			// Expected format is "{module guid}:pageId", as written by SaveRegistryAdditionalInfo.
			lastActivePage = (string)key.GetValue("ActivePage", string.Empty);
		}

		protected override void SaveRegistryAdditionalInfo(RegistryKey key) {
			base.SaveRegistryAdditionalInfo(key);
			if(activePage != null)
				key.SetValue("ActivePage", activePage.Node.ModuleId.ToString("B") + ":" + activePage.Node.PageId);
		}

		private void RestoreActivePage() {
			string pageId = null;
			Guid pageModuleId = Guid.Empty;
			string pageItemName = null;
			// Walks the path by matching each segment case-insensitively against sub node names,
			// and stops at the first segment that matches nothing. Example: for "A\B\Item", A and
			// B match, and if B has a page, "Item" is passed on as the item name. When the deepest
			// match has no page, the saved page is used instead.
			if(!string.IsNullOrEmpty(pathNavigateTo)) {
				OptionService headOptions = (OptionService)ServiceManager.GetService<IOptionService>();
				OptionTreeNode pageNode = headOptions.RootNode;
				int textPos = 0;
				while(textPos < pathNavigateTo.Length) {
					int searchPos = pathNavigateTo.IndexOf('\\', textPos);
					if(searchPos < 0)
						searchPos = pathNavigateTo.Length;
					string nodeName = pathNavigateTo.Substring(textPos, searchPos - textPos);
					OptionTreeNode findNode = null;
					foreach(OptionTreeNode node in pageNode.SubNodes)
						if(node.Name.Equals(nodeName, StringComparison.CurrentCultureIgnoreCase)) {
							findNode = node;
							break;
						}
					if(findNode == null)
						break;
					pageNode = findNode;
					textPos = searchPos + 1;
				}
				if(pageNode.ModuleId != Guid.Empty && !string.IsNullOrEmpty(pageNode.PageId)) {
					pageId = pageNode.PageId;
					pageModuleId = pageNode.ModuleId;
					if(textPos < pathNavigateTo.Length)
						pageItemName = pathNavigateTo.Substring(textPos);
				}
			}

			if(string.IsNullOrEmpty(pageId)) {
				// Needs exactly two parts, so a page id containing ':' is not restored. An invalid
				// GUID leaves Guid.Empty, no holder matches, and SelectPage falls back to the
				// first page.
				string[] parts = lastActivePage.Split(':');
				if(parts.Length == 2) {
					try {
						pageModuleId = new Guid(parts[0]);
					}
					catch { }
					pageId = parts[1];
				}
			}

			OptionNodeHolder holder = null;
			if(pageId != null && pageModuleId != Guid.Empty)
				foreach(OptionNodeHolder item in nodesOrder) {
					if((item.Node.PageId == pageId) && (item.Node.ModuleId == pageModuleId)) {
						holder = item;
						break;
					}
				}
			SelectPage(holder);
			// OptionPage is set only by ShowPage, so navigating to an item requires that the
			// selection above actually created the page.
			if(!string.IsNullOrEmpty(pageItemName) && holder != null && holder.OptionPage != null)
				holder.OptionPage.NavigateToItem(pageItemName);
		}

		private void BuildOptionsTree(OptionTreeNode parentNode, TreeNodeCollection treeNodeCollection, TreeNode parentTreeNode) {
			foreach(OptionTreeNode node in parentNode.SubNodes) {
				TreeNode cNode = new TreeNode(node.DisplayName);
				OptionNodeHolder cHolder = new OptionNodeHolder(node, cNode);
				// A node counts as a page only when it has both a page id and a non-empty module
				// id; other nodes act as group headers.
				cHolder.HasPage = !string.IsNullOrEmpty(node.PageId) && node.ModuleId != Guid.Empty;
				cNode.Tag = cHolder;
				treeNodeCollection.Add(cNode);
				nodesOrder.Add(cHolder);
				// Recursing right after adding the holder is what makes nodesOrder pre-order.
				BuildOptionsTree(node, cNode.Nodes, cNode);
			}
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.btOK = new DevExpress.XtraEditors.SimpleButton();
			this.btCancel = new DevExpress.XtraEditors.SimpleButton();
			this.treeView = new System.Windows.Forms.TreeView();
			this.lbFooterPan = new Devart.Shell.Controls.LineControl();
			this.btHelp = new DevExpress.XtraEditors.SimpleButton();
			this.pageArea = new System.Windows.Forms.Control();
			this.lbFailureMessage = new DevExpress.XtraEditors.LabelControl();
			this.pnNotice = new DevExpress.XtraEditors.PanelControl();
			this.llNotice = new System.Windows.Forms.LinkLabel();
			this.btResetDefaults = new DevExpress.XtraEditors.SimpleButton();
			this.pageArea.SuspendLayout();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.Location = new System.Drawing.Point(361, 315);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 25);
			this.btOK.TabIndex = 2;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			this.btOK.Visible = true;
			this.btOK.Text = "OK";
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(441, 315);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 3;
			this.btCancel.Visible = true;
			this.btCancel.Text = "Cancel";
			// 
			// treeView
			// 
			this.treeView.Location = new System.Drawing.Point(8, 8);
			this.treeView.Name = "treeView";
			this.treeView.Scrollable = true;
			this.treeView.ShowLines = true;
			this.treeView.HideSelection = false;
			this.treeView.ShowPlusMinus = true;
			this.treeView.ShowRootLines = true;
			this.treeView.Size = new System.Drawing.Size(170, 296);
			this.treeView.TabIndex = 0;
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
			// 
			// lbFooterPan
			// 
			this.lbFooterPan.Location = new System.Drawing.Point(188, 304);
			this.lbFooterPan.Name = "lbFooterPan";
			this.lbFooterPan.Size = new System.Drawing.Size(408, 2);
			// 
			// btHelp
			// 
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btHelp.Location = new System.Drawing.Point(521, 315);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 25);
			this.btHelp.TabIndex = 4;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			this.btHelp.Text = "Help";
			// 
			// lbFailureMessage
			// 
			this.lbFailureMessage.Location = new System.Drawing.Point(0, 0);
			this.lbFailureMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.lbFailureMessage.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.lbFailureMessage.Text = "An error occured loading this property page";
			// 
			// pageArea
			// 
			this.pageArea.Location = new System.Drawing.Point(188, 10);
			this.pageArea.Name = "pageArea";
			this.pageArea.Size = new System.Drawing.Size(408, 292);
			this.pageArea.TabIndex = 1;
			this.pageArea.TabStop = false;
			// 
			// llNotice
			// 
			this.llNotice.AutoSize = true;
			this.llNotice.Font = new System.Drawing.Font("Tahoma", 8.5F);
			this.llNotice.Location = new System.Drawing.Point(0, 1);
			this.llNotice.Name = "llNotice";
			this.llNotice.Padding = new System.Windows.Forms.Padding(2);
			this.llNotice.Size = new System.Drawing.Size(273, 36);
			this.llNotice.TabIndex = 6;
			this.llNotice.TabStop = true;
			this.llNotice.Text = "These options are not available in Express edition.\r\nYou need to %upgrade to Stan" +
				"dard edition%.";
			this.llNotice.UseCompatibleTextRendering = true;
			this.llNotice.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llNotice_LinkClicked);
			// 
			// pnNotice
			// 
			this.pnNotice.BackColor = System.Drawing.SystemColors.Window;
			this.pnNotice.Controls.Add(this.llNotice);
			this.pnNotice.Location = new System.Drawing.Point(258, 252);
			this.pnNotice.Name = "pnNotice";
			this.pnNotice.Size = new System.Drawing.Size(274, 39);
			this.pnNotice.TabIndex = 8;
			this.pnNotice.Visible = false;
			// 
			// btResetDefaults
			// 
			this.btResetDefaults.Location = new System.Drawing.Point(8, 315);
			this.btResetDefaults.Name = "btResetDefaults";
			this.btResetDefaults.Size = new System.Drawing.Size(116, 25);
			this.btResetDefaults.TabIndex = 9;
			this.btResetDefaults.Text = "&Reset Page Defaults";
			this.btResetDefaults.Visible = false;
			this.btResetDefaults.Click += new System.EventHandler(this.btResetDefaults_Click);
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(604, 351);
			this.Controls.Add(this.pnNotice);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.lbFooterPan);
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.btResetDefaults);
			this.Controls.Add(this.pageArea);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.Text = "Options";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.KeyPreview = true;
			this.pageArea.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Replaces the designer texts with resource strings; the notice text set here is then
		/// parsed by UpdateLinkText.
		/// </summary>
		private void InitializeStrings() {
			this.btOK.Text = ShellRes.OptionsForm_btOK_Text;
			this.btCancel.Text = ShellRes.OptionsForm_btCancel_Text;
			this.btHelp.Text = ShellRes.OptionsForm_btHelp_Text;
			this.lbFailureMessage.Text = ShellRes.OptionsForm_lbFailureMessage_Text;
			this.Text = ShellRes.OptionsForm_this_Text;
			this.llNotice.Text = ShellRes.OptionsForm_llNotice_Text;
			this.btResetDefaults.Text = ShellRes.OptionsForm_btResetDefaults_Text;
		}

		private void llNotice_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			string urlText = ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.UpgradeUrl);
			MiscUtils.OpenLinkNewWindow(urlText);
		}

		private void btOK_Click(object sender, EventArgs e) {
			// Clearing focus first lets the focused editor raise its leave and validation events
			// before the pages are validated.
			ActiveControl = null;
			if(ConfirmApplyChanges()) {
				try {
					ApplyChanges();
					this.DialogResult = DialogResult.OK;
					// Cleared only after applying, so OnClosing does not discard changes that have
					// just been applied.
					cancelChanges = false;
				}
				catch(Exception ex) {
					ServiceManager.HandleException(this, ex);
				}
			}
		}

		private void btHelp_Click(object sender, EventArgs e) {
			ShowHelp();
		}

		private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e) {
			// Cancelling the selection keeps the user on the page that failed validation.
			if(!ConfirmApplyChanges())
				e.Cancel = true;
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e) {
			ShowPage(e.Node.Tag as OptionNodeHolder);
		}

		private void treeView_MouseDown(object sender, MouseEventArgs e) {
			// Makes the node under the cursor the selection on both left and right clicks.
			if(e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) {
				TreeNode node = this.treeView.GetNodeAt(e.Location);
				if(node != null)
					this.treeView.SelectedNode = node;
			}
		}

		private void btResetDefaults_Click(object sender, EventArgs e) {
			string groupId = activePage.OptionPage.OptionGroupId;
			IEnumerable<string> optNames = activePage.OptionPage.PageOptions;
			// Returns early when the page can't reset, has no group id, or lists no options.
			// Otherwise it sets each listed option to its group default inside an edit group, then
			// refreshes the page from that group.
			if(!(activePage.OptionPage.CanResetPageDefaults && !string.IsNullOrEmpty(groupId)) || optNames == null)
				return;
			IOptionGroup group = ServiceManager.Options.StartEditGroup(groupId);
			foreach(string name in optNames)
				group.SetValue(name, group.GetDefaultValue(name));
			activePage.OptionPage.UpdateFromGroup(group);
			ServiceManager.Options.FinishEditGroup(groupId, false);
		}
	}
}
