using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.Dialogs
{
    // Told by the weekly update check that a newer version is out: Update runs the shell's Check
    // for Updates (which shows the new version and downloads its installation), Close leaves it.
    internal sealed class CheckProductVersionsForm : Form
    {
        public CheckProductVersionsForm()
        {
            IProductInfo productInfo = ServiceManager.Shell.ProductInfo;
            Text = productInfo.GetString(ProductInfoString.ProductName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 110);

            Label message = new Label();
            message.Text = string.Format(CultureInfo.CurrentCulture,
                "A new version of {0} is available (you have version {1}). Do you want to update now?",
                productInfo.GetString(ProductInfoString.ProductName), productInfo.Version);
            // Margins of 12 on a client area 380 wide: the message is 356 wide, and the Close
            // button ends at 293 + 75 = 368.
            message.SetBounds(12, 12, 356, 50);

            Button update = new Button();
            update.Text = "&Update...";
            update.SetBounds(212, 74, 75, 24);
            update.Click += delegate
            {
                // This form closes before the command runs, so it is gone when the update check
                // shows.
                Close();
                ServiceManager.Commands.InvokeCommand("CheckUpdates", "Standard", null);
            };
            Button close = new Button();
            close.Text = "&Close";
            // Cancel closes the form without a handler; Escape does the same through CancelButton.
            close.DialogResult = DialogResult.Cancel;
            close.SetBounds(293, 74, 75, 24);

            Controls.AddRange(new Control[] { message, update, close });
            AcceptButton = update;
            CancelButton = close;
        }
    }
}
