using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The command editor: the text and type of one command and its parameters; Execute runs it through the provider's
    // adapter (RunCommand) and shows the rows. The text and type go into the command on OK; the parameters are edited in
    // place.
    public abstract class CommandEditorForm : Form
    {
        protected TabControl tabControl;
        protected TabPage tpText;
        protected TabPage tpParameters;
        protected Button btExecute;
        protected Button btOK;
        protected Button btCancel;
        protected CommandTextFrame commandTextFrame;
        protected ParametersFrame parametersFrame;
        protected IDbCommand localCommand;
        private IServiceProvider services;

        /// <summary>
        /// CreateFrames must come first, because BuildControls docks both frames into their tab
        /// pages. Both are virtual calls in a constructor, so they run before the derived
        /// constructor's body.
        /// </summary>
        protected CommandEditorForm()
        {
            CreateFrames();
            BuildControls();
        }

        // A provider's form makes its adapter and fills a stored procedure's parameters by one of the two names.
        protected virtual IDbDataAdapter CreateDataAdapter()
        {
            return CreateAdapter();
        }

        /// <summary>
        /// If a form overrides neither method, the adapter is null and Execute ends in the error
        /// dialog.
        /// </summary>
        protected virtual IDbDataAdapter CreateAdapter()
        {
            return null;
        }

        protected abstract void CreateFrames();

        protected virtual void DeriveCommandParameters(IDbCommand command)
        {
            DescribeStoredProc(command);
        }

        protected virtual void DescribeStoredProc(IDbCommand command)
        {
        }

        /// <summary>
        /// The caption handed on is the command's site name when the command is sited, else
        /// "Command Result". The parameter is the host's services.
        /// </summary>
        protected virtual void RunCommand(IDbDataAdapter adapter, string commandText, object parameter)
        {
            adapter.SelectCommand.CommandText = commandText;
            ShowCommandPreviewForm(adapter, localCommand is IComponent && ((IComponent)localCommand).Site != null ? ((IComponent)localCommand).Site.Name : "Command Result", parameter);
        }

        // Shows the rows of the adapter's select command (caller: the host's services, which show them).
        protected virtual void ShowCommandPreviewForm(IDbDataAdapter adapter, string componentName, object caller)
        {
            new CommandExecutor(adapter, adapter.SelectCommand.CommandText, caller).Execute();
        }

        // The command being edited; a property editor sets it (the form then edits it in place) and reads it after OK.
        public IComponent Component
        {
            get { return localCommand as IComponent; }
            // ISite is an IServiceProvider, so the command's site serves as the services. The
            // value must be a sited IDbCommand: the cast throws for any other type, and a null
            // value throws when its Site is read.
            set { Edit((IDbCommand)value, value.Site); }
        }

        public void SelectTextTab()
        {
            tabControl.SelectedTab = tpText;
        }

        public void SelectParametersTab()
        {
            tabControl.SelectedTab = tpParameters;
        }

        // Dispose goes through here, so a provider's form frees its own resources first.
        protected virtual void ReleaseResources(bool disposing)
        {
            // An override must end by calling this base method, or the form's own disposal never
            // runs.
            base.Dispose(disposing);
        }

        protected override void Dispose(bool disposing)
        {
            ReleaseResources(disposing);
        }

        /// <summary>
        /// Text and type are only shown here; they reach the command through ApplyText. The
        /// parameters frame is given the command itself, not a copy.
        /// </summary>
        public void Edit(IDbCommand command, IServiceProvider services)
        {
            this.services = services;
            localCommand = command;
            commandTextFrame.Connection = command.Connection;
            commandTextFrame.CommandText = command.CommandText;
            commandTextFrame.CommandType = command.CommandType;
            parametersFrame.Command = command;
        }

        // The characters that start a parameter name in the command text (the command designer's).
        internal char[] ParameterMarkers
        {
            set { parametersFrame.Markers = value; }
        }

        // The text and type go into the command; a stored procedure without parameters gets them from the server.
        private void ApplyText()
        {
            localCommand.CommandText = commandTextFrame.CommandText;
            localCommand.CommandType = commandTextFrame.CommandType;
            // Parameters are derived only when there are none, so parameters set up by hand are
            // kept. This check runs after the type is written, so switching to StoredProcedure
            // takes effect at once.
            if (localCommand.CommandType == CommandType.StoredProcedure && localCommand.Parameters.Count == 0)
                DeriveCommandParameters(localCommand);
            // Synced last, so the frame sees the final text and any derived parameters.
            parametersFrame.SyncWithText(localCommand.CommandText);
        }

        private void OnExecute(object sender, EventArgs e)
        {
            // Execute applies the text and type only for the run. The finally block puts both back
            // whether the run succeeded or failed, so only OK commits them. Parameters derived
            // during the run stay in the command.
            string text = localCommand.CommandText;
            CommandType type = localCommand.CommandType;
            try
            {
                ApplyText();
                SqlParser.Check(localCommand);
                // services is passed as the object parameter; CommandExecutor reads it back as
                // IServiceProvider.
                RunCommand(CreateDataAdapter(), localCommand.CommandText, services);
            }
            catch (Exception ex)
            {
                DesignDialogs.ShowError(services, ex);
            }
            finally
            {
                localCommand.CommandText = text;
                localCommand.CommandType = type;
            }
        }

        private void OnOK(object sender, EventArgs e)
        {
            try
            {
                ApplyText();
                // DialogResult is set only after ApplyText succeeds; on an error the dialog stays
                // open and shows it.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                DesignDialogs.ShowError(services, ex);
            }
        }

        private void BuildControls()
        {
            tabControl = new TabControl();
            tpText = new TabPage("Command Text");
            tpParameters = new TabPage("Parameters");
            btExecute = new Button();
            btOK = new Button();
            btCancel = new Button();
            tabControl.SuspendLayout();
            SuspendLayout();

            tabControl.Name = "tabControl";
            tabControl.Location = new Point(8, 8);
            tabControl.Size = new Size(489, 315);
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.TabPages.Add(tpText);
            tabControl.TabPages.Add(tpParameters);
            tabControl.SelectedIndexChanged += delegate
            {
                // Moving to the Parameters tab runs ApplyText, so the list matches the current
                // text. Before Edit there is no command, and nothing is applied.
                if (tabControl.SelectedTab == tpParameters && localCommand != null)
                    try
                    {
                        ApplyText();
                    }
                    catch (Exception ex)
                    {
                        DesignDialogs.ShowError(services, ex);
                    }
            };
            commandTextFrame.Dock = DockStyle.Fill;
            tpText.Controls.Add(commandTextFrame);
            parametersFrame.Dock = DockStyle.Fill;
            tpParameters.Controls.Add(parametersFrame);

            btExecute.Name = "btExecute";
            btExecute.Text = "Execute";
            btExecute.Location = new Point(8, 334);
            btExecute.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btExecute.Click += OnExecute;
            btOK.Name = "btOK";
            btOK.Text = "OK";
            btOK.Location = new Point(336, 334);
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Click += OnOK;
            btCancel.Name = "btCancel";
            btCancel.Text = "Cancel";
            // Cancel closes through its DialogResult and leaves the command's text and type as
            // they were.
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(416, 334);
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            AcceptButton = btOK;
            CancelButton = btCancel;
            ClientSize = new Size(504, 366);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            tabControl.ResumeLayout(false);
            ResumeLayout(false);
        }
    }

    // Runs a command's text through the provider's adapter and shows the rows it returns (parameter: the host's
    // services, which show them).
    public class CommandPreviewForm
    {
        private readonly CommandExecutor executor;

        public CommandPreviewForm(IDbDataAdapter adapter, string componentName, object caller)
        {
            // The text is read here, once; a later change to the select command is not seen by
            // ShowIt.
            executor = new CommandExecutor(adapter, adapter.SelectCommand.CommandText, caller, componentName);
        }

        public void ShowIt()
        {
            executor.Execute();
        }
    }

    public class CommandExecutor
    {
        private readonly IDbDataAdapter adapter;
        private readonly string commandText;
        private readonly IServiceProvider services;
        private readonly string caption = "Command Result";

        public CommandExecutor(IDbDataAdapter adapter, string commandText, object parameter)
        {
            this.adapter = adapter;
            this.commandText = commandText;
            // If the parameter is not an IServiceProvider, services is null.
            services = parameter as IServiceProvider;
        }

        internal CommandExecutor(IDbDataAdapter adapter, string commandText, object parameter, string caption) : this(adapter, commandText, parameter)
        {
            this.caption = caption;
        }

        public void Execute()
        {
            // When the fill yields no table, an empty DataTable is shown instead.
            adapter.SelectCommand.CommandText = commandText;
            DataSet rows = new DataSet();
            adapter.Fill(rows);
            DesignDialogs.ShowRows(services, rows.Tables.Count > 0 ? rows.Tables[0] : new DataTable(), caption);
        }
    }
}
