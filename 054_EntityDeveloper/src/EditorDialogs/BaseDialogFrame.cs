/*
 * A base user control for editor dialog pages. It holds the context model and resolves the
 * descriptor, action and dialog providers for that model from Services, each on first use and then
 * cached. It finds the ComponentEditorForm that hosts it by walking up its parent controls. Its
 * helpers set a model property by reflection from a text box and report rejected input. Subclasses
 * override AcceptChanges, Documentation and SetReadOnly, and Model must be set before any provider
 * property is first read.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Data;

namespace EntityDeveloper.EditorDialogs
{
	public class BaseDialogFrame : UserControlWithHelp
	{
		#region Fields

		private ContextModel contextModel;
		private ModelDescriptor modelDescriptor;
		private ModelActionProvider actionProvider;
		private ModelDialogProvider dialogProvider;
		private string dialogText;
		private ComponentEditorForm baseDialog;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructors

		public BaseDialogFrame()
		{
			InitializeComponent();
		}

		public BaseDialogFrame(string dText)
			: this()
		{
			DialogText = dText;
		}

		#endregion //Constructors

		#region Public Properties
		/// <summary>
		/// Walks up the Parent chain to the nearest ComponentEditorForm and caches it. While the
		/// control is not inside such a form the result is null, and null is not cached, so a later
		/// read searches again.
		/// </summary>
		public ComponentEditorForm GetBaseDialog
		{
			get
			{
				if (baseDialog != null)
					return baseDialog;

				Control control = Parent;
				while (control != null)
				{
					if (control is ComponentEditorForm)
					{
						baseDialog = control as ComponentEditorForm;
						break;
					}
					control = control.Parent;
				}

				return baseDialog;
			}
		}

		public string DialogText
		{
			get { return this.dialogText; }
			set { this.dialogText = value; }
		}

		#endregion //Public Properties

		#region Public Methods

		/// <summary>
		/// Subclasses override this to write the edited control values back into the model; the
		/// base version does nothing.
		/// </summary>
		public virtual void AcceptChanges()
		{
		}

		#endregion //Public Methods

		#region Helper Methods

		/// <summary>
		/// The message is a format string whose {0} receives propertyName, so "{0} is empty" with
		/// "Name" shows "Name is empty". The whole text is then selected so the user can retype it.
		/// </summary>
		protected void ShowWhenInvalid(TextBox tb, string message, string propertyName)
		{
			Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, string.Format(message, propertyName));
			tb.Select(0, tb.Text.Length);
		}

		/// <summary>
		/// Assigns after.Text to the public instance property named propertyName on obj by
		/// reflection. When the setter throws, the inner exception's message is used, and
		/// customText replaces the quoted property name, so 'Name' becomes 'Enum Name'. The text
		/// box is selected and focused before the exception is rethrown.
		/// </summary>
		protected void CheckPropertyFromTextBox(object obj, string propertyName, TextBox after, string customText = null)
		{
			try
			{
				Type ObjType = obj.GetType();
				PropertyInfo pi = ObjType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
				pi.SetValue(obj, after.Text, null);
			}
			catch (Exception e)
			{
				String expMessage = e.InnerException.Message;
				if (!string.IsNullOrEmpty(customText))
				{
					expMessage = expMessage.Replace("'" + propertyName + "'", "'" + customText + "'");
				}
				after.SelectAll();
				after.Focus();
				// The message is used as a format string, so a {0} in it receives the rejected
				// text.
				throw new EDApplicationException(String.Format(expMessage, after.Text));
			}
		}

		#endregion //Helper Methods

		#region Properties

		public ContextModel Model
		{
			get { return contextModel; }
			set { contextModel = value; }
		}

		/// <summary>
		/// Resolved for the current Model on first read and cached, so setting Model later does not
		/// re-resolve this or the two providers below.
		/// </summary>
		protected ModelDescriptor ModelDescriptor
		{
			get
			{
				if (modelDescriptor == null)
					modelDescriptor = Services.GetService<ModelDescriptor>(Model);
				return modelDescriptor;
			}
		}

		protected ModelActionProvider ActionProvider
		{
			get
			{
				if (actionProvider == null)
					actionProvider = Services.GetService<ModelActionProvider>(Model);
				return actionProvider;
			}
		}

		protected ModelDialogProvider DialogProvider
		{
			get
			{
				if (dialogProvider == null)
					dialogProvider = Services.GetService<ModelDialogProvider>(Model);
				return dialogProvider;
			}
		}

		#endregion //Properties

		#region IDocumentation Members

		public virtual Documentation Documentation
		{
			get { return null; }
		}

		/// <summary>
		/// Opens the documentation dialog only when a subclass supplies a Documentation object; the
		/// base property returns null.
		/// </summary>
		public virtual void ShowDocumentation()
		{
			if (this.Documentation != null)
			{
				Services.GetDialogProvider(Model).ShowDocumentationDialog(this.Documentation);
			}
		}

		#endregion IDocumentation Members

		#region IReadOnly Members

		public virtual void SetReadOnly()
		{
		}

		#endregion IReadOnly Members

		#region Component Designer generated code

		/// <summary>
		/// Disposes the designer components container before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Name = "BaseDialogFrame";
			this.ResumeLayout(false);
		}

		#endregion
	}

}
