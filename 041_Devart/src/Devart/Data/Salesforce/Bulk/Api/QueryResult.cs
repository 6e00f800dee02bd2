using Devart.Data.Internal.PartnerService;
using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce.Bulk.Api
{
	[Serializable]
	[GeneratedCode("xsd", "4.0.30319.18020")]
	[XmlRoot("queryResult", Namespace = "http://www.force.com/2009/06/asyncapi/dataload", IsNullable = false)]
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	public class QueryResult
	{
		private sObject[] recordsField;

		[XmlElement("records", IsNullable = true)]
		public sObject[] records
		{
			get
			{
				return recordsField;
			}
			set
			{
				recordsField = value;
			}
		}
	}
}
