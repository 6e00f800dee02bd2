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
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	[XmlRoot("results", Namespace = "http://www.force.com/2009/06/asyncapi/dataload", IsNullable = false)]
	public class BatchResult
	{
		private Result[] resultField;

		[XmlElement("result")]
		public Result[] result
		{
			get
			{
				return resultField;
			}
			set
			{
				resultField = value;
			}
		}
	}
}
