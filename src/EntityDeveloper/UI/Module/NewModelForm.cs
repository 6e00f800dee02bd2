using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.NetShell
{
    // The first step of New Model: the ORM of the new model, out of the configured ones.
    internal sealed class NewModelForm : Form
    {
        private readonly ListBox ormList = new ListBox();

        private NewModelForm(List<ModelDescriptor> descriptors)
        {
            Text = "New Model";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 250);

            Label label = new Label();
            label.Text = "Choose the ORM of the new model:";
            label.SetBounds(12, 12, 336, 18);

            ormList.SetBounds(12, 34, 336, 170);
            // Each item shows its descriptor's OrmDescription.
            ormList.DisplayMember = "OrmDescription";
            foreach (ModelDescriptor descriptor in descriptors)
                ormList.Items.Add(descriptor);
            // The first ORM is preselected. This needs at least one descriptor, since selecting
            // index 0 of an empty list throws.
            ormList.SelectedIndex = 0;
            // A double click accepts like OK; setting DialogResult closes the modal form.
            ormList.DoubleClick += delegate { DialogResult = DialogResult.OK; };

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(192, 214, 75, 24);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(273, 214, 75, 24);

            Controls.AddRange(new Control[] { label, ormList, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        // The chosen ORM's descriptor, or null when cancelled.
        public static ModelDescriptor ChooseOrm(List<ModelDescriptor> descriptors)
        {
            using (NewModelForm form = new NewModelForm(descriptors))
            {
                if (form.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK)
                    return null;
                // Null also if nothing is selected.
                return form.ormList.SelectedItem as ModelDescriptor;
            }
        }
    }
}
