using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce.Bulk.Api
{
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	[XmlRoot("batchInfoList", Namespace = "http://www.force.com/2009/06/asyncapi/dataload", IsNullable = false)]
	[GeneratedCode("xsd", "4.0.30319.18020")]
	[DebuggerStepThrough]
	public class BatchInfoList
	{
		private BatchInfo[] batchInfoField;

		[XmlElement("batchInfo")]
		public BatchInfo[] batchInfo
		{
			get
			{
				return batchInfoField;
			}
			set
			{
				batchInfoField = value;
			}
		}
	}
}
