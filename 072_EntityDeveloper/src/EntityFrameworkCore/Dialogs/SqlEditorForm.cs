/*
 * Hosts a SqlEditorFrame in a dialog and adds an Execute button that the frame enables, disables
 * and handles. Closing is guarded so that unsaved changes in the frame are either accepted,
 * discarded on request, or keep the dialog open. The frame is initialized only once the form is
 * shown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs {
  internal partial class SqlEditorForm : ComponentEditorForm {
    private SqlEditorFrame uControl;
    private Boolean abortClosing;

    #region Constructors
    public SqlEditorForm() {
      InitializeComponent();
    }

    public SqlEditorForm(SqlEditorFrame control)
      : base(control, false) {
      uControl = control;
      
      InitializeComponent();
      // The frame raises EnableExecute to toggle btExecute, and handles the button's clicks
      // itself.
      control.EnableExecute += new EntityDeveloper.EditorDialogs.EnabledCommitEventHandler(control_DisableExecute);
      btExecute.Click += new EventHandler(control.Execute_Click);
      // Puts Execute on the same row as OK, at the same size.
      btExecute.Top = btOK.Top;
      btExecute.Size = btOK.Size;
      abortClosing = false;
      HelpKeyword = control.HelpKeyword;
    }
    #endregion

    #region Control Events

    void control_DisableCommit(object sender, EnabledAcceptEventArgs args) {
      btExecute.Enabled = args.Enabled;
    }


    void control_DisableExecute(object sender, EnabledAcceptEventArgs args) {
      btExecute.Enabled = args.Enabled;
    }
    #endregion

    #region Form Event
    private void SqlEditorForm_FormClosing(object sender, FormClosingEventArgs e) {
      if (abortClosing) {
        abortClosing = false;
        e.Cancel = true;
        return;
      }
      // Prompts only when the dialog is closing with a Cancel result, the frame is modified and OK
      // is enabled. The returned index follows the button array: 2 (Cancel) keeps the dialog open,
      // 0 (Yes) keeps it open only if accepting fails, and 1 (No) closes without applying.
      if (uControl.Modified && btOK.Enabled && this.DialogResult == DialogResult.Cancel) {
        int btn = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, 
          "Apply changes to model?", "Entity Developer", 
          new string[] { "Yes", "No", "Cancel" }, 1, 2, MessageBoxIcon.Question);
        if (btn == 2) {
          e.Cancel = true;
          return;
        }
        if (btn == 0 && !TryAcceptChanges())
          e.Cancel = true;
      }
    }

    /// <summary>
    /// A failed accept sets abortClosing, so the next FormClosing is cancelled once and then
    /// cleared.
    /// </summary>
    private void btOK_Click(object sender, EventArgs e) {
      if (uControl.Modified && !TryAcceptChanges())
        abortClosing = true;
    }

    /// <summary>
    /// Returns true if the changes were accepted, or if the user chose Yes or No after an error.
    /// Cancel returns false. Yes forces the changes through with result OK, and No sets the result
    /// to No.
    /// </summary>
    private bool TryAcceptChanges() {
      bool result = false;
      try {
        result = uControl.AcceptChanges();
        if (result)
          this.DialogResult = DialogResult.OK;
      } catch (Exception exception) {
        Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, exception);
        int btn = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, 
          "Do you really want to apply changes to the model?", this.Text, 
          new string[] { "Yes", "No", "Cancel" }, 2, 2, MessageBoxIcon.Question);
        if (btn != 2) {
          result = true;
          if (btn == 0) {
            uControl.ForcedAcceptChanges();
            this.DialogResult = DialogResult.OK;
          }
          if (btn == 1)
            this.DialogResult = DialogResult.No;
        }
      }
      return result;
    }


    private void SqlEditorForm_Shown(object sender, EventArgs e) {
      uControl.Init();
    }
    #endregion
  }
}
