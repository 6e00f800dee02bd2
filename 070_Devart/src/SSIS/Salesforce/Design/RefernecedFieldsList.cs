/*
 * Supplies the design-time drop-down for a referenced field of a Salesforce destination, choosing
 * its source by the context's mapping mode. In CachedId mode it returns the destination's save
 * field list. Otherwise it reads the ReferencedObject custom property of the external metadata
 * column being edited and returns that object's external ids. Connections are attached and
 * acquired as in the external id list, and the finally block detaches them. Any exception is
 * discarded, which leaves the list empty, because schemas is assigned only by the last call in
 * each branch.
 */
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
	class RefernecedFieldsList : ListConverterBase
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			string[] schemas = new string[] { };
			IDTSComponentMetaData100 dtsComponentMetaData = context.GetDtsComponentMetaData();
			IDesignerHost designerObj = context.GetDesignerService();
			bool usesCachedId = (context.GetMappingMode() == "CachedId");
			if (dtsComponentMetaData != null)
			{
				try
				{
					SalesforceDestination designObj = (SalesforceDestination)(dtsComponentMetaData.CustomPropertyCollection["DesignObject"].Value);
					Connections connections = ((IDtsConnectionService)(designerObj.GetService(typeof(IDtsConnectionService)))).GetConnections();
					context.SetConnections(dtsComponentMetaData, connections);

					designObj.AcquireConnections(null);
					if (usesCachedId)
						schemas = designObj.GetSaveDestinationFieldList();
					else
					{
						IDTSObject100 obj = context.GetObject();
						// When the edited object is not an external metadata column, the list
						// stays empty.
						if (obj.ObjectType == DTSObjectType.OT_EXTERNALMETADATACOLUMN)
						{
							string referenceTable = (string)((IDTSExternalMetadataColumn100)obj).CustomPropertyCollection["ReferencedObject"].Value;
							schemas = designObj.GetExternalIdsList(referenceTable);
						}
					}
				}
				catch
				{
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
