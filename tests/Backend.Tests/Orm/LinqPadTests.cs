using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EntityDeveloper;
using EntityDeveloper.LinqPad.Driver;
using LINQPad.Extensibility.DataContext;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests.Orm
{
  // The LINQPad driver (part 044), run through the LINQPad stand-in as the host runs it.
  [Collection("Program")]
  public class LinqPadTests
  {
    // The installer's part: the driver finds the program's folder in the registry.
    private static void RegisterInstall()
    {
      // The driver reads InstallDir under this key to find the program's folder. It points at the
      // folder of the assembly holding ContextModel, so the driver loads the files built with the
      // tests.
      using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductInfo.InstalledProductsNet2RegKey + "EntityDeveloper"))
        key.SetValue("InstallDir", Path.GetDirectoryName(typeof(ContextModel).Assembly.Location));
    }

    // Dynamic driver: the schema of a SQLite database is read into a LinqConnect model, the model's
    // template generates the context, CodeDom compiles it into the asked assembly, and the explorer tree lists
    // the tables with their columns, keys and links.
    [Fact]
    public void DynamicDriverBuildsContextFromSqlite()
    {
      // Each run gets its own folder, so repeated runs never share the database file or the
      // compiled context assembly.
      string dir = Path.Combine(Path.GetTempPath(), "lqpad_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      try
      {
        string cs = "Data Source=" + Path.Combine(dir, "shop.db");
        Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
        vendor.Open();
        using (var cmd = vendor.Connection.CreateCommand())
        {
          cmd.CommandText = "CREATE TABLE customers (id integer PRIMARY KEY, name varchar(50) NOT NULL);" +
            "CREATE TABLE orders (id integer PRIMARY KEY, customer_id integer NOT NULL REFERENCES customers(id), total numeric(10,2))";
          cmd.ExecuteNonQuery();
        }
        // The tables are created and the connection closed before the driver opens its own
        // connection to read the schema.
        vendor.Close();
        RegisterInstall();

        var cxInfo = new ConnectionInfo();
        cxInfo.DatabaseInfo.Provider = ProvidersManager.SQLiteDPInvariantName;
        cxInfo.DatabaseInfo.CustomCxString = cs;
        // CodeBase is the path the driver writes the compiled context to, and Assembly.LoadFrom
        // reads it back from the same path.
        var assemblyToBuild = new AssemblyName("TypedDataContext") { CodeBase = Path.Combine(dir, "TypedDataContext.dll") };
        // Both start null. The driver fills them through ref, and the compiled type's full name
        // must equal nameSpace + "." + typeName.
        string nameSpace = null, typeName = null;
        List<ExplorerItem> tree = new LinqConnectDynamicDriver().GetSchemaAndBuildAssembly(cxInfo, assemblyToBuild, ref nameSpace, ref typeName);

        ExplorerItem tables = tree.Single(i => i.Text == "Tables");
        // Table nodes carry the schema as a prefix (SQLite's "main" plus "_"), in this order. The
        // [0] and [1] lookups below rely on it.
        Assert.Equal(new[] { "main_customers", "main_orders" }, tables.Children.Select(t => t.Text));
        ExplorerItem customers = tables.Children[0];
        Assert.EndsWith("customers", customers.SqlName);
        Assert.Equal(ExplorerIcon.Key, customers.Children.Single(c => c.DragText == "id").Icon);
        // The foreign key of orders becomes an association: each table's relation node links to the other table.
        ExplorerItem orders = tables.Children[1];
        // Assert.Same checks that the link points at the very table node in the tree, not at a
        // copy.
        Assert.Same(customers, orders.Children.Single(c => c.Tag is RelationProperty).HyperlinkTarget);
        Assert.Same(orders, customers.Children.Single(c => c.Tag is RelationProperty).HyperlinkTarget);
        // orders -> customers is a single reference, customers -> orders a collection.
        Assert.Equal(ExplorerItemKind.ReferenceLink, orders.Children.Single(c => c.Tag is RelationProperty).Kind);
        Assert.Equal(ExplorerItemKind.CollectionLink, customers.Children.Single(c => c.Tag is RelationProperty).Kind);

        // Exactly one type in the built assembly may derive from DataContext. Single throws on
        // none or several.
        Type context = Assembly.LoadFrom(assemblyToBuild.CodeBase).GetTypes().Single(t => typeof(Devart.Data.Linq.DataContext).IsAssignableFrom(t));
        Assert.Equal(nameSpace + "." + typeName, context.FullName);
        Assert.NotNull(context.GetProperty("main_orders"));
      }
      finally
      {
        // The loaded context assembly stays open in the process, so deleting the folder can fail.
        // The error is swallowed so it cannot hide the test's result.
        try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
      }
    }

    // The host makes the dynamic context with the driver's constructor arguments (none: the
    // parameterless constructor), hands it to the driver and runs a query on it, which reaches the runtime.
    [Fact]
    public void HostMakesDynamicContextAndQueriesIt()
    {
      string dir = Path.Combine(Path.GetTempPath(), "lqpadq_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      try
      {
        string cs = "Data Source=" + Path.Combine(dir, "shop.db");
        Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
        vendor.Open();
        using (var cmd = vendor.Connection.CreateCommand())
        {
          cmd.CommandText = "CREATE TABLE customers (id integer PRIMARY KEY, name varchar(50) NOT NULL)";
          cmd.ExecuteNonQuery();
        }
        vendor.Close();
        RegisterInstall();
        var cxInfo = new ConnectionInfo();
        cxInfo.DatabaseInfo.Provider = ProvidersManager.SQLiteDPInvariantName;
        cxInfo.DatabaseInfo.CustomCxString = cs;
        var assemblyToBuild = new AssemblyName("TypedDataContext") { CodeBase = Path.Combine(dir, "TypedDataContext.dll") };
        string nameSpace = null, typeName = null;
        var driver = new LinqConnectDynamicDriver();
        driver.GetSchemaAndBuildAssembly(cxInfo, assemblyToBuild, ref nameSpace, ref typeName);
        Type contextType = Assembly.LoadFrom(assemblyToBuild.CodeBase).GetType(nameSpace + "." + typeName, true);

        // The driver's arguments pick the constructor. With no arguments, Activator uses the
        // parameterless one.
        var context = (Devart.Data.Linq.DataContext)Activator.CreateInstance(contextType, driver.GetContextConstructorArguments(cxInfo));
        var manager = new QueryExecutionManager();
        driver.InitializeContext(cxInfo, context, manager);
        // After InitializeContext the context logs into the host's SQL translation writer.
        Assert.Same(manager.SqlTranslationWriter, context.Log);
        var customers = (IQueryable)contextType.GetProperty("main_customers").GetValue(context);
        // The runtime's table takes the query; it has no translator to run it (README).
        Assert.IsType(typeof(Devart.Data.Linq.Table<>).MakeGenericType(customers.ElementType), customers.Provider);
        Assert.Throws<NotSupportedException>(() => customers.GetEnumerator());
        driver.TearDownContext(cxInfo, context, manager, null);
      }
      finally
      {
        try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
      }
    }

    // Connection dialog: the dynamic driver's connection dialog opens with the stored connection, takes
    // the user's options on OK and stores them in the host's connection info.
    [Fact]
    public void DynamicDriverConnectionDialogStoresConnection()
    {
      // Only the connection string is needed, since the dialog stores it without opening the
      // database. No file is created.
      string cs = "Data Source=" + Path.Combine(Path.GetTempPath(), "lqpadc_" + Guid.NewGuid().ToString("N") + ".db");
      RegisterInstall();
      var cxInfo = new ConnectionInfo();
      cxInfo.DatabaseInfo.Provider = ProvidersManager.SQLiteDPInvariantName;
      cxInfo.DatabaseInfo.CustomCxString = cs;
      Exception failure = null;
      bool saved = false;
      // The dialog runs on its own thread, so a dialog that never closes fails the Join below
      // instead of hanging the test run.
      var thread = new Thread(() =>
      {
        try
        {
          // A Forms timer ticks on the thread that made it, here during the dialog's modal loop.
          // That lets the tick touch the dialog's controls directly.
          using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
          {
            timer.Tick += delegate
            {
              // The tick returns until the dialog is shown. The last modal, visible form is the
              // topmost one.
              Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
              if (form == null)
                return;
              // Stopped first so a later tick cannot click OK again while the dialog closes.
              timer.Stop();
              ((CheckBox)form.Controls.Find("chkIncludeViews", true).Single()).Checked = true;
              ((Button)form.Controls.Find("btOk", true).Single()).PerformClick();
            };
            timer.Start();
            saved = new LinqConnectDynamicDriver().ShowConnectionDialog(cxInfo, false);
          }
        }
        catch (Exception ex) { failure = ex; }
      });
      // Windows Forms dialogs need a single-threaded apartment.
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      // The one-minute bound turns a stuck dialog into a failed assertion.
      Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the dialog did not close");
      // An exception on the dialog thread is caught there and rethrown here by the assertion, so
      // it fails this test.
      Assert.Null(failure);
      Assert.True(saved);
      Assert.Equal(ProvidersManager.SQLiteDPInvariantName, cxInfo.DatabaseInfo.Provider);
      // As the provider's connection panel gives it back.
      Assert.Equal(cs.Substring("Data Source=".Length), new System.Data.Common.DbConnectionStringBuilder { ConnectionString = cxInfo.DatabaseInfo.CustomCxString }["Data Source"]);
      // The checked "include views" box is stored in the driver data as the string "True".
      Assert.Equal("True", cxInfo.DriverData.Element("IncludeViews").Value);
      Assert.Contains("DatabaseFirstSettings", cxInfo.DriverData.Element("DatabaseFirstSettings").Value);
    }

    /// <summary>
    /// This source is compiled at run time. The test only reads the schema, so TotalOf's body is
    /// never called.
    /// </summary>
    private const string StaticContextSource = @"
using System;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
namespace LinqPadShop
{
  public class ShopContext : DataContext
  {
    public ShopContext(string connection) : base(connection) { }
    public Table<Customer> Customers { get { return GetTable<Customer>(); } }
    public Table<Order> Orders { get { return GetTable<Order>(); } }
    [Function(Name = ""total_of"")]
    public decimal TotalOf(int customerId) { return 0; }
  }
  [Table(Name = ""customers"")]
  public class Customer
  {
    [Column(IsPrimaryKey = true)] public int Id { get; set; }
    [Column] public string Name { get; set; }
  }
  [Table(Name = ""orders"")]
  public class Order
  {
    [Column(IsPrimaryKey = true)] public int Id { get; set; }
    [Association(ThisKey = ""CustomerId"", IsForeignKey = true)] public Customer Customer { get; set; }
  }
}";

    // Static driver: the driver lists the context types of the user's assembly and reads the chosen
    // one: tables with their columns, keys and links, and the context's functions.
    [Fact]
    public void StaticDriverReadsContextAssembly()
    {
      string dir = Path.Combine(Path.GetTempPath(), "lqpads_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      try
      {
        string path = Path.Combine(dir, "LinqPadShop.dll");
        // The LinqConnect runtime is referenced by its loaded location so the mapping attributes
        // in the source resolve. The second argument is the output path.
        var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Data.dll", typeof(Devart.Data.Linq.DataContext).Assembly.Location }, path);
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, StaticContextSource);
        // The compiler's error texts go into the message, so a failed compile shows why.
        Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ErrorText)));
        RegisterInstall();

        var cxInfo = new ConnectionInfo();
        cxInfo.CustomTypeInfo.CustomAssemblyPath = path;
        // Only the context type is listed. The entity classes, which do not derive from
        // DataContext, are not.
        Assert.Equal(new[] { "LinqPadShop.ShopContext" }, cxInfo.CustomTypeInfo.GetCustomTypesInAssembly("Devart.Data.Linq.DataContext"));
        Type context = Assembly.LoadFrom(path).GetType("LinqPadShop.ShopContext", true);
        List<ExplorerItem> tree = new LinqConnectStaticDriver().GetSchema(cxInfo, context);

        // Tables come in the context's property order, and the functions follow under "Methods".
        // tree[1] and tree[2] below rely on this order.
        Assert.Equal(new[] { "Customers", "Orders", "Methods" }, tree.Select(t => t.Text));
        ExplorerItem orders = tree[1];
        // Order's Customer association is its only reference link, and it points at the Customers
        // node, tree[0].
        ExplorerItem link = orders.Children.Single(c => c.Kind == ExplorerItemKind.ReferenceLink);
        Assert.Same(tree[0], link.HyperlinkTarget);
        Assert.Equal(ExplorerIcon.Key, orders.Children.Single(c => c.DragText == "Id").Icon);
        Assert.Equal("TotalOf", tree[2].Children.Single().Text);
      }
      finally
      {
        try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
      }
    }
  }
}
