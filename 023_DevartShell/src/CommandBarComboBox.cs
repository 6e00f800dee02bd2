/*
 * Presents an IListCommand as a DevExpress combo box, MRU edit or edit box on a command bar, and
 * keeps the command and the editor in step in both directions. Before the parent bar refreshes the
 * command, PrepareForUpdate copies the editor's index, highlight and text into it; UpdateState
 * then copies the command's items, highlight and text back through InternalUpdateState. User edits
 * flow through OnChange, which writes to the command and asks the parent bar to invoke it. The
 * invokingCommand flag is shared by these paths, so editor events fired during a sync do not start
 * another one. Opening the list refills the items from the command, and while the bar is
 * customized the control is temporarily widened, captioned and enabled.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell
{
  internal sealed class CommandBarComboBox : BarControlBase, ICommandBarComboBox, ICommandBarListBox, ICommandBarControl
  {
    private RepositoryItemComboBox nativeComboBox;
    private int width;
    /// <summary>
    /// Last value assigned through SelectedIndex; it is stored even when out of range, so it can
    /// hold -1 or an index past the list.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// Width and caption state saved by StartCustomization and restored by EndCustomization.
    /// </summary>
    private int oldWidth;
    private bool oldCaptionVisible;
    /// <summary>
    /// The item left to the drop-down's default bold drawing; comboBox_DrawItem repaints every
    /// other item in normalFont.
    /// </summary>
    private object highlightItem;
    /// <summary>
    /// True while the control pushes state to or pulls it from the command. PrepareForUpdate,
    /// OnChange and QueryPopUp return early while it is set, which stops editor change events from
    /// re-entering the sync.
    /// </summary>
    private bool invokingCommand = false;
    private Font normalFont;

    public CommandBarComboBox(IInternalCommandBar parentBar, CommandBarControlType type,
      ICommand command, int position)
      : base(parentBar, type, command, position)
    {
    }

    protected override void CreateBarItem()
    {
      if (type == CommandBarControlType.MRUEdit)
        nativeComboBox = new RepositoryItemMRUEdit();
      else
        nativeComboBox = new RepositoryItemComboBox();
      nativeComboBox.AutoComplete = AutoComplete;
      // Editable types commit on Validating; the selection-only types hide the text editor and
      // react to selection changes instead.
      if (type == CommandBarControlType.MRUEdit || type == CommandBarControlType.EditBox)
        nativeComboBox.Validating += new CancelEventHandler(Validating);
      else
      {
        nativeComboBox.AllowFocused = false; // so it will behave like standard comboBox
        nativeComboBox.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
        nativeComboBox.SelectedValueChanged += new EventHandler(SelectedValueChanged);
        nativeComboBox.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
      }
      if (type != CommandBarControlType.EditBox)
        nativeComboBox.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);
      nativeComboBox.QueryPopUp += new CancelEventHandler(nativeComboBox_QueryPopUp);
      nativeComboBox.DrawItem += new ListBoxDrawItemEventHandler(comboBox_DrawItem);

      // The repository item is registered with the BarManager, and the customization handlers are
      // attached to the manager before the BarEditItem is built on it.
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
      // normalFont keeps the regular font before the drop-down font becomes bold, so custom
      // drawing can show every non-highlighted item in the regular weight.
      normalFont = nativeComboBox.Appearance.Font;
      Devart.Shell.Utils.WinUtils.FixFPU();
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
        return type == CommandBarControlType.MRUEdit || type == CommandBarControlType.ComboBox ||
          type == CommandBarControlType.EditBox;
      }
    }

    //see ICommandBarComboBox docs
    public object HighlightItem
    {
      get { return highlightItem; }
      set { highlightItem = value; }
    }

    private void InternalUpdateState(bool updateList)
    {
      IListCommand cmd = command as IListCommand;
      if (cmd == null)
        return;
      RepositoryItemComboBox nativeComboBox = this.nativeComboBox;
      bool syncText = true;
      // While the user edits this very item, its live editor's Properties are updated instead of
      // the repository item, and the text is left alone so typing is not overwritten.
      ComboBoxEdit edit = ComboBox.Manager.ActiveEditor as ComboBoxEdit;
      if (edit != null && ComboBox.Manager.ActiveEditItemLink.Item.Name == BarItem.Name)
      {
        nativeComboBox = edit.Properties;
        syncText = false;
      }
      invokingCommand = true;
      try
      {
        if (updateList)
        {
          if (type == CommandBarControlType.MRUEdit)
          {
            // BarEditItem doesn't copy items from MRUEdit, so do it manually
            foreach (string item in cmd.Items)
              nativeComboBox.Items.Insert(0, item);
          }
          else
          {
            // The list is rebuilt only when the count or any string differs; three equal strings
            // in the same order leave the editor untouched.
            bool sync = (nativeComboBox.Items.Count != cmd.Items.Count);
            if (!sync)
              for (int i = 0; i < cmd.Items.Count; i++)
                if ((string)nativeComboBox.Items[i] != cmd.Items[i])
                {
                  sync = true;
                  break;
                }
            if (sync)
            {
              nativeComboBox.Items.Clear();
              foreach (string item in cmd.Items)
                nativeComboBox.Items.Add(item);
            }
          }

          HighlightItem = cmd.HighlightItem;
        }

        if (syncText)
        {
          // ComboBox takes its selection by index; MRUEdit and EditBox take free text.
          if (type == CommandBarControlType.ComboBox)
            SelectedIndex = cmd.SelectedIndex;
          else
            Text = cmd.Text;
        }
      }
      finally
      {
        invokingCommand = false;
      }
    }

    // see ICommandBarComboBox docs
    public override void PrepareForUpdate()
    {
      // Skipped while this control is itself syncing, so state that is being written into the
      // command is not overwritten with the editor's values.
      if (invokingCommand)
        return;
      IListCommand cmd = command as IListCommand;
      
      if (cmd != null)
      {
        // EditBox tells the command not to fill items, and the list is cleared so the command
        // supplies a fresh one.
        cmd.FillItems = (type != CommandBarControlType.EditBox);
        cmd.Items.Clear();
        cmd.SelectedIndex = SelectedIndex;
        cmd.HighlightItem = HighlightItem as string;
        cmd.Text = Text;
      }
    }

    public override void UpdateState(bool byDefault)
    {
      base.UpdateState(byDefault);

      // A default update blanks the text. Otherwise every type except EditBox refreshes its list,
      // and EditBox refreshes only its text.
      if (byDefault)
        Text = "";
      else
        InternalUpdateState(type != CommandBarControlType.EditBox);
    }
  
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
          if (value) ComboBox.PaintStyle = BarItemPaintStyle.Caption;
          else ComboBox.PaintStyle = BarItemPaintStyle.Standard;
      }
    }

    public override bool Visible
    {
      get
      {
        // On a toolbar, hiding becomes disabling, the same mapping the button control uses.
        if (parentBar.NativeItem is Bar)
          return Enabled;
        else
          return base.Visible;
      }
      set
      {
        if (parentBar.NativeItem is Bar)
        {
          if (!value)
            Enabled = false;
        }
        else base.Visible = value;
      }
    }

    public string this[int index] 
    {
      get
      {
        // The indexer, ItemCount, AddItem, ClearItems and RemoveItem act on the repository item's
        // list, not on an open editor's copy.
        return (string)nativeComboBox.Items[index];
      }
      set
      {
        nativeComboBox.Items[index] = value;
      }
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
        // For an out-of-range index, ComboBox clears the shown value to "" and other types keep
        // theirs; with three items, setting 5 shows "" but SelectedIndex still returns 5.
        if (value >= 0 && value < nativeComboBox.Items.Count)
          ComboBox.EditValue = nativeComboBox.Items[value];
        else if (type == CommandBarControlType.ComboBox)
          ComboBox.EditValue = "";
        selectedIndex = value;
      }
    }

    public string Text
    {
      get
      {
        // While this item's editor is active, its EditValue holds the text being typed, which the
        // BarEditItem has not yet received.
        ComboBoxEdit edit = ComboBox.Manager.ActiveEditor as ComboBoxEdit;
        if (edit != null && ComboBox.Manager.ActiveEditItemLink.Item.Name == BarItem.Name)
          return (string)edit.EditValue;
        else
          return (string)ComboBox.EditValue;
      }
      set
      {
        // The comparison is by reference, so an equal but distinct string is still assigned.
        if (ComboBox.EditValue != (object)value)
          ComboBox.EditValue = value;
      }
    }

    public int Width
    {
      get
      {
        // Before the item exists, the width is only stored, and CreateBarItem applies it.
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
      if (type == CommandBarControlType.MRUEdit)
      {
        // Because of a bug in BarEditItem, MRUEdit add new strings in the end.
        // So add it manualy
        if (nativeComboBox.Items.Count > 0)
        {
          nativeComboBox.Items.Insert(0, item);
          return 0;
        }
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

    public event EventHandler Change;

    private void OnChange()
    {
      if (!invokingCommand)
      {
        invokingCommand = true;
        try
        {
          if (command != null)
          {
            IListCommand cmd = command as IListCommand;
            if (cmd != null)
            {
              cmd.SelectedIndex = SelectedIndex;
              cmd.HighlightItem = HighlightItem as string;
              // The command is invoked only when the list is empty or the text differs from the
              // command's. Picking "foo" again when cmd.Text is already "foo" returns early, and
              // the finally block still clears the flag, but Change is not raised.
              bool noSnc = ItemCount == 0 || cmd.Text != Text;
              cmd.Text = Text;
              if (!noSnc)
                return;
            }
            parentBar.InvokeCommand(this);
          }
        }
        finally
        {
          invokingCommand = false;
        }
        // Change is raised after the flag is cleared, and also when no command is bound.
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
      // Acts only while the bar manager has an active editor.
      if (ComboBox.Manager.ActiveEditor != null)
        OnChange();
    }

    private void StartCustomization(object sender, EventArgs e)
    {
      oldWidth = ComboBox.Width;
      oldCaptionVisible = CaptionVisible;
      // Forcing the caption on, enabling the item and setting a 90-pixel width lets the control be
      // resized during customization; afterwards the saved width and caption are restored, and
      // Enabled is taken from the command.
      CaptionVisible = true;
      ComboBox.Enabled = true;//So user can resize it.
      ComboBox.Width = 90;
    }

    private void EndCustomization(object sender, EventArgs e)
    {
      ComboBox.Width = oldWidth;
      CaptionVisible = oldCaptionVisible;
      ComboBox.Enabled = command.Enabled;
    }

    private void SelectedIndexChanged(object sender, EventArgs e)
    {
      if (ComboBox.Manager.ActiveEditor != null)
      {
        // The live editor's index goes through the SelectedIndex setter, which also sets
        // EditValue.
        SelectedIndex = ((ComboBoxEdit)ComboBox.Manager.ActiveEditor).SelectedIndex;
        if (type == CommandBarControlType.EditBox && SelectedIndex > -1)
          OnChange();
      }
    }

    private void nativeComboBox_QueryPopUp(object sender, CancelEventArgs e)
    {
      if (invokingCommand)
        return;
      // Opening the list selects the typed text, then asks the command to fill its items.
      // FillItems is true only around UpdateCommand and the refresh, and the finally block resets
      // it together with the flag.
      ComboBoxEdit edit = ComboBox.Manager.ActiveEditor as ComboBoxEdit;
      if (edit != null)
        edit.SelectAll();
      IListCommand cmd = this.Command as IListCommand;
      if (cmd != null)
      {
        cmd.Items.Clear();
        cmd.FillItems = true;
        invokingCommand = true;
        try
        {
          parentBar.UpdateCommand(this);
          InternalUpdateState(true);
        }
        finally
        {
          cmd.FillItems = false;
          invokingCommand = false;
        }
      }
    }

    private void comboBox_DrawItem(object sender, ListBoxDrawItemEventArgs e)
    {
      // Matching is by reference first, then Equals. Non-highlighted items are painted with system
      // colors in normalFont, offset 2 pixels down, and marked handled.
      if (highlightItem == null || (e.Item != highlightItem && !e.Item.Equals(highlightItem)))
      {
        Brush BGColor, FontColor;
        if (e.State == DrawItemState.Selected)
        {
          BGColor = SystemBrushes.Highlight;
          FontColor = SystemBrushes.HighlightText;
        }
        else
        {
          BGColor = SystemBrushes.Window;
          FontColor = SystemBrushes.WindowText;
        }

        e.Graphics.FillRectangle(BGColor, e.Bounds);
        e.Graphics.DrawString(e.Item.ToString(), this.normalFont, FontColor,
          e.Bounds.Left, e.Bounds.Top + 2);
        e.Handled = true;
      }
    }
  }
}
