/*
 * Designer for SalesforceCommand that plugs Salesforce pieces into the shared command designer
 * base: the editor form, the data adapter, the accepted parameter prefixes and the connection
 * helper service. Initialize runs the base setup first. It then registers a monitor on the
 * command's Connection property and turns on Utils.DesignMode.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Reflection;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design {
  #region CommandDesigner

  internal class SalesforceCommandDesigner : Devart.Common.Design.DbCommandDesignerBase
  {

    public SalesforceCommandDesigner()
        : base()
    {
    }
    /// <summary>
    /// Each request for ConnectionHelperService gets a new SalesforceConnectionHelper bound to this
    /// designer, and all other service types go to the base.
    /// </summary>
    protected override object GetService(Type serviceType)
    {
      if (serviceType == typeof(Devart.Common.Design.ConnectionHelperService))
      {
          return new Devart.Data.Salesforce.Design.SalesforceConnectionHelper((IServiceProvider)this);
      }
      return base.GetService(serviceType);
    }

    #region Override Methods
        protected override Form CreateEditorForm()
        {
            return new SalesforceCommandEditorForm();
        }

        protected override IDbDataAdapter CreateDataAdapter()
        {
            return new SalesforceDataAdapter();
        }

        /// <summary>
        /// Empty override: no stored procedure is described for this provider.
        /// </summary>
        public override void DescribeStoredProc(IDbCommand command)
        {
        }

        protected override char[] ParameterPrefixes
        {
            get
            {
                return new char[] {
            ':'
            , '?'
            , '@'
            , '$'};
            }
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Runs after base.Initialize. The Connection property is looked up only as a public
            // instance property declared on SalesforceCommand itself.
            connectionMonitor = ComponentEventMonitor.RegisterEvent(ccs, typeof(SalesforceCommand), true, typeof(SalesforceCommand).GetProperty("Connection",
                BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance));
            Utils.DesignMode = true;
        }
        #endregion
    }
  #endregion
}
