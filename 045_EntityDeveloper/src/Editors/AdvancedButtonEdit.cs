using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace EntityDeveloper.Editors
{
  /// <summary>
  /// Adds some important capabilities for button edit in comparison to the standard button edit.
  /// 
  /// 1. The Tab key cycles through the buttons assigned for the editor, Shift+Tab cycles backwards,
  /// and the Space key presses the button selected this way.
  /// 
  /// 2. The ClickDefaultButton method focuses the editor and clicks its first button.
  /// </summary>
  public class AdvancedButtonEdit : ButtonEdit
  {
    public AdvancedButtonEdit()
    {
      // -1 means no button is active and the text area has focus.
      _ActiveButton = -1;
    }

    /// <summary>
    /// Clicks the default button.
    /// </summary>
    public void ClickDefaultButton()
    {
      if (!Focused)
        Focus();

      ActiveButton = 0;
      Invalidate();
      // Throws if the editor has no buttons, since index 0 is read unconditionally.
      PerformClick(Properties.Buttons[0]);
    }

    // PROCESSING KEYBOARD. =========================================================================

    /// <summary>
    /// Processes a command key.
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="keyData"></param>
    /// <returns></returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // True when a button, not the text area, held keyboard focus before this key.
      bool wasActiveButtonOutFocus = ActiveButton >= 0;
      // change selection button with tab key
      if (keyData == Keys.Tab)
      {
        ActiveButton++;
        // Tabbing past the last button returns to -1, the text area, and the key is then not
        // consumed so focus can leave the editor.
        if (ActiveButton > Properties.Buttons.Count - 1)
          ActiveButton = -1;
        // Clears the text selection only when focus moves from the text onto the first button.
        if (!wasActiveButtonOutFocus && ActiveButton >= 0)
        {
          // do not change text selection if it was deselected otherwise
          // because ActiveButton value just has been changed from '-1' to '0'
          SelectionLength = 0;
        }
        Invalidate();
        // Consuming Tab only while a button is active keeps normal Tab navigation once the cycle
        // ends.
        return ActiveButton >= 0;
      }
      // cycle backwards through selected buttons by pressing Shift+Tab.
      if (keyData == (Keys.Tab | Keys.Shift))
      {
        ActiveButton--;
        // Shift+Tab from the text area stays at -1 and is passed on, so focus moves to the
        // previous control.
        if (ActiveButton < 0)
          ActiveButton = -1;
        if (wasActiveButtonOutFocus)
        {
          // if focus was out of a button, then after the ActiveButton
          // decreasing focus should get inside the button again - it is standard windows behavior
          this.SelectAll();
        }
        Invalidate();
        // Consumed only if a button was active before the key, so Shift+Tab from the text lets
        // focus leave.
        return wasActiveButtonOutFocus;
      }
      // press a button which has been selected by tab key
      if (keyData == Keys.Space && wasActiveButtonOutFocus)
      {
        // Index is valid here because a non-negative ActiveButton is always kept below
        // Buttons.Count.
        EditorButton activeButton = Properties.Buttons[ActiveButton];
        PerformClick(activeButton);
        return true;
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }
    // =============================================================================================

    #region Control overrides.

    protected override RepositoryItem CreateRepositoryItem()
    {
      // Swaps in the custom repository item so the editor's properties use the advanced type.
      return new AdvRepositoryItemButtonEdit(this);
    }

    #endregion Control overrides.

    #region Properties.

    internal int ActiveButton
    {
      get { return _ActiveButton; }
      private set { _ActiveButton = value; }
    }

    #endregion Properties.

    #region Fields.

    private int _ActiveButton;

    #endregion Fields.
  }
}
