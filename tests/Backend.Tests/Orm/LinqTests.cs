using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backend.Tests.Core;
using Backend.Tests.UI;
using Devart.Common;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.Linq;
using EntityDeveloper.Project;
using EntityDeveloper.UpdatingServices;
using Xunit;

namespace Backend.Tests.Orm
{
  // The LINQ plug-ins (parts 036, 037, 042): a LinqConnect model made through the
  // plug-in's descriptor is saved as .lqml, a LINQ to SQL model as Microsoft .dbml, and each opens
  // back with its classes and properties.
  [Collection("Program")]
  public class LinqTests
  {
    [Fact]
    public void LinqConnectModelSavesAndOpens()
    {
      string file = Path.Combine(Path.GetTempPath(), "linqconnect_" + Guid.NewGuid().ToString("N") + ".lqml");
      try
      {
        LinqConnectModelDescriptor descriptor = new LinqConnectModelDescriptor();
        Assert.Contains(".lqml", descriptor.FileExtensions);
        LinqConnectContextModel model = (LinqConnectContextModel)descriptor.CreateContextModel();
        model.Name = "ShopDataContext";
        model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
        model.Connection.ConnectionString = "Data Source=shop.db";
        LinqClass order = (LinqClass)model.CreateNewClass();
        model.AddClass(order);
        order.Name = "Order";
        order.Source = "orders";
        LinqProperty id = (LinqProperty)model.CreateNewProperty();
        order.AddProperty(id);
        id.Name = "Id";
        id.Type = "System.Int32";
        id.PrimaryKey = true;
        Services.GetModelSerializer(model).Save(file);
        string text = File.ReadAllText(file);
        Assert.Contains("<Database Name=", text);
        Assert.Contains("Provider=", text);

        LinqConnectContextModel loaded = (LinqConnectContextModel)descriptor.CreateContextModel();
        Services.GetModelSerializer(loaded).Load(file);
        Assert.Equal("ShopDataContext", loaded.Name);
        LinqClass orderLoaded = (LinqClass)loaded.Classes.Single(c => c.Name == "Order");
        Assert.Equal("orders", orderLoaded.Source);
        LinqProperty idLoaded = (LinqProperty)orderLoaded.Properties.Single();
        Assert.IsType<LinqConnectProperty>(idLoaded);
        Assert.Equal("Id", idLoaded.Name);
        Assert.Equal("System.Int32", idLoaded.Type);
        Assert.True(idLoaded.PrimaryKey);
      }
      finally
      {
        File.Delete(file);
      }
    }

    [Fact]
    public void MsLinqModelSavesAndOpensAsDbml()
    {
      string file = Path.Combine(Path.GetTempPath(), "mslinq_" + Guid.NewGuid().ToString("N") + ".dbml");
      try
      {
        MsLinqModelDescriptor descriptor = new MsLinqModelDescriptor();
        Assert.Contains(".dbml", descriptor.FileExtensions);
        MsLinqContextModel model = (MsLinqContextModel)descriptor.CreateContextModel();
        model.Name = "NorthwindDataContext";
        LinqClass customer = (LinqClass)model.CreateNewClass();
        model.AddClass(customer);
        customer.Name = "Customer";
        customer.Source = "dbo.Customers";
        LinqProperty name = (LinqProperty)model.CreateNewProperty();
        customer.AddProperty(name);
        name.Name = "CompanyName";
        name.Type = "System.String";
        Services.GetModelSerializer(model).Save(file);
        Assert.Contains("http://schemas.microsoft.com/linqtosql/dbml/2007", File.ReadAllText(file));

        MsLinqContextModel loaded = (MsLinqContextModel)descriptor.CreateContextModel();
        Services.GetModelSerializer(loaded).Load(file);
        Assert.Equal("NorthwindDataContext", loaded.Name);
        LinqClass customerLoaded = (LinqClass)loaded.Classes.Single(c => c.Name == "Customer");
        Assert.Equal("dbo.Customers", customerLoaded.Source);
        LinqProperty nameLoaded = (LinqProperty)customerLoaded.Properties.Single();
        Assert.Equal("CompanyName", nameLoaded.Name);
        Assert.Equal("System.String", nameLoaded.Type);
      }
      finally
      {
        File.Delete(file);
      }
    }

