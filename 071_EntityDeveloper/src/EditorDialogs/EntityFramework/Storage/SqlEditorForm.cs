/*
 * Hosts a SqlEditorFrame in the base component editor dialog and adds an Execute button that calls
 * the frame's Execute_Click and is enabled or disabled by the frame's EnableExecute event. The
 * frame's Init runs only once the form has been shown. When OK is clicked and the frame is
 * modified, TryAcceptChanges applies the edits, and a failure sets abortClosing so the close that
 * follows is cancelled once. When the form closes with DialogResult Cancel while the frame is
 * modified and OK is enabled, the user is asked whether to apply the changes before the form goes
 * away.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EntityDeveloper;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    class SqlEditorForm : ComponentEditorForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btExecute;
        private SqlEditorFrame uControl;
        /// <summary>
        /// Set by btOK_Click when applying fails, then reset by the next FormClosing, which cancels
        /// just that one close.
        /// </summary>
        private bool abortClosing;

        #region Disposing
        #region Protected Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ))
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion Protected Methods
        #endregion Disposing

        /// <summary>
        /// Creates only the Execute button and the event hooks, since btOK comes from the base
        /// form; SetChildIndex brings both buttons to the front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            this.btExecute = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btExecute
            // 
            this.btExecute.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.btExecute.Location = new System.Drawing.Point(4, 273);
            this.btExecute.Name = "btExecute";
            this.btExecute.Size = new System.Drawing.Size(75, 23);
            this.btExecute.TabIndex = 103;
            this.btExecute.Text = "E&xecute";
            this.btExecute.UseVisualStyleBackColor = true;
            // 
            // SqlEditorForm
            // 
            this.Controls.Add(this.btExecute);
            this.Name = "SqlEditorForm";
            this.HelpButton = true;
            this.Shown += new System.EventHandler(this.SqlEditorForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SqlEditorForm_FormClosing);
            this.Controls.SetChildIndex(this.btExecute, 0);
            this.Controls.SetChildIndex(this.btOK, 0);
            this.ResumeLayout(false);
        }

        public SqlEditorForm()
        {
            InitializeComponent();
        }

        public SqlEditorForm(SqlEditorFrame control) : base(control, false)
        {
            this.uControl = control;
            InitializeComponent();
            control.EnableExecute += new EnabledCommitEventHandler(control_DisableExecute);
            btExecute.Click += new EventHandler(control.Execute_Click);
            // Overrides the designer's top of 273 and its 75x23 size so the button always lines up
            // with OK in the base layout.
            btExecute.Top = btOK.Top;
            btExecute.Size = btOK.Size;
            abortClosing = false;
            this.HelpKeyword = control.HelpKeyword;
        }

        #region Events Handlers

        private void control_DisableCommit(Object sender, EnabledAcceptEventArgs args)
        {
            btExecute.Enabled = args.Enabled;
        }

        private void control_DisableExecute(Object sender, EnabledAcceptEventArgs args)
        {
            btExecute.Enabled = args.Enabled;
        }

        private void SqlEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (abortClosing)
            {
                abortClosing = false;
                e.Cancel = true;
                return;
            }

            // Prompts only when closing with DialogResult Cancel, the frame is modified and OK is
            // enabled; a result of 2 keeps the form open, 0 applies the changes and keeps the form
            // open if that fails, and any other value closes without applying.
            if (this.uControl.Modified && btOK.Enabled && DialogResult == DialogResult.Cancel)
            {
                int result = Messages.ShowCustomMessage(Windows.DialogOwner, "Apply changes to model?",
                                                        "Entity Developer",
                                                        new string[] {"Yes", "No", "Cancel"},
                                                        1, 2, MessageBoxIcon.Question);

                if (result == 2)
                {
                    e.Cancel = true;
                }
                else if (result == 0)
                {
                    if (!this.TryAcceptChanges())
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// OK does not cancel the close itself; when applying fails it raises abortClosing for the
        /// following FormClosing.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            if (this.uControl.Modified)
            {
                if (!this.TryAcceptChanges())
                {
                    abortClosing = true;
                }
            }
        }

        /// <summary>
        /// If AcceptChanges returns false without throwing, this returns false and leaves
        /// DialogResult alone. After an exception: 2 returns false, 0 forces the changes through
        /// and sets OK, and 1 returns true with DialogResult No, so the form closes without
        /// applying.
        /// </summary>
        private bool TryAcceptChanges()
        {
            bool result = false;
            try
            {
                result = this.uControl.AcceptChanges();
                if (result)
                    DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Messages.ShowError(Windows.DialogOwner, ex);
                int resForceError = Messages.ShowCustomMessage(Windows.DialogOwner,
                    "Do you really want to apply changes to the model?", this.Text,
                    new string[] { "Yes", "No", "Cancel" }, 2, 2, MessageBoxIcon.Question);

                if (resForceError != 2)
                {
                    result = true;
                    if (resForceError == 0)
                    {
                        this.uControl.ForcedAcceptChanges();
                        DialogResult = DialogResult.OK;
                    }
                    if (resForceError == 1)
                    {
                        DialogResult = DialogResult.No;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Init is deferred until the form is visible, rather than being run in the constructor.
        /// </summary>
        private void SqlEditorForm_Shown(object sender, EventArgs e)
        {
            uControl.Init();
        }
        #endregion Events Handlers
    }
}
