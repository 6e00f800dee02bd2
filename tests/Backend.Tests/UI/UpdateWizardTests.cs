using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backend.Tests.Core;
using EntityDeveloper;
using EntityDeveloper.UpdatingServices;
using Xunit;

namespace Backend.Tests.UI
{
    // Update Model From Database and Update Database From Model against a SQLite file, the wizard's
    // pages clicked through with Next.
    [Collection("Program")]
    public class UpdateWizardTests
    {
        private class SyncBuilder : ModelBuilder { public SyncBuilder(ContextModel m) : base(m) { } }
        private class SyncRejector : DifferenciesRejector { }

        // Each class a table, each property a column.
        private class SyncConverter : ModelToDbObjectConverterBase
        {
            public SyncConverter(ContextModel m) : base(m) { }

            public override void InternalConvert()
            {
                DbSchema schema = GetSchema(null);
                foreach (Class c in Model.Classes)
                {
                    DbTable table = schema.AddNewTable();
                    table.Name = c.Name;
                    foreach (Property p in c.Properties)
                    {
                        DbColumn column = table.AddNewColumn();
                        column.Name = p.Name;
                        // Type can be a Type object or a type name. Both typeof(string) and
                        // "String" become TEXT; anything else becomes INTEGER. So Email, typed
                        // "String", gets TEXT, while Id gets INTEGER.
                        column.ServerDataType = p.Type == (object)typeof(string) || (p.Type as string) == "String" ? "TEXT" : "INTEGER";
                        column.Nullable = p.Nullable;
                        if (p.PrimaryKey)
                        {
                            // The first key column creates the key; any later key columns join it.
                            table.PrimaryKey = table.PrimaryKey ?? new DbPrimaryKey(table);
                            table.PrimaryKey.Columns.Add(column);
                        }
                    }
                }
            }
        }

        // The model builder names the classes it creates, which reads the class's model.
        private class SyncModel : StoreModel
        {
            public override Class CreateNewClass() { Class c = base.CreateNewClass(); c.InitializeModel(this); return c; }
        }

        private class SyncDescriptor : StoreDescriptor
        {
            protected override ContextModel CreateContextModelInstance() { return new SyncModel(); }
            protected override ModelBuilder CreateModelBuilder(ContextModel m) { return new SyncBuilder(m); }
            public override DifferenciesRejector CreateDifferenciesRejector() { return new SyncRejector(); }
            public override ModelToDbObjectConverterBase CreateModelToDbObjectConverter(ContextModel m) { return new SyncConverter(m); }
        }

        // A builder that can't map the column "Note".
        private class FailingBuilder : ModelBuilder
        {
            public FailingBuilder(ContextModel m) : base(m) { }

            protected override void AddColumn(Class cls, DbColumn column)
            {
                // The wizard must show this exact message; the test asserts it word for word.
                if (column.Name == "Note")
                    throw new InvalidOperationException("Column Note can't be mapped.");
                base.AddColumn(cls, column);
            }
        }

        private class FailingDescriptor : SyncDescriptor
        {
            protected override ModelBuilder CreateModelBuilder(ContextModel m) { return new FailingBuilder(m); }
        }

