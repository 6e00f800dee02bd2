using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the Designer for <see cref="QuickBooksDataAdapter"/> component.
  /// </summary>
  /// <seealso cref="QuickBooksCommandDesigner"/>
  /// <seealso cref="QuickBooksCommandBuilderDesigner"/>
  internal class QuickBooksDataAdapterDesigner : DataAdapterDesignerBase 
  {
    /// <summary>
    /// Holds the monitor registered in Initialize so it stays referenced for as long as the
    /// designer lives.
    /// </summary>
    private ComponentEventMonitor eventMonitor;

    protected override Form CreateEditorForm()
    {
      return new QuickBooksDataAdapterEditorForm();
    }

    protected override object CreateCommandBuilder(object adapter)
    {
      return new QuickBooksCommandBuilder((QuickBooksDataAdapter)adapter);
    }

    protected override IDbCommand CreateCommand()
    {
      return new QuickBooksCommand();
    }

    /// <summary>
    /// Gets full name of class which provides migration to Data Source Wizard.
    /// </summary>
    /// <value>Full name of class which provides migration to Data Source Wizard.</value>
    protected override string GetDswHelperServiceName
    {
      get
      {
        // The full name of this designer's assembly is used as the
        // assembly part of the type name.
        return "Devart.Data.QuickBooks.Design.QuickBooksDswHelperService, " + GetType().Assembly.FullName;
      }
    }

    /// <summary>
    /// Initializes the newly created DataAdapterDesigner.
    /// </summary>
    /// <param name="component">The component to associate with DataAdapterDesigner.</param>
    public override void Initialize(IComponent component)
	  {
      base.Initialize(component);

      // This must come after base.Initialize, which sets ccs. The four command properties are the
      // ones watched. Because of DeclaredOnly, each must be declared on QuickBooksDataAdapter
      // itself, or GetProperty returns null for it.
      eventMonitor = ComponentEventMonitor.RegisterEvent(ccs, typeof(QuickBooksDataAdapter), false,
        new PropertyInfo[] { 
        typeof(QuickBooksDataAdapter).GetProperty("SelectCommand", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
        typeof(QuickBooksDataAdapter).GetProperty("InsertCommand", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
        typeof(QuickBooksDataAdapter).GetProperty("UpdateCommand", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
        typeof(QuickBooksDataAdapter).GetProperty("DeleteCommand", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)});

      // Sets the shared design-mode flag that every reader of Utils.DesignMode sees.
      Utils.DesignMode = true; 
    }

    /// <summary>
    /// Always false, so the designer offers no command-builder option for this adapter.
    /// </summary>
    protected override bool IsCommandBuilderEnabled 
    { 
      get { return false; } 
    }
  }

}
