using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce.Bulk.Api
{
	[GeneratedCode("xsd", "4.0.30319.18020")]
	[Serializable]
	[DebuggerStepThrough]
	[XmlRoot("error", Namespace = "http://www.force.com/2009/06/asyncapi/dataload", IsNullable = false)]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	public class Error
	{
		private string exceptionCodeField;

		private string exceptionMessageField;

		public string exceptionCode
		{
			get
			{
				return exceptionCodeField;
			}
			set
			{
				exceptionCodeField = value;
			}
		}

		public string exceptionMessage
		{
			get
			{
				return exceptionMessageField;
			}
			set
			{
				exceptionMessageField = value;
			}
		}
	}
}
