// Plays Server Explorer's part for the Salesforce provider's DDEX objects (Devart.Data.Salesforce.Vs). The package
// that registers the object factory waits for the Salesforce design time (its add-in), so the host makes the factory
// as the package's service callback does; then, as Server Explorer does: the connection dialog (the factory's
// connection control editing the factory's connection properties), a connection (the factory's connection support),
// the enumeration of a data object type by the enumerator its data object support XML names, and the identifier
// services of the connection.
using System;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.Core;

namespace VsHost
{
  public static class ServerExplorerHost
  {
    public static IVsDataProviderObjectFactory SalesforceFactory()
    {
      return new Devart.Data.Salesforce.Vs.DDEX.SalesforceProviderObjectFactory();
    }

    // "Add Connection": the provider's connection control on a dialog, loaded from the connection string.
    public static Form ConnectionDialog(IVsDataProviderObjectFactory factory, string connectionString, out DataConnectionUIControl control)
    {
      control = (DataConnectionUIControl)factory.CreateObject(typeof(DataConnectionUIControl));
      DataConnectionProperties properties = (DataConnectionProperties)factory.CreateObject(typeof(DataConnectionProperties));
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
      foreach (string key in builder.Keys)
        properties[key] = builder[key];
      control.Initialize(properties);
      control.LoadProperties();
      Form form = new Form { Text = "Add Connection", ClientSize = control.Size };
      form.Controls.Add(control);
      return form;
    }

    public static DataConnection Connect(IVsDataProviderObjectFactory factory, string connectionString)
    {
      DataConnectionSupport support = (DataConnectionSupport)factory.CreateObject(typeof(DataConnectionSupport));
      support.ConnectionString = connectionString;
      return new DataConnection(support);
    }

    // The data object support XML of the connection's provider, and the assembly its types are in.
    private static XElement ObjectSupport(DataConnection connection, out System.Reflection.Assembly assembly)
    {
      DataObjectSupport support = (DataObjectSupport)connection.ConnectionSupport.GetService(typeof(DataObjectSupport));
      assembly = support.GetType().Assembly;
      using (System.IO.Stream stream = support.GetSupportStream(CultureInfo.CurrentUICulture))
        return XDocument.Load(stream).Root;
    }

    // The objects of a type ("" is the root), listed by the Enumerate handler the data object support XML names.
    public static DataReader Enumerate(DataConnection connection, string typeName, object[] restrictions)
    {
      System.Reflection.Assembly assembly;
      XElement types = ObjectSupport(connection, out assembly).Elements().Single(e => e.Name.LocalName == "Types");
      XElement type = typeName.Length == 0 ? types.Elements().Single(e => e.Name.LocalName == "RootType")
        : types.Elements().Single(e => e.Name.LocalName == "Type" && (string)e.Attribute("name") == typeName);
      string handler = (string)type.Descendants().Single(e => e.Name.LocalName == "Action" && (string)e.Attribute("name") == "Enumerate").Attribute("handler");
      DataObjectEnumerator enumerator = (DataObjectEnumerator)Activator.CreateInstance(assembly.GetType(handler, true), true);
      enumerator.Connection = connection;
      return enumerator.EnumerateObjects(typeName, null, restrictions, null, null);
    }

    // A concept (ProviderDataType, ProviderDbType, FrameworkDataType) of a column's native type, by the concept
    // mapper the data object support XML names.
    public static object MapToConcept(DataConnection connection, string conceptName, string nativeType)
    {
      System.Reflection.Assembly assembly;
      XElement service = ObjectSupport(connection, out assembly).Elements().Single(e => e.Name.LocalName == "Services").Elements()
        .Single(e => (string)e.Attribute("type") == "DataObjectConceptMapper");
      DataObjectConceptMapper mapper = (DataObjectConceptMapper)Activator.CreateInstance(assembly.GetType((string)service.Attribute("implementationType"), true), true);
      return mapper.MapValuesToConcept("Column", conceptName, new object[] { nativeType });
    }

    // Run from the command line: the dialog filled in, the enumeration of the tables, identifiers.
    public static string[] Run(string connectionString)
    {
      var lines = new System.Collections.Generic.List<string>();
      IVsDataProviderObjectFactory factory = SalesforceFactory();
      DataConnectionUIControl control;
      using (Form dialog = ConnectionDialog(factory, connectionString, out control))
      {
        dialog.Show();
        Application.DoEvents();
        lines.Add("dialog: " + Controls(control).Single(c => c.Name == "tbConnectionString").Text);
        lines.Add("complete: " + control.ConnectionProperties.IsComplete);
      }
      DataConnection connection = Connect(factory, connectionString);
      try
      {
        using (DataReader tables = Enumerate(connection, "Table", null))
          while (tables.Read())
            lines.Add("table: " + tables.GetItem(0));
      }
      catch (Exception e)
      {
        lines.Add("enumerate: " + e.GetType().Name + ": " + e.Message);
      }
      lines.Add("double: " + MapToConcept(connection, "ProviderDbType", "double") + ", " + MapToConcept(connection, "FrameworkDataType", "double"));
      DataObjectIdentifierConverter converter = (DataObjectIdentifierConverter)connection.ConnectionSupport.GetService(typeof(DataObjectIdentifierConverter));
      lines.Add("column: " + string.Join(" | ", converter.ConvertToArray("Column", "Account.Name")));
      lines.Add("column: " + converter.ConvertToString("Column", new object[] { "Account", "Group" }));
      DataObjectIdentifierResolver resolver = (DataObjectIdentifierResolver)connection.ConnectionSupport.GetService(typeof(DataObjectIdentifierResolver));
      lines.Add("expanded: " + string.Join(" | ", resolver.ExpandIdentifier("Table", new object[] { "Account" }, false)));
      return lines.ToArray();
    }

    private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
    {
      foreach (Control child in parent.Controls)
      {
        yield return child;
        foreach (Control grandchild in Controls(child))
          yield return grandchild;
      }
    }
  }
}
