/*
 * Shows a list of image items that can be narrowed by text typed into an MRU edit box, with a
 * read-only status box reporting how many items remain out of the total. Data enters through
 * SetValues, which installs a private array as the list's data source and reapplies the current
 * filter. The filter text is held in the filter field, written either by the Filter property or by
 * the edit box's change handler, and both routes end in UpdateFilter. UpdateFilter relies on the
 * button order set in InitializeComponent: index 0 is the clear button, index 1 the drop-down.
 */
namespace Devart.Shell.Controls {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Windows.Forms;

  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Repository;

  using Devart.Shell.Utils;

  /// <summary>
  /// A FilterImageListBox control.
  /// </summary>
  public class FilterImageListBox : ScalableControl {
    private Label lbFilter;
    private MRUEdit cbFilter;
    private ImageListBox lbxValues;
    private TextEdit edStatus;
    private DevExpress.XtraEditors.Controls.EditorButton btClearFilter;
    /// <summary>
    /// Back color of the filter box when a non-empty filter matches no items.
    /// </summary>
    private Color invalidFilterColor = Color.FromArgb(255, 114, 124);

    /// <summary>
    /// Creates instance of <see cref="FilterImageListBox"/>.
    /// </summary>
    public FilterImageListBox() {
      InitializeComponent();
      InitializeStrings();
      lbxValues.ImageIndexMember = "ImageIndex";
      // Contains mode lets the filter text match anywhere in an item's text.
      lbxValues.FilterMode = FilterModes.Contains;
      edStatus.Text = ControlsSR.NoObjects;
      this.MinimumSize = new Size(50, 100);
    }

    /// <summary>
    /// Gets or sets ImageList control.
    /// </summary>
    public Object ImageList {
      get { return lbxValues.ImageList; }
      set { lbxValues.ImageList = value; }
    }
    /// <summary>
    /// Gets selected items collection.
    /// </summary>
    public DevExpress.XtraEditors.BaseListBoxControl.SelectedItemCollection SelectedItems {
      get { return lbxValues.SelectedItems; }
    }

    /// <summary>
    /// Gets or sets selection mode control.
    /// </summary>
    public SelectionMode SelectionMode {
      get { return lbxValues.SelectionMode; }
      set { lbxValues.SelectionMode = value; }
    }

    /// <summary>
    /// Generated when selected index changed.
    /// </summary>
    public event EventHandler SelectedIndexChanged {
      add { lbxValues.SelectedIndexChanged += value; }
      remove { lbxValues.SelectedIndexChanged -= value; }
    }

    /// <summary>
    /// Current filter text; null or empty means no filtering.
    /// </summary>
    private string filter;

    /// <summary>
    /// Gets or sets filter text.
    /// </summary>
    public string Filter {
      get { return filter; }
      set {
        filter = value;
        // Reapplies the filter at once through UpdateFilter; the text shown in the edit box is not
        // changed here.
        OnEditValueChanged();
      }
    }

    /// <summary>
    /// Gets items count.
    /// </summary>
    public int ItemCount {
      get { return lbxValues.ItemCount; }
    }

    /// <summary>
    /// Gets or sets selected index control.
    /// </summary>
    public int SelectedIndex {
      get { return lbxValues.SelectedIndex; }
      set { lbxValues.SelectedIndex = value; }
    }

    /// <summary>
    /// Gets selected item.
    /// </summary>
    public ImageListBoxItem SelectedItem {
      get { return lbxValues.SelectedItem as ImageListBoxItem; }
    }

    /// <summary>
    /// Gets or sets creation horizontal scrollbar.
    /// </summary>
    public bool HorizontalScrollbar {
      get { return lbxValues.HorizontalScrollbar; }
      set { lbxValues.HorizontalScrollbar = value; }
    }

    /// <summary>
    /// Gets or sets creation <c>ForceSelectionOnFocus</c>.
    /// </summary>
    public  bool ForceSelectionOnFocus {
      get { return lbxValues.ForceSelectionOnFocus; }
      set { lbxValues.ForceSelectionOnFocus = value; }
    }

    /// <summary>
    /// Gets selected indicies.
    /// </summary>
    public IEnumerable<int> SelectedIndices {
      get { return lbxValues.SelectedIndices; }
    }

