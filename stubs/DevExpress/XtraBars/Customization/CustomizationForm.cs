// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Localization;

namespace DevExpress.XtraBars.Customization
{
  // The toolbars, commands and options window of a bar manager.
  public class CustomizationForm : Form
  {
    protected CustomizationControl localizationManager;
    readonly Dictionary<Bar, List<LinkPersistInfo>> initialLinks = new Dictionary<Bar, List<LinkPersistInfo>>();
    BarManager manager;
    bool filling;

    public CustomizationForm(CustomizationControl control, UserLookAndFeel lookAndFeel)
    {
      if (control.Parent != null)
        control = control.Clone();
      localizationManager = control;
      LookAndFeel = new UserLookAndFeel();
      if (lookAndFeel != null)
        LookAndFeel.Assign(lookAndFeel);
      Text = BarLocalizer.Active.GetLocalizedString(BarString.CustomizeWindowCaption);
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = control.Size;
      control.Dock = DockStyle.Fill;
      Controls.Add(control);
    }

    public UserLookAndFeel LookAndFeel { get; }

    public CustomizationControl LManager => localizationManager;

    public BarManager Manager => manager;

    public void Init(BarManager manager)
    {
      this.manager = manager;
      foreach (Bar bar in manager.Bars)
      {
        List<LinkPersistInfo> links = new List<LinkPersistInfo>();
        foreach (BarItemLink link in bar.ItemLinks)
          links.Add(new LinkPersistInfo(link.Item, link.BeginGroup));
        initialLinks[bar] = links;
      }
      InitToolbarsBox(null);
      InitCommands();
      InitOptions();
      HandleEvents();
    }

    protected virtual void HandleEvents()
    {
      CustomizationControl c = LManager;
      c.btClose.Click += (s, e) => Close();
      c.toolbarsBox.ItemCheck += ToolbarsBox_ItemCheck;
      c.toolbarsBox.SelectedIndexChanged += (s, e) => UpdateToolbarButtons();
      c.btNewBar.Click += btNewBar_Click;
      c.btRenameBar.Click += btRenameBar_Click;
      c.btDeleteBar.Click += new EventHandler(btDeleteBar_Click);
      c.btResetBar.Click += btResetBar_Click;
      c.categoriesBox.SelectedIndexChanged += (s, e) => FillCommands();
      c.commandsBox.SelectedIndexChanged += (s, e) => ShowDescription();
      c.cbOptionsShowFullMenus.CheckedChanged += (s, e) => manager.ShowFullMenus = c.cbOptionsShowFullMenus.Checked;
      c.cbOptions_showFullMenusAfterDelay.CheckedChanged += (s, e) => manager.ShowFullMenusAfterDelay = c.cbOptions_showFullMenusAfterDelay.Checked;
      c.cbOptions_largeIcons.CheckedChanged += (s, e) => manager.LargeIcons = c.cbOptions_largeIcons.Checked;
      c.cbOptions_showTips.CheckedChanged += (s, e) => manager.ShowScreenTipsInToolbars = c.cbOptions_showTips.Checked;
      c.cbOptions_ShowShortcutInTips.CheckedChanged += (s, e) => manager.ShowShortcutInScreenTips = c.cbOptions_ShowShortcutInTips.Checked;
      c.cbOptions_MenuAnimation.SelectedIndexChanged += (s, e) =>
      {
        if (c.cbOptions_MenuAnimation.SelectedItem != null)
          manager.MenuAnimationType = (AnimationType)c.cbOptions_MenuAnimation.SelectedItem;
      };
    }

    public Bar GetSelectedToolBar() => LManager.toolbarsBox.SelectedItem as Bar;

    // Lists the bars a user may show or hide, selecting the given one (else the first).
    public void InitToolbarsBox(Bar selected)
    {
      CheckedListBox box = LManager.toolbarsBox;
      filling = true;
      box.BeginUpdate();
      box.Items.Clear();
      foreach (Bar bar in manager.Bars)
        if (!bar.OptionsBar.Hidden && !bar.IsMainMenu && !bar.IsStatusBar)
          box.Items.Add(bar, bar.Visible);
      box.EndUpdate();
      int index = selected != null ? box.Items.IndexOf(selected) : -1;
      box.SelectedIndex = index >= 0 ? index : box.Items.Count > 0 ? 0 : -1;
      filling = false;
      UpdateToolbarButtons();
    }

    void UpdateToolbarButtons()
    {
      Bar bar = GetSelectedToolBar();
      LManager.btRenameBar.Enabled = bar != null && bar.OptionsBar.AllowRename;
      LManager.btDeleteBar.Enabled = bar != null && bar.OptionsBar.AllowDelete;
      LManager.btResetBar.Enabled = bar != null && initialLinks.ContainsKey(bar);
    }

    void ToolbarsBox_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (filling)
        return;
      Bar bar = LManager.toolbarsBox.Items[e.Index] as Bar;
      if (bar != null && !(bar.OptionsBar.DisableClose && e.NewValue == CheckState.Unchecked))
        bar.Visible = e.NewValue == CheckState.Checked;
      else
        e.NewValue = e.CurrentValue;
    }

