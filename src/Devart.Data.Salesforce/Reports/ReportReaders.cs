// Own code: the report parts that ObjectInfoCache and ResultRecordReader leave out, written from their callers and
// the Analytics API's report JSON: a report's description gives its detail columns (name, label and data type),
// a run of it gives the rows of its "T!T" fact map, each row a list of cells.
using System.Data;
using Newtonsoft.Json.Linq;

namespace Devart.Data.Salesforce
{
	internal sealed partial class ObjectInfoCache
	{
		private void LoadReport(string reportId)
		{
			JObject describe = service.DescribeReport("/" + reportId);
			ReportObjectInfo info = new ReportObjectInfo();
			JToken metadata = describe["reportMetadata"];
			info.SetObjectName(metadata != null && metadata["name"] != null ? (string)metadata["name"] : reportId);
			info.SetApiName(reportId);
			JToken columns = describe["reportExtendedMetadata"] != null ? describe["reportExtendedMetadata"]["detailColumnInfo"] : null;
			if (metadata != null && metadata["detailColumns"] != null)
				foreach (JToken column in metadata["detailColumns"])
				{
					string apiName = (string)column;
					JToken columnInfo = columns != null ? columns[apiName] : null;
					string label = columnInfo != null && columnInfo["label"] != null ? (string)columnInfo["label"] : apiName;
					ReportFieldInfo field = info.AddField(label, apiName);
					field.SetDbType(ToDbType(columnInfo != null ? (string)columnInfo["dataType"] : null));
					field.SetIsNullable(true);
				}
			reports[reportId] = info;
		}

		private static DbType ToDbType(string reportType)
		{
			switch (reportType)
			{
				case "boolean": return DbType.Boolean;
				case "int": return DbType.Int32;
				case "double":
				case "currency":
				case "percent": return DbType.Double;
				case "date": return DbType.Date;
				case "datetime": return DbType.DateTime;
				case "time": return DbType.Time;
				default: return DbType.String;
			}
		}
	}

	internal sealed partial class ResultRecordReader
	{
		private JArray soqlResult;
		private JArray currentRecord;

		public ResultRecordReader(JObject reportData, IObjectInfo objectInfo)
		{
			fieldsInfo = new FieldInfoCollection();
			foreach (IFieldInfo field in objectInfo.Fields)
			{
				FieldInfo info = new FieldInfo();
				SchemaHelper.CopyField(field, info);
				info.Table = objectInfo.Name;
				fieldsInfo.Add(info);
			}
			JToken factMap = reportData["factMap"];
			JToken detail = factMap != null ? factMap["T!T"] : null;
			soqlResult = detail != null && detail["rows"] is JArray ? (JArray)detail["rows"] : new JArray();
			recordsCount = soqlResult.Count;
			recordIndex = -1;
		}
	}
}
