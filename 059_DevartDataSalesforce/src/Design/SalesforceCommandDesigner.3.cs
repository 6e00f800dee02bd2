/*
 * Salesforce-specific design-time support for SalesforceCommand, built on the shared command
 * designer base. It returns its own connection helper, query builder form and data adapter, and
 * leaves stored procedure description empty. Initialization runs the base setup first, then
 * registers an event watch on the command's Connection property and turns on the library's design
 * mode.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using Devart.Data.Salesforce;
using Devart.Data.Design;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
	internal class SalesforceCommandDesigner : CommandDesignerBase
	{
		public SalesforceCommandDesigner()
		{ }

		#region Overrides

		protected override object GetService(Type serviceType)
		{
			// Only the connection helper is replaced, with a new instance built on each request;
			// every other service type falls through to the base lookup.
			if (serviceType == typeof(ConnectionHelperService))
				return new SalesforceConnectionHelperService(this);

			return base.GetService(serviceType);
		}

		protected override Form CreateBuilderForm()
		{
			return new SalesforceQueryBuilder();
		}

		protected override IDbDataAdapter CreateDataAdapter()
		{
			return new SalesforceDataAdapter();
		}

		public override void DescribeStoredProc(IDbCommand command)
		{
			// No stored procedures supported
		}

		#endregion

		#region Properties

		protected override Char[] ParameterPrefixes
		{
			get
			{
				// A new array is built on every read, so a caller that changes it cannot alter the
				// prefixes seen by others.
				return new Char[] { ':', '?', '@', '$' };
			}
		}

		#endregion

		#region Initialize

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// DeclaredOnly limits the lookup to the Connection property declared on
			// SalesforceCommand itself, skipping any inherited one.
			_commandEvent = ComponentEventMonitor.RegisterEvent(CCS, typeof(SalesforceCommand), true,
				new PropertyInfo[] { typeof(SalesforceCommand).GetProperty("Connection", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) });

			Utils.DesignMode = true;
		}

		#endregion
	}
}
