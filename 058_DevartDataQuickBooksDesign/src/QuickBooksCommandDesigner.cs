using System;
using System.Data;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Devart.Common;
using Devart.Common.Design;
using Devart.Data.SqlShim;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the Designer for <see cref="QuickBooksCommand"/> component.
  /// </summary>
  /// <seealso cref="QuickBooksDataAdapterDesigner"/>
  /// <seealso cref="QuickBooksCommandBuilderDesigner"/>
  internal class QuickBooksCommandDesigner : CommandDesigner
  {
    /// <summary>
    /// Holds the monitor registered in Initialize so it stays referenced for as long as the
    /// designer lives.
    /// </summary>
    private ComponentEventMonitor eventMonitor;

    /// <summary>
    /// Initializes a new instance of the <see cref="QuickBooksCommandDesigner"/> class.
    /// </summary>
    public QuickBooksCommandDesigner() : base()
    {
    }

    /// <summary>
    /// Returns an object representing a service provided by the <see cref="QuickBooksCommandDesigner"/> or by its service container.
    /// </summary>
    /// <param name="serviceType">A <see cref="Type"/> object that represents a service that is provided.</param>
    /// <returns>An <see cref="object"/> object that represents a service or <b>null</b>.</returns>
    protected override object GetService(Type serviceType)
    {
      // Each request for ConnectionHelperService gets a new QuickBooks-specific instance, so
      // results are not cached. All other services fall through to the base class.
      if (serviceType == typeof(ConnectionHelperService))
        return new QuickBooksConnectionHelperService(this);
      else
        return base.GetService(serviceType);
    }

    /// <summary>
    /// Creates an instance of <see cref="QuickBooksCommandEditorForm"/> form.
    /// </summary>
    /// <returns>Created form.</returns>
    protected override Form CreateEditorForm()
    {
      return new QuickBooksCommandEditorForm();
    }

    /// <summary>
    /// Creates an instance of <see cref="QuickBooksDataAdapter"/> component.
    /// </summary>
    /// <returns>Created component.</returns>
    protected override IDbDataAdapter CreateDataAdapter()
    {
      return new QuickBooksDataAdapter();
    }

    /// <summary>
    /// Obtains information about parameters of QuickBooks stored procedure which must be executed.
    /// </summary>
    /// <param name="command">Command that executes stored procedure which must be executed.</param>
    public override void DescribeStoredProc(IDbCommand command)
    {
      // The cast means only a QuickBooksCommand is accepted here. Any other IDbCommand throws
      // InvalidCastException.
      QuickBooksCommandBuilder.DeriveParameters((QuickBooksCommand)command);
    }

    /// <summary>
    /// Gets array of <see cref="System.Char"/> that specifies parameter prefixes.
    /// </summary>
    protected override char[] ParameterMarkers
    {
      // Each of these characters is treated as the start of a parameter name in command text, for
      // example ":id", "?id", "@id" or "$id".
      get { return new char[] { ':', '?', '@', '$' }; }
    }

    /// <summary>
    /// Initializes the newly created designer.
    /// </summary>
    /// <param name="component">The component to associate with the QuickBooksCommandDesigner.</param>
    public override void Initialize(IComponent component)
    {
      base.Initialize(component);

      // This must come after base.Initialize, which sets ccs. Only the Connection property
      // declared on QuickBooksCommand itself is watched, because DeclaredOnly leaves out inherited
      // properties.
      eventMonitor = ComponentEventMonitor.RegisterEvent(ccs, typeof(QuickBooksCommand), true,
        new PropertyInfo[] { typeof(QuickBooksCommand).GetProperty("Connection", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public) });

      // This sets a shared flag, so from now on everything that reads Utils.DesignMode sees design
      // mode, not only this component.
      Utils.DesignMode = true;
    }
  }

}
