using System.Data;
using Devart.Common.Design;

namespace Devart.Data.MySql.Design
{
    // The MySqlCommand editor.
    internal class MySqlCommandEditorForm : CommandEditorForm
    {
        public MySqlCommandEditorForm()
        {
            // InitializeComponent sets the names of commandTextFrame and parametersFrame, so
            // CreateFrames must have run before this constructor body, or those assignments throw.
            InitializeComponent();
        }

        protected override IDbDataAdapter CreateDataAdapter()
        {
            // localCommand has to be a MySqlCommand, or this cast throws InvalidCastException.
            return new MySqlDataAdapter((MySqlCommand)localCommand);
        }

        protected override void CreateFrames()
        {
            commandTextFrame = new CommandTextFrame();
            parametersFrame = new ParametersFrame();
        }

        protected override void DeriveCommandParameters(IDbCommand command)
        {
            // Replaces the command's parameters with the ones the server reports; the command must
            // be a MySqlCommand.
            MySqlCommandBuilder.DeriveParameters((MySqlCommand)command);
        }

        private void InitializeComponent()
        {
            tabControl.SuspendLayout();
            SuspendLayout();
            commandTextFrame.Name = "commandTextFrame";
            parametersFrame.Name = "parametersFrame";
            Controls.AddRange(new System.Windows.Forms.Control[] { btExecute, btCancel, btOK, tabControl });
            Name = "MySqlCommandEditorForm";
            Text = "MySqlCommand Editor";
            tabControl.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
