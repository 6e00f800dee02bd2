using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce.Bulk.Api
{
	[Serializable]
	[XmlRoot("jobInfo", Namespace = "http://www.force.com/2009/06/asyncapi/dataload", IsNullable = false)]
	[XmlType(Namespace = "http://www.force.com/2009/06/asyncapi/dataload")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[GeneratedCode("xsd", "4.0.30319.18020")]
	public class JobInfo
	{
		private string idField;

		private OperationEnum operationField;

		private bool operationFieldSpecified;

		private string objectField;

		private string createdByIdField;

		private DateTime createdDateField;

		private bool createdDateFieldSpecified;

		private DateTime systemModstampField;

		private bool systemModstampFieldSpecified;

		private JobStateEnum stateField;

		private bool stateFieldSpecified;

		private string externalIdFieldNameField;

		private ConcurrencyModeEnum concurrencyModeField;

		private bool concurrencyModeFieldSpecified;

		private ContentType contentTypeField;

		private bool contentTypeFieldSpecified;

		private int numberBatchesQueuedField;

		private bool numberBatchesQueuedFieldSpecified;

		private int numberBatchesInProgressField;

		private bool numberBatchesInProgressFieldSpecified;

		private int numberBatchesCompletedField;

		private bool numberBatchesCompletedFieldSpecified;

		private int numberBatchesFailedField;

		private bool numberBatchesFailedFieldSpecified;

		private int numberBatchesTotalField;

		private bool numberBatchesTotalFieldSpecified;

		private int numberRecordsProcessedField;

		private bool numberRecordsProcessedFieldSpecified;

		private int numberRetriesField;

		private bool numberRetriesFieldSpecified;

		private string apiVersionField;

		private string assignmentRuleIdField;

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

		public OperationEnum operation
		{
			get
			{
				return operationField;
			}
			set
			{
				operationField = value;
			}
		}

		[XmlIgnore]
		public bool operationSpecified
		{
			get
			{
				return operationFieldSpecified;
			}
			set
			{
				operationFieldSpecified = value;
			}
		}

		public string @object
		{
			get
			{
				return objectField;
			}
			set
			{
				objectField = value;
			}
		}

		public string createdById
		{
			get
			{
				return createdByIdField;
			}
			set
			{
				createdByIdField = value;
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

		[XmlIgnore]
		public bool createdDateSpecified
		{
			get
			{
				return createdDateFieldSpecified;
			}
			set
			{
				createdDateFieldSpecified = value;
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

		public JobStateEnum state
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

		[XmlIgnore]
		public bool stateSpecified
		{
			get
			{
				return stateFieldSpecified;
			}
			set
			{
				stateFieldSpecified = value;
			}
		}

		public string externalIdFieldName
		{
			get
			{
				return externalIdFieldNameField;
			}
			set
			{
				externalIdFieldNameField = value;
			}
		}

		public ConcurrencyModeEnum concurrencyMode
		{
			get
			{
				return concurrencyModeField;
			}
			set
			{
				concurrencyModeField = value;
			}
		}

		[XmlIgnore]
		public bool concurrencyModeSpecified
		{
			get
			{
				return concurrencyModeFieldSpecified;
			}
			set
			{
				concurrencyModeFieldSpecified = value;
			}
		}

		public ContentType contentType
		{
			get
			{
				return contentTypeField;
			}
			set
			{
				contentTypeField = value;
			}
		}

		[XmlIgnore]
		public bool contentTypeSpecified
		{
			get
			{
				return contentTypeFieldSpecified;
			}
			set
			{
				contentTypeFieldSpecified = value;
			}
		}

		public int numberBatchesQueued
		{
			get
			{
				return numberBatchesQueuedField;
			}
			set
			{
				numberBatchesQueuedField = value;
			}
		}

		[XmlIgnore]
		public bool numberBatchesQueuedSpecified
		{
			get
			{
				return numberBatchesQueuedFieldSpecified;
			}
			set
			{
				numberBatchesQueuedFieldSpecified = value;
			}
		}

		public int numberBatchesInProgress
		{
			get
			{
				return numberBatchesInProgressField;
			}
			set
			{
				numberBatchesInProgressField = value;
			}
		}

		[XmlIgnore]
		public bool numberBatchesInProgressSpecified
		{
			get
			{
				return numberBatchesInProgressFieldSpecified;
			}
			set
			{
				numberBatchesInProgressFieldSpecified = value;
			}
		}

		public int numberBatchesCompleted
		{
			get
			{
				return numberBatchesCompletedField;
			}
			set
			{
				numberBatchesCompletedField = value;
			}
		}

		[XmlIgnore]
		public bool numberBatchesCompletedSpecified
		{
			get
			{
				return numberBatchesCompletedFieldSpecified;
			}
			set
			{
				numberBatchesCompletedFieldSpecified = value;
			}
		}

		public int numberBatchesFailed
		{
			get
			{
				return numberBatchesFailedField;
			}
			set
			{
				numberBatchesFailedField = value;
			}
		}

		[XmlIgnore]
		public bool numberBatchesFailedSpecified
		{
			get
			{
				return numberBatchesFailedFieldSpecified;
			}
			set
			{
				numberBatchesFailedFieldSpecified = value;
			}
		}

		public int numberBatchesTotal
		{
			get
			{
				return numberBatchesTotalField;
			}
			set
			{
				numberBatchesTotalField = value;
			}
		}

		[XmlIgnore]
		public bool numberBatchesTotalSpecified
		{
			get
			{
				return numberBatchesTotalFieldSpecified;
			}
			set
			{
				numberBatchesTotalFieldSpecified = value;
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

		[XmlIgnore]
		public bool numberRecordsProcessedSpecified
		{
			get
			{
				return numberRecordsProcessedFieldSpecified;
			}
			set
			{
				numberRecordsProcessedFieldSpecified = value;
			}
		}

		public int numberRetries
		{
			get
			{
				return numberRetriesField;
			}
			set
			{
				numberRetriesField = value;
			}
		}

		[XmlIgnore]
		public bool numberRetriesSpecified
		{
			get
			{
				return numberRetriesFieldSpecified;
			}
			set
			{
				numberRetriesFieldSpecified = value;
			}
		}

		public string apiVersion
		{
			get
			{
				return apiVersionField;
			}
			set
			{
				apiVersionField = value;
			}
		}

		public string assignmentRuleId
		{
			get
			{
				return assignmentRuleIdField;
			}
			set
			{
				assignmentRuleIdField = value;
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
