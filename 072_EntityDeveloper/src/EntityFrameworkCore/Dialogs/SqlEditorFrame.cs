/*
 * Base frame for editing SQL text. It tracks whether the text was modified and notifies
 * subscribers whether committing should be enabled. Initialize, shared by both constructors,
 * creates the designer RichTextBox and, outside design mode, passes that field by ref to
 * DocumentUtils.CreateCodeEditor to set up the SQL code editor. It then hooks the Enter handler.
 * Commit and UpdateModel are overridable hooks that do nothing in this base class. PreviewQuery
 * runs the current text as a select through the model's vendor connection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using EntityDeveloper.EditorDialogs;
using Devart.Shell;
using EntityDeveloper.NetShell;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{

	internal class SqlEditorFrame : BaseDialogFrame
	{
		/// <summary>
		/// True by default from Initialize; subclasses change it with SetEmptyQueryAllowed.
		/// </summary>
		protected bool allowEmptyQuery;
		private bool modified;

		/// <summary>
		/// A multicast delegate built by hand through the Add and Remove methods below.
		/// </summary>
		private EnabledCommitEventHandler enabledCommitHandler;

        private IContainer components;
		protected Control sqlTextBox;

		public SqlEditorFrame(string caption)
			: base(caption)
		{
			this.Initialize();
		}

		public SqlEditorFrame()
			: base()
		{
			this.Initialize();
		}

		private void Initialize()
		{
			allowEmptyQuery = true;
			this.SetModified(false);

			this.InitializeComponent();

			// In the designer the plain RichTextBox stays in place.
			if (!DesignMode)
			{
				DocumentUtils.CreateCodeEditor(ref this.sqlTextBox, NetShell.ParserType.Sql, new EventHandler<TextChangedEventArgs>(this.OnSqlTextChanged));
			}

			// Hooked after the code editor is set up, so the handler attaches to whatever control
			// sqlTextBox refers to at that point.
			this.sqlTextBox.Enter += new EventHandler(this.OnSqlTextBoxEnter);
		}

		/// <summary>
		/// Has the EventHandler shape so it can be wired to a button. A missing vendor is reported
		/// and nothing runs. Otherwise the connection is opened if needed and the editor text
		/// becomes the select command of a data adapter from the provider factory. Any exception is
		/// shown as an error, and the wait indicator is stopped in every case.
		/// </summary>
		public void PreviewQuery(object sender, EventArgs e)
		{
			if (Services.GetVendor(this.Model) == null)
			{
				Messages.ShowError(Windows.DialogOwner, "No connection or connection invalid.");
				return;
			}
			Wait.Start();
			try
			{
				if (Services.GetVendor(this.Model).Connection.State != ConnectionState.Open)
				{
					Services.GetVendor(this.Model).Open();
				}
				System.Data.Common.DbCommand command = Services.GetVendor(this.Model).Connection.CreateCommand();
				command.CommandText = this.sqlTextBox.Text;
				System.Data.Common.DbDataAdapter adapter = Services.GetVendor(this.Model).ProviderFactory.CreateDataAdapter();
				adapter.SelectCommand = command;
				new CommandPreviewForm(adapter, this.DialogText).ShowDialogIfDataExists();
			}
			catch (Exception ex)
			{
				Messages.ShowError(Windows.DialogOwner, ex);
			}
			finally
			{
				Wait.Stop();
			}
		}

		/// <summary>
		/// Commits changes to the Model
		/// </summary>
		public virtual bool Commit()
		{
			// The base accepts without touching the model.
			return true;
		}
		/// <summary>
		/// Update Model with Frame-specific changes
		/// </summary>
		public virtual void UpdateModel()
		{
		}

		public EntityContextModel GetEntityContextModel()
		{
			// The cast throws if the model is of another type.
			return (EntityContextModel)this.Model;
		}

		public bool IsEmptyQueryAllowed()
		{
			return allowEmptyQuery;
		}

		public void SetEmptyQueryAllowed(bool value)
		{
			allowEmptyQuery = value;
		}

		protected void SetModified(bool value)
		{
			modified = value;
		}

		public virtual bool IsModified()
		{
			return modified;
		}

		protected virtual void OnSqlTextChanged(object sender, EventArgs e)
		{
			// The base marks the frame modified on any change, including the null-sender call from
			// FocusEditor.
			this.SetModified(true);
		}

		public void FocusEditor()
		{
			// Runs the change handler first so subscribers learn the current commit state when the
			// editor gets focus.
			this.OnSqlTextChanged(null, null);
			this.sqlTextBox.Focus();
		}

		private void OnSqlTextBoxEnter(object sender, System.EventArgs e)
		{
			// Text made only of whitespace is cleared on focus; text that is already empty is left
			// alone.
			if (this.sqlTextBox.Text != string.Empty)
			{
				if (this.sqlTextBox.Text.Trim() == string.Empty)
				{
					this.sqlTextBox.Text = string.Empty;
				}
			}
		}

		public void AddEnabledCommitHandler(EnabledCommitEventHandler handler)
		{
			// Combine with a null field returns the handler itself, so the first subscription
			// needs no special case.
			enabledCommitHandler = System.Delegate.Combine(enabledCommitHandler, handler) as EnabledCommitEventHandler;
		}

		public void RemoveEnabledCommitHandler(EnabledCommitEventHandler handler)
		{
			enabledCommitHandler = System.Delegate.Remove(enabledCommitHandler, handler) as EnabledCommitEventHandler;
		}

		protected virtual void RaiseEnabledCommit(bool isEmpty)
		{
			if (enabledCommitHandler != null)
			{
				// Subscribers receive !isEmpty, so empty text disables committing.
				enabledCommitHandler(this, new EnabledAcceptEventArgs(!isEmpty));
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sqlTextBox = new RichTextBox();

			this.SuspendLayout();
			// 
			// sqlTextBox
			// 
			this.sqlTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sqlTextBox.Location = new System.Drawing.Point(0, 0);
			this.sqlTextBox.Name = "sqlTextBox";
			this.sqlTextBox.Size = new System.Drawing.Size(465, 338);
			this.sqlTextBox.TabIndex = 6;
			this.sqlTextBox.Text = "";
			this.sqlTextBox.TextChanged += new EventHandler(this.OnSqlTextChanged);
			// 
			// SqlEditorFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.sqlTextBox);
			this.Name = "SqlEditorFrame";
			this.Size = new System.Drawing.Size(465, 350);
			this.ResumeLayout(false);

        }
        #endregion
    }
}
