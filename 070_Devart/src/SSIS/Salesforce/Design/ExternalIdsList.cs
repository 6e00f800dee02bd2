/*
 * Supplies the design-time drop-down for a Salesforce destination property. It reads the
 * component's DesignObject and takes the package connections from the designer's
 * IDtsConnectionService. It attaches and acquires those connections, asks for the external id list
 * with a null argument, then releases them. The finally block detaches the connections even when a
 * step throws, and the exception still reaches the caller.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Devart.SSIS.Salesforce.Attributes;

namespace Devart.SSIS.Salesforce.Design
{
	class ExternalIdsList : ListConverterBase
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Stays empty when the context yields no component metadata, giving an empty
			// drop-down.
			string[] schemas = new string[] { };
			IDTSComponentMetaData100 dtsComponentMetaData = context.GetDtsComponentMetaData();
			IDesignerHost designerObj = context.GetDesignerService();
			if (dtsComponentMetaData != null)
			{
				try
				{
					SalesforceDestination designObj = (SalesforceDestination)(dtsComponentMetaData.CustomPropertyCollection["DesignObject"].Value);
					Connections connections = ((IDtsConnectionService)(designerObj.GetService(typeof(IDtsConnectionService)))).GetConnections();
					context.SetConnections(dtsComponentMetaData, connections);

					designObj.AcquireConnections(null);
					schemas = designObj.GetExternalIdsList(null);
					designObj.ReleaseConnections();
				}
				catch (Exception ex)
				{
					throw ex;
				}
				finally
				{
					context.ClearConnections(dtsComponentMetaData);
				}
			}
			return new TypeConverter.StandardValuesCollection(schemas);
		}
	}
}
