/*
 * Edits the general application settings through two option groups: "GeneralOptions" always, and
 * "Shell" only when StartupInfo.IsUnderVs is false. LoadToControls opens the groups for editing
 * and fills the controls. ValidateControls checks the recent-list count. ApplyChanges writes the
 * controls back and commits each group, while DiscardChanges abandons both edits. LoadToControls
 * must run first, because it sets the optionGroup and shellOptionGroup fields the other methods
 * use. GeneralOptionGroup declares the general group's defaults and keeps the group under a fixed
 * per-user registry key.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Localization;
using Devart.Shell.Utils;
using EntityDeveloper.StartPage;
using Microsoft.Win32;

namespace EntityDeveloper.Options
{
  public class GeneralOptionsPage : BaseOptionsControl
  {
    public GeneralOptionsPage()
    {
      InitializeComponent();
      cbAtStartup.Properties.Items.Add(ShowStartupPage);
      cbAtStartup.Properties.Items.Add(LoadLastModel);
      cbAtStartup.Properties.Items.Add(ShowEmptyEnvironment);
    }

    public override void LoadToControls()
    {
      // Starts an edit of the "GeneralOptions" group and keeps the returned group, so ApplyChanges
      // or DiscardChanges can finish this same edit.
      optionGroup = ServiceManager.Options.StartEditGroup("GeneralOptions");

      chkCheckUpdates.Checked = (bool)optionGroup.GetValue("CheckUpdatesOnStartup");
      // Maps the stored enum to its combo string; a value outside the three cases leaves the
      // selection unchanged.
      switch ((StartupAction)optionGroup.GetValue("StartupAction"))
      {
        case StartupAction.ShowStartupPage:
          cbAtStartup.SelectedItem = ShowStartupPage;
          break;
        case StartupAction.LoadLastModel:
          cbAtStartup.SelectedItem = LoadLastModel;
          break;
        case StartupAction.ShowEmptyEnvironment:
          cbAtStartup.SelectedItem = ShowEmptyEnvironment;
          break;
      }
      // When IsUnderVs is false, the page shows the startup, splash, status bar and recent-list
      // settings from the Shell group and hides the refactoring option.
      if (!StartupInfo.IsUnderVs)
      {
        shellOptionGroup = ServiceManager.Options.StartEditGroup("Shell");

        chkShowSplash.Checked = (bool)shellOptionGroup.GetValue("ShowSplash");
        chkShowStatusBar.Checked = (bool)shellOptionGroup.GetValue("ShowStatusBar");
        tbDisplayItems.Text = shellOptionGroup.GetValue("MruItemsCount").ToString();

        chkRefactoringRenamedObjects.Visible = false;
      }
      else
      {
        // When IsUnderVs is true, only the refactoring and update check boxes stay visible, and
        // they move to the top, 30 pixels apart, into the space the hidden controls leave.
        lbAtStartup.Visible = false;
        cbAtStartup.Visible = false;
        lbDisplayItemsPart1.Visible = false;
        tbDisplayItems.Visible = false;
        lbDisplayItemsPart2.Visible = false;
        chkShowSplash.Visible = false;
        chkShowStatusBar.Visible = false;
        chkRefactoringRenamedObjects.Visible = true;
        chkRefactoringRenamedObjects.ShowToolTips = true;
        chkRefactoringRenamedObjects.ToolTip = "Renames all the references in code to the property or entity in the whole solution. The update is performed when saving the model.";
        chkRefactoringRenamedObjects.Location = new System.Drawing.Point(10, 10);
        chkRefactoringRenamedObjects.Checked = (bool)optionGroup.GetValue("RefactoringRenamedObjects");
        chkCheckUpdates.Location = new System.Drawing.Point(10, 40);
      }
    }

    public override string HelpKeyword
    {
      get { return HelpKeywordProvider.GetFullKeyword(HelpKeywords.GeneralOptions); }
    }

    public override void ValidateControls()
    {
      if (!StartupInfo.IsUnderVs)
      {
        int mruItemsCount;
        // Accepts 1 through 24 inclusive, so "0", "25" or empty text throws; this keeps the
        // unchecked int.Parse in ApplyChanges from seeing bad text.
        if (!int.TryParse(tbDisplayItems.Text, out mruItemsCount) || mruItemsCount < 1 || mruItemsCount > 24)
        {
          throw new EDApplicationException("Most Recently Used list can contain 1-24 items.");
        }
      }
    }

    public override void ApplyChanges()
    {
      // If nothing is selected, the cast yields null, no case matches, and StartupAction keeps its
      // stored value.
      switch ((string)cbAtStartup.SelectedItem)
      {
        case ShowStartupPage:
          optionGroup.SetValue("StartupAction", StartupAction.ShowStartupPage);
          break;
        case LoadLastModel:
          optionGroup.SetValue("StartupAction", StartupAction.LoadLastModel);
          break;
        case ShowEmptyEnvironment:
          optionGroup.SetValue("StartupAction", StartupAction.ShowEmptyEnvironment);
          break;
      }

      optionGroup.SetValue("CheckUpdatesOnStartup", chkCheckUpdates.Checked);

      // Written only when IsUnderVs is true, the only case where its check box was loaded and
      // shown.
      if (StartupInfo.IsUnderVs)
        optionGroup.SetValue("RefactoringRenamedObjects", chkRefactoringRenamedObjects.Checked);

      // Passing true to FinishEditGroup keeps the changes and ends the edit that LoadToControls
      // began; the general group is committed before the Shell group.
      ServiceManager.GetService<IOptionService>().FinishEditGroup("GeneralOptions", true);

      if (!StartupInfo.IsUnderVs)
      {
        shellOptionGroup.SetValue("ShowSplash", chkShowSplash.Checked);
        shellOptionGroup.SetValue("ShowStatusBar", chkShowStatusBar.Checked);
        // Parses without a check, relying on ValidateControls having already rejected non-numeric
        // or out-of-range text.
        shellOptionGroup.SetValue("MruItemsCount", int.Parse(tbDisplayItems.Text));
        ServiceManager.GetService<IOptionService>().FinishEditGroup("Shell", true);
      }
    }

    /// <summary>
    /// Passing false ends both edits without keeping their changes.
    /// </summary>
    public override void DiscardChanges()
    {
      ServiceManager.Options.FinishEditGroup("GeneralOptions", false);
      ServiceManager.Options.FinishEditGroup("Shell", false);
    }

    /// <summary>
    /// Lays out a caption row above a host panel that fills the rest; chkRefactoringRenamedObjects
    /// starts hidden at the same position as chkCheckUpdates until LoadToControls moves them.
    /// </summary>
    private void InitializeComponent()
    {
      this.pnlTop = new FixedPanel();
      this.lbCaption = new DevExpress.XtraEditors.LabelControl();
      this.lbLine = new Devart.Shell.Controls.LineControl();
      this.pnlHost = new FixedPanel();
      this.lbAtStartup = new DevExpress.XtraEditors.LabelControl();
      this.cbAtStartup = new DevExpress.XtraEditors.ComboBoxEdit();
      this.chkShowSplash = new DevExpress.XtraEditors.CheckEdit();
      this.chkCheckUpdates = new DevExpress.XtraEditors.CheckEdit();
      this.chkRefactoringRenamedObjects = new DevExpress.XtraEditors.CheckEdit();
      this.chkShowStatusBar = new DevExpress.XtraEditors.CheckEdit();
      this.lbDisplayItemsPart1 = new DevExpress.XtraEditors.LabelControl();
      this.tbDisplayItems = new DevExpress.XtraEditors.TextEdit();
      this.lbDisplayItemsPart2 = new DevExpress.XtraEditors.LabelControl();
      this.pnlTop.SuspendLayout();
      this.pnlHost.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbDisplayItems)).BeginInit();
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
      this.lbCaption.Text = "Settings";
      // 
      // lbLine
      // 
      this.lbLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
      this.pnlHost.Controls.Add(this.lbDisplayItemsPart2);
      this.pnlHost.Controls.Add(this.tbDisplayItems);
      this.pnlHost.Controls.Add(this.lbDisplayItemsPart1);
      this.pnlHost.Controls.Add(this.chkShowStatusBar);
      this.pnlHost.Controls.Add(this.chkShowSplash);
      this.pnlHost.Controls.Add(this.chkRefactoringRenamedObjects);
      this.pnlHost.Controls.Add(this.chkCheckUpdates);
      this.pnlHost.Controls.Add(this.cbAtStartup);
      this.pnlHost.Controls.Add(this.lbAtStartup);
      this.pnlHost.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlHost.Location = new System.Drawing.Point(0, 13);
      this.pnlHost.Name = "pnlHost";
      this.pnlHost.Size = new System.Drawing.Size(408, 279);
      this.pnlHost.TabIndex = 1;
      // 
      // lbAtStartup
      // 
      this.lbAtStartup.AutoSize = true;
      this.lbAtStartup.Location = new System.Drawing.Point(14, 10);
      this.lbAtStartup.Name = "lbAtStartup";
      this.lbAtStartup.Size = new System.Drawing.Size(60, 13);
      this.lbAtStartup.TabIndex = 0;
      this.lbAtStartup.Text = "At start&up:";
      // 
      // cbAtStartup
      // 
      this.cbAtStartup.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbAtStartup.Location = new System.Drawing.Point(14, 28);
      this.cbAtStartup.Name = "cbAtStartup";
      this.cbAtStartup.Size = new System.Drawing.Size(246, 21);
      this.cbAtStartup.TabIndex = 1;
      // 
      // chkRefactoringRenamedObjects
      // 
      this.chkRefactoringRenamedObjects.Visible = false;
      this.chkRefactoringRenamedObjects.AutoSize = true;
      this.chkRefactoringRenamedObjects.Location = new System.Drawing.Point(13, 60);
      this.chkRefactoringRenamedObjects.Name = "chkRefactoringRenamedObjects";
      this.chkRefactoringRenamedObjects.Size = new System.Drawing.Size(230, 17);
      this.chkRefactoringRenamedObjects.TabIndex = 3;
      this.chkRefactoringRenamedObjects.Text = "&Refactoring renamed model objects";
      // 
      // chkCheckUpdates
      // 
      this.chkCheckUpdates.AutoSize = true;
      this.chkCheckUpdates.Location = new System.Drawing.Point(13, 60);
      this.chkCheckUpdates.Name = "chkCheckUpdates";
      this.chkCheckUpdates.Size = new System.Drawing.Size(230, 17);
      this.chkCheckUpdates.TabIndex = 2;
      this.chkCheckUpdates.Text = "&Check updates on startup once a week";
      // 
      // chkShowSplash
      // 
      this.chkShowSplash.AutoSize = true;
      this.chkShowSplash.Location = new System.Drawing.Point(13, 83);
      this.chkShowSplash.Name = "chkShowSplash";
      this.chkShowSplash.Size = new System.Drawing.Size(173, 17);
      this.chkShowSplash.TabIndex = 3;
      this.chkShowSplash.Text = "Show s&plash screen on startup";
      // 
      // chkShowStatusBar
      // 
      this.chkShowStatusBar.AutoSize = true;
      this.chkShowStatusBar.Location = new System.Drawing.Point(13, 106);
      this.chkShowStatusBar.Name = "chkShowStatusBar";
      this.chkShowStatusBar.Size = new System.Drawing.Size(104, 17);
      this.chkShowStatusBar.TabIndex = 4;
      this.chkShowStatusBar.Text = "Show &status bar";
      // 
      // lbDisplayItemsPart1
      // 
      this.lbDisplayItemsPart1.AutoSize = true;
      this.lbDisplayItemsPart1.Location = new System.Drawing.Point(15, 137);
      this.lbDisplayItemsPart1.Name = "lbDisplayItemsPart2";
      this.lbDisplayItemsPart1.Size = new System.Drawing.Size(41, 13);
      this.lbDisplayItemsPart1.TabIndex = 5;
      this.lbDisplayItemsPart1.Text = "&Display";
      // 
      // tbDisplayItems
      // 
      this.tbDisplayItems.Location = new System.Drawing.Point(68, 135);
      this.tbDisplayItems.Name = "tbDisplayItems";
      this.tbDisplayItems.Size = new System.Drawing.Size(52, 21);
      this.tbDisplayItems.TabIndex = 6;
      this.tbDisplayItems.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.tbDisplayItems.Properties.Mask.EditMask = "n0";
      // 
      // lbDisplayItemsPart2
      // 
      this.lbDisplayItemsPart2.AutoSize = true;
      this.lbDisplayItemsPart2.Location = new System.Drawing.Point(131, 137);
      this.lbDisplayItemsPart2.Name = "lbDisplayItemsPart2";
      this.lbDisplayItemsPart2.Size = new System.Drawing.Size(127, 13);
      this.lbDisplayItemsPart2.TabIndex = 7;
      this.lbDisplayItemsPart2.Text = "items in recently used list";
      // 
      // GeneralOptionsPage
      // 
      this.Controls.Add(this.pnlHost);
      this.Controls.Add(this.pnlTop);
      this.Name = "GeneralOptionsPage";
      this.Size = new System.Drawing.Size(408, 292);
      this.pnlTop.ResumeLayout(false);
      this.pnlTop.PerformLayout();
      this.pnlHost.ResumeLayout(false);
      this.pnlHost.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbDisplayItems)).EndInit();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Combo item texts that ApplyChanges also matches on; because one constant feeds both places,
    /// editing a text keeps them in step, and the disabled text editor stops free text from being
    /// typed.
    /// </summary>
    private const string ShowStartupPage = "Show Start Page";
    private const string LoadLastModel = "Load Last Model";
    private const string ShowEmptyEnvironment = "Show Empty Environment";

    private FixedPanel pnlHost;
    private LabelControl lbCaption;
    private FixedPanel pnlTop;
    private LineControl lbLine;
    private LabelControl lbDisplayItemsPart2;
    private TextEdit tbDisplayItems;
    private LabelControl lbDisplayItemsPart1;
    private CheckEdit chkShowStatusBar;
    private CheckEdit chkShowSplash;
    private ComboBoxEdit cbAtStartup;
    private LabelControl lbAtStartup;
    private CheckEdit chkCheckUpdates;
    private CheckEdit chkRefactoringRenamedObjects;
    /// <summary>
    /// Set by LoadToControls; shellOptionGroup stays null when IsUnderVs is true, so every Shell
    /// step checks that same flag first.
    /// </summary>
    IOptionGroup optionGroup;
    IOptionGroup shellOptionGroup;
  }

  /// <summary>
  /// Declares the general options with their defaults: show the start page, today's date as the
  /// last update check, and both the update check and refactoring turned on.
  /// </summary>
  internal class GeneralOptionGroup : SimpleOptionGroup
  {
    public GeneralOptionGroup()
    {
      AddOption("StartupAction", StartupAction.ShowStartupPage);
      // Stored as a culture-dependent short date string taken when the group is constructed.
      AddOption("LastCheckUpdates", DateTime.Now.ToShortDateString());
      AddOption("CheckUpdatesOnStartup", true);
      AddOption("RefactoringRenamedObjects", true);
    }

    /// <summary>
    /// Reassigns key to a fixed subkey of HKEY_CURRENT_USER and first deletes every value under it,
    /// skipping any delete that fails, so a value left there from earlier does not survive the
    /// rewrite.
    /// </summary>
    public override void Save(RegistryKey key)
    {
      string optionsKeyPath = @"Software\Devart\Entity Developer for EntityDAC\Options\GeneralOptions";
      key = Registry.CurrentUser.OpenSubKey(optionsKeyPath, true);
      if (key != null)
      {
        string[] valueNames = key.GetValueNames();
        if (valueNames != null)
        {
          foreach (string valueName in valueNames)
          {
            try
            {
              key.DeleteValue(valueName, false);
            }
            catch
            { }
          }
        }
        key.Close();
      }

      // CreateSubKey opens the key for writing and creates it if the clean-up step found none.
      key = Registry.CurrentUser.CreateSubKey(optionsKeyPath);
      if (key != null)
      {
        try
        {
          IObjectStorage storage = new RegistryStorage(key);
          base.Save(storage, true);
        }
        catch (Exception e)
        {
          // A failure while writing is traced rather than rethrown, and the key is closed either
          // way.
          Tracer.WriteException(e);
        }
        finally
        {
          key.Close();
        }
      }
    }

    /// <summary>
    /// Reads from the same fixed subkey in read-only mode; if the subkey is absent, OpenSubKey
    /// returns null and nothing is loaded.
    /// </summary>
    public override void Load(RegistryKey key)
    {
      try
      {
        const string OptionsKeyPath = @"Software\Devart\Entity Developer for EntityDAC\Options\GeneralOptions";

        key = Registry.CurrentUser.OpenSubKey(OptionsKeyPath);
      }
      catch (Exception e)
      {
        Tracer.WriteException(e);
      }

      if (key != null)
      {
        try
        {
          base.Load(key);
        }
        catch (Exception e)
        {
          Tracer.WriteException(e);
        }
        finally
        {
          key.Close();
        }
      }
    }

  }
}
