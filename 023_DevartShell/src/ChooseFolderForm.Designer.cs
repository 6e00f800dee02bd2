using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Devart.Shell.Utils;
using DevExpress.XtraEditors;
using Devart.Shell.Controls;
using System.Drawing;

namespace Devart.Shell
{
	internal class ChooseFolderForm : SizeableDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Label lbFolderSet;
		private DevExpress.XtraEditors.SimpleButton btnApply;
		private DevExpress.XtraEditors.SimpleButton btnDelete;
		private System.Windows.Forms.GroupBox gbAvailableFolders;
		private DevExpress.XtraEditors.SimpleButton btnUpDir;
		private DevExpress.XtraEditors.MRUEdit cbAvailableFolders;
		private DevExpress.XtraEditors.SimpleButton btnAddFolder;
		private DevExpress.XtraEditors.SimpleButton btnRemoveFolder;
		private DevExpress.XtraEditors.SimpleButton btnPrevItem;
		private DevExpress.XtraEditors.SimpleButton btnNextItem;
		private System.Windows.Forms.ListBox lbxSelectedFolders;
		private System.Windows.Forms.Label lbSelectedFolders;
		private DevExpress.XtraEditors.SimpleButton btnCancel;
		private DevExpress.XtraEditors.SimpleButton btnOK;
		private Devart.Shell.Controls.ImageListBox lbxDirectoryContent;
		private DevExpress.XtraEditors.ComboBoxEdit cbNamedFolders;
		private System.Windows.Forms.Label lbText;
		private System.ComponentModel.IContainer components = null;

		private Dictionary<string, string[]> namedSets = new Dictionary<string, string[]>();
		private string currentSet = string.Empty;
		private const string rootPath = "My Computer";
		private bool disableValueChanging, availableFoldersNeedValidate;
		
		public ChooseFolderForm(Dictionary<string, string[]> set, string activeSet)
		{
			InitializeComponent();
			InitializeStrings();
			
			// set controls' tags
			lbxDirectoryContent.Tag = btnAddFolder;
			lbxDirectoryContent.ImageList = ServiceManager.Images.ImageList;
			lbxSelectedFolders.Tag = btnRemoveFolder;
			btnPrevItem.Tag = -1;
			btnNextItem.Tag = 1;
			
			cbNamedFolders.Properties.Items.Add(ShellRes.ChooseFolderForm_cbNamedFolders_Text);
			cbNamedFolders.SelectedIndex = 0;
			
			ServiceManager.Windows.AdjustControlsStyle(this);
			if (set != null)
			{
				foreach (KeyValuePair<string, string[]> item in set)
				{
					namedSets[item.Key] = item.Value;
					cbNamedFolders.Properties.Items.Add(item.Key);
				}
				
				if (namedSets.ContainsKey(activeSet)) 
					cbNamedFolders.SelectedIndex = cbNamedFolders.Properties.Items.IndexOf(activeSet);
				else 
					if (!string.IsNullOrEmpty(activeSet))
					{
						string[] folders = activeSet.Split(";".ToCharArray());
						foreach(string folder in folders)
							lbxSelectedFolders.Items.Add(folder);
					}
			}
			
			IImageRepository images = ServiceManager.Images;
			btnPrevItem.Image = images.GetImage(67);
			btnNextItem.Image = images.GetImage(66);
			btnAddFolder.Image = images.GetImage(65);
			btnRemoveFolder.Image = images.GetImage(64);
			btnUpDir.Image = images.GetImage(71);
			btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;
			
			UpdateDirectoryNavigationControls(rootPath);
		}

		#region properties
		
		public string SelectedNamedSet
		{
			get
			{
				return IsDefaultNamedSet(cbNamedFolders.Text) ? ComposeDefaultSet() : cbNamedFolders.Text;
			}
		}
		
		public Dictionary<string, string[]> NamedSets
		{
			get
			{
				return namedSets;
			}
		}
		
		#endregion

		protected override string HelpKeyword { get { return CommonHelpKeywords.ChooseSearchFoldersForm; } }
		
		private void UpdateDirectoryNavigationControls(string fullPath)
		{
			cbAvailableFolders.Text = fullPath;
			
			string[] folders = GetFolders(fullPath);
			lbxDirectoryContent.Items.Clear();
			if (folders != null && folders.Length != 0)
			{
				foreach (string folder in folders)
					lbxDirectoryContent.Items.Add(new ImageListBoxItem(folder, ServiceManager.Images.GetImageIndex(ImageConsts.Folder)));
			}
			
			btnAddFolder.Enabled = lbxDirectoryContent.SelectedIndex >= 0 && lbxDirectoryContent.Items.Count > 0;
			btnUpDir.Enabled = (fullPath == rootPath) ? false : true;
		}
		
