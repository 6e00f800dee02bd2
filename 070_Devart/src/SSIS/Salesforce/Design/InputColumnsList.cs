/*
 * Fills a design-time drop-down with the names of the columns that reach the component from
 * upstream. The names are taken in collection order from the virtual input of its first input.
 * Unlike the other list converters, it attaches no connections.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Devart.SSIS.Salesforce.Attributes;
using Devart.Data.Salesforce;

namespace Devart.SSIS.Salesforce.Design
{
	class InputColumnsList : ListConverterBase
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			IDTSComponentMetaData100 dtsComponentMetaData = context.GetDtsComponentMetaData();
			IDesignerHost designerObj = context.GetDesignerService();
			List<string> inputColumnsNames = new List<string>();
			// Without component metadata the drop-down is empty, and exceptions from the lookup
			// are rethrown unchanged.
			if (dtsComponentMetaData != null)
			{
				try
				{
					IDTSVirtualInput100 virtInput = dtsComponentMetaData.InputCollection[0].GetVirtualInput();
					foreach (IDTSVirtualInputColumn100 col in virtInput.VirtualInputColumnCollection)
						inputColumnsNames.Add(col.Name);
				}
				catch (Exception)
				{
					throw;
				}
			}
			return new TypeConverter.StandardValuesCollection(inputColumnsNames);
		}
	}
}