    // The row version an update function's argument reads (Version="Original") opens back with the
    // .lqml model.
    [Fact]
    public void LinqConnectFunctionMappingKeepsArgumentVersion()
    {
      string file = Path.Combine(Path.GetTempPath(), "linqconnect_" + Guid.NewGuid().ToString("N") + ".lqml");
      try
      {
        LinqConnectModelDescriptor descriptor = new LinqConnectModelDescriptor();
        LinqConnectContextModel model = (LinqConnectContextModel)descriptor.CreateContextModel();
        model.Name = "ShopDataContext";
        LinqClass order = AddKeyedClass(model, "Order");
        Method method = model.CreateNewMethod();
        model.AddMethod(method);
        method.Name = "UpdateOrder";
        LinqMethodParameter parameter = (LinqMethodParameter)model.CreateNewMethodParameter();
        method.Parameters.Add(parameter);
        parameter.Name = "Id";
        parameter.Type = "System.Int32";
        order.UpdateMethodMapping.Method = method;
        order.UpdateMethodMapping.ArgumentMappings.Add(new LinqClassMethodMappingArgument(parameter, (LinqProperty)order.Properties[0], RowVersion.Original));
        Services.GetModelSerializer(model).Save(file);
        Assert.Contains("Version=\"Original\"", File.ReadAllText(file));

        LinqConnectContextModel loaded = (LinqConnectContextModel)descriptor.CreateContextModel();
        Services.GetModelSerializer(loaded).Load(file);
        LinqClassMethodMappingArgument argument = ((LinqClass)loaded.Classes.Single()).UpdateMethodMapping.ArgumentMappings.Single();
        Assert.Equal(new object[] { "Id", "Id", RowVersion.Original }, new object[] { argument.Parameter.Name, argument.Property.Name, argument.RowVersion });
      }
      finally
      {
        File.Delete(file);
      }
    }

    // A many-to-many association (both ends Many, as the database-first builder makes it from a
    // link table) keeps its cardinality and is saved with its link table and columns.
    [Fact]
    public void LinqConnectManyToManyAssociationKeepsLinkTable()
    {
      string file = Path.Combine(Path.GetTempPath(), "linqconnect_" + Guid.NewGuid().ToString("N") + ".lqml");
      try
      {
        LinqConnectModelDescriptor descriptor = new LinqConnectModelDescriptor();
        LinqConnectContextModel model = (LinqConnectContextModel)descriptor.CreateContextModel();
        model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
        LinqClass student = AddKeyedClass(model, "Student");
        LinqClass course = AddKeyedClass(model, "Course");
        LinqConnectAssociation association = (LinqConnectAssociation)model.CreateNewAssociation();
        association.JoinTable = "student_course";
        association.Parent.RelationClass = student;
        association.Parent.Multiplicity = Multiplicity.Many;
        association.Parent.Properties.Add(student.Properties[0]);
        association.Parent.LinkColumns.Add("student_id");
        association.Child.RelationClass = course;
        association.Child.Multiplicity = Multiplicity.Many;
        association.Child.Properties.Add(course.Properties[0]);
        association.Child.LinkColumns.Add("course_id");
        model.AddAssociation(association);
        Assert.Equal(LinqCardinality.ManyToMany, association.Cardinality);
        Services.GetModelSerializer(model).Save(file);

        LinqConnectContextModel loaded = (LinqConnectContextModel)descriptor.CreateContextModel();
        Services.GetModelSerializer(loaded).Load(file);
        LinqConnectAssociation loadedAssociation = (LinqConnectAssociation)loaded.Associations.Single();
        Assert.Equal(LinqCardinality.ManyToMany, loadedAssociation.Cardinality);
        Assert.Equal("student_course", loadedAssociation.JoinTable);
        Assert.Equal(new[] { "student_id" }, loadedAssociation.Parent.LinkColumns);
        Assert.Equal(new[] { "course_id" }, loadedAssociation.Child.LinkColumns);

        // Each side reads back the multiplicity set on it.
        association.Child.Multiplicity = Multiplicity.One;
        Assert.Equal(Multiplicity.One, association.Child.Multiplicity);
        association.Parent.Multiplicity = Multiplicity.Many;
        Assert.Equal(Multiplicity.Many, association.Parent.Multiplicity);
      }
      finally
      {
        File.Delete(file);
      }
    }

