using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Backend.Tests.Core;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.Options;
using EntityDeveloper.Options.Diagram;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The designer's pages of Tools > Options: edited in the dialog, kept after OK and read back by
    // a new start.
    [Collection("Program")]
    public class OptionsTests
    {
        // Answers the first visible modal form of this thread that fits, once it shows.
        private static Func<Exception> Answer(Func<Form, bool> fits, Action<Form> answer)
        {
            Exception failure = null;
            bool answered = false;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.InvokeRequired && f.Modal && f.Visible && fits(f));
                if (form == null)
                    return;
                timer.Dispose();
                answered = true;
                try { answer(form); }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            return () => failure ?? (answered ? null : new Exception("the dialog was not shown"));
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        // Opens Tools > Options, lets edit change the designer's pages (selected by their path
        // under the designer's node) and confirms with OK.
        private static void EditOptions(Action<Form, Action<string>> edit)
        {
            Func<Exception> result = Answer(f => f.Name == "OptionsForm", form =>
            {
                TreeView tree = Find<TreeView>(form, "treeView");
                TreeNode root = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Entity Developer");
                edit(form, path =>
                {
                    TreeNode node = root;
                    foreach (string part in path.Split('\\'))
                        node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == part);
                    tree.SelectedNode = node;
                });
                Find<Button>(form, "btOK").PerformClick();
            });
            ServiceManager.Commands.InvokeCommand("Options", "Standard", null);
            Assert.Null(result());
        }

        [Fact]
        public void ServerPage_FlagAndNewTypeMappingRule_AreKeptForNextStart()
        {
            int rules = 0;
            ShellRunner.Run(mainForm => EditOptions((form, select) =>
            {
                select(@"Servers\MySQL");
                rules = ((ServersOptionsGroup)ServiceManager.Options.GetOptionGroup("ServersOptions")).MySqlServerOptions.TypeMappingRules.Count;
                Find<CheckEdit>(form, "chbCaseSensitive").Checked = true;
                Func<Exception> ruleForm = Answer(f => f.Name == "TypeMappingRuleForm", dialog =>
                {
                    // A rule with no server type is refused and the dialog stays open to correct it.
                    Find<ComboBoxEdit>(dialog, "cbNetType").Text = "String";
                    bool closing = false;
                    dialog.FormClosing += delegate { closing = true; };
                    Assert.Contains("Server type", Assert.ThrowsAny<Exception>(() => Find<Button>(dialog, "btOk").PerformClick()).Message);
                    Assert.False(closing);
                    Find<ComboBoxEdit>(dialog, "cbServerType").Text = "tinytext";
                    Find<Button>(dialog, "btOk").PerformClick();
                });
                Find<Button>(form, "btAddRule").PerformClick();
                Assert.Null(ruleForm());
            }));
            ShellRunner.Run(mainForm =>
            {
                MySqlServerOptions mySql = ((ServersOptionsGroup)ServiceManager.Options.GetOptionGroup("ServersOptions")).MySqlServerOptions;
                Assert.True(mySql.IdentifierCaseSensitive);
                Assert.Equal(rules + 1, mySql.TypeMappingRules.Count);
                Assert.Equal(typeof(string), mySql.TypeMappingRules.Last().Type);
            });
        }

        [Fact]
        public void TypeMappingRule_LengthTypedWithGroupSeparator_IsSaved()
        {
            // The length box shows group separators ("n0"), so a typed "1,000" is a length of 1000.
            ShellRunner.Run(mainForm =>
            {
                EditOptions((form, select) =>
                {
                    select(@"Servers\MySQL");
                    Func<Exception> ruleForm = Answer(f => f.Name == "TypeMappingRuleForm", dialog =>
                    {
                        Find<ComboBoxEdit>(dialog, "cbNetType").Text = "String";
                        Find<ComboBoxEdit>(dialog, "cbServerType").Text = "varchar";
                        Find<TextEdit>(dialog, "tbLengthTo").Text = "1,000";
                        // A cleared length or scale box holds no value ("Any") again, as the precision boxes do.
                        foreach (string box in new[] { "tbLengthFrom", "tbScaleFrom", "tbScaleTo" })
                        {
                            Find<TextEdit>(dialog, box).Text = "5";
                            Find<TextEdit>(dialog, box).Text = "";
                            Assert.Null(Find<TextEdit>(dialog, box).EditValue);
                        }
                        Find<Button>(dialog, "btOk").PerformClick();
                    });
                    Find<Button>(form, "btAddRule").PerformClick();
                    Assert.Null(ruleForm());
                });
                Assert.Equal(1000, ((ServersOptionsGroup)ServiceManager.Options.GetOptionGroup("ServersOptions")).MySqlServerOptions.TypeMappingRules.Last().LengthMax);
            });
        }

        [Fact]
        public void GeneralAndNHibernatePages_ChangesAreKeptForNextStart()
        {
            bool checkUpdates = true;
            ShellRunner.Run(mainForm => EditOptions((form, select) =>
            {
                select("General");
                CheckEdit check = Find<CheckEdit>(form, "chkCheckUpdates");
                checkUpdates = !check.Checked;
                check.Checked = checkUpdates;
                select("NHibernate");
                Find<TextEdit>(form, "tbNhibernateAssembliesPath").Text = "/opt/nhibernate";
            }));
            ShellRunner.Run(mainForm =>
            {
                Assert.Equal(checkUpdates, ServiceManager.Options.GetValue("GeneralOptions", "CheckUpdatesOnStartup"));
                Assert.Equal("/opt/nhibernate", ServiceManager.Options.GetValue("NHibernateOptions", "NHibernateAssembliesPath"));
            });
        }

        [Fact]
        public void DiagramPages_NotationAndPageDefaults_AreKeptForNextStart()
        {
            ShellRunner.Run(mainForm => EditOptions((form, select) =>
            {
                select(@"Diagram\General");
                select(@"Diagram\Page");
                Find<CheckEdit>(form, "chbLandscape").Checked = true;
                select(@"Diagram\Print");
                select(@"Diagram\Default Document");
                Find<ComboBoxEdit>(form, "cbSkin").SelectedIndex = (int)SkinType.Classic;
            }));
            ShellRunner.Run(mainForm =>
            {
                EdDiagramOptionsGroup group = (EdDiagramOptionsGroup)ServiceManager.Options.GetOptionGroup("Diagram");
                Assert.Equal(SkinType.Classic, group.DocumentOptions.SkinType);
                Assert.True(group.PageOptions.IsLandscape);
            });
        }

        [Fact]
        public void DiagramOptionsCommand_DialogChangesTheActiveDiagramOnOk()
        {
            string file = Path.Combine(Path.GetTempPath(), "op_" + Guid.NewGuid().ToString("N") + ".stm");
            ShellRunner.Run(mainForm =>
            {
                ContextModel model = new StoreDescriptor().CreateContextModel();
                model.Name = "Shop";
                Services.GetModelSerializer(model).Save(file);
                ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                EdDiagramOptions options = ((EdDocument)ServiceManager.Documents.ActiveDocument).Diagram.GetService<EdDiagramOptions>();
                Assert.NotEqual(SkinType.Simple, options.SkinType);
                Func<Exception> result = Answer(f => f.GetType().Name == "OptionsForm", form =>
                {
                    Find<ComboBoxEdit>(form, "cbSkin").SelectedIndex = (int)SkinType.Simple;
                    Find<Button>(form, "btOk").PerformClick();
                });
                ServiceManager.Commands.InvokeCommand("DiagramOptions", "EdDiagramCommands", null);
                Assert.Null(result());
                Assert.Equal(SkinType.Simple, options.SkinType);
            });
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "*"))
                File.Delete(f);
        }
    }
}
