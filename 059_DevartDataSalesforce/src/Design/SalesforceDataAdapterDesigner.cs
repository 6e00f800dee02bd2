/*
 * Design-time support for SalesforceDataAdapter. The designer plugs the Salesforce command,
 * command builder and editor form into the shared base, watches the adapter's four command
 * properties for changes and turns off the DataSet wizard. The editor form adapts the shared
 * adapter editor to Salesforce. Refreshing fields and schema names are off, quoting is on, stored
 * procedures are not described, and whole names are quoted through SalesforceHelper.
 */
namespace Devart.Data.Salesforce.Design
{
	using System.Data;
	using System.Data.Common;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Reflection;
	using Common;
	using Common.Design;
	using Design;
	
	internal class SalesforceDataAdapterDesigner: Devart.Common.Design.DataAdapterDesignerBase
	{
		protected override Form CreateDataAdapterEditorForm()
		{
			return new Devart.Data.Salesforce.Design.SalesforceDataAdapterEditorForm();
		}

		protected override object CreateCommandBuilder(object dataAdapter)
		{
			return new SalesforceCommandBuilder((SalesforceDataAdapter)dataAdapter);
		}

		protected override IDbCommand CreateCommand()
		{
			return new SalesforceCommand();
		}

		/// <summary>
		/// Assembly-qualified type name built from this assembly's full name, so the helper type is
		/// resolved from the same assembly as this designer.
		/// </summary>
		protected override string DswHelperServiceFullName
		{
			get	{ return "Devart.Data.Salesforce.Design.SalesforceDswHelperService, " + this.GetType().Assembly.FullName; }
		}

		private ComponentEventMonitor dataMonitor;

		/// <summary>
		/// Registers change monitoring on ccs for the four command properties. DeclaredOnly limits
		/// each lookup to properties declared on SalesforceDataAdapter itself, so GetProperty
		/// returns null for any property that is only inherited. The static Utils.DesignMode flag
		/// is also set.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			dataMonitor = Devart.Common.Design.ComponentEventMonitor.RegisterEvent(ccs, typeof(SalesforceDataAdapter), false,
				new PropertyInfo[] { 
					typeof(SalesforceDataAdapter).GetProperty("SelectCommand", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
					typeof(SalesforceDataAdapter).GetProperty("InsertCommand", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
					typeof(SalesforceDataAdapter).GetProperty("UpdateCommand", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
					typeof(SalesforceDataAdapter).GetProperty("DeleteCommand", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				});
			Utils.DesignMode = true;
		}	

		protected override bool DataSetWizardSupport
		{
			get
			{
				return false;
			}
		}
	}
	
	internal class SalesforceDataAdapterEditorForm: DataAdapterEditorForm
	{
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// All three constructors do the same steps in the same order: build the inherited
		/// controls, create a SalesforceCommandBuilder, then attach it to localDataAdapter. The
		/// cast requires localDataAdapter, set by the base, to be a SalesforceDataAdapter or null.
		/// </summary>
		public SalesforceDataAdapterEditorForm(bool addMode) : base(addMode)
		{
			InitializeComponent();
			commandBuilder = new SalesforceCommandBuilder();
			((SalesforceCommandBuilder)this.commandBuilder).DataAdapter = (SalesforceDataAdapter)localDataAdapter;
		}


		internal SalesforceDataAdapterEditorForm(DbDataTable dataTable): base(dataTable)
		{
			InitializeComponent();
			commandBuilder = new SalesforceCommandBuilder();
			((SalesforceCommandBuilder)this.commandBuilder).DataAdapter = (SalesforceDataAdapter)localDataAdapter;
		}

		public SalesforceDataAdapterEditorForm(): base()
		{
			InitializeComponent();
			commandBuilder = new SalesforceCommandBuilder();
			((SalesforceCommandBuilder)this.commandBuilder).DataAdapter = (SalesforceDataAdapter)localDataAdapter;
		}

		/// <summary>
		/// Refreshing is never allowed, and showWarning is ignored.
		/// </summary>
		protected override bool CheckAllowRefreshing(bool showWarning)
		{
			return false;
		}

		protected override bool RefreshingFieldsSupport
		{
			get { return false; }
		}

		protected override bool SchemaNameSupport
		{
			get { return false; }
		}

		protected override bool QuotingSupport
		{
			get { return true; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// The controls are inherited from the base form. This method only makes them visible, sets
		/// the table combo's item height and adds them to the form.
		/// </summary>
		private void InitializeComponent()
		{
			tabControl.SuspendLayout();
			this.SuspendLayout();
			//
			// tabControl
			//
			this.tabControl.Visible = true;
			//
			// btPreview
			//
			this.btPreview.Visible = true;
			//
			// dgFields
			//
			this.dgFields.Visible = true;
			//
			// chkDelete
			//
			this.chkDelete.Visible = true;
			//
			// chkUpdate
			//
			this.chkUpdate.Visible = true;
			//
			// chkInsert
			//
			this.chkInsert.Visible = true;
			//
			// cbTableName
			//
			this.cbTableName.ItemHeight = 13;
			this.cbTableName.Visible = true;

			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btPreview, this.tabControl, this.btCancel, this.btOK });
			this.Name = "SalesforceDataAdapterEditorForm";
			this.Text = "SalesforceDataAdapter Editor";
			tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		protected override IDbDataAdapter CreateDataAdapter()
		{
			return new SalesforceDataAdapter();
		}

		protected override IDbCommand CreateCommandComponent(string commandNameSuffix)
		{
			return new SalesforceCommand();
		}

		/// <summary>
		/// Does nothing for Salesforce commands.
		/// </summary>
		protected override void DescribeStoredProc(IDbCommand command)
		{
		}

		protected override CommandEditorForm CreateCommandEditorForm()
		{
			return new SalesforceCommandEditorForm();
		}

		/// <summary>
		/// Uses the CommandTextFrame from SalesforceShared, which drops the stored-procedure
		/// option, together with a Salesforce parameters frame.
		/// </summary>
		protected override void CreateFrames()
		{
			selectCommandTextFrame = new CommandTextFrame();
			selectParametersFrame = new SalesforceParametersFrame();
		}

		/// <summary>
		/// Quotes the whole name as one identifier, unlike CommandTextFrame.QuoteIfNeeded, which
		/// quotes each dot-separated part.
		/// </summary>
		protected override string QuoteIfNeeded(string name)
		{
			return SalesforceHelper.QuoteIdentifier(name);
		}
	}
}
