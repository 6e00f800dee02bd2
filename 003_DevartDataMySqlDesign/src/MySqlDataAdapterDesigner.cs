/*
 * Supplies the design-time designer for MySqlDataAdapter. It gives the shared base designer
 * MySQL-specific pieces: an editor form, a command builder and a blank command. It also names a
 * helper service by type. On Initialize it registers a monitor on the adapter's four command
 * properties and switches a global design-mode flag on.
 */
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.MySql.Design
{
  internal class MySqlDataAdapterDesigner : DataAdapterDesignerBase
  {
    private ComponentEventMonitor _queryMonitor;

    public MySqlDataAdapterDesigner() 
      : base()
    { }
    
    protected override Form CreateDataAdapterEditorForm()
    {
      return new MySqlDataAdapterEditorForm();
    }
    
    protected override object CreateCommandBuilder(object dataAdapter)
    {
      MySqlCommandBuilder commandBuilder = new MySqlCommandBuilder((MySqlDataAdapter)dataAdapter);
      // OverwriteChanges makes the generated update and delete commands find rows by key only,
      // without comparing the other original column values.
      commandBuilder.ConflictOption = ConflictOption.OverwriteChanges;
      return commandBuilder;
    }
    
    protected override IDbCommand CreateCommand()
    {
      return new MySqlCommand();
    }
    
    protected override string DswHelperServiceFullName
    {
      get 
      { 
        // The service type is resolved by assembly-qualified name, using the full name of this
        // designer's own assembly.
        return "Devart.Data.MySql.Design.MySqlDswHelperService, " + 
          GetType().Assembly.FullName;
      }
    }

    public override void Initialize(IComponent component)
    {
      base.Initialize(component);

      // DeclaredOnly matches only properties declared on MySqlDataAdapter itself, so inherited
      // command properties are not picked up.
      _queryMonitor = ComponentEventMonitor.RegisterEvent(base.ccs, typeof(MySqlDataAdapter), false, new PropertyInfo[] { 
          typeof(MySqlDataAdapter).GetProperty("SelectCommand", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly), 
          typeof(MySqlDataAdapter).GetProperty("InsertCommand", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly), 
          typeof(MySqlDataAdapter).GetProperty("UpdateCommand", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly), 
          typeof(MySqlDataAdapter).GetProperty("DeleteCommand", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) });

      // Utils.DesignMode is set through the type name, so it is static and stays on for all
      // readers once any adapter designer has initialized.
      Utils.DesignMode = true;
    }
  }
}
