using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce.Bulk.Api
{
	[Serializable]
	[XmlRoot("batchInfo", Namespace = "http://www.force.com/2009/06/asyncapi/dataload", IsNullable = false)]
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	[DebuggerStepThrough]
	[GeneratedCode("xsd", "4.0.30319.18020")]
	[DesignerCategory("code")]
	public class BatchInfo
	{
		private string idField;

		private string jobIdField;

		private BatchStateEnum stateField;

		private string stateMessageField;

		private DateTime createdDateField;

		private DateTime systemModstampField;

		private bool systemModstampFieldSpecified;

		private int numberRecordsProcessedField;

		private int numberRecordsFailedField;

		private bool numberRecordsFailedFieldSpecified;

		private long totalProcessingTimeField;

		private bool totalProcessingTimeFieldSpecified;

		private long apiActiveProcessingTimeField;

		private bool apiActiveProcessingTimeFieldSpecified;

		private long apexProcessingTimeField;

		private bool apexProcessingTimeFieldSpecified;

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

		public string jobId
		{
			get
			{
				return jobIdField;
			}
			set
			{
				jobIdField = value;
			}
		}

		public BatchStateEnum state
		{
			get
			{
				return stateField;
			}
			set
			{
				stateField = value;
			}
		}

		public string stateMessage
		{
			get
			{
				return stateMessageField;
			}
			set
			{
				stateMessageField = value;
			}
		}

		public DateTime createdDate
		{
			get
			{
				return createdDateField;
			}
			set
			{
				createdDateField = value;
			}
		}

		public DateTime systemModstamp
		{
			get
			{
				return systemModstampField;
			}
			set
			{
				systemModstampField = value;
			}
		}

		[XmlIgnore]
		public bool systemModstampSpecified
		{
			get
			{
				return systemModstampFieldSpecified;
			}
			set
			{
				systemModstampFieldSpecified = value;
			}
		}

		public int numberRecordsProcessed
		{
			get
			{
				return numberRecordsProcessedField;
			}
			set
			{
				numberRecordsProcessedField = value;
			}
		}

		public int numberRecordsFailed
		{
			get
			{
				return numberRecordsFailedField;
			}
			set
			{
				numberRecordsFailedField = value;
			}
		}

		[XmlIgnore]
		public bool numberRecordsFailedSpecified
		{
			get
			{
				return numberRecordsFailedFieldSpecified;
			}
			set
			{
				numberRecordsFailedFieldSpecified = value;
			}
		}

		public long totalProcessingTime
		{
			get
			{
				return totalProcessingTimeField;
			}
			set
			{
				totalProcessingTimeField = value;
			}
		}

		[XmlIgnore]
		public bool totalProcessingTimeSpecified
		{
			get
			{
				return totalProcessingTimeFieldSpecified;
			}
			set
			{
				totalProcessingTimeFieldSpecified = value;
			}
		}

		public long apiActiveProcessingTime
		{
			get
			{
				return apiActiveProcessingTimeField;
			}
			set
			{
				apiActiveProcessingTimeField = value;
			}
		}

		[XmlIgnore]
		public bool apiActiveProcessingTimeSpecified
		{
			get
			{
				return apiActiveProcessingTimeFieldSpecified;
			}
			set
			{
				apiActiveProcessingTimeFieldSpecified = value;
			}
		}

		public long apexProcessingTime
		{
			get
			{
				return apexProcessingTimeField;
			}
			set
			{
				apexProcessingTimeField = value;
			}
		}

		[XmlIgnore]
		public bool apexProcessingTimeSpecified
		{
			get
			{
				return apexProcessingTimeFieldSpecified;
			}
			set
			{
				apexProcessingTimeFieldSpecified = value;
			}
		}
	}
}
