/*
 * Wraps an SQL editor frame in a dialog whose OK and close paths decide whether the frame's edits
 * are committed to the model. The frame reports when a commit is possible, and a handler toggles
 * the Execute button, which runs the frame's preview command. If OK's commit fails, a one-shot
 * flag makes the next FormClosing cancel, so the dialog stays open. Closing with DialogResult
 * still Cancel while there are unsaved, committable edits asks Yes/No/Cancel: Cancel keeps the
 * dialog, Yes commits and No discards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.ServiceManager;
using EntityDeveloper;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    internal class ApplyChangesForm : ComponentEditorForm
    {
        public ApplyChangesForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The Execute button is aligned to the OK button's row and size here, after
        /// InitializeComponent has created it.
        /// </summary>
        public ApplyChangesForm(SqlEditorFrame editorFrame) : base(editorFrame, false)
        {
            this.editorFrame = editorFrame;
            this.InitializeComponent();
            editorFrame.AddEnabledCommitHandler(new EnabledCommitEventHandler(this.EnabledCommitChanged));
            this.executeButton.Click += editorFrame.PreviewCommand;
            this.executeButton.Top = btOK.Top;
            this.executeButton.Size = btOK.Size;
            this.cancelClosing = false;
            base.HelpKeyword = editorFrame.HelpKeyword;
        }

        private void EnabledCommitChanged(object sender, EnabledAcceptEventArgs e)
        {
            this.executeButton.Enabled = e.Enabled;
        }

        /// <summary>
        /// The cancelClosing flag is cleared as it is consumed, so only the close that
        /// OkButtonClick triggered is blocked. The prompt only appears for a Cancel result, because
        /// a successful ApplyChanges has already set OK.
        /// </summary>
        private void FormClosingHandler(object sender, FormClosingEventArgs e)
        {
            if (this.cancelClosing)
            {
                this.cancelClosing = false;
                e.Cancel = true;
                return;
            }
            if (this.editorFrame.IsModified() && btOK.Enabled && base.DialogResult == DialogResult.Cancel)
            {
                int num = Messages.ShowCustomMessage(Windows.DialogOwner, "Apply changes to model?", "Entity Developer", new string[]
                {
                    "Yes",
                    "No",
                    "Cancel"
                }, 1, 2, MessageBoxIcon.Question);
                // Button indexes follow the label array: 0 Yes, 1 No, 2 Cancel. No falls through
                // and lets the form close without committing.
                if (num == 2)
                {
                    e.Cancel = true;
                    return;
                }
                if (num == 0 && !this.ApplyChanges())
                {
                    e.Cancel = true;
                }
            }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            if (this.editorFrame.IsModified() && !this.ApplyChanges())
            {
                this.cancelClosing = true;
            }
        }

        /// <summary>
        /// Returns true when the dialog may close. A normal commit sets OK. If the commit throws,
        /// the error is shown and the user picks Yes (save to the model anyway, OK), No (close with
        /// DialogResult.No) or Cancel (false, stay open). A commit that returns false without
        /// throwing returns false and leaves DialogResult unchanged.
        /// </summary>
        private bool ApplyChanges()
        {
            bool flag = false;
            try
            {
                flag = this.editorFrame.TryCommit();
                if (flag)
                {
                    base.DialogResult = DialogResult.OK;
                }
            }
            catch (Exception data)
            {
                Messages.ShowError(Windows.DialogOwner, data);
                int num = Messages.ShowCustomMessage(Windows.DialogOwner, "Do you really want to apply changes to the model?", base.Text, new string[]
                {
                    "Yes",
                    "No",
                    "Cancel"
                }, 2, 2, MessageBoxIcon.Question);
                if (num != 2)
                {
                    flag = true;
                    if (num == 0)
                    {
                        this.editorFrame.SaveToModel();
                        base.DialogResult = DialogResult.OK;
                    }
                    if (num == 1)
                    {
                        base.DialogResult = DialogResult.No;
                    }
                }
            }
            return flag;
        }

        private void FormShown(object sender, EventArgs e)
        {
            this.editorFrame.FocusEditor();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.executeButton = new Button();
            base.SuspendLayout();
            btOK.Click += this.OkButtonClick;
            this.executeButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.executeButton.Location = new Point(4, 273);
            this.executeButton.Name = "btExecute";
            this.executeButton.Size = new Size(75, 23);
            this.executeButton.TabIndex = 103;
            this.executeButton.Text = "E&xecute";
            this.executeButton.UseVisualStyleBackColor = true;
            base.Controls.Add(this.executeButton);
            base.Name = "SqlEditorForm";
            base.HelpButton = true;
            base.Shown += this.FormShown;
            base.FormClosing += this.FormClosingHandler;
            base.Controls.SetChildIndex(this.executeButton, 0);
            base.Controls.SetChildIndex(btOK, 0);
            base.ResumeLayout(false);
        }

        private SqlEditorFrame editorFrame;

        private bool cancelClosing;

        private IContainer components;

        private Button executeButton;
    }
}
