/*
 * Runs the getcustomreport stored procedure over a Salesforce connection. The constructor checks
 * the call's one or two arguments. It stores constant and null values, and maps each parameter
 * argument to its position in the ParameterInfo array. Execute copies the caller's values into
 * those mapped slots. The first value is the report name. An optional second value is filter text,
 * which is parsed, sanitized and turned into JSON against the report's object info. The connection
 * then runs the report and the data is wrapped in a ResultRecordReader. The same argument array is
 * reused on every call.
 */
using System;
using System.Collections.Generic;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce
{
  internal sealed class CustomReportOperation : IOperation
  {
    private const string GetCustomReportName = "getcustomreport";
    private SalesforceConnection2 connection;
    private object[] argumentValues;
    private string procedureName;
    /// <summary>
    /// Maps an argument position to an index in the parameters array. For example,
    /// getcustomreport('Sales', :f) with parameters [f] gives {1: 0}.
    /// </summary>
    private Dictionary<int, int> parameterIndexes;

    internal CustomReportOperation(SalesforceConnection2 connection, SqlStoredProcedure procedure, ParameterInfo[] parameters)
    {
      this.connection = connection;
      this.procedureName = procedure.Name;
      this.ParseArguments(procedure, parameters);
    }

    public void Dispose()
    {
      this.connection = null;
      this.argumentValues = null;
      this.parameterIndexes = null;
    }

    public IResultSet Execute(object[] parameterValues, bool flag = false)
    {
      object[] values = this.BindParameters(parameterValues);
      string reportName;
      string filterJson;
      IObjectInfo objectInfo;
      // The name is lowercased, so any casing of getcustomreport matches. Other names are already
      // rejected in ParseArguments.
      switch (this.procedureName.ToLower())
      {
        case "getcustomreport":
          reportName = (string) values[0];
          filterJson = null;
          objectInfo = this.connection.GetServiceContext().GetObjectInfo(reportName);
          // With a missing, null or empty second value, no filter is applied and filterJson stays
          // null.
          bool hasFilter = values.Length > 1 && !string.IsNullOrEmpty((string) values[1]);
          if (hasFilter)
          {
            SqlSelect filter = ReportFilterParser.ParseFilter((string) values[1]);
            SqlSelect sanitizedFilter = FilterSanitizer.Sanitize(filter);
            // A null result from Sanitize means the filter cannot be expressed as report filters,
            // so the call fails before any report runs.
            bool incompatible = sanitizedFilter == null;

            if (incompatible)
            {
              throw new InvalidOperationException("WHERE clause is not compatible with report filters.");
            }
            filterJson = FilterJsonBuilder.ToJson(sanitizedFilter, objectInfo);
          }
          break;
        default:
          throw new InvalidOperationException(this.procedureName);
      }
      var reportData = this.connection.RunReport(reportName, filterJson);
      IResultSet result = new ResultRecordReader(reportData, objectInfo);
      return result;
    }

    private void ParseArguments(SqlStoredProcedure procedure, ParameterInfo[] parameters)
    {
      switch (procedure.Name.ToLower())
      {
        case "getcustomreport":
          // Only one or two arguments are accepted: the report name and an optional filter.
          bool isValidArgumentCount = procedure.Arguments.Count >= 1 && procedure.Arguments.Count <= 2;
          if (!isValidArgumentCount)
          {
            throw new InvalidOperationException(string.Format("Stored procedure '{0}' does not take {1} arguments.", procedure.Name, procedure.Arguments.Count));
          }
          this.argumentValues = new object[procedure.Arguments.Count];
          Dictionary<string, int> dictionary = new Dictionary<string, int>();
          bool hasParameters = parameters != null && parameters.Length > 0;
          if (hasParameters)
          {
            for (int i = 0; i < parameters.Length; i++)
            {
              // Names are uppercased so that lookup ignores case. Two names that differ only in
              // case make Add throw.
              dictionary.Add(parameters[i].Name.ToUpper(), i);
            }
          }
          this.parameterIndexes = new Dictionary<int, int>();
          bool hasArguments = procedure.Arguments.Count > 0;
          if (hasArguments)
          {
            for (int j = 0; j < procedure.Arguments.Count; j++)
            {
              SqlExpressionType type = procedure.Arguments[j].Type;
              switch (type)
              {
                case SqlExpressionType.Constant:
                  {
                    this.argumentValues[j] = (procedure.Arguments[j] as SqlConstant).Value;
                    continue;
                  }
                case SqlExpressionType.Null:
                  {
                    this.argumentValues[j] = null;
                    continue;
                  }
                case SqlExpressionType.Parameter:
                  {
                    // Parameter slots start null and are filled by BindParameters at execution.
                    this.argumentValues[j] = null;
                    string name = (procedure.Arguments[j] as SqlParameter).Name;
                    bool isUnknownParameter = !dictionary.ContainsKey(name.ToUpper());
                    if (isUnknownParameter)
                    {
                      throw new InvalidOperationException(string.Format("Stored procedure '{0}' has a parameter with the name '{1}' that is not present in the Parameters collection.", procedure.Name, name));
                    }
                    this.parameterIndexes.Add(j, dictionary[name.ToUpper()]);
                    continue;
                  }
                default:
                  {
                    throw new InvalidOperationException("Invalid stored procedure argument.");
                  }
              }
            }
          }
          return;
        default:
          throw new InvalidOperationException(string.Format("Unknown stored procedure '{0}'.", procedure.Name));
      }
    }

    private object[] BindParameters(object[] parameterValues)
    {
      // When no values are passed, nothing is rebound, so slots keep the values from construction
      // or from an earlier call.
      bool hasParameterValues = parameterValues != null && parameterValues.Length > 0;
      if (hasParameterValues)
      {
        for (int i = 0; i < this.argumentValues.Length; i++)
        {
          bool isBoundArgument = this.parameterIndexes.ContainsKey(i);
          if (isBoundArgument)
          {
            // parameterValues must be longer than every mapped index, or indexing throws.
            this.argumentValues[i] = parameterValues[this.parameterIndexes[i]];
          }
        }
      }
      return this.argumentValues;
    }
  }
}