    // The usage state of each LINQ ORM, read in the running program without a status file, ends
    // unset (no usage validated) instead of waiting for one.
    [Fact]
    public void UsageStateAnswersWithoutStatusFile()
    {
      int[] states = null;
      Backend.Tests.ShellRunner.Run(mainForm =>
      {
        states = new[] { new LinqConnectModelDescriptor().OrmEvalInfo.LaysenseStatus, new MsLinqModelDescriptor().OrmEvalInfo.LaysenseStatus };
      });
      Assert.Equal(new[] { LaysenseStatus.None, LaysenseStatus.None }, states);
    }

    private const string SchoolSql = "CREATE TABLE students (id int PRIMARY KEY, name varchar(50) NOT NULL);" +
      "CREATE TABLE courses (id int PRIMARY KEY, title varchar(50));" +
      "CREATE TABLE student_course (student_id int NOT NULL REFERENCES students(id), course_id int NOT NULL REFERENCES courses(id), PRIMARY KEY (student_id, course_id))";

    private static void Execute(string provider, string cs, string sql)
    {
      Vendor vendor = ProvidersManager.GetVendor(provider, cs);
      vendor.Open();
      using (var cmd = vendor.Connection.CreateCommand())
      {
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
      }
      vendor.Close();
    }

    // Update Model From Database on a LinqConnect model makes a class per table with its key
    // and columns, and the link table becomes one named many-to-many association; a second update
    // adds a new column and keeps the association; the model validates, saves and opens again.
    [Theory]
    [InlineData("SQLite")]
    [InlineData("PostgreSQL")]
    [InlineData("MariaDB")]
    public void DatabaseFirstWithManyToMany(string server)
    {
      string dir = Path.Combine(Path.GetTempPath(), "lq2_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      IDisposable host = null;
      try
      {
        string provider = ProvidersManager.SQLiteDPInvariantName, cs = "Data Source=" + Path.Combine(dir, "school.db");
        Vendor vendor = null;
        if (server == "SQLite")
          Execute(provider, cs, SchoolSql);
        else if (server == "PostgreSQL")
        {
          PgSqlServer pg = new PgSqlServer();
          host = pg;
          vendor = pg.NewDatabase(SchoolSql);
        }
        else
        {
          MySqlServer my = new MySqlServer();
          host = my;
          vendor = my.NewDatabase(SchoolSql);
        }
        if (vendor != null)
        {
          provider = vendor.InvariantName;
          cs = vendor.ConnectionString;
          vendor.Close();
        }
        ShellRunner.Run(main =>
        {
          LinqConnectContextModel model = (LinqConnectContextModel)new LinqConnectModelDescriptor().CreateContextModel();
          model.Connection.ProviderName = provider;
          model.Connection.ConnectionString = cs;
          model.Settings.DatabaseFirstSettings.UseSchemaAsPrefix = false;
          UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
          Assert.Equal(new[] { "courses", "students" }, model.Classes.Select(c => c.Name).OrderBy(n => n));
          LinqClass student = (LinqClass)model.Classes.Single(c => c.Name == "students");
          Assert.Equal(new[] { "id", "name" }, student.Properties.Select(p => p.Name));
          Assert.Equal(new[] { true, false }, student.Properties.Select(p => p.PrimaryKey));
          LinqConnectAssociation link = (LinqConnectAssociation)model.Associations.Single();
          Assert.Equal(LinqCardinality.ManyToMany, link.Cardinality);
          Assert.EndsWith("student_course", link.JoinTable);
          Assert.Equal(new[] { "course_id", "student_id" }, link.Parent.LinkColumns.Concat(link.Child.LinkColumns).OrderBy(c => c));

          Execute(provider, cs, "ALTER TABLE students ADD email varchar(100)");
          UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
          Assert.Equal(new[] { "id", "name", "email" }, student.Properties.Select(p => p.Name));
          Assert.Equal(2, model.Classes.Count);
          Assert.Same(link, model.Associations.Single());

          // The association and its ends are named, so the model validates, saves and opens again with it.
          Assert.All(new[] { link.Name, link.Parent.Name, link.Child.Name }, name => Assert.False(string.IsNullOrEmpty(name)));
          model.Validator.Validate();
          Assert.Empty(model.Validator.Result.Where(e => e.Severity == ValidationErrorSerevity.Error).Select(e => e.Message));
          string file = Path.Combine(dir, "School.lqml");
          Services.GetModelSerializer(model).Save(file);
          LinqConnectContextModel loaded = (LinqConnectContextModel)new LinqConnectModelDescriptor().CreateContextModel();
          Services.GetModelSerializer(loaded).Load(file);
          LinqConnectAssociation loadedLink = (LinqConnectAssociation)loaded.Associations.Single();
          Assert.Equal(new[] { link.Name, link.Parent.Name, link.Child.Name }, new[] { loadedLink.Name, loadedLink.Parent.Name, loadedLink.Child.Name });
          Assert.Equal(LinqCardinality.ManyToMany, loadedLink.Cardinality);
        });
      }
      finally
      {
        host?.Dispose();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        try { Directory.Delete(dir, true); } catch (IOException) { }
      }
    }

    // Update Database From Model on a model-first LinqConnect model with a TPT hierarchy
    // creates the base table and the derived table, whose join column references the base key.
    [Fact]
    public void UpdateDatabaseFromModelWithTpt()
    {
      string dir = Path.Combine(Path.GetTempPath(), "lq3_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      try
      {
        string cs = "Data Source=" + Path.Combine(dir, "school.db");
        Execute(ProvidersManager.SQLiteDPInvariantName, cs, "CREATE TABLE other (code TEXT)");
        ShellRunner.Run(main =>
        {
          LinqConnectContextModel model = (LinqConnectContextModel)new LinqConnectModelDescriptor().CreateContextModel();
          model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
          model.Connection.ConnectionString = cs;
          // The target server a model-first model is made for (the create wizard's synchronization page).
          model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs).ServerInfo;
          LinqClass person = AddKeyedClass(model, "Person");
          LinqClass student = (LinqClass)model.CreateNewClass();
          model.AddClass(student);
          student.Name = "Student";
          LinqProperty school = (LinqProperty)model.CreateNewProperty();
          student.AddProperty(school);
          school.Name = "School";
          school.Type = "System.String";
          LinqConnectInheritance tpt = (LinqConnectInheritance)model.CreateNewInheritance();
          tpt.BaseClass = person;
          tpt.DerivedClass = student;
          tpt.Type = InheritanceType.TPT;
          tpt.TPTColumnMappings.Add(new InheritanceColumnMapping((LinqConnectProperty)person.Properties[0], "PersonId"));
          model.AddInheritance(tpt);
          // The start page's "regenerate mapping" choice lets the model's mapper name the tables and columns.
          Assert.Contains("UpdateWizScriptPage", ClickThrough(model, UpdateWizardMode.UpdateToDatabase, page => Check(page, "chkQuestion")));

          Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
          vendor.Open();
          try
          {
            DbSchema schema = new LazyDbDataSource(vendor, false).Schemas.Single();
            Assert.Equal(new[] { "Id" }, schema.Tables.Single(t => t.Name == "People").Columns.Select(c => c.Name));
            DbTable derived = schema.Tables.Single(t => t.Name == "Students");
            Assert.Equal(new[] { "PersonId", "School" }, derived.Columns.Select(c => c.Name));
            DbForeignKey key = derived.ForeignKeys.Single();
            Assert.Equal("People", key.ReferencedTable.Name);
            Assert.Equal(new[] { "PersonId" }, key.Columns.Select(c => c.Name));
            Assert.Contains(schema.Tables, t => t.Name == "other");
          }
          finally { vendor.Close(); }
        });
      }
      finally
      {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        try { Directory.Delete(dir, true); } catch (IOException) { }
      }
    }

    // Model > Validate lists a property named as its class as an error, and Model > Generate
    // Code with the descriptor's "LINQ to SQL C#" template writes the data context and entity
    // classes, which compile against System.Data.Linq.
    [Fact]
    public void ValidateAndGenerateMsLinqCode()
    {
      string dir = Path.Combine(Path.GetTempPath(), "lq4_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      try
      {
        ShellRunner.Run(main =>
        {
          MsLinqModelDescriptor descriptor = new MsLinqModelDescriptor();
          MsLinqContextModel model = (MsLinqContextModel)descriptor.CreateContextModel();
          model.Name = "ShopDataContext";
          model.FullFileName = Path.Combine(dir, "Shop.dbml");
          LinqClass order = AddKeyedClass(model, "Order");
          order.Source = "dbo.Orders";
          LinqProperty total = (LinqProperty)model.CreateNewProperty();
          order.AddProperty(total);
          total.Name = "Order";
          total.Type = "System.Decimal";
          total.Nullable = true;
          ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
          Func<string[]> validate = () =>
          {
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Validate", "EdModelCommands", null));
            IErrorListService errors = ServiceManager.ErrorList;
            return Enumerable.Range(0, errors.Count).Where(i => errors[i].Category == ErrorCategory.Error).Select(i => errors[i].Description).ToArray();
          };
          Assert.Contains("The property name 'Order' in the class 'Order' is not valid. Property name should be different from class name.", validate());
          total.Name = "Total";
          Assert.Empty(validate());

          PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().Single(t => t.Name == descriptor.GetDefaultTemplateName(ModelLanguage.CS));
          model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
          Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
        });
        string code = Path.Combine(dir, "ShopDataContext.cs");
        Assert.Contains("public System.Decimal? Total", File.ReadAllText(code));
        var parameters = new System.CodeDom.Compiler.CompilerParameters { OutputAssembly = Path.Combine(dir, "Shop.dll") };
        parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Data.Linq.dll" });
        using (var compiler = new Microsoft.CSharp.CSharpCodeProvider())
        {
          var results = compiler.CompileAssemblyFromFile(parameters, code);
          Assert.Empty(results.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
        }
      }
      finally
      {
        try { Directory.Delete(dir, true); } catch (IOException) { }
      }
    }

    // Each editor of the LinqConnect dialog provider (its own and those of the LINQ base)
    // opens on its object and saves what is edited in it: class, property, association,
    // inheritance, method and model properties.
    [Fact]
    public void LinqConnectEditorsSaveTheirChanges()
    {
      ShellRunner.Run(main =>
      {
        LinqConnectContextModel model = (LinqConnectContextModel)new LinqConnectModelDescriptor().CreateContextModel();
        model.Name = "SchoolDataContext";
        ModelDialogProvider dialogs = Services.GetDialogProvider(model);
        LinqClass person = AddKeyedClass(model, "Person");
        LinqClass student = AddKeyedClass(model, "Student");
        Edit(() => dialogs.ShowDialog(dialogs.CreateModelPropertiesFrame(), "Model edit", true), f => Enter(f, "tbContextNamespace", "School.Data"));
        Assert.Equal("School.Data", model.ContextNamespace);
        Edit(() => dialogs.ShowClassEditor(person, true, false, false), f => Enter(f, "tbSource", "people"));
        Assert.Equal("people", person.Source);
        Edit(() => dialogs.ShowPropertyEditor(person.Properties[0], true, false), f => Enter(f, "tbSource", "person_id"));
        Assert.Equal("person_id", ((LinqProperty)person.Properties[0]).Source);

        LinqConnectAssociation association = (LinqConnectAssociation)model.CreateNewAssociation();
        association.Parent.RelationClass = person;
        association.Child.RelationClass = student;
        association.Parent.Properties.Add(person.Properties[0]);
        association.Child.Properties.Add(student.Properties[0]);
        model.AddAssociation(association);
        Edit(() => dialogs.ShowAssociationEditor(association, false), f => Enter(f, "tbName1", "Mentor"));
        Assert.Equal("Mentor", association.Parent.Name);

        LinqConnectInheritance inheritance = (LinqConnectInheritance)model.CreateNewInheritance();
        inheritance.BaseClass = person;
        inheritance.DerivedClass = student;
        Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, null, true), f => Find<ComboBox>(f, "cbInheritenceType").SelectedIndex = 1);
        Assert.Equal(InheritanceType.TPT, inheritance.Type);
        // Equal discriminator values are refused before anything is written, TPT mappings included.
        inheritance.TPTColumnMappings.Add(new InheritanceColumnMapping((LinqConnectProperty)person.Properties[0], "PersonId"));
        Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, null, true), f =>
        {
          Find<ComboBox>(f, "cbInheritenceType").SelectedIndex = 0;
          Enter(f, "cbBaseDiscrValue", "1");
          Enter(f, "cbDerivDiscrValue", "1");
          Assert.Throws<EDApplicationException>(() => Find<EntityDeveloper.EditorDialogs.BaseDialogFrame>(f, "LinqConnectInheritanceFrame").AcceptChanges());
          Assert.Single(inheritance.TPTColumnMappings);
          Assert.Null(inheritance.BaseClassDiscriminatorValue);
          Enter(f, "cbDerivDiscrValue", "2");
        });
        Assert.Equal("2", inheritance.DerivedClassDiscriminatorValue);

        Method method = model.CreateNewMethod();
        model.AddMethod(method);
        method.Name = "GetPeople";
        Edit(() => dialogs.ShowMethodEditor(method, true, false), f => Enter(f, "tbMethodName", "LoadPeople"));
        Assert.Equal("LoadPeople", method.Name);

      });
    }

