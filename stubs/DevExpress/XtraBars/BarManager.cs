// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
  // Owns the bars, items and dock controls of a form and keeps each visible bar docked in the dock
  // control of its DockStyle.
  public class BarManager : Component, ISupportInitialize
  {
    readonly Dictionary<Control, PopupMenu> contextMenus = new Dictionary<Control, PopupMenu>();
    BarAndDockingController controller;
    BarAndDockingController defaultController;
    Control form;
    Bar mainMenu, statusBar;
    object images;
    bool largeIcons, showScreenTipsInToolbars = true, showShortcutInScreenTips = true;
    int initCount, updateCount;
    CustomizationForm customizationForm;

    public BarManager()
    {
      Bars = new BarCollection(this);
      Items = new BarItemCollection(this);
      SelectionInfo = new BarSelectionInfo { Manager = this };
      DockControls = new BarDockControls(this);
    }

    public BarManager(IContainer container) : this()
    {
      container.Add(this);
    }

    public event CreateCustomizationFormEventHandler CreateCustomizationForm;
    public event CreateToolbarEventHandler CreateToolbar;
    public event ShortcutItemClickEventHandler ShortcutItemClick;
    public event EventHandler StartCustomization;
    public event EventHandler EndCustomization;

    public BarCollection Bars { get; }
    public BarItemCollection Items { get; }
    public BarDockControls DockControls { get; }
    public BarManagerCategoryCollection Categories { get; } = new BarManagerCategoryCollection();
    public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
    public BarSelectionInfo SelectionInfo { get; }

    public int MaxItemId { get; set; }
    public AnimationType MenuAnimationType { get; set; } = AnimationType.System;
    public bool UseF10KeyForMenu { get; set; } = true;
    public bool UseAltKeyForMenu { get; set; } = true;
    public bool DockingEnabled { get; set; } = true;
    public bool AllowCustomization { get; set; } = true;
    public bool AllowItemAnimatedHighlighting { get; set; } = true;
    public bool AllowMoveBarOnToolbar { get; set; } = true;
    public bool AllowQuickCustomization { get; set; } = true;
    public bool AllowShowToolbarsPopup { get; set; } = true;
    public bool ShowFullMenus { get; set; }
    public bool ShowFullMenusAfterDelay { get; set; } = true;

    // The editor of an edit item that has the focus, and its link.
    public BaseEdit ActiveEditor { get; internal set; }
    public BarItemLink ActiveEditItemLink { get; internal set; }

    public bool IsCustomizing => customizationForm != null;

    public BarAndDockingController Controller
    {
      get
      {
        if (controller != null)
          return controller;
        if (defaultController == null)
          defaultController = new BarAndDockingController();
        return defaultController;
      }
      set
      {
        if (controller != null)
          controller.Changed -= Controller_Changed;
        controller = value;
        if (controller != null)
          controller.Changed += Controller_Changed;
        ApplySettings();
      }
    }

    public Control Form
    {
      get { return form; }
      set
      {
        form = value;
        if (form != null)
          foreach (BarDockControl dock in DockControls)
            if (dock.Parent == null)
              form.Controls.Add(dock);
        UpdateDocking();
      }
    }

    public object Images
    {
      get { return images; }
      set
      {
        images = value;
        foreach (BarItem item in Items)
          item.Update();
      }
    }

    public Bar MainMenu
    {
      get { return mainMenu; }
      set { SetRole(ref mainMenu, value); }
    }

    public Bar StatusBar
    {
      get { return statusBar; }
      set { SetRole(ref statusBar, value); }
    }

    public bool LargeIcons
    {
      get { return largeIcons; }
      set { largeIcons = value; ApplySettings(); }
    }

    public bool ShowScreenTipsInToolbars
    {
      get { return showScreenTipsInToolbars; }
      set { showScreenTipsInToolbars = value; ApplySettings(); }
    }

    public bool ShowShortcutInScreenTips
    {
      get { return showShortcutInScreenTips; }
      set
      {
        showShortcutInScreenTips = value;
        foreach (BarItem item in Items)
          item.Update();
      }
    }

    public int GetNewItemId() => MaxItemId++;

    void SetRole(ref Bar field, Bar value)
    {
      if (field == value)
        return;
      Bar old = field;
      field = value;
      if (value != null)
        Bars.Add(value);
      old?.RoleChanged();
      value?.RoleChanged();
    }

    public void BeginInit()
    {
      initCount++;
    }

    public void EndInit()
    {
      if (initCount > 0 && --initCount == 0)
      {
        foreach (BarDockControl dock in DockControls)
          if (dock.Parent != null)
            OrderDockControls(dock.Parent);
        UpdateDocking();
      }
    }

    public void BeginUpdate()
    {
      updateCount++;
      foreach (BarDockControl dock in DockControls)
        dock.SuspendLayout();
    }

    public void EndUpdate()
    {
      if (updateCount == 0)
        return;
      updateCount--;
      foreach (BarDockControl dock in DockControls)
        dock.ResumeLayout(updateCount == 0);
      if (updateCount == 0)
        UpdateDocking();
    }

    // Shows the popup menu when the control is right-clicked.
    public void SetPopupContextMenu(Control control, PopupMenu menu)
    {
      if (menu == null)
      {
        if (contextMenus.Remove(control) && !(control is BarDockControl))
          control.MouseUp -= ContextControl_MouseUp;
        return;
      }
      if (!contextMenus.ContainsKey(control) && !(control is BarDockControl))
        control.MouseUp += ContextControl_MouseUp;
      contextMenus[control] = menu;
    }

    void ContextControl_MouseUp(object sender, MouseEventArgs e)
    {
      Control control = (Control)sender;
      if (e.Button == MouseButtons.Right)
        ShowContextMenu(control, control.PointToScreen(e.Location));
    }

    internal void ShowContextMenu(Control control, Point screenPoint)
    {
      PopupMenu menu;
      if (control != null && contextMenus.TryGetValue(control, out menu))
        menu.ShowPopup(screenPoint);
    }

    // Opens the customization form (made by the CreateCustomizationForm handler, or a default one).
    public void Customize()
    {
      if (customizationForm != null)
      {
        customizationForm.Activate();
        return;
      }
      CreateCustomizationFormEventArgs e = new CreateCustomizationFormEventArgs();
      CreateCustomizationForm?.Invoke(this, e);
      CustomizationForm form = e.CustomizationForm;
      if (form == null)
      {
        form = new CustomizationForm(BarLocalizer.Active.GetCustomizationControl(), Controller.LookAndFeel);
        form.Init(this);
      }
      customizationForm = form;
      form.FormClosed += (s, a) =>
      {
        customizationForm = null;
        EndCustomization?.Invoke(this, EventArgs.Empty);
      };
      StartCustomization?.Invoke(this, EventArgs.Empty);
      form.Show(this.form?.FindForm());
    }

    internal void OnToolbarCreated(Bar bar)
    {
      CreateToolbar?.Invoke(this, new CreateToolbarEventArgs(bar));
    }

    // Docks every bar in the dock control of its style (hidden bars in none).
    internal void UpdateDocking()
    {
      if (initCount > 0 || updateCount > 0)
        return;
      foreach (Bar bar in Bars)
        bar.PlaceIn(bar.Visible ? DockControls[bar.DockStyle] : null);
      foreach (BarDockControl dock in DockControls)
        dock.PerformLayout();
    }

    // Puts the dock controls of a parent last in its z-order (top first), so they are docked before
    // its other controls and take the edges.
    internal void OrderDockControls(Control parent)
    {
      int index = parent.Controls.Count - 1;
      foreach (DockStyle style in new[] { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right })
        foreach (BarDockControl dock in DockControls)
          if (dock.Parent == parent && dock.Dock == style)
          {
            if (parent.Controls.GetChildIndex(dock) != index)
              parent.Controls.SetChildIndex(dock, index);
            index--;
          }
    }

    void Controller_Changed(object sender, EventArgs e)
    {
      ApplySettings();
    }

    void ApplySettings()
    {
      foreach (Bar bar in Bars)
        bar.ApplySettings();
      foreach (BarDockControl dock in DockControls)
        dock.PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        customizationForm?.Close();
        foreach (Bar bar in Bars)
          bar.Dispose();
        foreach (KeyValuePair<Control, PopupMenu> pair in contextMenus)
          if (!(pair.Key is BarDockControl))
            pair.Key.MouseUp -= ContextControl_MouseUp;
        contextMenus.Clear();
        if (controller != null)
          controller.Changed -= Controller_Changed;
        defaultController?.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
