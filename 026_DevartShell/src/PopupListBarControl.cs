/*
 * A list box hosted in a popup list bar, filled from an IListCommand, that invokes the command
 * when an item is clicked. It implements the list-box interface directly instead of deriving from
 * BarControlBase. Caption and caption visibility are only stored, shortcut and tooltip are fixed
 * no-ops, and Position is always -1. UpdateState refills the list from the command's items, sizes
 * the popup container to the list's visible height, and preselects the first item.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell
{
  internal class PopupListBarControl : ICommandBarListBox
  {
    protected IInternalCommandBar parentBar;
    protected CommandBarControlType type;
    private ListBoxInfoControl nativeListBox;
    private IListCommand command;
    private string caption;
    private bool showCaption;

    public PopupListBarControl(IInternalCommandBar parentBar, CommandBarControlType type, IListCommand command)
    {
      this.command = command;
      this.parentBar = parentBar;
      this.type = type;
      nativeListBox = new ListBoxInfoControl();
      // Undo mode is switched on only for the command named "UndoListPopup".
      nativeListBox.Undo = command.Name == "UndoListPopup";
      
      nativeListBox.Dock = DockStyle.Fill;
      nativeListBox.ItemClick += new EventHandler(nativeListBox_ItemClick);
    }

    public ListBoxInfoControl NativeListBox
    {
      get { return nativeListBox; }
    }

    public void UpdateState()
    {
      // The list is cleared first, so each refill mirrors the command's items exactly.
      nativeListBox.Items.Clear();
      
      foreach (string item in command.Items)
        nativeListBox.Items.Add(item);
      
      (((PopupListBar)parentBar).NativeItem as PopupControlContainer).Height = nativeListBox.VisibleHeight;

      SelectedIndex = 0;
    }

    #region ICommandBarControl Members

    public string Caption
    {
      get { return caption; }
      set { caption = value; }
    }

    public bool CaptionVisible
    {
      get { return showCaption; }
      set { showCaption = value; }
    }

    public ICommand Command
    {
      get { return command; }
    }

    public bool Enabled
    {
      get { return nativeListBox.Enabled; }
      set { nativeListBox.Enabled = value; }
    }

    public int Position
    {
      get { return -1; }
      // The popup list has no position, so the getter returns -1 and the setter always throws.
      set { throw new InvalidOperationException("Position changing is not allowed."); }
    }

    public IShortcutTableEntry Shortcut
    {
      // This control has no shortcut or tooltip; reads return null and "", and writes are
      // discarded.
      get { return null; }
      set { }
    }

    public string ToolTip
    {
      get { return ""; }
      set { }
    }

    public CommandBarControlType Type
    {
      get { return type; }
    }

    public bool Visible
    {
      get
      {
        return nativeListBox.Visible;
      }
      set
      {
        nativeListBox.Visible = value;
      }
    }

    #endregion

    #region ICommandBarControl Members


    public ICommandBar ParentBar
    {
      get { return parentBar; }
    }

    #endregion

    #region ICommandBarListBox Members

    public string this[int index]
    {
      get
      {
        return (string)nativeListBox.Items[index];
      }
      set { nativeListBox.Items[index] = value; }
    }

    public int ItemCount
    {
      get { return nativeListBox.Items.Count; }
    }

    public int SelectedIndex
    {
      get { return nativeListBox.SelectedIndex; }
      set { nativeListBox.SelectedIndex = value; }
    }

    public int Width
    {
      get { return nativeListBox.Width; }
      set { nativeListBox.Width = value; }
    }

    public int AddItem(string item)
    {
      return nativeListBox.Items.Add(item);
    }

    public void ClearItems()
    {
      nativeListBox.Items.Clear();
    }

    public void RemoveItem(int index)
    {
      nativeListBox.Items.RemoveAt(index);
    }

    #endregion

    private void nativeListBox_ItemClick(object sender, EventArgs e)
    {
      // A click passes this control to the parent bar, which invokes the command with the current
      // selection.
      parentBar.InvokeCommand(this);
    }
  }
}
