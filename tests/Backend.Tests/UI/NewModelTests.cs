using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // File > New Model as the menu runs it, in the program's own configuration: the ORM picked in its
    // list, the file named in the Save dialog, the Create Model Wizard's pages passed with their
    // defaults, Database First from a SQLite file of two related tables (Model First for LINQ to SQL,
    // whose database is SQL Server). The model's diagram opens with a shape for each class, the model
    // has the ORM's template and its name, Generate Code writes the files, and Save, Close Model and
    // Open Model give the same model back.
    [Collection("Program")]
    public class NewModelTests
    {
        [Fact]
        public void EntityFramework() { NewModel("Entity Framework", ".edml", "mainModel", retrieve: true); }

        [Fact]
        public void EntityFrameworkModelFirst() { NewModel("Entity Framework", ".edml", "Model", null); }

        // With the storage part kept in sync, the target server (SQL Server, the wizard's default) gives the store types.
        [Fact]
        public void EntityFrameworkModelFirstSynchronized() { NewModel("Entity Framework", ".edml", "Model", null, sync: true); }

        [Fact]
        public void EFCore() { NewModel("EF Core", ".efml", "Model", retrieve: true); }

        [Fact]
        public void EFCoreDevartSQLite() { NewModel("EF Core", ".efml", "Model", "Devart.Data.SQLite", retrieve: true); }

        [Fact]
        public void NHibernate() { NewModel("NHibernate", ".hbml", "Model", key: "CategoryId", retrieve: true); }

        [Fact]
        public void EntityDAC() { NewModel("EntityDAC", ".enml", "MainDataModel"); }

        [Fact]
        public void DataAccess() { NewModel("Telerik Data Access", ".daml", "DataAccessModel"); }

        [Fact]
        public void LinqConnect() { NewModel("Devart LinqConnect", ".lqml", "mainDataContext", "Devart.Data.SQLite"); }

        [Fact]
        public void LinqConnectModelFirst() { NewModel("Devart LinqConnect", ".lqml", "DataContext", null); }

        [Fact]
        public void LinqToSql() { NewModel("LINQ to SQL", ".dbml", "DataContext", null); }

        private static void NewModel(string orm, string extension, string name, string provider = "System.Data.SQLite", string key = null, bool retrieve = false, bool sync = false)
        {
            string exe = typeof(EdGenericConfiguration).Assembly.Location;
            string dir = Path.Combine(Path.GetTempPath(), "newmodel_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppDomain domain = AppDomain.CreateDomain("program", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
            try { domain.DoCallBack(new Case { Orm = orm, File = Path.Combine(dir, "Shop" + extension), Name = name, Provider = provider, Key = key, Retrieve = retrieve, Sync = sync }.Run); }
            finally
            {
                AppDomain.Unload(domain);
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Runs in the program's domain; the program's exception types don't cross back, so a failure comes back as text.
        [Serializable]
        private sealed class Case
        {
            public string Orm, File, Name, Provider, Key;
            public bool Retrieve, Sync;
            private bool pressing;

            public void Run()
            {
                try { NewModel(); }
                catch (Exception e) { throw new Exception(e.ToString()); }
            }

            private void NewModel()
            {
                // This domain's registry and config folder before the SQLite vendor reads the registry.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ShellRunner).TypeHandle);
                string dir = Path.GetDirectoryName(File), cs = "Data Source=" + Path.Combine(dir, "shop.db");
                Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                setup.Open();
                using (var cmd = setup.Connection.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE Category (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL); " +
                        "CREATE TABLE Product (Id INTEGER PRIMARY KEY, Name VARCHAR(40) NOT NULL DEFAULT 'x', Stock INTEGER NOT NULL, CategoryId INTEGER NOT NULL REFERENCES Category (Id)); " +
                        "INSERT INTO Category VALUES (1, 'Tools'); INSERT INTO Product VALUES (1, 'Saw', 5, 1)";
                    cmd.ExecuteNonQuery();
                }
                setup.Close();
                // Mono's file dialogs open on the desktop folder and refuse a name while it is missing.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                ShellRunner.Run(main =>
                {
                    // Runs the commands as the menu does, answering the dialogs they open.
                    Action<string[]> run = commands =>
                    {
                        string failure = null;
                        using (Timer timer = new Timer { Interval = 100 })
                        {
                            timer.Tick += delegate { failure = failure ?? Answer(cs); };
                            timer.Start();
                            foreach (string command in commands)
                                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(command.Split('.')[1], command.Split('.')[0], null));
                        }
                        Assert.Null(failure);
                    };
                    run(new[] { "Standard.NewFile" });
                    ContextModel model = ModelProjectManager.Current.ActiveProject.Model;
                    Assert.Equal(File, model.FullFileName);
                    Assert.Equal(Name, model.Name);
                    Assert.Equal(Provider == null ? 0 : 2, model.Classes.Count);
                    Assert.Equal(Provider == null ? 0 : 1, model.Associations.Count);
                    Func<IEnumerable<string>> shapes = () => ServiceManager.Documents.OfType<EdDocument>().Single().Diagram.ControllerService.Controllers
                        .OfType<ShapeObjectControllerBase>().Select(c => c.Class.Name).OrderBy(n => n).ToList();
                    Assert.Equal(model.Classes.Select(c => c.Name).OrderBy(n => n), shapes());
                    Assert.Single(model.Settings.Templates);
                    // Synchronized, a class made by Model > New Class (its editor opens on a table mapping and no rows) and its key and string get columns of the target server's store types.
                    if (Sync)
                    {
                        run(new[] { "EdModelCommands.AddClass" });
                        Class order = model.Classes.Single();
                        order.Name = "Order";
                        // The two properties come from the editor's Add Property (Answer), the first as the key.
                        var types = new[] { EntityDeveloper.EntityFramework.EntityDataType.Int32, EntityDeveloper.EntityFramework.EntityDataType.String };
                        for (int i = 0; i < types.Length; i++)
                        {
                            order.Properties[i].Name = types[i].ToString();
                            order.Properties[i].Type = types[i];
                        }
                        Assert.True(order.Properties[0].PrimaryKey);
                    }
                    string[] before = Directory.GetFiles(dir);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                    Dictionary<string, string> generated = Directory.GetFiles(dir).Except(before).ToDictionary(f => f, System.IO.File.ReadAllText);
                    Assert.NotEmpty(generated);

                    // Save (the Save dialog names the file), Close Model, Open Model: the same model comes back.
                    string[] classes = model.Classes.Select(c => c.Name).ToArray();
                    ServerInfoBase target = model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;
                    IEnumerable<string> shown = shapes();
                    // Each property's browsable values with its column's facets (Name's length and default, as the Property Editor shows them).
                    Func<List<string>> facets = () => model.Classes.SelectMany(c => c.Properties).SelectMany(p => Shown(p, 1)).ToList();
                    List<string> facetsBefore = facets();
                    // The multiplicity signs drawn at the association's ends ("1" where the key takes no null).
                    Func<List<string>> signs = () => ServiceManager.Documents.OfType<EdDocument>().Single().Diagram.ControllerService.Controllers.OfType<AssociationController>()
                        .SelectMany(c => new[] { ((Devart.Diagram.LinkShape)c.Shape).OutDecoration, ((Devart.Diagram.LinkShape)c.Shape).InDecoration }).OfType<SignedDecoration>().Select(d => d.Sign).ToList();
                    List<string> signsBefore = signs();
                    Assert.True(Provider != "System.Data.SQLite" || facetsBefore.Contains("Default='x'") || facetsBefore.Contains("DefaultValue='x'"));
                    Assert.True(Provider != "System.Data.SQLite" || facetsBefore.Contains("Length=40") || facetsBefore.Contains("MaxLength=40"));
                    run(new[] { "Standard.Save", "EdFileCommands.CloseModel", "Standard.Open" });
                    model = ModelProjectManager.Current.ActiveProject.Model;
                    Assert.Equal(new[] { Orm, Name }, new[] { model.GetModelDescriptor().OrmDescription, model.Name });
                    Assert.Equal(classes, model.Classes.Select(c => c.Name));
                    Assert.Equal(facetsBefore, facets());
                    Assert.Same(target, model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer);
                    Assert.True(!Sync || model.Settings.ModelFirstSettings.StorageSynchronizationEnabled);
                    Assert.Equal(shown, shapes());
                    Assert.Equal(signsBefore, signs());
                    Assert.Equal(Provider == null ? 0 : 1, model.Associations.Count);
                    Assert.Single(model.Settings.Templates);
                    // Retrieve Data on the reopened model: the class at each end of the association shows its row.
                    foreach (Class cls in model.Classes.Where(c => Retrieve))
                    {
                        ServiceManager.Commands.InvokeCommand("RetrieveData", "EdModelCommands", cls);
                        Control frame = (Control)ServiceManager.Documents.OfType<PreviewDataDocument>().Single(d => d.Moniker == cls.Name + " (Entity)").Views[0].Control;
                        Assert.Single(((BindingSource)All(frame).OfType<DevExpress.XtraGrid.GridControl>().Single().DataSource).Cast<object>());
                    }
                    // The reopened model generates the same files, and saved again it gives the same file.
                    string saved = System.IO.File.ReadAllText(File);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                    Assert.Equal(generated.Values, generated.Keys.Select(System.IO.File.ReadAllText));
                    ModelProjectManager.Current.ActiveProject.SetModified(true);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard", null));
                    Assert.Equal(saved, System.IO.File.ReadAllText(File));
                    // NHibernate: the reopened model's generated mapping has the foreign key column in the collection's key and the
                    // many-to-one, the collection stays the inverse end (a set, as the class declares it), and no property takes an access NHibernate lacks.
                    if (Key != null)
                    {
                        Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                        XDocument mapping = XDocument.Load(Directory.GetFiles(dir, "*.hbm.xml").Single());
                        Assert.Equal(new[] { Key, Key }, mapping.Descendants().Where(e => e.Name.LocalName == "key" || e.Name.LocalName == "many-to-one").Select(e => (string)e.Elements().SingleOrDefault()?.Attribute("name")));
                        Assert.Equal("true", (string)mapping.Descendants().Single(e => e.Name.LocalName == "set").Attribute("inverse"));
                        Assert.DoesNotContain(mapping.Descendants(), e => (string)e.Attribute("access") == "default");
                        Assert.Contains("ISet<", System.IO.File.ReadAllText(Directory.GetFiles(dir, "*.cs").Single()));
                        // Update Model From Database keeps the wizard's SQLite setting: the class of a new table takes no schema,
                        // which NHibernate's SQLite dialect would join to the table's name.
                        setup.Open();
                        using (var cmd = setup.Connection.CreateCommand())
                        {
                            cmd.CommandText = "CREATE TABLE Supplier (Id INTEGER PRIMARY KEY)";
                            cmd.ExecuteNonQuery();
                        }
                        setup.Close();
                        run(new[] { "EdModelCommands.UpdateFromDatabase" });
                        Assert.Empty(((EntityDeveloper.NHibernate.HibernateClass)model.Classes.Single(c => c.Name == "Supplier")).Schema);
                        // The reopened association matches its foreign key: the update adds no second copy of it.
                        Assert.Single(model.Associations);
                    }
                });
            }

            // Answers the dialog that is up: the ORM list, the Save and Open dialogs, the wizard's page (the
            // SQLite file through the provider on the connection page, Model First on the first page when
            // no provider is given), then Next; the class editor (synchronized: Add Property twice), then OK. Any other window is a failure, given by its text.
            private string Answer(string cs)
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (form == null || pressing)
                    return null;
                List<Control> controls = All(form).ToList();
                ComboBox name = null;
                if (form is NewModelForm)
                {
                    ListBox list = controls.OfType<ListBox>().Single();
                    list.SelectedItem = list.Items.Cast<ModelDescriptor>().Single(d => d.OrmDescription == Orm);
                }
                else if (controls.OfType<Button>().Any(b => b.Text == "Save" || b.Text == "Open") && controls.OfType<ComboBox>().Any(c => c.DropDownStyle == ComboBoxStyle.DropDown))
                    name = controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                else if (form is WizardForm)
                {
                    if (Provider == null)
                        controls.OfType<RadioButton>().Where(r => r.Name == "rbModelFirst" && r.Visible).ToList().ForEach(r => r.Checked = true);
                    controls.OfType<CheckBox>().Where(c => c.Name == "chkSynchronization" && c.Visible && Sync).ToList().ForEach(c => c.Checked = true);
                    SetConnectionFrame frame = controls.OfType<SetConnectionFrame>().SingleOrDefault(c => c.Visible);
                    ComboBox providers = frame != null ? frame.cbConnection : null;
                    if (providers != null && Provider != null)
                    {
                        // EF Core: PostgreSQL's panel is first given a connection string in Npgsql's keywords, which its builder refuses.
                        if (Orm == "EF Core")
                        {
                            providers.SelectedIndex = providers.Items.Cast<object>().ToList().FindIndex(i => i.ToString().EndsWith("(Devart.Data.PostgreSql)"));
                            frame.ConnectionString = "Host=localhost;Username=postgres";
                        }
                        providers.SelectedIndex = providers.Items.Cast<object>().ToList().FindIndex(i => i.ToString().EndsWith("(" + Provider + ")"));
                        if (providers.SelectedIndex < 0)
                        {
                            form.Close();
                            return "The provider list has no " + Provider + ": " + string.Join(", ", providers.Items.Cast<object>());
                        }
                        frame.ConnectionString = cs;
                    }
                }
                else if (!controls.OfType<EntityDeveloper.EditorDialogs.BaseClassFrame>().Any())
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).Reverse().ToList())
                        open.Close();
                    return form.Text + ": " + string.Join(" ", controls.Select(c => c.Text));
                }
                // Synchronized, the class editor first gets two properties through its grid menu's Add Property.
                // (pressed in the tick: it opens no dialog, and what it throws takes the program's error path).
                else if (Sync && controls.OfType<EntityDeveloper.EditorDialogs.BaseClassFrame>().Single().ModifiedClass.Properties.Count < 2)
                {
                    ((DevExpress.XtraBars.BarItem)typeof(EntityDeveloper.EditorDialogs.BaseClassFrame).GetField("btAdd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .GetValue(controls.OfType<EntityDeveloper.EditorDialogs.BaseClassFrame>().Single())).PerformClick();
                    return null;
                }
                Button next = (Button)form.AcceptButton ?? controls.OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open");
                if (next.Enabled)
                {
                    // Pressed outside the timer's tick, which the dialog it opens would hold up.
                    pressing = true;
                    form.BeginInvoke((Action)delegate
                    {
                        pressing = false;
                        if (name != null)
                            name.Text = File;
                        next.PerformClick();
                    });
                }
                return null;
            }

            private static IEnumerable<string> Shown(object value, int depth)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable))
                {
                    object shown = property.GetValue(value);
                    yield return property.Name + "=" + shown;
                    if (depth > 0 && shown != null && property.Converter is ExpandableObjectConverter)
                        foreach (string facet in Shown(shown, depth - 1))
                            yield return facet;
                }
            }

            private static IEnumerable<Control> All(Control control)
            {
                return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
            }
        }
    }
}
