/*
 * A command-bar combo box backed by a DevExpress repository combo, using the MRU variant for the
 * recent-files type, and kept in sync with an IListCommand in both directions. PrepareForUpdate
 * pushes selection, highlight and text into the command before the command updates. UpdateState
 * and InternalUpdateState then pull items, highlight, selection and text back into the control.
 * User changes reach OnChange through Validating for editable types, or through
 * SelectedValueChanged and SelectedIndexChanged, and OnChange asks the parent bar to invoke the
 * command. The invokingCommand flag is shared by all these paths so that updates the code starts
 * itself do not invoke the command again or refill the list. During bar customization the control
 * is temporarily widened, captioned and enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Utils;
using System.Drawing;

namespace Devart.Shell
{
  internal sealed class CommandBarComboBox : BarControlBase, ICommandBarComboBox, ICommandBarListBox
  {
    private RepositoryItemComboBox nativeComboBox;
    /// <summary>
    /// Holds the requested width until the native item exists.
    /// </summary>
    private int width;
    private int selectedIndex;
    /// <summary>
    /// Values saved when customization starts and restored when it ends.
    /// </summary>
    private int oldWidth;
    private bool oldCaptionVisible;
    /// <summary>
    /// The item matching this value is left to default drawing with the bold drop-down font; all
    /// other items are painted with the normal font.
    /// </summary>
    private object highlightItem;
    private bool invokingCommand;
    private Font normalFont;

    public CommandBarComboBox(IInternalCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
      : base(parentBar, type, command, position)
    {
    }

    protected override void CreateBarItem()
    {
      // The recent-files type uses the MRU editor; every other type uses a plain combo.
      if (type == CommandBarControlType.MostRecentlyUsedFilesComboBox)
        nativeComboBox = new RepositoryItemMRUEdit();
      else
        nativeComboBox = new RepositoryItemComboBox();
      nativeComboBox.AutoComplete = AutoComplete;
      // Editable types report changes when validated; the others become non-editable lists that
      // report buffered value changes.
      if (type == CommandBarControlType.MostRecentlyUsedFilesComboBox ||
        type == CommandBarControlType.ComboBox)
        nativeComboBox.Validating += new CancelEventHandler(Validating);
      else
      {
        nativeComboBox.AllowFocused = false;
        nativeComboBox.TextEditStyle = TextEditStyles.DisableTextEditor;
        nativeComboBox.SelectedValueChanged += new EventHandler(SelectedValueChanged);
        nativeComboBox.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
      }
      nativeComboBox.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
      nativeComboBox.QueryPopUp += new CancelEventHandler(nativeComboBox_QueryPopUp);
      nativeComboBox.DrawItem += new ListBoxDrawItemEventHandler(comboBox_DrawItem);
      parentBar.BarManager.RepositoryItems.Add(nativeComboBox);
      parentBar.BarManager.StartCustomization += new EventHandler(StartCustomization);
      parentBar.BarManager.EndCustomization += new EventHandler(EndCustomization);

      BarEditItem item = new BarEditItem(parentBar.BarManager, nativeComboBox);
      item.Id = parentBar.BarManager.GetNewItemId();
      item.Tag = this;
      item.Name = command.Group + "." + command.Name;

      Width = width;
      CaptionVisible = showCaption;
      BarItem = item;

      // The normal font is saved before the drop-down font is made bold, so DrawItem can paint
      // non-highlighted items plainly.
      normalFont = nativeComboBox.Appearance.Font;
      WinUtils.FixFPU();
      nativeComboBox.AppearanceDropDown.Font = new Font(nativeComboBox.Appearance.Font.FontFamily,
        nativeComboBox.Appearance.Font.Size, FontStyle.Bold);
    }

    private BarEditItem ComboBox
    {
      get { return (BarEditItem)BarItem; }
    }

    private bool AutoComplete
    {
      get 
      { 
        // Autocomplete is on for the recent-files, drop-down list and combo box types.
        return type == CommandBarControlType.MostRecentlyUsedFilesComboBox ||
        type == CommandBarControlType.DropDownList || type == CommandBarControlType.ComboBox; 
      }
    }

    public object HighlightItem
    {
      get { return highlightItem; }
      set { highlightItem = value; }
    }

    private void InternalUpdateState(bool updateList)
    {
      IListCommand command = this.command as IListCommand;
      if (command == null)
        return;

      RepositoryItemComboBox nativeCombo = nativeComboBox;
      bool updateSelectionCommand = true;
      ComboBoxEdit editor = ComboBox.Manager.ActiveEditor as ComboBoxEdit;
      // While the user is editing this combo, the live editor's properties are updated, and
      // selection and text are left alone so the edit in progress is not overwritten.
      if (editor != null && ComboBox.Manager.ActiveEditItemLink.Item.Name == BarItem.Name)
      {
        nativeCombo = editor.Properties;
        updateSelectionCommand = false;
      }

      invokingCommand = true;
      try
      {
        if (updateList)
        {
          // Each item is inserted at the top without clearing, so command items [A, B] end up as
          // B, A above the existing entries.
          if (type == CommandBarControlType.MostRecentlyUsedFilesComboBox)
          {
            foreach (string item in command.Items)
              nativeCombo.Items.Insert(0, item);
          }
          else
          {
            // The list is rebuilt only if its length or any string differs, e.g. [a, b] against
            // [a, c] clears it and re-adds the items.
            bool clear = nativeCombo.Items.Count != command.Items.Count;
            if (!clear)
            {
              for (int i = 0; i < command.Items.Count; i++)
                if ((string)nativeCombo.Items[i] != command.Items[i])
                {
                  clear = true;
                  break;
                }
            }
            if (clear)
            {
              nativeCombo.Items.Clear();
              foreach (string item in command.Items)
                nativeCombo.Items.Add(item);
            }
          }

          HighlightItem = command.HighlightItem;
        }

        if (updateSelectionCommand)
        {
          // Drop-down lists sync by index; the other types sync by text.
          if (type == CommandBarControlType.DropDownList)
            SelectedIndex = command.SelectedIndex;
          else
            Text = command.Text;
        }
      }
      finally
      {
        invokingCommand = false;
      }
    }

    public override void PrepareForUpdate()
    {
      // Skipped while the control itself is driving the command, so those values are not
      // overwritten.
      if (invokingCommand)
        return;

      IListCommand command = this.command as IListCommand;
      if (command != null)
      {
        // A plain ComboBox does not ask for items here; its list is filled when it drops down, in
        // QueryPopUp.
        command.FillItems = type != CommandBarControlType.ComboBox;
        command.Items.Clear();
        command.SelectedIndex = SelectedIndex;
        command.HighlightItem = HighlightItem as string;
        command.Text = Text;
      }
    }

    public override void UpdateState(bool byDefault)
    {
      base.UpdateState(byDefault);

      // A default refresh clears the text; otherwise the list is refreshed, except that a plain
      // ComboBox syncs only its selection and text.
      if (byDefault)
        Text = "";
      else
        InternalUpdateState(type != CommandBarControlType.ComboBox);
    }

    #region Overrides

    public override bool CaptionVisible
    {
      get
      {
        if (barItem == null)
          return showCaption;
        else
          return ComboBox.PaintStyle != BarItemPaintStyle.Standard;
      }
      set
      {
        showCaption = value;
        if (barItem != null)
        {
          if (value)
            ComboBox.PaintStyle = BarItemPaintStyle.Caption;
          else
            ComboBox.PaintStyle = BarItemPaintStyle.Standard;
        }
      }
    }

    public override bool Visible
    {
      get
      {
        // On a toolbar, visibility maps to the enabled state, in the same way as on buttons.
        return parentBar.NativeItem is Bar ? Enabled : base.Visible;
      }
      set
      {
        if (parentBar.NativeItem is Bar)
        {
          if (!value)
            Enabled = false;
        }
        else
        {
          base.Visible = value;
        }
      }
    }

    #endregion

    #region ICommandBarListBox Members

    public string this[int index]
    {
      get
      {
        return (string)nativeComboBox.Items[index];
      }
      set { nativeComboBox.Items[index] = value; }
    }

    public int ItemCount
    {
      get { return nativeComboBox.Items.Count; }
    }

    public int SelectedIndex
    {
      get { return selectedIndex; }
      set 
      {
        // An out-of-range index blanks a drop-down list, but the index is stored as given, so the
        // getter can return values such as -1.
        if (value >= 0 && value < nativeComboBox.Items.Count)
          ComboBox.EditValue = nativeComboBox.Items[value];
        else if (type == CommandBarControlType.DropDownList)
          ComboBox.EditValue = "";
        selectedIndex = value;
      }
    }

    public string Text
    {
      get
      {
        // While this combo is being edited, the text comes from the active editor and not from the
        // stored edit value.
        ComboBoxEdit editor = ComboBox.Manager.ActiveEditor as ComboBoxEdit;
        if (editor != null && ComboBox.Manager.ActiveEditItemLink.Item.Name == BarItem.Name)
          return (string)editor.EditValue;
        else
          return (string)ComboBox.EditValue;
      }
      set
      {
        // This is a reference comparison, so the value is reassigned unless it is the very same
        // string instance.
        if (ComboBox.EditValue != (object)value)
          ComboBox.EditValue = value;
      }
    }

    #endregion

    #region ICommandBarComboBox Members

    public int Width
    {
      get
      {
        if (barItem == null)
          return width;
        else
          return ComboBox.Width;
      }
      set
      {
        width = value;
        if (barItem != null)
          ComboBox.Width = value;
      }
    }

    public int AddItem(string item)
    {
      // In a non-empty recent-files list the new item goes to the top and index 0 is returned;
      // otherwise it is appended.
      if (type == CommandBarControlType.MostRecentlyUsedFilesComboBox)
        if (nativeComboBox.Items.Count > 0)
        {
          nativeComboBox.Items.Insert(0, item);
          return 0;
        }
      return nativeComboBox.Items.Add(item);
    }

    public void ClearItems()
    {
      nativeComboBox.Items.Clear();
    }

    public void RemoveItem(int index)
    {
      nativeComboBox.Items.RemoveAt(index);
    }
    #endregion

    #region Event Handlers

    public event EventHandler Change;
    
    private void OnChange()
    {
      // For list commands, nothing is invoked and Change is not raised when the list is non-empty
      // and the text is unchanged; any other command is always invoked.
      if (!invokingCommand)
      {
        invokingCommand = true;
        try
        {
          if (command != null)
          {
            IListCommand listCommand = command as IListCommand;
            if (listCommand != null)
            {
              listCommand.SelectedIndex = SelectedIndex;
              listCommand.HighlightItem = HighlightItem as string;
              bool hasChange = ItemCount == 0 || listCommand.Text != Text;
              listCommand.Text = Text;
              if (!hasChange)
                return;
            }
            parentBar.InvokeCommand(this);
          }
        }
        finally
        {
          invokingCommand = false;
        }
        // Change is raised after the flag is reset, so handlers can trigger further updates.
        if (Change != null)
          Change(this, EventArgs.Empty);
      }
    }

    private void Validating(object sender, CancelEventArgs e)
    {
      OnChange();
    }

    private void SelectedValueChanged(object sender, EventArgs e)
    {
      // Acts only when an editor is active, which happens while the user interacts with the combo.
      if (ComboBox.Manager.ActiveEditor != null)
        OnChange();
    }

    private void StartCustomization(object sender, EventArgs e)
    {
      // Shows the caption, enables the combo and fixes its width at 90 while customizing, and
      // saves the previous width and caption state for restoring.
      oldWidth = ComboBox.Width;
      oldCaptionVisible = CaptionVisible;
      CaptionVisible = true;
      ComboBox.Enabled = true;
      ComboBox.Width = 90; 
    }

    private void EndCustomization(object sender, EventArgs e)
    {
      ComboBox.Width = oldWidth;
      CaptionVisible = oldCaptionVisible;
      // Enabled is restored from the command, not from the value it had before customization.
      ComboBox.Enabled = command.Enabled;
    }

    private void SelectedIndexChanged(object sender, EventArgs e)
    {
      if (ComboBox.Manager.ActiveEditor != null)
      {
        SelectedIndex = ((ComboBoxEdit)ComboBox.Manager.ActiveEditor).SelectedIndex;
        // A plain ComboBox invokes only for a real selection, so an index of -1 does nothing.
        if (type == CommandBarControlType.ComboBox && SelectedIndex > -1)
          OnChange();
      }
    }

    private void nativeComboBox_QueryPopUp(object sender, CancelEventArgs e)
    {
      // Refills the list just before it opens: the command's items are cleared, FillItems is set,
      // the parent bar refreshes the command, and the items are copied in.
      if (invokingCommand)
        return;

      ComboBoxEdit editor = ComboBox.Manager.ActiveEditor as ComboBoxEdit;
      if (editor != null)
        editor.SelectAll();

      IListCommand command = this.Command as IListCommand;
      if (command != null)
      {
        command.Items.Clear();
        command.FillItems = true;
        invokingCommand = true;
        try
        {
          parentBar.UpdateCommand(this);
          InternalUpdateState(true);
        }
        finally
        {
          // FillItems and the flag are reset even if the refresh throws.
          command.FillItems = false;
          invokingCommand = false;
        }
      }
    }

    private void comboBox_DrawItem(object sender, ListBoxDrawItemEventArgs e)
    {
      // Any item other than the highlighted one is painted here, with system colours for the
      // selected state and the text offset 2 pixels down.
      if (highlightItem == null || (e.Item != highlightItem && !e.Item.Equals(highlightItem)))
      {
        Brush background;
        Brush text;
        if (e.State == DrawItemState.Selected)
        {
          background = SystemBrushes.Highlight;
          text = SystemBrushes.HighlightText;
        }
        else
        {
          background = SystemBrushes.Window;
          text = SystemBrushes.WindowText;
        }

        e.Graphics.FillRectangle(background, e.Bounds);
        e.Graphics.DrawString(e.Item.ToString(), normalFont, text, e.Bounds.Left, e.Bounds.Top + 2);
        e.Handled = true;        
      }
    }

    #endregion
  }
}
