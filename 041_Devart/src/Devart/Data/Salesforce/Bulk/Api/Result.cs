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
	[GeneratedCode("xsd", "4.0.30319.18020")]
	[DesignerCategory("code")]
	public class Result
	{
		private ResultError[] errorsField;

		private string idField;

		private bool successField;

		private bool createdField;

		[XmlElement("errors")]
		public ResultError[] errors
		{
			get
			{
				return errorsField;
			}
			set
			{
				errorsField = value;
			}
		}

		public string id
		{
			get
			{
				return idField;
			}
			set
			{
				idField = value;
			}
		}

		public bool success
		{
			get
			{
				return successField;
			}
			set
			{
				successField = value;
			}
		}

		public bool created
		{
			get
			{
				return createdField;
			}
			set
			{
				createdField = value;
			}
		}
	}
}