    void btNewBar_Click(object sender, EventArgs e)
    {
      string name = AskName(BarLocalizer.Active.GetLocalizedString(BarString.NewToolbarCaption),
        string.Format(BarLocalizer.Active.GetLocalizedString(BarString.NewToolbarName), manager.Bars.Count + 1));
      if (name == null)
        return;
      Bar bar = new Bar(manager, name);
      bar.OptionsBar.AllowDelete = true;
      bar.OptionsBar.AllowRename = true;
      bar.DockStyle = BarDockStyle.Top;
      bar.DockRow = int.MaxValue;
      bar.IsCustomizedByUser = true;
      manager.OnToolbarCreated(bar);
      InitToolbarsBox(bar);
    }

    void btRenameBar_Click(object sender, EventArgs e)
    {
      Bar bar = GetSelectedToolBar();
      if (bar == null || !bar.OptionsBar.AllowRename)
        return;
      string name = AskName(BarLocalizer.Active.GetLocalizedString(BarString.RenameToolbarCaption), bar.Text);
      if (name == null)
        return;
      bar.Text = name;
      InitToolbarsBox(bar);
    }

    protected void btDeleteBar_Click(object sender, EventArgs e)
    {
      Bar bar = GetSelectedToolBar();
      if (bar == null || !bar.OptionsBar.AllowDelete)
        return;
      bar.Dispose();
      InitToolbarsBox(manager.Bars.Count > 0 ? manager.Bars[0] : null);
    }

    // Puts back the links the bar had when the form was opened.
    void btResetBar_Click(object sender, EventArgs e)
    {
      Bar bar = GetSelectedToolBar();
      List<LinkPersistInfo> links;
      if (bar == null || !initialLinks.TryGetValue(bar, out links))
        return;
      bar.ClearLinks();
      foreach (LinkPersistInfo info in links)
        bar.AddItem(info.Item).BeginGroup = info.BeginGroup;
      bar.IsCustomizedByUser = false;
    }

    // Asks for a toolbar name in the name panel; null when cancelled or empty.
    string AskName(string caption, string name)
    {
      Panel panel = LManager.pnlNBDlg;
      using (Form dialog = new Form())
      {
        dialog.Text = caption;
        dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
        dialog.StartPosition = FormStartPosition.CenterParent;
        dialog.MinimizeBox = dialog.MaximizeBox = dialog.ShowInTaskbar = false;
        dialog.ClientSize = panel.Size;
        dialog.AcceptButton = LManager.btNBDlgOk;
        dialog.CancelButton = LManager.btNBDlgCancel;
        panel.Location = Point.Empty;
        dialog.Controls.Add(panel);
        LManager.tbNBDlgName.Text = name;
        DialogResult result = dialog.ShowDialog(this);
        dialog.Controls.Remove(panel);
        string text = LManager.tbNBDlgName.Text.Trim();
        return result == DialogResult.OK && text.Length > 0 ? text : null;
      }
    }

    void InitCommands()
    {
      ListBox box = LManager.categoriesBox;
      box.Items.Clear();
      foreach (BarManagerCategory category in manager.Categories)
        box.Items.Add(category);
      LManager.lCategories.Text = box.Items.Count.ToString();
      if (box.Items.Count > 0)
        box.SelectedIndex = 0;
      FillCommands();
    }

    void FillCommands()
    {
      BarManagerCategory category = LManager.categoriesBox.SelectedItem as BarManagerCategory;
      ListBox box = LManager.commandsBox;
      box.Items.Clear();
      foreach (BarItem item in manager.Items)
        if (item.Category == category && item.Caption.Length > 0)
          box.Items.Add(new CommandEntry(item));
      LManager.lCommands.Text = box.Items.Count.ToString();
      ShowDescription();
    }

    void ShowDescription()
    {
      CommandEntry entry = LManager.commandsBox.SelectedItem as CommandEntry;
      LManager.lbDescription.Text = entry == null ? "" : entry.Item.Description.Length > 0 ? entry.Item.Description : entry.Item.Hint;
    }

    void InitOptions()
    {
      CustomizationControl c = LManager;
      c.cbOptionsShowFullMenus.Checked = manager.ShowFullMenus;
      c.cbOptions_showFullMenusAfterDelay.Checked = manager.ShowFullMenusAfterDelay;
      c.cbOptions_largeIcons.Checked = manager.LargeIcons;
      c.cbOptions_showTips.Checked = manager.ShowScreenTipsInToolbars;
      c.cbOptions_ShowShortcutInTips.Checked = manager.ShowShortcutInScreenTips;
      c.cbOptions_MenuAnimation.SelectedItem = manager.MenuAnimationType;
      // No usage data is kept, so there is nothing to reset.
      c.btOptions_Reset.Enabled = false;
    }

    // Gives the look to the control and every control in it that has a look of its own.
    protected void UpdateLookAndFeel(UserLookAndFeel lookAndFeel, Control control)
    {
      PropertyInfo property = control.GetType().GetProperty("LookAndFeel", typeof(UserLookAndFeel));
      UserLookAndFeel own = property?.GetValue(control, null) as UserLookAndFeel;
      if (own != null && own != lookAndFeel)
        own.Assign(lookAndFeel);
      foreach (Control child in control.Controls)
        UpdateLookAndFeel(lookAndFeel, child);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      Controls.Remove(localizationManager);
      base.OnFormClosed(e);
    }

    sealed class CommandEntry
    {
      public CommandEntry(BarItem item)
      {
        Item = item;
      }

      public BarItem Item { get; }

      public override string ToString() => Item.Caption.Replace("&", "");
    }
  }
}