    /// <summary>
    /// Sets selection on given <paramref name="index"/>.
    /// </summary>
    public void SetSelected(int index, bool selected) {
      lbxValues.SetSelected(index, selected);
    }

    /// <summary>
    /// Gets item on given <paramref name="index"/>.
    /// </summary>
    /// <returns>Returns ListBoxItem.</returns>
    public ImageListBoxItem GetItem(int index) {
       return (ImageListBoxItem)lbxValues.GetItem(index);
    }

    /// <summary>
    /// Begins data update.
    /// </summary>
    public void BeginUpdate() {
      lbxValues.BeginUpdate();
    }

    /// <summary>
    /// Ends data update.
    /// </summary>
    public void EndUpdate() {
      lbxValues.EndUpdate();
    }

    /// <summary>
    /// Loads items from list.
    /// </summary>
    /// <param name="value">List from witch items load.</param>
    public void SetValues(IList<ImageListBoxItem> value) {
      if (value != null) {
        // Copying into a new array means later changes to the caller's list do not alter the shown
        // items.
        ImageListBoxItem[] items = new ImageListBoxItem[value.Count];
        value.CopyTo(items, 0);
        lbxValues.DataSource = items;
      }
      else
        lbxValues.DataSource = null;

      // Reapplies the current filter to the new data and refreshes the status counts before the
      // first item is selected.
      UpdateFilter();

      if (lbxValues.ItemCount > 0)
        lbxValues.SelectedIndex = 0;
    }

    /// <summary>
    /// Unselect all items.
    /// </summary>
    public void ClearSelected() {
      lbxValues.UnSelectAll();
      // Clears the single-selection index as well, so no item stays current after the
      // multi-selection is cleared.
      lbxValues.SelectedIndex = -1;
    }

    /// <summary>
    /// Clears data from control.
    /// </summary>
    public void Clear() {
      lbxValues.DataSource = null;
    }

    /// <summary>
    /// Updates filter control.
    /// </summary>
    public void UpdateFilter() {
      // SetValues always stores an array, which implements IList<ImageListBoxItem>, so the cast
      // holds for data set through it.
      IList<ImageListBoxItem> items = this.lbxValues.DataSource == null ?
        null : (IList<ImageListBoxItem>)this.lbxValues.DataSource;

      // With no data the filter box is disabled and the status shows the no-objects text.
      if (items != null && items.Count > 0) {
        // True when there is no filter text; the clear button is enabled only when there is some.
        bool isFilterSet = String.IsNullOrEmpty(filter);
        cbFilter.Enabled = true;
        cbFilter.Properties.Buttons[0].Enabled = !isFilterSet;
        Color newBackColor = SystemColors.Window;
        lbxValues.SetFilter(filter);
        // Red is used only when a non-empty filter leaves nothing: with 10 items and a filter
        // matching none, ItemCount is 0, the box turns red and the status is formatted with 0 and
        // 10.
        if (lbxValues.ItemCount == 0) {
          if (this.cbFilter.Properties.Buttons[0].Enabled)
            newBackColor = invalidFilterColor;
        }
        cbFilter.BackColor = newBackColor;

        edStatus.Text =
          String.Format(CultureInfo.CurrentCulture,
            StringsRes.FilteredObjects, lbxValues.ItemCount, items.Count);
      } else {
        cbFilter.Enabled = false;
        edStatus.Text = ControlsSR.NoObjects;
      }
      // Keeps both buttons the same color as the edit box, so the red or window color covers the
      // whole field.
      cbFilter.Properties.Buttons[0].Appearance.BackColor = cbFilter.BackColor;
      cbFilter.Properties.Buttons[1].Appearance.BackColor = cbFilter.BackColor;
    }

    /// <summary>
    /// Make selected item visible on control.
    /// </summary>
    public void MakeSelectedItemVisible() {
      lbxValues.MakeItemVisible(lbxValues.SelectedIndex);
    }

