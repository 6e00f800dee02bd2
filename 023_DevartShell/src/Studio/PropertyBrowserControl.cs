/*
 * Shows a property grid tool window with three parts: a combo box listing the components that
 * share a site container with the current selection, the grid itself, and an optional collapsible
 * pane with the selected grid item's name and description. UpdateControls pulls the selection from
 * ServiceManager.PropertyBrowser and rebuilds the combo and the grid. The service calls it when
 * its selection changes, and it also runs when visibility changes. Picking a combo item puts only
 * that component in the grid. Combo items are owner-drawn, and the layout is redone whenever the
 * visual style changes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using Devart.Shell.Controls;
using Devart.Shell.Utils;

using DevExpress.XtraBars;

namespace Devart.Shell.Studio
{
  internal class PropertyBrowserControl : ToolWindowControl
  {
    #region Controls
    private CustomPropertyGrid propertyGrid;
    private ComboBox cbComponents;
    private ToolTip toolTip;
    private SplitContainer splitter;
    private Label lPropertyName;
    private Label lPropertyDescription;
    private BarCheckItem btDescription;
    #endregion

    /// <summary>
    /// Maps each listed item to the type text chosen by the list filter, or to null for items taken
    /// straight from the selection. It stays null until the first UpdateControls, and
    /// OnHandleCreated reads that null as "no selection loaded yet".
    /// </summary>
    private IDictionary<object, string> componentList;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public PropertyBrowserControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // Must follow InitializeComponent because it writes to btDescription, which is created
      // there.
      InitializeStrings();

      lPropertyName.Font = WinUtils.FontTahomaBold;

      HelpKeyword = CommonHelpKeywords.Properties;

      // setup layout
      MiscUtils.SetToolWindowControlLayout(this, splitter);

      // setup visual style dependent layout
      if (ServiceManager.IsServiceLoaded(typeof(IVisualStyleService)))
      {
        ServiceManager.VisualStyle.StyleChanged += new EventHandler(VisualStyleChanged);

        SetupVisualStyles();
      }

      toolTip = new ToolTip();
      toolTip.Active = false;

      // When descriptions are allowed, the check button is added to the grid's own toolbar and
      // grid item selection drives the two labels; otherwise the labels and the second panel are
      // hidden.
      if (ServiceManager.PropertyBrowser.AllowShowDescription)
      { 
        btDescription.ImageIndex = ServiceManager.Images.GetImageIndex(ImageConsts.ShowDescription);
        btDescription.Manager = propertyGrid.Toolbar.Manager;
        propertyGrid.Toolbar.LinksPersistInfo.Add(new LinkPersistInfo(btDescription, true));
        propertyGrid.Properties.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(Properties_SelectedGridItemChanged);

        lPropertyName.Location = new System.Drawing.Point(4, 2);
        lPropertyName.Size = new System.Drawing.Size(splitter.Panel2.Width - 8, splitter.Panel2.Height - 8);

        lPropertyDescription.Left = 4;
        lPropertyDescription.Top = lPropertyName.Bottom + 2;
        lPropertyDescription.Height = splitter.Panel2.Height - lPropertyName.Height - 8;
      }
      else
        lPropertyDescription.Visible = lPropertyName.Visible = splitter.Panel2.Visible = false;

      // The description pane starts collapsed in both branches and opens only when btDescription
      // is checked.
      splitter.Panel2Collapsed = true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The service is looked up again because the constructor subscribed only if it was loaded.
        // Removing a new delegate works because delegate equality compares target and method.
        IVisualStyleService service = ServiceManager.TryGetService<IVisualStyleService>();
        if (service != null)
          service.StyleChanged -= new EventHandler(VisualStyleChanged);

        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      // On first handle creation with nothing listed yet, the service reloads the selection
      // without forcing it.
      if (componentList == null)
        ServiceManager.PropertyBrowser.UpdateSelectedObject(false);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      splitter.Invalidate();
      // Keeps the description label 2 px under the name label and fills the rest of the panel with
      // an 8 px margin; for example, a panel 30 px high with a 13 px name label gives 30 - 13 - 8
      // = 9 px.
      if (lPropertyDescription.Visible)
      {
        lPropertyDescription.Top = lPropertyName.Bottom + 2;
        lPropertyDescription.Height = splitter.Panel2.Height - lPropertyName.Height - 8;
      }
    }

    /// <summary>
    /// Rebuilds the component list and the grid contents from the service's current selection. A
    /// hidden or disposed control is skipped; VisibleChanged calls this again when the control is
    /// shown.
    /// </summary>
    internal void UpdateControls()
    {
      if (IsDisposed || !Visible)
        return;

      ICollection selectedObjects = ServiceManager.PropertyBrowser.SelectedObjects;
      ISite site = null;

      // optimization: before each manipulation with IDE controls
      // always drop properties to avoid enumerating 
      // of large collections within IDE
      propertyGrid.Properties.SelectedObjects = null;
      propertyGrid.Properties.Site = site;

      cbComponents.BeginUpdate();
      try
      {
        cbComponents.Items.Clear();
        // The drop-down is kept at one row while empty and only grown to 16 * MaxDropDownItems
        // (for example 128 px for 8 items) once there is a selection.
        cbComponents.DropDownHeight = 16;

        if (componentList == null)
          componentList = new Dictionary<object, string>();
        else
          componentList.Clear();

        object[] newSelectedObjects = null;

        if (selectedObjects != null && selectedObjects.Count > 0)
        {
          newSelectedObjects = new object[selectedObjects.Count];
          selectedObjects.CopyTo(newSelectedObjects, 0);

          // Only the first selected object's site decides which container's components are listed.
          IComponent thisComponent = newSelectedObjects[0] as IComponent;
          if (thisComponent != null)
            site = thisComponent.Site;

          if (site != null)
          {
            var list = new List<IComponent>();
            string component_type_name;

            // Each component in the container goes through the service filter, which may hide it
            // or supply its type text. The cast requires the registered browser service to be a
            // PropertyBrowserService.
            foreach (IComponent component in site.Container.Components)
              if (((PropertyBrowserService)ServiceManager.PropertyBrowser).OnComponentListFilter(component, out component_type_name))
              {
                componentList.Add(component, component_type_name);
                list.Add(component);
              }

            // Sorts by the short display name, case-insensitively. Short text does not read
            // componentList, and component_type_name is only reused as an unused out target.
            list.Sort(delegate(IComponent component1, IComponent component2) {
                string component_text1, component_text2;
                GetItemTexts(component1, out component_text1, out component_type_name, false);
                GetItemTexts(component2, out component_text2, out component_type_name, false);
                return String.Compare(component_text1, component_text2, StringComparison.OrdinalIgnoreCase); } );

            IComponent[] components = new IComponent[list.Count];
            list.CopyTo(components);
            cbComponents.Items.AddRange(components);
          }

          // With no site or an empty container, the selected objects themselves become the items,
          // with null type text.
          if (site == null || site.Container.Components.Count == 0)
            foreach (object selectedObject in newSelectedObjects)
            {
              componentList.Add(selectedObject, null);
              cbComponents.Items.Add(selectedObject);
            }

          // Only a single selection is preselected. Setting SelectedItem fires
          // cbName_SelectedValueChanged, but the assignment below then replaces the grid contents
          // with the whole selection.
          if (newSelectedObjects.Length == 1)
            cbComponents.SelectedItem = newSelectedObjects[0];

          cbComponents.DropDownHeight = 16 * cbComponents.MaxDropDownItems;
        }

        // A null array here, from an empty selection, leaves the grid empty. The site is set only
        // after the objects, matching the order used elsewhere.
        propertyGrid.Properties.SelectedObjects = newSelectedObjects;
        propertyGrid.Properties.Site = site;
      }
      finally
      {
        cbComponents.EndUpdate();
      }
    }

    /// <summary>
    /// Builds the text drawn for one combo item, each part prefixed with a space. An
    /// ICustomTypeDescriptor gives its component name and class name. A sited, named component
    /// gives its site name, and a type text only when a designer host is available, defaulting to
    /// the full type name. Anything else gives its short type name and no type text. Type text is
    /// produced only when returnFullText is true; for example, a component sited as "button1" with
    /// a designer host and no filter text yields " button1" and " System.Windows.Forms.Button".
    /// </summary>
    private void GetItemTexts(object item, out string itemText, out string typeText, bool returnFullText)
    {
      itemText = typeText = null;

      // A type text supplied by the list filter takes priority over the defaults below.
      if (returnFullText)
        componentList.TryGetValue(item, out typeText);

      ICustomTypeDescriptor customDescriptor = item as ICustomTypeDescriptor;
      if (customDescriptor != null)
      {
        itemText = " " + customDescriptor.GetComponentName();

        if (returnFullText)
        {
          if (String.IsNullOrEmpty(typeText))
            typeText = customDescriptor.GetClassName();
          typeText = " " + typeText;
        }
      }
      else
      {
        IComponent component = item as IComponent;
        ISite site = component != null ? component.Site : null;
        if (site != null && !String.IsNullOrEmpty(site.Name))
        {
          itemText = " " + site.Name;

          IServiceProvider serviceProvider = component.Site;
          IDesignerHost designerHost = null;
          if (serviceProvider != null)
            designerHost = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

          if (returnFullText && designerHost != null)
          {
            if (String.IsNullOrEmpty(typeText))
              typeText = item.GetType().FullName;
            typeText = " " + typeText;
          }
        }
        else
          itemText = " " + item.GetType().Name;
      }
    }

    /// <summary>
    /// Hint and names set here are initial values; InitializeStrings replaces the button hint with
    /// the resource string.
    /// </summary>
    private void InitializeComponent()
    {
      this.propertyGrid = new CustomPropertyGrid();
      this.cbComponents = new System.Windows.Forms.ComboBox();
      this.splitter = new System.Windows.Forms.SplitContainer();
      this.lPropertyName = new System.Windows.Forms.Label();
      this.lPropertyDescription = new System.Windows.Forms.Label();
      this.btDescription = new DevExpress.XtraBars.BarCheckItem();
      this.SuspendLayout();
      // 
      // btDescription
      // 
      this.btDescription.Id = -3;
      this.btDescription.Name = "btDescription";
      this.btDescription.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.btDescription.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
      this.btDescription.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDescription_Click);
      this.btDescription.Hint = "Show Property Description";
      // 
      // propertyGrid
      // 
      this.propertyGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.propertyGrid.Location = new System.Drawing.Point(-1, 24);
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.TabIndex = 1;
      // 
      // cbComponents
      // 
      this.cbComponents.BackColor = SystemColors.Window;
      this.cbComponents.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.cbComponents.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbComponents.Dock = System.Windows.Forms.DockStyle.Top;
      this.cbComponents.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbComponents.Name = "lbName";
      this.cbComponents.Size = new System.Drawing.Size(100, 21);
      this.cbComponents.TabIndex = 0;
      this.cbComponents.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbName_DrawItem);
      this.cbComponents.SelectedValueChanged += new System.EventHandler(this.cbName_SelectedValueChanged);
      // 
      // splitter
      // 
      this.splitter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.splitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.splitter.Name = "splitter";
      this.splitter.SplitterWidth = 5;
      this.splitter.TabIndex = 0;
      this.splitter.TabStop = false;
      this.splitter.Panel2.Size = new System.Drawing.Size(100, 30);
      this.splitter.SplitterDistance = 70;
      this.splitter.Panel1.Controls.Add(this.propertyGrid);
      this.splitter.Panel1.Controls.Add(this.cbComponents);
      this.splitter.Panel2.Controls.Add(this.lPropertyName);
      this.splitter.Panel2.Controls.Add(this.lPropertyDescription);
      this.splitter.Paint += new System.Windows.Forms.PaintEventHandler(this.splitter_Paint);
      // 
      // lPropertyName
      // 
      this.lPropertyName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.lPropertyName.AutoSize = true;
      this.lPropertyName.Dock = System.Windows.Forms.DockStyle.None;
      this.lPropertyName.Name = "lPropertyName";
      this.lPropertyName.TabIndex = 1;
      // 
      // lPropertyDescription
      // 
      this.lPropertyDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.lPropertyDescription.AutoEllipsis = true;
      this.lPropertyDescription.AutoSize = false;
      this.lPropertyDescription.Dock = System.Windows.Forms.DockStyle.None;
      this.lPropertyDescription.Name = "lPropertyDescirption";
      this.lPropertyDescription.TabIndex = 1;
      // 
      // PropertyBrowserControl
      // 
      this.BackColor = SystemColors.Control;
      this.Controls.Add(this.splitter);
      this.Name = "PropertyBrowserControl";
      this.VisibleChanged += new System.EventHandler(this.PropertyBrowserControl_VisibleChanged);
      this.ResumeLayout(false);
    }

    private void InitializeStrings()
    {
      btDescription.Hint = ShellRes.PropertyBrowserControl_btDescription_Hint;
    }

    /// <summary>
    /// Draws the item name in bold, then the type text in the regular font starting at the measured
    /// width of the name. The tooltip shows both texts, and it is switched on only when their
    /// combined width plus 20 px is wider than the combo; each drawn item resets it.
    /// </summary>
    private void cbName_DrawItem(object sender, DrawItemEventArgs e)
    {
      // Index -1 is passed when there is no item to draw, such as an empty edit area.
      if (e.Index == -1)
        return;

      e.DrawBackground();

      Brush brush;
      if ((e.State & DrawItemState.Selected) != 0)
        brush = SystemBrushes.HighlightText;
      else
        brush = SystemBrushes.WindowText;

      object item = cbComponents.Items[e.Index];
      string item_text, type_text = null;

      GetItemTexts(item, out item_text, out type_text, true);

      Font font = WinUtils.FontTahomaBold;

      SizeF sz1 = e.Graphics.MeasureString(item_text, font);
      SizeF sz2 = SizeF.Empty;
      if (!String.IsNullOrEmpty(type_text))
        sz2 = e.Graphics.MeasureString(type_text, font);

      toolTip.SetToolTip(cbComponents, item_text + type_text);
      toolTip.Active = sz1.Width + sz2.Width + 20 > cbComponents.Width;

      e.Graphics.DrawString(item_text, font, brush, e.Bounds, StringFormat.GenericDefault);

      if (!String.IsNullOrEmpty(type_text))
      {
        font = WinUtils.FontTahoma;
        e.Graphics.DrawString(type_text, font, brush, e.Bounds.X + sz1.Width, e.Bounds.Y, StringFormat.GenericDefault);
      }
    }

    /// <summary>
    /// The grid then shows only the chosen component. A selected item that is not an IComponent
    /// leaves the grid empty.
    /// </summary>
    private void cbName_SelectedValueChanged(object sender, EventArgs e)
    {
      ISite site = null;

      // optimization: before each manipulation with IDE controls
      // always drop properties to avoid enumerating 
      // of large collections within IDE
      propertyGrid.Properties.Site = null;

      IComponent component = cbComponents.SelectedItem as IComponent;
      if (component != null)
        site = component.Site;

      propertyGrid.Properties.SelectedObject = component;
      propertyGrid.Properties.Site = site;
    }

    private void PropertyBrowserControl_VisibleChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    private void btDescription_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      splitter.Panel2Collapsed = !btDescription.Checked;
      // Reruns the resize logic so the description label fits the panel that was just shown or
      // hidden.
      OnResize(e);
    }

    public void Properties_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
    {
      lPropertyName.Text = e.NewSelection.Label;
      // Grid items without a property descriptor, such as category rows, show an empty
      // description.
      lPropertyDescription.Text = e.NewSelection.PropertyDescriptor != null ? e.NewSelection.PropertyDescriptor.Description : String.Empty;
    }

    private void splitter_Paint(object sender, PaintEventArgs e)
    {
      // Outlines the splitter bar under panel 1 with a dark border.
      e.Graphics.DrawRectangle(SystemPens.ControlDark, splitter.Panel1.Left - 1, splitter.Panel1.Bottom, splitter.Panel1.Right + 2, splitter.SplitterWidth - 1);
    }

    private void VisualStyleChanged(object sender, EventArgs e)
    {
      SetupVisualStyles();
    }

    /// <summary>
    /// Both branches start the grid 24 px down, below the combo docked at the top, which is 21 px
    /// high. Office2003 and later styles push the grid 1 px past each side edge, while Classic
    /// insets it by 1 px. Any other style leaves the layout unchanged.
    /// </summary>
    private void SetupVisualStyles()
    {
      VisualStyle visual_style = ServiceManager.VisualStyle.Style;
      if (visual_style >= VisualStyle.Office2003)
      {
        propertyGrid.Top = 24;
        propertyGrid.Left = -1;
        propertyGrid.Width = splitter.Panel1.Width + 2;
        propertyGrid.Height = splitter.Panel1.Height - propertyGrid.Top + 1;
      }
      else if (visual_style == VisualStyle.Classic)
      {
        propertyGrid.Top = 24;
        propertyGrid.Left = 1;
        propertyGrid.Width = splitter.Panel1.Width - 2;
        propertyGrid.Height = splitter.Panel1.Height - propertyGrid.Top;
      }
    }
  }
}