		private static string[] GetFolders(string path)
		{
			string[] folders = null;
			try
			{
				if (string.IsNullOrEmpty(path) || path == rootPath) 
					folders = Directory.GetLogicalDrives();
				else
				{
					folders = Directory.GetDirectories(path);
					for (int i = 0; i < folders.Length; i++)
						folders[i] = Path.GetFileName(folders[i]);
				}
			}
			catch (IOException)
			{
			}
			catch (ArgumentException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			return folders;
		}
		
		private bool IsNamedSetModified(string name)
		{
			if (namedSets.ContainsKey(name))
			{
				string[] set = namedSets[name];
				if (set != null)
				{
					if (set.Length == lbxSelectedFolders.Items.Count)
					{
						for (int i = 0; i < lbxSelectedFolders.Items.Count; i++)
							if (Array.IndexOf(set, lbxSelectedFolders.Items[i]) < 0)
								return true;
					}
					else 
						return true;
				}
				else return lbxSelectedFolders.Items.Count > 0; 
			}
			else
				return name != ShellRes.ChooseFolderForm_cbNamedFolders_Text;
			return false;
		}
		
		private bool IsDefaultNamedSet(string namedSetName)
		{
			return string.IsNullOrEmpty(namedSetName) || namedSetName == ShellRes.ChooseFolderForm_cbNamedFolders_Text;
		}
		
		private void AddNamedSet(string namedSetName)
		{
			if (!namedSets.ContainsKey(namedSetName) && !IsDefaultNamedSet(namedSetName))
				cbNamedFolders.Properties.Items.Add(namedSetName);
			UpdateNamedSet(namedSetName);
		}
		
		private void UpdateNamedSet(string name)
		{
			if (!IsDefaultNamedSet(name))
			{
				string[] set = new string[lbxSelectedFolders.Items.Count];
				lbxSelectedFolders.Items.CopyTo(set, 0);
				namedSets[name] = set;
			}
			else
				namedSets[ComposeDefaultSet()] = null;
		}
		
		private string ComposeDefaultSet()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string[] folders = new string[lbxSelectedFolders.Items.Count];
			lbxSelectedFolders.Items.CopyTo(folders, 0);
			for (int i = 0; i < folders.Length; i++)
			{
				sb.Append(folders[i]);
				if (i < folders.Length - 1)
					sb.Append(";");
			}
			return sb.ToString();
		}
		private static bool UpdatePath(ref string path)
		{
			if (path != rootPath && path.IndexOf(Path.DirectorySeparatorChar) == -1)
			{
				path += Path.DirectorySeparatorChar;
				return true;
			}
			return false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private string GetParentDirectory(string path)
		{
			if (Directory.Exists(path))
			{
				if (Directory.GetParent(path) == null)
					return string.Empty;
				else
					return path.Remove(path.LastIndexOf(Path.DirectorySeparatorChar));
			}
			else
			{
				string[] folders = path.Split(Path.DirectorySeparatorChar);
				string actualPath = string.Empty;
				foreach (string folder in folders)
				{
					string newPath = actualPath;
					if (!string.IsNullOrEmpty(newPath))
						newPath += Path.DirectorySeparatorChar;
					newPath += folder;
					if (Directory.Exists(newPath))
						actualPath = newPath;
					else break;
				}
				return actualPath;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbFolderSet = new System.Windows.Forms.Label();
			this.btnApply = new DevExpress.XtraEditors.SimpleButton();
			this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
			this.gbAvailableFolders = new System.Windows.Forms.GroupBox();
			this.lbxDirectoryContent = new Devart.Shell.Controls.ImageListBox();
			this.btnUpDir = new DevExpress.XtraEditors.SimpleButton();
			this.cbAvailableFolders = new DevExpress.XtraEditors.MRUEdit();
			this.btnAddFolder = new DevExpress.XtraEditors.SimpleButton();
			this.btnRemoveFolder = new DevExpress.XtraEditors.SimpleButton();
			this.btnPrevItem = new DevExpress.XtraEditors.SimpleButton();
			this.btnNextItem = new DevExpress.XtraEditors.SimpleButton();
			this.lbxSelectedFolders = new System.Windows.Forms.ListBox();
			this.lbSelectedFolders = new System.Windows.Forms.Label();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.cbNamedFolders = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbText = new System.Windows.Forms.Label();
			this.gbAvailableFolders.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbAvailableFolders.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbNamedFolders.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbFolderSet
			// 
			this.lbFolderSet.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFolderSet.AutoSize = true;
			this.lbFolderSet.Location = new System.Drawing.Point(8, 52);
			this.lbFolderSet.Name = "lbFolderSet";
			this.lbFolderSet.Size = new System.Drawing.Size(56, 13);
			this.lbFolderSet.TabIndex = 0;
			this.lbFolderSet.Text = "Folder &set:";
			// 
			// btnApply
			// 
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(240, 68);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(80, 23);
			this.btnApply.TabIndex = 1;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Clicked);
			this.btnApply.Text = "&Apply";
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(328, 68);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(80, 23);
			this.btnDelete.TabIndex = 2;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Clicked);
			this.btnDelete.Text = "&Delete";
			// 
			// gbAvailableFolders
			// 
			this.gbAvailableFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbAvailableFolders.Controls.Add(this.lbxDirectoryContent);
			this.gbAvailableFolders.Controls.Add(this.btnUpDir);
			this.gbAvailableFolders.Controls.Add(this.cbAvailableFolders);
			this.gbAvailableFolders.Location = new System.Drawing.Point(8, 98);
			this.gbAvailableFolders.Name = "gbAvailableFolders";
			this.gbAvailableFolders.Size = new System.Drawing.Size(224, 215);
			this.gbAvailableFolders.TabIndex = 3;
			this.gbAvailableFolders.TabStop = false;
			this.gbAvailableFolders.Text = "A&vailable folders";
			// 
			// lbxDirectoryContent
			// 
			this.lbxDirectoryContent.Location = new System.Drawing.Point(8, 48);
			this.lbxDirectoryContent.Name = "lbxDirectoryContent";
			this.lbxDirectoryContent.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbxDirectoryContent.Size = new System.Drawing.Size(208, 159);
			this.lbxDirectoryContent.TabIndex = 2;
			this.lbxDirectoryContent.SelectedValueChanged += new System.EventHandler(this.FolderList_SelectedValueChanged);
			this.lbxDirectoryContent.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbxDirectoryContent_MouseDoubleClick);
			// 
			// btnUpDir
			// 
			this.btnUpDir.Enabled = false;
			this.btnUpDir.Location = new System.Drawing.Point(194, 18);
			this.btnUpDir.Name = "btnUpDir";
			this.btnUpDir.Size = new System.Drawing.Size(23, 23);
			this.btnUpDir.TabIndex = 1;
			this.btnUpDir.Click += new System.EventHandler(this.btnUpDir_Click);
			// 
			// cbAvailableFolders
			// 
			this.cbAvailableFolders.EditValue = "";
			this.cbAvailableFolders.Location = new System.Drawing.Point(8, 18);
			this.cbAvailableFolders.Name = "cbAvailableFolders";
			this.cbAvailableFolders.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbAvailableFolders.Properties.ValidateOnEnterKey = true;
			this.cbAvailableFolders.Size = new System.Drawing.Size(180, 20);
			this.cbAvailableFolders.TabIndex = 0;
			this.cbAvailableFolders.Validating += new System.ComponentModel.CancelEventHandler(this.cbAvailableFolders_Validating);
			this.cbAvailableFolders.TextChanged += new System.EventHandler(this.cbAvailableFolders_TextChanged);
			// 
			// btnAddFolder
			// 
			this.btnAddFolder.Enabled = false;
			this.btnAddFolder.Location = new System.Drawing.Point(240, 188);
			this.btnAddFolder.Name = "btnAddFolder";
			this.btnAddFolder.Size = new System.Drawing.Size(23, 23);
			this.btnAddFolder.TabIndex = 4;
			this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Clicked);
			// 
			// btnRemoveFolder
			// 
			this.btnRemoveFolder.Enabled = false;
			this.btnRemoveFolder.Location = new System.Drawing.Point(240, 217);
			this.btnRemoveFolder.Name = "btnRemoveFolder";
			this.btnRemoveFolder.Size = new System.Drawing.Size(23, 23);
			this.btnRemoveFolder.TabIndex = 5;
			this.btnRemoveFolder.Click += new System.EventHandler(this.btnRemoveFolder_Clicked);
			// 
			// btnPrevItem
			// 
			this.btnPrevItem.Location = new System.Drawing.Point(473, 114);
			this.btnPrevItem.Name = "btnPrevItem";
			this.btnPrevItem.Size = new System.Drawing.Size(23, 23);
			this.btnPrevItem.TabIndex = 7;
			this.btnPrevItem.Click += new System.EventHandler(this.btnNavigateToItem_Clicked);
			// 
			// btnNextItem
			// 
			this.btnNextItem.Location = new System.Drawing.Point(473, 145);
			this.btnNextItem.Name = "btnNextItem";
			this.btnNextItem.Size = new System.Drawing.Size(23, 23);
			this.btnNextItem.TabIndex = 8;
			this.btnNextItem.Click += new System.EventHandler(this.btnNavigateToItem_Clicked);
			// 
			// lbxSelectedFolders
			// 
			this.lbxSelectedFolders.FormattingEnabled = true;
			this.lbxSelectedFolders.HorizontalScrollbar = true;
			this.lbxSelectedFolders.Location = new System.Drawing.Point(271, 114);
			this.lbxSelectedFolders.Name = "lbxSelectedFolders";
			this.lbxSelectedFolders.ScrollAlwaysVisible = true;
			this.lbxSelectedFolders.Size = new System.Drawing.Size(194, 199);
			this.lbxSelectedFolders.TabIndex = 6;
			this.lbxSelectedFolders.SelectedValueChanged += new System.EventHandler(this.FolderList_SelectedValueChanged);
			// 
			// lbSelectedFolders
			// 
			this.lbSelectedFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSelectedFolders.AutoSize = true;
			this.lbSelectedFolders.Location = new System.Drawing.Point(271, 98);
			this.lbSelectedFolders.Name = "lbSelectedFolders";
			this.lbSelectedFolders.Size = new System.Drawing.Size(86, 13);
			this.lbSelectedFolders.TabIndex = 10;
			this.lbSelectedFolders.Text = "S&elected folders:";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(416, 321);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(328, 321);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 9;
			this.btnOK.Click += new System.EventHandler(this.btnApply_Clicked);
			this.btnOK.Text = "OK";
			// 
			// cbNamedFolders
			// 
			this.cbNamedFolders.Location = new System.Drawing.Point(8, 68);
			this.cbNamedFolders.Name = "cbNamedFolders";
			this.cbNamedFolders.Properties.AutoComplete = false;
			this.cbNamedFolders.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbNamedFolders.Size = new System.Drawing.Size(224, 20);
			this.cbNamedFolders.TabIndex = 0;
			this.cbNamedFolders.SelectedIndexChanged += new System.EventHandler(this.cbNamedFolders_SelectedIndexChanged);
			this.cbNamedFolders.TextChanged += new System.EventHandler(this.cbNamedFolders_TextChanged);
			this.cbNamedFolders.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.cbNamedFolders_EditValueChanging);
			this.cbNamedFolders.Text = "<Unnamed folder set>";
			// 
			// lbText
			// 
			this.lbText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbText.Location = new System.Drawing.Point(8, 9);
			this.lbText.Name = "lbText";
			this.lbText.Size = new System.Drawing.Size(481, 34);
			this.lbText.TabIndex = 11;
			this.lbText.Text = "Choose the search folders from available folders. You may also create a new set o" +
				"f search folders or modify an existing set of search folders.";
			// 
			// ChooseFolderForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(502, 351);
			this.Controls.Add(this.lbText);
			this.Controls.Add(this.cbNamedFolders);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lbxSelectedFolders);
			this.Controls.Add(this.lbSelectedFolders);
			this.Controls.Add(this.btnNextItem);
			this.Controls.Add(this.btnPrevItem);
			this.Controls.Add(this.btnRemoveFolder);
			this.Controls.Add(this.btnAddFolder);
			this.Controls.Add(this.gbAvailableFolders);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.lbFolderSet);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseFolderForm";
			this.Text = "Choose Search Folders";
			this.gbAvailableFolders.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cbAvailableFolders.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbNamedFolders.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		private void InitializeStrings()
		{
			this.lbFolderSet.Text = ShellRes.ChooseFolderForm_lbFolderSet_Text;
			this.btnApply.Text = ShellRes.ChooseFolderForm_btnApply_Text;
			this.btnDelete.Text = ShellRes.ChooseFolderForm_btnDelete_Text;
			this.gbAvailableFolders.Text = ShellRes.ChooseFolderForm_gbAvailableFolders_Text;
			this.lbSelectedFolders.Text = ShellRes.ChooseFolderForm_lbSelectedFolders_Text;
			this.btnCancel.Text = ShellRes.ChooseFolderForm_btnCancel_Text;
			this.btnOK.Text = ShellRes.ChooseFolderForm_btnOK_Text;
			this.cbNamedFolders.Text = ShellRes.ChooseFolderForm_cbNamedFolders_Text;
			this.lbText.Text = ShellRes.ChooseFolderForm_lbText_Text;
			this.Text = ShellRes.ChooseFolderForm_this_Text;
		}

		#region Controls' event handlers
		private void btnUpDir_Click(object sender, System.EventArgs e)
		{
			string newPath = string.Empty;
			try
			{
				newPath = GetParentDirectory(cbAvailableFolders.Text);
				if (string.IsNullOrEmpty(newPath))
					newPath = rootPath;
				UpdatePath (ref newPath);
			}
			catch (IOException)
			{
				newPath = rootPath;
			}
			catch (UnauthorizedAccessException)
			{
				newPath = rootPath;
			}
			finally
			{
				UpdateDirectoryNavigationControls(newPath);
			}
		}
		private void lbxDirectoryContent_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
   			Rectangle bounds;
			for (int i = lbxDirectoryContent.TopIndex; i < lbxDirectoryContent.Items.Count; i++) 
			{
				bounds = lbxDirectoryContent.GetItemRectangle(i);
			    if (bounds.Contains(e.Location)) 
			    {
					string newPath = cbAvailableFolders.Text == rootPath ? string.Empty : cbAvailableFolders.Text;
					UpdatePath (ref newPath);
					UpdateDirectoryNavigationControls(Path.Combine(newPath, ((ImageListBoxItem)(object)lbxDirectoryContent.Items[i]).Text));
					break;
			    }
				if (bounds.Y > e.Y) break;
			}
		}
		
		private void btnAddFolder_Clicked(object sender, System.EventArgs e)
		{
			string itemValue, 
				   rootDir = cbAvailableFolders.Text;
			int lastSelectedElementsIndex = lbxDirectoryContent.SelectedIndices[lbxDirectoryContent.SelectedIndices.Count - 1];
			try
			{
				for (int i = 0; i < lbxDirectoryContent.SelectedIndices.Count; i++)
				{
					ImageListBoxItem element = (object)lbxDirectoryContent.Items[lbxDirectoryContent.SelectedIndices[i]] as ImageListBoxItem;
					itemValue = Path.Combine(rootDir, element.Text);
					if (!lbxSelectedFolders.Items.Contains(itemValue))
						lbxSelectedFolders.Items.Add(itemValue);
				}
				if (++lastSelectedElementsIndex < lbxDirectoryContent.Items.Count)
				{
					lbxDirectoryContent.UnSelectAll();
					lbxDirectoryContent.SelectedIndex = lastSelectedElementsIndex;
				}
				
				btnOK.Enabled = lbxSelectedFolders.Items.Count > 0; 
			}
			catch (ArgumentException)
			{
				UpdateDirectoryNavigationControls(rootPath);
			}
		}

		private void btnRemoveFolder_Clicked(object sender, System.EventArgs e)
		{
			ArrayList selectedValues = new ArrayList(lbxSelectedFolders.SelectedItems.Count);
			selectedValues.AddRange(lbxSelectedFolders.SelectedItems);
			int selectedItemIndex = lbxSelectedFolders.SelectedIndices[lbxSelectedFolders.SelectedIndices.Count - 1];
			foreach (object itemValue in selectedValues)
				lbxSelectedFolders.Items.Remove(itemValue);
			
			if (lbxSelectedFolders.Items.Count > 0)
				lbxSelectedFolders.SelectedIndex = selectedItemIndex < lbxSelectedFolders.Items.Count ? selectedItemIndex : lbxSelectedFolders.Items.Count - 1;
			
			btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;
		}
		
		private void FolderList_SelectedValueChanged(object sender, System.EventArgs e)
		{
			int count, index;
			SimpleButton linkedButton;
			System.Windows.Forms.ListBox lstSender = sender as System.Windows.Forms.ListBox;
			if (lstSender != null)
			{
				count = lstSender.Items.Count;
				index = lstSender.SelectedIndex;
				linkedButton = (SimpleButton)lstSender.Tag;
			}
			else
			{
				ImageListBox imageListBox = (ImageListBox)sender;
				count = imageListBox.Items.Count;
				index = imageListBox.SelectedIndex;
				linkedButton = (SimpleButton)imageListBox.Tag;
			}
			
			linkedButton.Enabled = count > 0 && index >= 0;
		}
		private void cbAvailableFolders_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string path = cbAvailableFolders.Text;
			if (!availableFoldersNeedValidate || path == rootPath) return;
			List<string> drives = new List<string>(Directory.GetLogicalDrives());
			if (drives.IndexOf(path) >= 0 || Directory.Exists(path))
			{
				UpdatePath(ref path);
				cbAvailableFolders.Properties.Items.Add(path);
				cbAvailableFolders.Text = path;
			}
			else
				ServiceManager.Messages.ShowWarning(null, StringsRes.FolderNotExistWarning, path);
			UpdateDirectoryNavigationControls(path);
			availableFoldersNeedValidate = false;
		}

		private void cbAvailableFolders_TextChanged(object sender, System.EventArgs e)
		{
			availableFoldersNeedValidate = true;
		}
		private void btnNavigateToItem_Clicked(object sender, System.EventArgs e)
		{
			int lastSelectedIndex = lbxSelectedFolders.SelectedIndex;
			if (lastSelectedIndex >= 0)
			{
				lbxSelectedFolders.BeginUpdate();
				try
				{
					int newIndex = lastSelectedIndex + (int)((SimpleButton)sender).Tag;
					if (newIndex >= 0 && newIndex < lbxSelectedFolders.Items.Count)
					{
						object itemToMove = lbxSelectedFolders.Items[lastSelectedIndex];
						lbxSelectedFolders.Items.RemoveAt(lastSelectedIndex);
						lbxSelectedFolders.Items.Insert(newIndex, itemToMove);
						lbxSelectedFolders.SelectedIndex = newIndex;
					}
				}
				finally
				{
					lbxSelectedFolders.EndUpdate();
				}
			}
		}
		private void cbNamedFolders_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			if (disableValueChanging) return;
			currentSet = (string)e.OldValue;
		}
		private void cbNamedFolders_TextChanged(object sender, System.EventArgs e)
		{
			btnApply.Enabled = btnDelete.Enabled = !IsDefaultNamedSet(cbNamedFolders.Text);
			btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;
		}

		private void btnApply_Clicked(object sender, System.EventArgs e)
		{
			AddNamedSet(cbNamedFolders.Text);
		}
		
		private void btnDelete_Clicked(object sender, System.EventArgs e)
		{
			try
			{
				disableValueChanging = true;
				string key = cbNamedFolders.Text;
				if (namedSets.ContainsKey(key))
					namedSets.Remove(key);
				if (cbNamedFolders.Properties.Items.Contains(cbNamedFolders.Text))
					cbNamedFolders.Properties.Items.Remove(cbNamedFolders.Text);
				currentSet = ShellRes.ChooseFolderForm_cbNamedFolders_Text;
				cbNamedFolders.SelectedIndex = 0;
				btnRemoveFolder.Enabled = lbxSelectedFolders.Items.Count > 0 && lbxSelectedFolders.SelectedIndex >= 0;
			}
			finally
			{
				disableValueChanging = false;
			}
		}

		private void cbNamedFolders_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cbNamedFolders.SelectedIndex < 0 || cbNamedFolders.SelectedIndex >= cbNamedFolders.Properties.Items.Count) 
				return;
			
			if (!string.IsNullOrEmpty(currentSet) && IsNamedSetModified(currentSet))
			{
				MessageBoxOptions options = 0;
				if (ServiceManager.CultureInfo.TextInfo.IsRightToLeft)
					options |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
				
				DialogResult dr = MessageBox.Show(ServiceManager.MainWindow, "Save changes to the named folder set?", null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, options);
				if (dr == DialogResult.Yes)
					AddNamedSet(currentSet);
				else if (dr == DialogResult.Cancel)
					return;
			}
			lbxSelectedFolders.Items.Clear();
			string[] set = namedSets.ContainsKey(cbNamedFolders.Text) ? namedSets[cbNamedFolders.Text] : null;
			if (set != null)
			{
				foreach (string i in set)
					lbxSelectedFolders.Items.Add(i);
			}
			currentSet = cbNamedFolders.Properties.Items[cbNamedFolders.SelectedIndex].ToString();
			btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;
		}
		
		#endregion
	}
}