    #region AdjustControls
    /// <summary>
    /// Adjusts positions and sizes of the child controls.
    /// </summary>
    protected override void AdjustControls() {
      base.AdjustControls();
      // Puts the filter box 8 pixels right of the label and stretches it to the control's right
      // edge.
      cbFilter.Left = lbFilter.Width + 8;
      cbFilter.Width = this.Width - cbFilter.Left;
      if (WinUtils.SystemHasLargeFonts) {
        lbxValues.Width = edStatus.Width;
        // With large fonts the list is sized to reach the status box: for a status top of 356 and
        // list top of 0 the height is 357, overlapping by one pixel.
        lbxValues.Height = edStatus.Top - lbxValues.Top + 1;
      }
    }
    #endregion AdjustControls

    private void OnEditValueChanged() {
      UpdateFilter();
    }

    #region Component Designer generated code
    private void InitializeComponent() {
      lbFilter = new System.Windows.Forms.Label();
      cbFilter = new MRUEdit();
      lbxValues = new ImageListBox();
      edStatus = new TextEdit();
      btClearFilter = new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete);
      this.SuspendLayout();
      lbxValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      lbxValues.HorizontalScrollbar = true;
      lbxValues.Location = new System.Drawing.Point(0, 0);
      lbxValues.Name = "lbxValues";
      lbxValues.Size = new System.Drawing.Size(300, 357);
      lbxValues.TabIndex = 0;
      edStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      edStatus.BackColor = System.Drawing.SystemColors.Info;
      edStatus.Enabled = false;
      edStatus.ForeColor = System.Drawing.Color.Black;
      edStatus.Location = new System.Drawing.Point(0, 356);
      edStatus.Name = "edStatus";
      edStatus.Size = new System.Drawing.Size(300, 20);
      edStatus.TabIndex = 1;
      lbFilter.AutoSize = true;
      lbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      lbFilter.FlatStyle = System.Windows.Forms.FlatStyle.System;
      lbFilter.Location = new System.Drawing.Point(0, 384);
      lbFilter.Name = "lbFilter";
      lbFilter.TabIndex = 2;
      lbFilter.Text = "&Filter:";
      cbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      cbFilter.Enabled = false;
      cbFilter.Location = new System.Drawing.Point(50, 380);
      cbFilter.Name = "cbFilter";
      cbFilter.EnterMoveNextControl = false;
      cbFilter.Size = new System.Drawing.Size(300, 20);
      cbFilter.TabIndex = 3;
      cbFilter.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      cbFilter.Properties.ValidateOnEnterKey = true;
      cbFilter.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
      cbFilter.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.None;
      cbFilter.Properties.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
      cbFilter.Properties.Buttons.Clear();
      cbFilter.Properties.Buttons.Add(
            btClearFilter);
      cbFilter.Properties.Buttons.Add(
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown));
      cbFilter.Properties.ActionButtonIndex = 1;
      cbFilter.Properties.ImmediatePopup = false;
      cbFilter.Properties.MaxItemCount = 20;
      cbFilter.EditValueChanged += new System.EventHandler(cbFilter_EditValueChanged);
      cbFilter.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(Properties_ButtonClick);
      cbFilter.Properties.Leave += new System.EventHandler(Properties_Leave);
      btClearFilter.Enabled = false;
      btClearFilter.ToolTip = "Clear Filter";
      this.ClientSize = new System.Drawing.Size(300, 400);
      this.Controls.Add(cbFilter);
      this.Controls.Add(lbxValues);
      this.Controls.Add(edStatus);
      this.Controls.Add(lbFilter);
      this.Name = "FilterImageListBox";
      this.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    private void InitializeStrings() {
      btClearFilter.ToolTip = ControlsRes.FilterImageListBox_btClearFilter_ToolTip;
      this.lbFilter.Text = ControlsRes.FilterImageListBox_lbFilter_Text;
    }

    #region Event Handlers

    private void cbFilter_EditValueChanged(object sender, System.EventArgs e) {
      // Cleared text gives null, which UpdateFilter treats as no filter.
      filter = cbFilter.EditValue as String;
      OnEditValueChanged();
    }

    private void Properties_Leave(object sender, EventArgs e) {
      // Forces validation of the typed text when focus leaves the box.
      cbFilter.DoValidate();
    }

    private void Properties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) {
      if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) {
        // Setting EditValue to null raises EditValueChanged, so the filter is dropped and the full
        // list returns.
        cbFilter.EditValue = null;
      }
    }
    #endregion
  }
}
