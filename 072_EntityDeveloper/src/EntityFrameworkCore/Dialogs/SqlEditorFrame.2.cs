/*
 * Supplies the shared base frame for SQL editing dialogs: a single text control filling the frame,
 * a modified flag, an EnableExecute event and a command that runs the text against the model's
 * connection. Outside design mode, the plain text box from the designer code is swapped for a code
 * editor that reports text changes to the virtual TextChanged handler. Derived frames override
 * AcceptChanges, ForcedAcceptChanges and TextChanged to store the text and update state.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Media;
using EntityDeveloper.EditorDialogs; 
using EntityDeveloper.NetShell;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.EntityFrameworkCore;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
    internal class SqlEditorFrame : EntityDeveloper.EditorDialogs.BaseDialogFrame
    {
        protected bool isNewInstance;
        private bool modified;

        private event EnabledCommitEventHandler enableExecute;

        public SqlEditorFrame(string dText)
            : base(dText)
        {
            this.Prepare();
        }

        public SqlEditorFrame()
        {
            this.Prepare();
        }

        private void Prepare()
        {
            // New frames start as new instances; a derived constructor can reset this through
            // IsNewInstance after the base constructor has run.
            this.isNewInstance = true;
            this.SetModified(false);

            this.InitializeComponent();

            if (!this.DesignMode) {
                // The control created by InitializeComponent is passed by reference and replaced
                // with the code editor, which calls TextChanged on every edit.
                DocumentUtils.CreateCodeEditor(ref this.sqlTextBox, ParserType.Basic, new EventHandler<TextChangedEventArgs>(TextChanged));
            }
            // The Enter handler is attached after the swap so that it lands on the control that is
            // finally shown.
            this.sqlTextBox.Enter += new EventHandler(sqlTextBox_Enter);
        }

        public void Execute_Click(object sender, EventArgs e)
        {
            if (Services.GetVendor(base.Model) == null) {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "No connection or connection invalid.");
                return;
            }

            // The wait indicator is stopped in the finally block, so it ends whether the query
            // succeeds or the error is shown.
            ServiceManager.Wait.Start();
            try {
                if (Services.GetVendor(base.Model).Connection.State != ConnectionState.Open)
                    Services.GetVendor(base.Model).Open();

                DbCommand command = Services.GetVendor(base.Model).Connection.CreateCommand();
                command.CommandText = this.sqlTextBox.Text;

                // The command runs through a data adapter from the vendor's provider factory,
                // which is passed to the preview form with the frame's title.
                DbDataAdapter adapter = Services.GetVendor(base.Model).ProviderFactory.CreateDataAdapter();
                adapter.SelectCommand = command;

                CommandPreviewForm cpv = new CommandPreviewForm(adapter, this.DialogText);
            cpv.ShowDialogIfDataExists();

            } catch (Exception ex) {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
            } finally {
                ServiceManager.Wait.Stop();
            }
        }

        public virtual bool AcceptChanges()
        {
            return true;
        }

        public virtual void ForcedAcceptChanges()
        {
        }

        public EntityContextModel EntityContextModel
        {
            // The model is cast on each read, so this property expects the frame's model to be an
            // EntityContextModel.
            get { return (EntityContextModel)base.Model; }
        }

        public bool IsNewInstance
        {
            get { return this.isNewInstance; }
            set { this.isNewInstance = value; }
        }

        protected void SetModified(bool modified)
        {
            this.modified = modified;
        }

        public virtual bool Modified
        {
            get { return this.modified; }
        }

        protected virtual void TextChanged(object sender, EventArgs e)
        {
            this.SetModified(true);
        }

        public void Init()
        {
            // Passing a null sender lets derived handlers refresh dependent state, such as Execute
            // availability, without treating the call as a user edit; the base handler still marks
            // the frame modified.
            this.TextChanged(null, null);
            this.sqlTextBox.Focus();
        }

        #region Events

        private void sqlTextBox_Enter(object sender, System.EventArgs e)
        {
            // Text made only of whitespace is cleared when the editor gains focus; empty text is
            // left untouched.
            if (this.sqlTextBox.Text != string.Empty && this.sqlTextBox.Text.Trim() == string.Empty)
                this.sqlTextBox.Text = string.Empty;

        }

        #endregion

        #region Paired Events

        public event EnabledCommitEventHandler EnableExecute
        {
            add { this.enableExecute += value; }
            remove { this.enableExecute -= value; }
        }

        protected virtual void OnDisableExecute(bool toDisable)
        {
            if (this.enableExecute != null) {
                // The flag is inverted for listeners, so toDisable true is sent as enabled false.
                this.enableExecute(this, new EnabledAcceptEventArgs(!toDisable));
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Typed as Control so the field can hold either the designer's text box or the code editor
        /// that replaces it.
        /// </summary>
        protected System.Windows.Forms.Control sqlTextBox = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.sqlTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout ();
			// 
			// sqlTextBox
			// 
			this.sqlTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sqlTextBox.Location = new System.Drawing.Point (0, 0);
			this.sqlTextBox.Name = "sqlTextBox";
			this.sqlTextBox.Size = new System.Drawing.Size (465, 338);
			this.sqlTextBox.TabIndex = 6;
			this.sqlTextBox.Text = "";
			this.sqlTextBox.TextChanged += new System.EventHandler (this.TextChanged);
			//
			// SqlEditorFrame
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.Controls.Add (this.sqlTextBox);
			this.Name = "SqlEditorFrame";
			this.Size = new System.Drawing.Size (465, 350);
			this.ResumeLayout (false);
        }
        #endregion
    }
}
