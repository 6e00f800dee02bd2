/*
 * Provides design-time support for SalesforceCommand by supplying Salesforce-specific objects to
 * its base designer through overrides. The base class calls these overrides, and each one creates
 * a new instance on every call. Initialize runs the base setup first, then starts watching the
 * command's Connection property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using Devart.Common;
using Devart.Common.Design;
using Devart.Common.SqlParser;

namespace Devart.Data.Salesforce.Design {
	internal class SalesforceCommandDesigner : d {
		#region Constructors

		public SalesforceCommandDesigner() : base() {
		}

		#endregion

		#region Methods

		protected override object GetService(Type serviceType) {
			// Only ConnectionHelperService gets a Salesforce helper, which is bound to this
			// designer; any other service type goes to the base lookup.
			if (serviceType == typeof(ConnectionHelperService))
				return new SalesforceConnectionHelper(this);
			else
				return base.GetService (serviceType);
		}

		protected override Form b() {
			return new SalesforceCommandEditorForm();
		}

		protected override IDbDataAdapter a() {
			return new SalesforceDataAdapter();
		}

		public override void DescribeStoredProc(IDbCommand command) {
		}

		#endregion

		#region Properties

		protected override char[] ParameterPrefixes {
			// Builds a new array on each read, so no caller can change the four prefixes that mark
			// parameters.
			get { return new char[] { ':', '?', '@', '$' }; }
		}

		#endregion
		public override void Initialize(IComponent component) {
			base.Initialize(component);
			// Watches SalesforceCommand only through its own public instance Connection property
			// and keeps the monitor in im.
			im = ComponentEventMonitor.RegisterEvent(ccs, typeof(SalesforceCommand), true, 
				new PropertyInfo[] {
					typeof(SalesforceCommand).GetProperty("Connection", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance)
				});
			// Turns on design mode in Utils once monitoring is set up.
			Utils.DesignMode = true;
		}


	}
}
