/*
 * Designer for SalesforceLoader that adds a Create Columns verb, lists table names from the
 * loader's connection and supplies a SalesforceConnectionHelper as its connection helper.
 * Initialize runs the base setup first. It then registers a monitor on the loader's Connection
 * property and turns on Utils.DesignMode.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using Devart.Common.Design;
using Devart.Common;
using System.ComponentModel.Design;
using System.Collections;

namespace Devart.Data.Salesforce.Design
{
  public class SalesforceLoaderDesigner : Devart.Common.Design.DbLoaderDesigner
  {
    private ComponentEventMonitor connectionComponentMonitor = null;

    #region Override Methods

    public override void Initialize(IComponent component)
    {
      base.Initialize (component);

      connectionComponentMonitor = ComponentEventMonitor.RegisterEvent(
          this.ccs, typeof(SalesforceLoader), false,
          typeof(SalesforceLoader).GetProperty("Connection",
          BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance));
      Utils.DesignMode = true;
    }
    
    protected override void CreateVerbs(System.ComponentModel.Design.DesignerVerbCollection verbs)
    {
      verbs.Add( new System.ComponentModel.Design.DesignerVerb( "Create Columns", 
        new EventHandler( this.OnCreateColumns ) ) );
    }
		#endregion
    
    #region Load Schema Methods
    /// <summary>
    /// allSchemas is ignored. A null Connection gives an empty list; otherwise the connection is
    /// opened and its table names are returned.
    /// </summary>
    public override System.Collections.ArrayList GetTables(bool allSchemas)
    {
      return SchemaHelper.GetTableNames(((SalesforceLoader)Component).Connection);
    }

		#endregion

    protected override object GetService(Type serviceType)
    {
        // Requests for either the base helper type or the Salesforce helper type get a new
        // SalesforceConnectionHelper, passing null as its second argument.
        if (serviceType == typeof(Devart.Common.Design.ConnectionHelperService) || serviceType == typeof(Devart.Data.Salesforce.Design.SalesforceConnectionHelper))
        {
            return new SalesforceConnectionHelper((IServiceProvider)this, null);
        }
        return base.GetService(serviceType);
    }

    public override string CheckText 
    {
      get
      {
        return "All Databases";
      }
    }
  }
}
