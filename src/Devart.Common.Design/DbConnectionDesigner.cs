using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Devart.Common.Design
{
    // The designer of a provider's connection: its verb opens the connect form (the provider's, or the connection
    // string editor of its helper) and the new connection string goes into the connection as a component change.
    public abstract class DbConnectionDesigner : ConnectionDesigner, IServiceProvider
    {
        protected IComponentChangeService ccs;
        private DesignerVerbCollection verbs;

        protected DbConnectionDesigner()
        {
        }

        protected virtual ConnectionHelperService ConnectionHelperService
        {
            get { return (ConnectionHelperService)GetService(typeof(ConnectionHelperService)); }
        }

        // The designer gives the services of its component's site (and those it adds itself).
        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (verbs == null)
                {
                    verbs = new DesignerVerbCollection();
                    CreateVerbs(verbs);
                }
                return verbs;
            }
        }

        // Shows the licence state of the product (the provider's designer names its dialog).
        protected virtual void OnLicenseInformation(object sender, EventArgs e)
        {
        }

        protected virtual void CreateVerbs(DesignerVerbCollection verbs)
        {
            verbs.Add(new DesignerVerb("Connect...", delegate { Connect(); }));
        }

        public override void DoDefaultAction()
        {
            Connect();
        }

        // A form that edits the connection string; null when the form has already been shown and its result taken.
        protected virtual Form CreateConnectForm()
        {
            return ConnectionHelperService.CreateEditorForm(Component);
        }

        // Tells the host that the connection string of the component has changed.
        protected void ComponentChanged()
        {
            if (ccs != null)
                ccs.OnComponentChanged(Component, TypeDescriptor.GetProperties(Component)["ConnectionString"], null, null);
        }

        private void Connect()
        {
            try
            {
                Form form = CreateConnectForm();
                if (form == null)
                    return;
                using (form)
                    if (DesignDialogs.Show(Component.Site, form) == DialogResult.OK)
                    {
                        ComponentChanged();
                        ((DbConnection)Component).ConnectionString = ((ConnectionEditorForm)form).ConnectionString;
                    }
            }
            catch (Exception ex)
            {
                DesignDialogs.ShowError(Component.Site, ex);
            }
        }
    }

    // The editor of a connection's ConnectionString in the property grid: the helper's connection string editor.
    public class DbConnectionEditor : UITypeEditor
    {
        protected IServiceProvider serviceProvider;

        public virtual ConnectionHelperService ConnectionHelperService
        {
            get { return serviceProvider == null ? null : (ConnectionHelperService)serviceProvider.GetService(typeof(ConnectionHelperService)); }
        }

        protected IIdeProject Project
        {
            get { return serviceProvider == null ? null : (IIdeProject)serviceProvider.GetService(typeof(IIdeProject)); }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            serviceProvider = provider;
            using (ConnectionEditorForm form = ConnectionHelperService.CreateEditorForm(context == null ? null : context.Instance))
            {
                form.ConnectionString = value as string;
                if (DesignDialogs.Show(provider, form) == DialogResult.OK)
                    return form.ConnectionString;
            }
            return value;
        }
    }

    // The designer of a connection component: the connection the design time works on.
    public abstract class ConnectionDesigner : ComponentDesigner
    {
        public DbConnection DesignConnection
        {
            get { return Component as DbConnection; }
        }
    }

    // Edits a connection string as text; made without a connection (a provider's tabbed form) it edits the provider's
    // builder (connectionString) in a property grid on its Connection tab and edits its Component in place.
    public class ConnectionEditorForm : Form
    {
        protected TextBox txtConnectionString;
        protected Button btOK;
        protected Button btCancel;
        protected readonly object connection;
        protected TabControl tabControl;
        protected PropertyGrid pgConnection;
        protected System.Data.Common.DbConnectionStringBuilder connectionString;
        protected ConnectionHelperService connectionHelper;
        private IComponent component;

        protected ConnectionEditorForm() : this(null)
        {
            txtConnectionString.Visible = false;
            pgConnection = new PropertyGrid { Name = "pgConnection", Dock = DockStyle.Fill, ToolbarVisible = false };
            TabPage tpConnection = new TabPage("Connection") { Name = "tpConnection" };
            tpConnection.Controls.Add(pgConnection);
            tabControl = new TabControl { Name = "tabControl", Location = new Point(8, 8), Size = new Size(400, 300),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            tabControl.TabPages.Add(tpConnection);
            tabControl.TabPages.Add(new TabPage("Info") { Name = "tpInfo" });
            Controls.Add(tabControl);
            ClientSize = new Size(416, 352);
            btOK.Location = new Point(252, 320);
            btCancel.Location = new Point(332, 320);
            btOK.Anchor = btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Click += delegate
            {
                if (component != null)
                    ((DbConnection)component).ConnectionString = ConnectionString;
            };
        }

        protected virtual ConnectionHelperService ConnectionHelperService
        {
            get { return connectionHelper; }
        }

        // The project of the IDE the edited connection belongs to (none outside the IDE).
        protected IIdeProject IdeProject
        {
            get { return null; }
        }

        // The connection component edited in place (its string goes into the builder when the form is made).
        public IComponent Component
        {
            get { return component; }
            set
            {
                component = value;
                ConnectionString = ((DbConnection)value).ConnectionString;
            }
        }

        // The connection the designer works on (its open state is kept by the designer).
        public DbConnection DesignConnection { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (pgConnection != null)
                pgConnection.SelectedObject = connectionString;
        }

        public ConnectionEditorForm(object connection)
        {
            this.connection = connection;
            txtConnectionString = new TextBox { Name = "txtConnectionString", Location = new Point(8, 8), Size = new Size(400, 21),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            btOK = new Button { Name = "btOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(252, 40), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            btCancel = new Button { Name = "btCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(332, 40), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            Controls.AddRange(new Control[] { txtConnectionString, btOK, btCancel });
            AcceptButton = btOK;
            CancelButton = btCancel;
            ClientSize = new Size(416, 72);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Text = "Connection";
            DbConnection dbConnection = connection as DbConnection;
            if (dbConnection != null)
                txtConnectionString.Text = dbConnection.ConnectionString;
        }

        public virtual string ConnectionString
        {
            get { return connectionString != null ? connectionString.ConnectionString : txtConnectionString.Text; }
            set
            {
                if (connectionString != null)
                    connectionString.ConnectionString = value ?? "";
                txtConnectionString.Text = value ?? "";
            }
        }
    }

    // Edits a connection string by its keys: the connection's own builder in a property grid.
    public class ConnectionEditorForm2 : ConnectionEditorForm
    {
        protected PropertyGrid pgConnection;
        private readonly System.Data.Common.DbConnectionStringBuilder builder;

        public ConnectionEditorForm2(object connection) : base(connection)
        {
            DbConnection dbConnection = connection as DbConnection;
            DbProviderFactory factory = dbConnection == null ? null : DbProviderFactories.GetFactory(dbConnection);
            builder = (factory == null ? null : factory.CreateConnectionStringBuilder()) ?? new System.Data.Common.DbConnectionStringBuilder();
            builder.ConnectionString = txtConnectionString.Text;
            txtConnectionString.Visible = false;
            pgConnection = new PropertyGrid { Name = "pgConnection", Location = new Point(8, 8), Size = new Size(400, 300), ToolbarVisible = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, SelectedObject = builder };
            Controls.Add(pgConnection);
            ClientSize = new Size(416, 352);
            btOK.Location = new Point(252, 320);
            btCancel.Location = new Point(332, 320);
            btOK.Anchor = btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        public override string ConnectionString
        {
            get { return builder.ConnectionString; }
            set
            {
                builder.ConnectionString = value ?? "";
                pgConnection.Refresh();
            }
        }
    }
}
