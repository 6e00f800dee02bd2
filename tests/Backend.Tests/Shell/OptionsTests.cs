using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Xunit;

namespace Backend.Tests.Shell
{
    [Collection("Program")]
    public class OptionsTests
    {
        // Answers the first visible modal form of this thread that fits, once it shows, from a timer
        // of its message loop; the function returned tells what went wrong, if anything.
        private static Func<Exception> Answer(Func<Form, bool> fits, Action<Form> answer)
        {
            Exception failure = null;
            bool answered = false;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Accepts only visible modal forms of this thread. The tick runs inside the
                // dialog's own modal loop.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.InvokeRequired && f.Modal && f.Visible && fits(f));
                if (form == null)
                    return;
                timer.Dispose();
                // Set before answer runs, so a failing answer still counts as shown.
                answered = true;
                // On failure the form is closed so that its modal loop ends and the waiting
                // command returns; the error is kept for the caller.
                try { answer(form); }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            // Null means the dialog was answered without error. A dialog that was never found
            // gives its own exception.
            return () => failure ?? (answered ? null : new Exception("the dialog was not shown"));
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single fails if the name is missing or appears more than
            // once.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        private static void RunSettingsWizard(Action<Form> answer)
        {
            // Set up before the command, because the wizard is modal.
            Func<Exception> result = Answer(f => f.Name == "WizardForm", answer);
            ServiceManager.Commands.InvokeCommand("SettingsWizard", "Standard", null);
            Assert.Null(result());
        }

        [Fact]
        public void Options_TreeListsPages_ChangeIsSavedAndReadBackByNewStart()
        {
            bool header = false;
            ShellRunner.Run(mainForm =>
            {
                // The stored value is read and then flipped, so the change is real whatever
                // earlier runs left behind.
                header = (bool)ServiceManager.Options.GetValue("Text", "PrintTextHeader");
                var changedGroups = new System.Collections.Generic.List<string>();
                ServiceManager.Options.OptionsChanged += id => changedGroups.Add(id);
                Func<Exception> result = Answer(f => f.Name == "OptionsForm", form =>
                {
                    TreeView tree = Find<TreeView>(form, "treeView");
                    Assert.Equal(new[] { "Environment", "Text Editor", "Entity Developer" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal("Keyboard", tree.Nodes[0].Nodes[0].Text);
                    tree.SelectedNode = tree.Nodes[1].Nodes.Cast<TreeNode>().Single(n => n.Text == "Printing");
                    Find<CheckEdit>(form, "chkPrintHeader").Checked = !header;
                    Find<Button>(form, "btOK").PerformClick();
                });
                ServiceManager.Commands.InvokeCommand("Options", "Standard", null);
                Assert.Null(result());
                Assert.Contains("Text", changedGroups);
            });
            // A new start must read back the flipped value.
            ShellRunner.Run(mainForm => Assert.Equal(!header, ServiceManager.Options.GetValue("Text", "PrintTextHeader")));
        }

        [Fact]
        public void SettingsWizard_ExportChangeImport_RestoresValue_ResetRestoresDefault()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"))).FullName;
            ShellRunner.Run(mainForm =>
            {
                IOptionService options = ServiceManager.Options;
                bool byDefault = (bool)options.GetDefaultValue("Text", "PrintTextHeader");
                // A non-default value is set before export and the default is restored afterwards,
                // so only the import from the file can bring the non-default value back.
                options.SetValue("Text", "PrintTextHeader", !byDefault);
                RunSettingsWizard(form =>
                {
                    Click(form, "btNext");
                    // Next must lead to the settings tabs, and Back must return to the page with
                    // the export choice.
                    Assert.NotEmpty(form.Controls.Find("tcSettings", true));
                    Click(form, "btBack");
                    Assert.NotEmpty(form.Controls.Find("rbExport", true));
                    Click(form, "btNext");
                    Click(form, "btNext");
                    Find<TextBox>(form, "tbPath").Text = dir;
                    Find<TextBox>(form, "tbFileName").Text = "exported.settings";
                    Click(form, "btFinish");
                    Click(form, "btFinish");
                });
                options.SetValue("Text", "PrintTextHeader", byDefault);
                RunSettingsWizard(form =>
                {
                    Find<RadioButton>(form, "rbImport").Checked = true;
                    Click(form, "btNext");
                    Find<RadioButton>(form, "rbDontSave").Checked = true;
                    Click(form, "btNext");
                    Func<Exception> opened = Answer(f => f.Text == "Open", dialog =>
                    {
                        // The exact ComboBox type is required, which excludes subclasses, so that
                        // only the editable file-name box matches.
                        dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path.Combine(dir, "exported.settings");
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                    });
                    // The Open dialog's answer is set up before the click, because that dialog is
                    // modal too.
                    Click(form, "btnBrowse");
                    Assert.Null(opened());
                    Click(form, "btFinish");
                    Click(form, "btFinish");
                });
                Assert.Equal(!byDefault, options.GetValue("Text", "PrintTextHeader"));
                RunSettingsWizard(form =>
                {
                    Find<RadioButton>(form, "rbReset").Checked = true;
                    Click(form, "btNext");
                    Find<RadioButton>(form, "rbDontSave").Checked = true;
                    Click(form, "btFinish");
                    Click(form, "btFinish");
                });
                // Reset must bring back the default value.
                Assert.Equal(byDefault, options.GetValue("Text", "PrintTextHeader"));
            });
            Directory.Delete(dir, true);
        }
    }
}