    // Each editor of the LINQ to SQL dialog provider (the LINQ base's) opens on its object
    // and saves what is edited in it: association, inheritance, method and model properties.
    [Fact]
    public void MsLinqEditorsSaveTheirChanges()
    {
      ShellRunner.Run(main =>
      {
        MsLinqContextModel model = (MsLinqContextModel)new MsLinqModelDescriptor().CreateContextModel();
        model.Name = "ShopDataContext";
        ModelDialogProvider dialogs = Services.GetDialogProvider(model);
        LinqClass customer = AddKeyedClass(model, "Customer");
        LinqClass order = AddKeyedClass(model, "Order");
        LinqAssociation association = (LinqAssociation)model.CreateNewAssociation();
        association.Parent.RelationClass = customer;
        association.Child.RelationClass = order;
        association.Parent.Properties.Add(customer.Properties[0]);
        association.Child.Properties.Add(order.Properties[0]);
        model.AddAssociation(association);
        Edit(() => dialogs.ShowAssociationEditor(association, false), f => Enter(f, "tbName1", "Buyer"));
        Assert.Equal("Buyer", association.Parent.Name);

        // A new one-to-one association adds no key properties, so its pairs are typed in the grid.
        LinqAssociation oneToOne = (LinqAssociation)model.CreateNewAssociation();
        oneToOne.Cardinality = LinqCardinality.OneToOne;
        oneToOne.Parent.RelationClass = customer;
        oneToOne.Child.RelationClass = order;
        oneToOne.Parent.Properties.Add(customer.Properties[0]);
        oneToOne.Child.Properties.Add(order.Properties[0]);
        Edit(() => dialogs.ShowAssociationEditor(oneToOne, true), f => Assert.True(Find<DataGridView>(f, "dgViewProperties").Enabled));

        LinqInheritance inheritance = (LinqInheritance)model.CreateNewInheritance();
        inheritance.BaseClass = customer;
        inheritance.DerivedClass = order;
        Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, null, true), f => { });
        Assert.Equal(InheritanceType.TPH, inheritance.Type);
        // A value that does not convert to the chosen discriminator property's type is refused
        // before the property or the values are written.
        Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, null, true), f =>
        {
          Find<ComboBox>(f, "cbDiscrProp").SelectedIndex = 0;
          Enter(f, "cbBaseDiscrValue", "1");
          Enter(f, "cbDerivDiscrValue", "a");
          Assert.Throws<EDApplicationException>(() => Find<EntityDeveloper.EditorDialogs.BaseDialogFrame>(f, "LinqInheritanceFrame").AcceptChanges());
          Assert.Null(inheritance.DiscriminatorProperty);
          Assert.Null(inheritance.BaseClassDiscriminatorValue);
          Enter(f, "cbDerivDiscrValue", "2");
        });
        Assert.Same(customer.Properties[0], inheritance.DiscriminatorProperty);
        Assert.Equal("2", inheritance.DerivedClassDiscriminatorValue);

        Method method = model.CreateNewMethod();
        model.AddMethod(method);
        method.Name = "GetOrders";
        Edit(() => dialogs.ShowMethodEditor(method, true, false), f => Enter(f, "tbMethodName", "LoadOrders"));
        Assert.Equal("LoadOrders", method.Name);

        Edit(() => dialogs.ShowDialog(dialogs.CreateModelPropertiesFrame(), "Model edit", true), f => Enter(f, "tbEntityNamespace", "Shop.Entities"));
        Assert.Equal("Shop.Entities", model.EntityNamespace);
      });
    }

    // Shows an editor, lets change edit the dialog, presses OK and checks that the editor saved.
    private static void Edit(Func<bool> show, Action<Form> change)
    {
      Exception failure = null;
      Form edited = null;
      Timer timer = new Timer { Interval = 50 };
      timer.Tick += delegate
      {
        Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => !f.InvokeRequired && f.Modal && f.Visible);
        if (form == null)
          return;
        if (edited != null)
        {
          failure = failure ?? new Exception("still open: " + form.Text + " " + string.Join(" | ", form.Controls.Cast<Control>().Select(c => c.Text)));
          form.Close();
          return;
        }
        edited = form;
        try
        {
          change(form);
          // As a click would: the focus leaves the edited control for OK, which validates it.
          Button ok = Find<Button>(form, "btOK");
          ok.Focus();
          ok.PerformClick();
        }
        catch (Exception ex) { failure = ex; form.Close(); }
      };
      timer.Start();
      bool saved;
      try { saved = show(); }
      finally { timer.Dispose(); }
      if (failure != null)
        throw failure;
      Assert.True(saved);
    }

    private static T Find<T>(Control parent, string name) where T : Control
    {
      return parent.Controls.Find(name, true).OfType<T>().First();
    }

    private static void Enter(Form form, string box, string text)
    {
      TextBox textBox = Find<TextBox>(form, box);
      textBox.Focus();
      textBox.Text = text;
    }

    private static readonly PropertyInfo CanNext = typeof(WizardPage).GetProperty("CanNext", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

    // Presses Next whenever the page allows it, after letting onPage set the page's choices once.
    private static List<string> ClickThrough(ContextModel model, UpdateWizardMode mode, Action<WizardPage> onPage)
    {
      List<string> pages = new List<string>();
      using (UpdateWizard wizard = new UpdateWizard(model, mode))
      using (Timer timer = new Timer { Interval = 200 })
      {
        timer.Tick += delegate
        {
          WizardPage page = wizard.Current;
          if (page == null)
            return;
          if (pages.LastOrDefault() != page.GetType().Name)
          {
            pages.Add(page.GetType().Name);
            onPage(page);
          }
          if ((bool)CanNext.GetValue(page))
            wizard.Next();
        };
        timer.Start();
        Assert.Equal(DialogResult.OK, wizard.ShowWizard());
      }
      return pages;
    }

    private static void Check(Control page, string name)
    {
      foreach (CheckBox box in page.Controls.Find(name, true).OfType<CheckBox>())
        box.Checked = true;
    }

    private static LinqClass AddKeyedClass(LinqContextModel model, string name)
    {
      LinqClass cls = (LinqClass)model.CreateNewClass();
      model.AddClass(cls);
      cls.Name = name;
      LinqProperty id = (LinqProperty)model.CreateNewProperty();
      cls.AddProperty(id);
      id.Name = "Id";
      id.Type = "System.Int32";
      id.PrimaryKey = true;
      return cls;
    }
  }
}
