// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Customization
{
  // The pages of the customization form: toolbars, commands and options, plus the toolbar name
  // panel (pnlNBDlg) shown when a toolbar is made or renamed.
  public class CustomizationControl : UserControl
  {
    public TabControl tabControl = new TabControl();
    public TabPage tpToolbars = new TabPage("Toolbars");
    public TabPage tpCommands = new TabPage("Commands");
    public TabPage tpOptions = new TabPage("Options");
    public Button btClose = new Button();
    public Label lbToolbarCaption = new Label();
    public CheckedListBox toolbarsBox = new CheckedListBox();
    public Button btNewBar = new Button(), btRenameBar = new Button(), btDeleteBar = new Button(), btResetBar = new Button();
    public Label lbCategoriesCaption = new Label(), lbCommandsCaption = new Label(), lCategories = new Label(), lCommands = new Label();
    public ListBox categoriesBox = new ListBox(), commandsBox = new ListBox();
    public Label lbDescCaption = new Label(), lbDescription = new Label();
    public Label lbDivider1 = new Label(), lbDivider2 = new Label(), lbDivider3 = new Label();
    public Label lbOptions_PCaption = new Label(), lbOptions_Other = new Label(), lbOptions_MenuAnimation = new Label();
    public CheckEdit cbOptionsShowFullMenus = new CheckEdit(), cbOptions_showFullMenusAfterDelay = new CheckEdit();
    public CheckEdit cbOptions_largeIcons = new CheckEdit(), cbOptions_showTips = new CheckEdit(), cbOptions_ShowShortcutInTips = new CheckEdit();
    public Button btOptions_Reset = new Button();
    public ComboBox cbOptions_MenuAnimation = new ComboBox();
    public Panel pnlNBDlg = new Panel();
    public Label lbNBDlgCaption = new Label();
    public TextBox tbNBDlgName = new TextBox();
    public Button btNBDlgOk = new Button(), btNBDlgCancel = new Button();

    public CustomizationControl()
    {
      SuspendLayout();
      Size = new Size(360, 320);
      tabControl.SetBounds(0, 0, 360, 280);
      tabControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
      tabControl.TabPages.AddRange(new[] { tpToolbars, tpCommands, tpOptions });
      btClose.SetBounds(242, 288, 112, 24);
      btClose.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
      btClose.Text = "Close";
      Controls.AddRange(new Control[] { tabControl, btClose });

      Place(tpToolbars, lbToolbarCaption, 8, 8, 200, 16, "Toolbars:");
      Place(tpToolbars, toolbarsBox, 8, 26, 220, 220, null);
      toolbarsBox.CheckOnClick = true;
      Place(tpToolbars, btNewBar, 236, 26, 108, 24, "&New");
      Place(tpToolbars, btRenameBar, 236, 56, 108, 24, "R&ename");
      Place(tpToolbars, btDeleteBar, 236, 86, 108, 24, "&Delete");
      Place(tpToolbars, btResetBar, 236, 116, 108, 24, "&Reset");

      Place(tpCommands, lbCategoriesCaption, 8, 8, 120, 16, "Categories:");
      Place(tpCommands, categoriesBox, 8, 26, 120, 130, null);
      Place(tpCommands, lCategories, 8, 156, 120, 16, "");
      Place(tpCommands, lbCommandsCaption, 136, 8, 208, 16, "Commands:");
      Place(tpCommands, commandsBox, 136, 26, 208, 130, null);
      Place(tpCommands, lCommands, 136, 156, 208, 16, "");
      Place(tpCommands, lbDivider3, 8, 173, 333, 2, "");
      Place(tpCommands, lbDescCaption, 8, 180, 120, 16, "Description");
      Place(tpCommands, lbDescription, 8, 198, 333, 48, "");

      Place(tpOptions, lbOptions_PCaption, 16, 8, 300, 16, "Personalized Menus and Toolbars");
      Place(tpOptions, lbDivider2, 16, 16, 328, 2, "");
      Place(tpOptions, cbOptionsShowFullMenus, 16, 28, 300, 20, null);
      Place(tpOptions, cbOptions_showFullMenusAfterDelay, 32, 50, 300, 20, null);
      Place(tpOptions, btOptions_Reset, 16, 76, 160, 24, "&Reset my usage data");
      Place(tpOptions, lbOptions_Other, 16, 120, 300, 16, "Other");
      Place(tpOptions, lbDivider1, 16, 128, 328, 2, "");
      Place(tpOptions, cbOptions_largeIcons, 16, 140, 300, 20, null);
      Place(tpOptions, cbOptions_showTips, 16, 162, 300, 20, null);
      Place(tpOptions, cbOptions_ShowShortcutInTips, 32, 184, 300, 20, null);
      Place(tpOptions, lbOptions_MenuAnimation, 16, 212, 110, 16, "&Menu animations:");
      Place(tpOptions, cbOptions_MenuAnimation, 130, 209, 120, 21, null);
      cbOptions_MenuAnimation.DropDownStyle = ComboBoxStyle.DropDownList;
      cbOptions_MenuAnimation.Items.AddRange(new object[] { AnimationType.System, AnimationType.None, AnimationType.Fade, AnimationType.Slide });
      cbOptionsShowFullMenus.Properties.Caption = "&Always show full menus";
      cbOptions_showFullMenusAfterDelay.Properties.Caption = "&Show full menus after a short delay";
      cbOptions_largeIcons.Properties.Caption = "&Large icons";
      cbOptions_showTips.Properties.Caption = "Show Screen&Tips on toolbars";
      cbOptions_ShowShortcutInTips.Properties.Caption = "Show s&hortcut keys in ScreenTips";
      foreach (Label divider in new[] { lbDivider1, lbDivider2, lbDivider3 })
        divider.BorderStyle = BorderStyle.Fixed3D;

      pnlNBDlg.Size = new Size(260, 84);
      Place(pnlNBDlg, lbNBDlgCaption, 8, 8, 240, 16, "&Toolbar Name:");
      Place(pnlNBDlg, tbNBDlgName, 8, 26, 244, 20, null);
      Place(pnlNBDlg, btNBDlgOk, 96, 54, 75, 24, "OK");
      Place(pnlNBDlg, btNBDlgCancel, 177, 54, 75, 24, "Cancel");
      btNBDlgOk.DialogResult = DialogResult.OK;
      btNBDlgCancel.DialogResult = DialogResult.Cancel;
      ResumeLayout(false);
    }

    static void Place(Control parent, Control control, int x, int y, int width, int height, string text)
    {
      control.SetBounds(x, y, width, height);
      if (text != null)
        control.Text = text;
      parent.Controls.Add(control);
    }

    // A fresh control of the same kind, for a form when this one is in use.
    public virtual CustomizationControl Clone()
    {
      return (CustomizationControl)Activator.CreateInstance(GetType());
    }
  }
}
