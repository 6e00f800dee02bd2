/*
 * Options page that edits the NHibernate assemblies folder. LoadToControls starts an edit session
 * on the "NHibernateOptions" group and fills the text box. ApplyChanges writes the box back and
 * ends the session with commit; DiscardChanges ends it without commit. ValidateControls rejects a
 * non-empty path that holds invalid path characters or only spaces. The Browse button opens a
 * folder dialog, starting from the typed path or from the folder of a loadable NHibernate.dll.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace EntityDeveloper.Options {
  public class NHibernateOptionsPage : BaseOptionsControl {
    public NHibernateOptionsPage() {
      InitializeComponent();
    }

    public override void LoadToControls() {
      optionGroup = ServiceManager.Options.StartEditGroup("NHibernateOptions");

      tbNhibernateAssembliesPath.Text = (string)optionGroup.GetValue("NHibernateAssembliesPath");
    }

    public override string HelpKeyword {
      get {
        return HelpKeywordProvider.GetFullKeyword(HelpKeywords.NHibernateOptions);
      }
    }

    public override void ValidateControls() {
      // An empty box passes without any checks.
      if (!string.IsNullOrEmpty(tbNhibernateAssembliesPath.Text)) {
        char[] invalid = tbNhibernateAssembliesPath.Text.ToCharArray().Where(c => Path.GetInvalidPathChars().Contains(c)).ToArray();
        char[] spaces = tbNhibernateAssembliesPath.Text.ToCharArray().Where(c => c == ' ').ToArray();
        // For example, "   " (three spaces, length 3) fails, while "C:\ x" passes.
        if (invalid.Length != 0 || spaces.Length == tbNhibernateAssembliesPath.Text.Length)
          throw new EDApplicationException("The path to NHibernate assemblies folder is not valid.");
      }
    }

    public override void ApplyChanges() {
      optionGroup.SetValue("NHibernateAssembliesPath", tbNhibernateAssembliesPath.Text);
      ServiceManager.GetService<IOptionService>().FinishEditGroup("NHibernateOptions", true);
    }

    private void btOpenFolder_Click(object sender, EventArgs e) {
      FolderBrowserDialog folderDlg = new FolderBrowserDialog();
      folderDlg.ShowNewFolderButton = false;
      string folder = tbNhibernateAssembliesPath.Text;
      if (string.IsNullOrEmpty(folder)) {
        Assembly nHibernateAssembly = null;
        try {
          nHibernateAssembly = Assembly.LoadFrom("NHibernate.dll");
        } catch {
          nHibernateAssembly = null;
        }
        if (nHibernateAssembly != null) {
          folder = Path.GetDirectoryName(nHibernateAssembly.Location);
        }
      }
      folderDlg.SelectedPath = folder;
      if (folderDlg.ShowDialog() == DialogResult.OK) {
        tbNhibernateAssembliesPath.Text = folderDlg.SelectedPath;
      }
    }

    public override void DiscardChanges() {
      ServiceManager.Options.FinishEditGroup("NHibernateOptions", false);
    }

    private void InitializeComponent() {
      pnlTop = new FixedPanel();
      lbCaption = new DevExpress.XtraEditors.LabelControl();
      lbLine = new LineControl();
      pnlHost = new FixedPanel();
      lbNhibernateAssembliesPath = new DevExpress.XtraEditors.LabelControl();
      tbNhibernateAssembliesPath = new DevExpress.XtraEditors.TextEdit();
      btOpenFolder = new FixedButton();
      pnlTop.SuspendLayout();
      pnlHost.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbNhibernateAssembliesPath)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlTop
      // 
      this.pnlTop.Controls.Add(this.lbCaption);
      this.pnlTop.Controls.Add(this.lbLine);
      this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlTop.Location = new System.Drawing.Point(0, 0);
      this.pnlTop.Name = "pnlTop";
      this.pnlTop.Size = new System.Drawing.Size(408, 13);
      this.pnlTop.TabIndex = 1;
      // 
      // lbCaption
      // 
      this.lbCaption.AutoSize = true;
      this.lbCaption.Location = new System.Drawing.Point(8, 0);
      this.lbCaption.Name = "lbCaption";
      this.lbCaption.Size = new System.Drawing.Size(46, 13);
      this.lbCaption.TabIndex = 0;
      this.lbCaption.Text = "NHibernate Settings";
      // 
      // lbLine
      // 
      this.lbLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lbLine.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbLine.Location = new System.Drawing.Point(52, 6);
      this.lbLine.Margin = new System.Windows.Forms.Padding(3);
      this.lbLine.Name = "lbLine";
      this.lbLine.Size = new System.Drawing.Size(352, 2);
      this.lbLine.TabIndex = 1;
      this.lbLine.Vertical = false;
      // 
      // pnlHost
      // 
      this.pnlHost.Controls.Add(this.tbNhibernateAssembliesPath);
      this.pnlHost.Controls.Add(this.lbNhibernateAssembliesPath);
      this.pnlHost.Controls.Add(this.btOpenFolder);
      this.pnlHost.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlHost.Location = new System.Drawing.Point(0, 13);
      this.pnlHost.Name = "pnlHost";
      this.pnlHost.Size = new System.Drawing.Size(408, 279);
      this.pnlHost.TabIndex = 1;
      // 
      // lbNhibernateAssembliesPath
      // 
      this.lbNhibernateAssembliesPath.AutoSize = true;
      this.lbNhibernateAssembliesPath.Location = new System.Drawing.Point(14, 10);
      this.lbNhibernateAssembliesPath.Name = "lbNhibernateAssembliesPath";
      this.lbNhibernateAssembliesPath.Size = new System.Drawing.Size(60, 13);
      this.lbNhibernateAssembliesPath.TabIndex = 0;
      this.lbNhibernateAssembliesPath.Text = "NHibernate assemblies &folder:";
      // 
      // tbNhibernateAssembliesPath
      // 
      this.tbNhibernateAssembliesPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbNhibernateAssembliesPath.Location = new System.Drawing.Point(14, 29);
      this.tbNhibernateAssembliesPath.Name = "tbNhibernateAssembliesPath";
      this.tbNhibernateAssembliesPath.Size = new System.Drawing.Size(305, 21);
      this.tbNhibernateAssembliesPath.TabIndex = 1;
      // 
      // btOpenFolder
      // 
      this.btOpenFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btOpenFolder.Location = new System.Drawing.Point(325, 27);
      this.btOpenFolder.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.btOpenFolder.Name = "btOpenFolder";
      this.btOpenFolder.Size = new System.Drawing.Size(75, 24);
      this.btOpenFolder.TabIndex = 2;
      this.btOpenFolder.Text = "&Browse...";
      this.btOpenFolder.Click += new System.EventHandler(this.btOpenFolder_Click);
      // 
      // NHibernateOptionsPage
      // 
      this.Controls.Add(this.pnlHost);
      this.Controls.Add(this.pnlTop);
      this.Name = "NHibernateOptionsPage";
      this.Size = new System.Drawing.Size(408, 292);
      pnlTop.ResumeLayout(false);
      pnlTop.PerformLayout();
      pnlHost.ResumeLayout(false);
      pnlHost.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbNhibernateAssembliesPath)).EndInit();
      this.ResumeLayout(false);
    }

    FixedPanel pnlHost;
    DevExpress.XtraEditors.LabelControl lbCaption;
    FixedPanel pnlTop;
    LineControl lbLine;
    DevExpress.XtraEditors.TextEdit tbNhibernateAssembliesPath;
    DevExpress.XtraEditors.LabelControl lbNhibernateAssembliesPath;
    FixedButton btOpenFolder;

    /// <summary>
    /// Set by LoadToControls, which must run before ApplyChanges uses it.
    /// </summary>
    IOptionGroup optionGroup;
  }
}
