using System;
using System.IO;
using System.Linq;
using Devart.Common;
using EntityDeveloper;
using EntityDeveloper.Linq;
using Xunit;

namespace Backend.Tests.Orm
{
  // Job 1 of the LINQ plug-ins (parts 036, 037, 042): a LinqConnect model made through the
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
