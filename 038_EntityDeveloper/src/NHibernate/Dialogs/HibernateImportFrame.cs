/*
 * Lets the user build a list of files for an NHibernate import wizard step, either by picking
 * files in a dialog or by searching a folder tree on a background thread. Both routes end in
 * AddFiles, which skips paths already listed and keeps the full path in each item's Tag so
 * GetFilePaths can read it back. While a folder search runs, the add buttons and the wizard's
 * accept state are turned off, and OnSearchCompleted, marshalled back to the UI thread, restores
 * them. When the step is left, OnDeactivate clears the model, imports the listed files and stores
 * the result in Data.
 */
using System.Collections.Generic;

namespace EntityDeveloper.NHibernate.Dialogs
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Windows.Forms;
  using EntityDeveloper.NHibernate;

  internal class HibernateImportFrame : REWizBaseFrame
  {
    #region Constants and Fields

    /// <summary>
    /// Thread running SearchFolderThread; null until a folder search starts, and not reset when the
    /// search ends, only after a later Join.
    /// </summary>
    private Thread searchThread;
    private ListViewColumnSorter lvwColumnSorter;
    private IContainer components;
    private Button btSelectFolder;
    private Button btSelectFile;
    private ListView lvFiles;
    private ColumnHeader chFileName;
    private ColumnHeader chPath;
    private OpenFileDialog openFileDialog;
    private Button btRemove;
    private Label label1;
    private FolderBrowserDialog folderBrowserDialog;
    private ImageList imageList;
    private Label lbDescription;
    private Label label2;
    private Label label3;

    #endregion

    /// <summary>
    /// Signature used to marshal AddFiles from the search thread onto the UI thread through Invoke.
    /// </summary>
    private delegate void FileListHandler(string[] files);

    public HibernateImportFrame()
    {
      this.InitializeComponent();
      this.openFileDialog.Multiselect = true;
      this.openFileDialog.SupportMultiDottedExtensions = true;
      this.openFileDialog.CheckFileExists = true;
      this.openFileDialog.CheckPathExists = true;
      this.openFileDialog.DefaultExt = "hbm.xml";
      this.openFileDialog.Filter = "NHibernate mapping files (*.hbm.xml)|*.hbm.xml|Visual Studio Project files (*.csproj;*.vbproj)|*.csproj;*.vbproj|Assembly files (*.dll;*.exe)|*.dll;*.exe|Visual C# files (*.cs)|*.cs|Visual Basic files (*.vb)|*.vb|All Supported files (*.hbm.xml;*.csproj;*.vbproj;*.dll;*.exe;*.cs;*.vb)|*.hbm.xml;*.csproj;*.vbproj;*.dll;*.exe;*.cs;*.vb";

      this.lvwColumnSorter = new ListViewColumnSorter();
      this.lvwColumnSorter.SortColumn = 0;
      this.lvwColumnSorter.Order = SortOrder.Ascending;
      this.lvFiles.ListViewItemSorter = this.lvwColumnSorter;

      // The order of these images fixes the ImageIndex values chosen in AddFiles, from 0 for XML
      // mapping files to 6 for Visual Basic files.
      this.imageList.Images.Add(Properties.Resources.XmlFile);
      this.imageList.Images.Add(Properties.Resources.CsProject);
      this.imageList.Images.Add(Properties.Resources.VbProject);
      this.imageList.Images.Add(Properties.Resources.DllFile);
      this.imageList.Images.Add(Properties.Resources.Application);
      this.imageList.Images.Add(Properties.Resources.CsFile);
      this.imageList.Images.Add(Properties.Resources.VbFile);

      // Nothing is selected yet, so this leaves Remove disabled.
      this.UpdateRemoveButton();
    }

    /// <summary>
    /// Reads the full paths kept in the items' Tags, in the order of the Items collection; an empty
    /// list gives an empty array, which callers use to disable accepting the step.
    /// </summary>
    public string[] GetFilePaths()
    {
      string[] paths = new string[this.lvFiles.Items.Count];
      for (int i = 0; i < this.lvFiles.Items.Count; i++)
        paths[i] = (string)this.lvFiles.Items[i].Tag;
      return paths;
    }

    private void btSelectFile_Click(object sender, EventArgs e)
    {
      if (this.openFileDialog.ShowDialog() == DialogResult.OK)
      {
        string fileName = this.openFileDialog.FileName;
        // A name ending in none of the supported extensions (compared case-sensitively) is
        // rejected with an error, and nothing is added.
        if (!string.IsNullOrEmpty(fileName) && !fileName.EndsWith(".hbm.xml") && !fileName.EndsWith(".cs") &&
            !fileName.EndsWith(".vb") && !fileName.EndsWith(".csproj") && !fileName.EndsWith(".vbproj") &&
            !fileName.EndsWith(".dll") && !fileName.EndsWith(".exe"))
        {
          Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, "Unsupported file type.");
          return;
        }
        // All selected names go through AddFiles, which drops duplicates.
        this.AddFiles(this.openFileDialog.FileNames);
      }
    }

    private void btSelectFolder_Click(object sender, EventArgs e)
    {
      // Waits for any earlier search to end before starting another, so at most one search thread
      // exists at a time.
      if (this.searchThread != null)
      {
        this.searchThread.Join();
        this.searchThread = null;
      }
      if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
      {
        string path = this.folderBrowserDialog.SelectedPath;
        // The busy cursor and disabled buttons stay until OnSearchCompleted runs after the whole
        // tree has been searched.
        this.FindForm().Cursor = Cursors.AppStarting;
        this.btSelectFile.Enabled = false;
        this.btSelectFolder.Enabled = false;
        this.OnAcceptEnabledChanged(false);
        this.searchThread = new Thread(new ParameterizedThreadStart(this.SearchFolderThread));
        this.searchThread.Start(path);
      }
    }

    /// <summary>
    /// Runs on the UI thread, called directly from the file dialog and through Invoke from the
    /// search thread. A path already listed, compared case-insensitively, is skipped; because the
    /// check reads the live item list, repeats within the same array are skipped too.
    /// </summary>
    private void AddFiles(string[] files)
    {
      foreach (string file in files)
      {
        bool exists = false;
        foreach (ListViewItem item in this.lvFiles.Items)
        {
          if (string.Equals((string)item.Tag, file, StringComparison.InvariantCultureIgnoreCase))
          {
            exists = true;
            break;
          }
        }
        if (exists)
          continue;

        string name = Path.GetFileName(file);
        string directory = Path.GetDirectoryName(file);
        ListViewItem lvi = new ListViewItem(new string[] { name, directory });
        lvi.Tag = file;
        // Path.GetExtension returns only the last extension, so "Order.hbm.xml" gives ".xml" and
        // takes image 0; an extension with no case here leaves ImageIndex unset, so the item shows
        // no icon.
        switch (Path.GetExtension(file).ToLower())
        {
          case ".xml":
            lvi.ImageIndex = 0;
            break;
          case ".csproj":
            lvi.ImageIndex = 1;
            break;
          case ".vbproj":
            lvi.ImageIndex = 2;
            break;
          case ".dll":
            lvi.ImageIndex = 3;
            break;
          case ".exe":
            lvi.ImageIndex = 4;
            break;
          case ".cs":
            lvi.ImageIndex = 5;
            break;
          case ".vb":
            lvi.ImageIndex = 6;
            break;
        }
        this.lvFiles.Items.Add(lvi);
      }
      // Accepting the step is allowed only while at least one file is listed.
      this.OnAcceptEnabledChanged(this.GetFilePaths().Length != 0);
    }

    /// <summary>
    /// Entry point of the search thread; after the recursive search it switches to the UI thread to
    /// re-enable the controls.
    /// </summary>
    private void SearchFolderThread(object path)
    {
      this.SearchFolder((string)path);
      this.Invoke(new Action(this.OnSearchCompleted));
    }

    /// <summary>
    /// Recursively collects .hbm.xml, .cs and .vb files, adding each folder's matches before
    /// descending into its subfolders. If listing a folder's files throws, neither its files nor
    /// its subfolders are added; if listing its subfolders throws, only its own files are kept.
    /// Either way the search goes on with sibling folders.
    /// </summary>
    private void SearchFolder(string path)
    {
      List<string> files = new List<string>();
      try
      {
        files.AddRange(Directory.GetFiles(path, "*.hbm.xml"));
        files.AddRange(Directory.GetFiles(path, "*.cs"));
        files.AddRange(Directory.GetFiles(path, "*.vb"));
      }
      catch
      {
        return;
      }
      if (files.Count > 0)
        this.Invoke(new FileListHandler(this.AddFiles), new object[] { files.ToArray() });

      string[] directories;
      try
      {
        directories = Directory.GetDirectories(path);
      }
      catch
      {
        return;
      }
      foreach (string directory in directories)
        this.SearchFolder(directory);
    }

    /// <summary>
    /// Also reached from the Delete key with null arguments, which it does not use.
    /// </summary>
    private void btRemove_Click(object sender, EventArgs e)
    {
      foreach (ListViewItem item in this.lvFiles.SelectedItems)
        this.lvFiles.Items.Remove(item);
      this.OnAcceptEnabledChanged(this.GetFilePaths().Length != 0);
    }

    private void UpdateRemoveButton()
    {
      this.btRemove.Enabled = this.lvFiles.SelectedIndices.Count > 0;
    }

    /// <summary>
    /// Runs on the UI thread through Invoke once the whole folder tree has been searched.
    /// </summary>
    private void OnSearchCompleted()
    {
      this.OnAcceptEnabledChanged(this.GetFilePaths().Length != 0);
      this.FindForm().Cursor = Cursors.Default;
      this.btSelectFile.Enabled = true;
      this.btSelectFolder.Enabled = true;
    }

    private void lvFiles_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.UpdateRemoveButton();
    }

    public override bool OnActivate()
    {
      // Sets the accept state from the current list each time the step is shown.
      this.OnAcceptEnabledChanged(this.GetFilePaths().Length != 0);
      return base.OnActivate();
    }

    /// <summary>
    /// Clears the model, imports every listed file through the model's HibernateActionProvider and
    /// stores what it returns in Data, which the result frame's OnActivate casts to ErrorLog. Any
    /// exception is shown to the user and makes this return false.
    /// </summary>
    public override bool OnDeactivate()
    {
      this.Model.Clear();
      try
      {
        this.Data = ((HibernateActionProvider)Services.GetActionProvider(this.Model)).ImportMappingFiles(this.GetFilePaths().ToList());
      }
      catch (Exception ex)
      {
        Devart.Shell.ServiceManager.Messages.ShowError(this, ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Stops a folder search still in progress and waits for its thread to end before the wizard
    /// closes.
    /// </summary>
    public override void OnWizardClosing()
    {
      if (this.searchThread != null)
      {
        this.searchThread.Abort();
        this.searchThread.Join();
      }
    }

    private void lvFiles_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
        this.btRemove_Click(null, null);
    }

    private void lvFiles_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Column 0 is the file name and 1 the folder path.
      if (e.Column == this.lvwColumnSorter.SortColumn)
      {
        // Reverse the current sort direction for this column.
        if (lvwColumnSorter.Order == SortOrder.Ascending)
          lvwColumnSorter.Order = SortOrder.Descending;
        else
          lvwColumnSorter.Order = SortOrder.Ascending;
      }
      else
      {
        // Set the column number that is to be sorted; default to ascending.
        lvwColumnSorter.SortColumn = e.Column;
        lvwColumnSorter.Order = SortOrder.Ascending;
      }

      // Perform the sort with these new sort options.
      this.lvFiles.Sort();
    }

    private void HibernateImportFrame_Resize(object sender, EventArgs e)
    {
      // Lets the path column take the rest of the list's width; with the designer sizes, 490 - 169
      // - 10 gives 311 pixels.
      this.chPath.Width = this.lvFiles.Width - this.chFileName.Width - 10;
    }

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The image list was created inside components, so disposing it also releases the images
      // added in the constructor.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HibernateImportFrame));
      this.btSelectFolder = new System.Windows.Forms.Button();
      this.btSelectFile = new System.Windows.Forms.Button();
      this.lvFiles = new System.Windows.Forms.ListView();
      this.chFileName = new System.Windows.Forms.ColumnHeader();
      this.chPath = new System.Windows.Forms.ColumnHeader();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.btRemove = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.lbDescription = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btSelectFolder
      // 
      this.btSelectFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btSelectFolder.Location = new System.Drawing.Point(510, 169);
      this.btSelectFolder.Name = "btSelectFolder";
      this.btSelectFolder.Size = new System.Drawing.Size(80, 23);
      this.btSelectFolder.TabIndex = 8;
      this.btSelectFolder.Text = "Add &Folder...";
      this.btSelectFolder.UseVisualStyleBackColor = true;
      this.btSelectFolder.Click += new System.EventHandler(this.btSelectFolder_Click);
      // 
      // btSelectFile
      // 
      this.btSelectFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btSelectFile.Location = new System.Drawing.Point(510, 140);
      this.btSelectFile.Name = "btSelectFile";
      this.btSelectFile.Size = new System.Drawing.Size(80, 23);
      this.btSelectFile.TabIndex = 7;
      this.btSelectFile.Text = "&Add Files...";
      this.btSelectFile.UseVisualStyleBackColor = true;
      this.btSelectFile.Click += new System.EventHandler(this.btSelectFile_Click);
      // 
      // lvFiles
      // 
      this.lvFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFileName,
            this.chPath});
      this.lvFiles.FullRowSelect = true;
      this.lvFiles.HideSelection = false;
      this.lvFiles.Location = new System.Drawing.Point(14, 140);
      this.lvFiles.Name = "lvFiles";
      this.lvFiles.ShowItemToolTips = true;
      this.lvFiles.Size = new System.Drawing.Size(490, 260);
      this.lvFiles.SmallImageList = this.imageList;
      this.lvFiles.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.lvFiles.TabIndex = 5;
      this.lvFiles.UseCompatibleStateImageBehavior = false;
      this.lvFiles.View = System.Windows.Forms.View.Details;
      this.lvFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvFiles_ColumnClick);
      this.lvFiles.SelectedIndexChanged += new System.EventHandler(this.lvFiles_SelectedIndexChanged);
      this.lvFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvFiles_KeyDown);
      // 
      // chFileName
      // 
      this.chFileName.Text = "File Name";
      this.chFileName.Width = 169;
      // 
      // chPath
      // 
      this.chPath.Text = "Path";
      this.chPath.Width = 300;
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // btRemove
      // 
      this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btRemove.Location = new System.Drawing.Point(510, 198);
      this.btRemove.Name = "btRemove";
      this.btRemove.Size = new System.Drawing.Size(80, 23);
      this.btRemove.TabIndex = 9;
      this.btRemove.Text = "Remove";
      this.btRemove.UseVisualStyleBackColor = true;
      this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.label1.Location = new System.Drawing.Point(11, 121);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(94, 13);
      this.label1.TabIndex = 6;
      this.label1.Text = "&Files for import:";
      // 
      // folderBrowserDialog
      // 
      this.folderBrowserDialog.ShowNewFolderButton = false;
      // 
      // lbDescription
      // 
      this.lbDescription.Location = new System.Drawing.Point(10, 10);
      this.lbDescription.Name = "lbDescription";
      this.lbDescription.Size = new System.Drawing.Size(564, 55);
      this.lbDescription.TabIndex = 11;
      this.lbDescription.Text = resources.GetString("lbDescription.Text");
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.label2.Location = new System.Drawing.Point(10, 73);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(38, 13);
      this.label2.TabIndex = 12;
      this.label2.Text = "Note:";
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(54, 73);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(520, 28);
      this.label3.TabIndex = 13;
      this.label3.Text = "However, it is important to remember that such files are used only as the source of data for property types that are missing from the XML mapping file and that they are not imported into the model.";
      // 
      // REWizHibernateImportFrame
      // 
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.lbDescription);
      this.Controls.Add(this.btSelectFolder);
      this.Controls.Add(this.btSelectFile);
      this.Controls.Add(this.lvFiles);
      this.Controls.Add(this.btRemove);
      this.Controls.Add(this.label1);
      this.HelpKeyword = HelpKeywords.hibernateImport;
      this.Name = "REWizHibernateImportFrame";
      this.Size = new System.Drawing.Size(600, 413);
      this.Resize += new System.EventHandler(this.HibernateImportFrame_Resize);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
