using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce.Bulk.Api
{
	[Serializable]
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[GeneratedCode("xsd", "4.0.30319.18020")]
	public class ResultError
	{
		private string[] fieldsField;

		private string messageField;

		private StatusCode statusCodeField;

		[XmlElement("fields", IsNullable = true)]
		public string[] fields
		{
			get
			{
				return fieldsField;
			}
			set
			{
				fieldsField = value;
			}
		}

		public string message
		{
			get
			{
				return messageField;
			}
			set
			{
				messageField = value;
			}
		}

		public StatusCode statusCode
		{
			get
			{
				return statusCodeField;
			}
			set
			{
				statusCodeField = value;
			}
		}
	}
}
