using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Backend.Tests.Core;
using EntityDeveloper;
using Xunit;

namespace Backend.Tests.UI
{
    // Forms whose designer code reads the program's embedded resource sets (blank placeholder art,
    // image lists, layout and captions) open inside the running program.
    [Collection("Program")]
    public class ResourcesTests
    {
        [Fact]
        public void UpdateWizardStartPageAndSqlServerFrame_LoadTheirResources()
        {
            ShellRunner.Run(main =>
            {
                object warning = null;
                // ShowWizard below blocks until the form closes. This UI-thread timer finds the
                // visible wizard form, reads its warning image and closes it.
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    Form form = Application.OpenForms.OfType<WizardForm>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                        return;
                    // Disposed on the first hit, so no later tick runs against a closed form.
                    timer.Dispose();
                    // Read before Close, while the form's controls still exist.
                    warning = ((PictureBox)form.Controls.Find("pbWarning", true)[0]).Image;
                    form.Close();
                };
                timer.Start();
                using (UpdateWizard wizard = new UpdateWizard(new StoreDescriptor()))
                    wizard.ShowWizard();
                Assert.IsType<Bitmap>(warning);
                Assert.IsType<Bitmap>(EntityDeveloper.Properties.Resources.Addclass);

                Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SqlClientInvariantName, "");
                using (Control frame = vendor.GetConnectionFrame())
                {
                    Assert.IsType<SqlConnectionUIControl>(frame);
                    Control server = frame.Controls.Find("cbServerName", true)[0];
                    Assert.Equal("&Server name:", frame.Controls.Find("lbServerName", true)[0].Text);
                    // The layout comes from the resource set: a zero Top or overlapping boxes
                    // would mean it was not applied.
                    Assert.True(server.Top > 0 && frame.Controls.Find("gbLoginDetails", true)[0].Top > server.Bottom);
                }
            });
        }
    }
}