        /// <summary>
        /// Public and NonPublic together, so CanNext is found whatever its accessibility.
        /// </summary>
        private static readonly PropertyInfo CanNext = typeof(WizardPage).GetProperty("CanNext", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        // Presses Next whenever the page allows it, until the wizard closes; gives the pages shown.
        internal static List<string> ClickThrough(ContextModel model, UpdateWizardMode mode)
        {
            List<string> pages = new List<string>();
            using (UpdateWizard wizard = new UpdateWizard(model, mode))
            using (Timer timer = new Timer { Interval = 200 })
            {
                // A UI-thread timer drives the wizard while the modal ShowWizard blocks. Next is
                // pressed only when the page allows it; pages that do work move on by themselves.
                timer.Tick += delegate
                {
                    WizardPage page = wizard.Current;
                    // No current page yet: the tick waits for the next one.
                    if (page == null)
                        return;
                    // Only back-to-back repeats are dropped. A page shown again after another page
                    // is listed twice.
                    if (pages.LastOrDefault() != page.GetType().Name)
                        pages.Add(page.GetType().Name);
                    if ((bool)CanNext.GetValue(page))
                        wizard.Next();
                };
                timer.Start();
                Assert.Equal(DialogResult.OK, wizard.ShowWizard());
            }
            return pages;
        }

        internal static DbTable Table(string cs, string name)
        {
            // Opens and closes on each call, so the file is not held between wizard runs. Gives
            // null when the table is missing; throws if there is more than one schema.
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            vendor.Open();
            try { return new LazyDbDataSource(vendor, false).Schemas.Single().Tables.SingleOrDefault(t => t.Name == name); }
            finally { vendor.Close(); }
        }

        // Update Database From Model on a model made from a SQLite table: unchanged, it leaves the
        // table as it is (each ORM reads the key's identity back from its model); with a property
        // removed, SQLite makes the table again without its column and keeps the rows.
        [Theory]
        [InlineData(typeof(EntityDeveloper.NHibernate.HibernateModelDescriptor))]
        [InlineData(typeof(EntityDeveloper.EntityDAC.EntityDacModelDescriptor))]
        [InlineData(typeof(EntityDeveloper.DataAccess.DataAccessModelDescriptor))]
        public void UpdateDatabaseFromModel_KeepsTheTableOfADatabaseFirstModel(Type descriptor)
        {
            string dir = Path.Combine(Path.GetTempPath(), "uw4_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            // Each query has its own short-lived connection, for the same reason as Table.
            // ExecuteScalar gives the first column of the first row.
            Func<string, object> query = sql =>
            {
                Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                vendor.Open();
                try
                {
                    using (var cmd = vendor.Connection.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        return cmd.ExecuteScalar();
                    }
                }
                finally { vendor.Close(); }
            };
            try
            {
                query("CREATE TABLE Orders (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL, Note VARCHAR(50)); INSERT INTO Orders VALUES (1, 'Ann', 'a'), (2, 'Bob', 'b')");
                ShellRunner.Run(main =>
                {
                    ContextModel model = ((ModelDescriptor)Activator.CreateInstance(descriptor)).CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    // sqlite_master keeps the CREATE text as written. Equal text before and after
                    // shows the table was not made again.
                    object definition = query("SELECT sql FROM sqlite_master WHERE name = 'Orders'");
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                    Assert.Equal(definition, query("SELECT sql FROM sqlite_master WHERE name = 'Orders'"));

                    Class orders = model.Classes.Single();
                    orders.RemoveProperty(orders.Properties.Single(p => p.Name == "Note"));
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                    Assert.Equal(new[] { "Id", "Name" }, Table(cs, "Orders").Columns.Select(c => c.Name));
                    // Both rows survive the table being rebuilt without Note.
                    Assert.Equal("Ann,Bob", query("SELECT group_concat(Name) FROM Orders"));
                });
            }
            finally
            {
                // Lets finalizers run for connection objects that may still hold shop.db. A delete
                // that still fails is ignored, so cleanup never fails the test.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void UpdateModelFromDatabase_AFailedStepIsShown()
        {
            string dir = Path.Combine(Path.GetTempPath(), "uw3_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            try
            {
                Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                setup.Open();
                using (var cmd = setup.Connection.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Note TEXT)";
                    cmd.ExecuteNonQuery();
                }
                setup.Close();

                ShellRunner.Run(main =>
                {
                    ContextModel model = new FailingDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    List<string> shown = new List<string>();
                    // The error box is modal while the wizard runs. On idle, its text is recorded
                    // and its OK button clicked; "&" is stripped because it marks the mnemonic.
                    EventHandler idle = delegate
                    {
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "CustomMessageForm");
                        if (box == null)
                            return;
                        shown.Add(box.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<TextBox>()).Single().Text);
                        box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "OK").PerformClick();
                    };
                    Application.Idle += idle;
                    try
                    {
                        // The wizard still reaches its finish page after the failed step.
                        Assert.Contains("UpdateWizFinishPage", ClickThrough(model, UpdateWizardMode.UpdateFromDatabase));
                    }
                    finally
                    {
                        // Unhooked in finally, so later tests in the same program don't get this
                        // handler.
                        Application.Idle -= idle;
                    }
                    Assert.Equal(new[] { "Column Note can't be mapped." }, shown);
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void UpdateModelFromDatabase_ThenDatabaseFromModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "uw2_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            try
            {
                Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                setup.Open();
                using (var cmd = setup.Connection.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL)";
                    cmd.ExecuteNonQuery();
                }
                setup.Close();

                ShellRunner.Run(main =>
                {
                    ContextModel model = new SyncDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;

                    // The model's connection is set, so the connection page is passed over; the
                    // update runs on the executing page, which moves on by itself.
                    Assert.Equal(new[] { "UpdateWizStartPage", "UpdateWizSchemasPage", "UpdateWizUpdateTreePage", "UpdateWizFinishPage" },
                        ClickThrough(model, UpdateWizardMode.UpdateFromDatabase));
                    Class customers = model.Classes.Single();
                    Assert.Equal("Customers", customers.Name);
                    Assert.Equal(new[] { "Id", "Name" }, customers.Properties.Select(p => p.Name));

                    Property email = model.CreateNewProperty();
                    customers.AddProperty(email);
                    email.Name = "Email";
                    // "String" is the name SyncConverter maps to TEXT.
                    email.Type = "String";
                    email.Nullable = true;
                    // The model now differs from the table, so a script page is shown before the
                    // change is applied.
                    Assert.Contains("UpdateWizScriptPage", ClickThrough(model, UpdateWizardMode.UpdateToDatabase));
                    Assert.Equal(new[] { "Id", "Name", "Email" }, Table(cs, "Customers").Columns.Select(c => c.Name));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }
    }
}
