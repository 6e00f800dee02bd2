using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs.ModelSettings
{
  // Picks assemblies: the checked ones of the global assembly cache (by name) and files added with Browse (by path).
  public class SelectAssemblyForm : Form
  {
    /// <summary>
    /// Items are kept sorted by the Name column, so added items do not keep their insertion order.
    /// </summary>
    private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, Sorting = SortOrder.Ascending };
    /// <summary>
    /// Both lists are filled only when the form is closed with OK.
    /// </summary>
    private readonly List<AssemblyName> selectedNames = new List<AssemblyName>();
    private readonly List<string> selectedFiles = new List<string>();

    public SelectAssemblyForm()
    {
      Text = "Select Assembly";
      Size = new Size(620, 460);
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;
      list.Columns.Add("Name", 300);
      list.Columns.Add("Version", 100);
      list.Columns.Add("Location", 180);
      Button bBrowse = new Button { Text = "&Browse...", Width = 90 };
      Button bOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 75 };
      Button bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 75 };
      bBrowse.Click += (s, e) => Browse();
      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
      buttons.Controls.Add(bCancel);
      buttons.Controls.Add(bOk);
      buttons.Controls.Add(bBrowse);
      Controls.Add(list);
      Controls.Add(buttons);
      AcceptButton = bOk;
      CancelButton = bCancel;
    }

    public IList<AssemblyName> SelectedNames { get { return selectedNames; } }
    public IList<string> SelectedFiles { get { return selectedFiles; } }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      Cursor = Cursors.WaitCursor;
      list.BeginUpdate();
      try
      {
        // Layout scanned: GAC folder, then a folder per assembly name, then a folder per version
        // holding name.dll.
        foreach (string gac in GacFolders())
          foreach (string nameDir in Directory.GetDirectories(gac))
            foreach (string versionDir in Directory.GetDirectories(nameDir))
            {
              string name = Path.GetFileName(nameDir);
              string file = Path.Combine(versionDir, name + ".dll");
              // Version folders without a dll named after the assembly folder are skipped.
              if (!File.Exists(file))
                continue;
              string version = Path.GetFileName(versionDir).Split('_')[0];
              // The Tag holds the dll path; these items carry no "file" name, so on OK they are
              // read as assembly names.
              ListViewItem item = new ListViewItem(new[] { name, version, "GAC" }) { Tag = file };
              list.Items.Add(item);
            }
      }
      catch (IOException) { }
      catch (UnauthorizedAccessException) { }
      finally
      {
        // An unreadable folder ends the scan, but items already listed stay, and the list and
        // cursor are restored.
        list.EndUpdate();
        Cursor = Cursors.Default;
      }
    }

    private static IEnumerable<string> GacFolders()
    {
      string windows = Environment.GetEnvironmentVariable("WINDIR");
      string runtimeDir = Path.GetDirectoryName(typeof(object).Assembly.Location);
      List<string> roots = new List<string>();
      if (!string.IsNullOrEmpty(windows))
        roots.Add(Path.Combine(windows, @"Microsoft.NET\assembly"));
      // The "gac" folder beside the runtime directory's parent is a cache itself.
      roots.Add(Path.Combine(Path.GetDirectoryName(runtimeDir), "gac"));
      foreach (string root in roots)
      {
        // A missing root is skipped.
        if (!Directory.Exists(root))
          continue;
        if (Path.GetFileName(root) == "gac")
          yield return root;
        else
          foreach (string dir in Directory.GetDirectories(root, "GAC_*"))
            yield return dir;
      }
    }

    private void Browse()
    {
      using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Assemblies (*.dll;*.exe)|*.dll;*.exe|All files (*.*)|*.*", Multiselect = true })
      {
        if (dialog.ShowDialog(this) != DialogResult.OK)
          return;
        foreach (string file in dialog.FileNames)
        {
          // Browsed files are marked by the name "file", start checked and show no version, so on
          // OK they are kept as paths.
          ListViewItem item = new ListViewItem(new[] { Path.GetFileNameWithoutExtension(file), string.Empty, file }) { Tag = file, Checked = true, Name = "file" };
          list.Items.Add(item);
        }
      }
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      // A cancelled close, or one without OK, keeps the previous selection.
      if (e.Cancel || DialogResult != DialogResult.OK)
        return;
      // Cleared first so that repeated OK closes reflect only the current checks.
      selectedNames.Clear();
      selectedFiles.Clear();
      foreach (ListViewItem item in list.CheckedItems)
      {
        string file = (string)item.Tag;
        if (item.Name == "file")
          selectedFiles.Add(file);
        else
          try { selectedNames.Add(AssemblyName.GetAssemblyName(file)); }
          catch (BadImageFormatException) { }
      }
    }
  }
}
