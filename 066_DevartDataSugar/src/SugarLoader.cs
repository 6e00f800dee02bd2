/*
 * Loads rows into a remote table in batches through SugarConnection2.PostBulk, supporting insert,
 * update and delete modes. Callers must use this order: Open, then SetValue for each column of a
 * row followed by NextRow, and finally Close. SetValue builds the row's JSON in jobject, keeping
 * email entries in jarray and emailJson and the record id in fLastInsertId. NextRow moves these
 * into the jrequests and FParameters queues and sends once BatchSize rows are waiting. SendData
 * wraps the queued rows into one "requests" array and records a LoaderResult for each response
 * item, and Close sends the remainder and throws if any row failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using Devart.Common;
using Devart.Connectivity;
using Devart.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Devart.Data.Sugar
{
  [System.ComponentModel.Designer("Devart.Data.Sugar.Design.SugarLoaderDesigner, Devart.Data.Sugar.Design")]
  [System.ComponentModel.Design.Serialization.DesignerSerializer("Devart.Data.Sugar.Design.SugarLoaderSerializer, Devart.Data.Sugar.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [ToolboxBitmap(typeof(SugarLoader), "Images.SugarLoader.bmp"), LocDescription("DbLoader_Description"), ToolboxItem(true)]
  public sealed class SugarLoader : SqlShimLoader
  {
    private SugarConnection2 FExecutor;
    /// <summary>
    /// This is the body of the row being built. NextRow replaces it after queuing it.
    /// </summary>
    private JObject jobject;
    private string fLastInsertId;
    /// <summary>
    /// Collects the email array for the current row. It is null until an email column is seen and
    /// is reset by NextRow.
    /// </summary>
    private JArray jarray;
    /// <summary>
    /// Holds the primary email entry, built from the email1, invalid_email and opt_out columns in
    /// any order. NextRow appends it to jarray.
    /// </summary>
    private JObject emailJson;
    /// <summary>
    /// Holds per-row bodies in insert and update mode. Both queues are indexed in step with
    /// FBatchSize.
    /// </summary>
    private List<JObject> jrequests;
    /// <summary>
    /// Holds per-row ids in update and delete mode, used in the request URLs.
    /// </summary>
    private List<string> FParameters;
    /// <summary>
    /// Counts the rows queued since the last send. This differs from the BatchSize property, which
    /// is the threshold that triggers a send.
    /// </summary>
    private int FBatchSize;

    public SugarLoader()
      : this(String.Empty)
    {
    }

    public SugarLoader(string tableName)
      : this(tableName, null as SugarConnection)
    {
    }

    /// <summary>
    /// The batch threshold defaults to 100 rows, or 20 for a table named Accounts in any letter
    /// case.
    /// </summary>
    public SugarLoader(string tableName, SugarConnection connection)
      : base(tableName, connection)
    {
      jrequests = new List<JObject>();
      FParameters = new List<string>();
      BatchSize = 100;
      if (string.Equals(tableName, "Accounts", StringComparison.OrdinalIgnoreCase))
        BatchSize = 20;
      BufferSize = -1;
    }

    [Category("Behavior"), LocDescription("DbLoader_Connection")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Editor("Devart.Data.Sugar.Design.SugarConnectionEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [System.ComponentModel.MergableProperty(false)]
    public new SugarConnection Connection
    {
      get
      {
        return (SugarConnection)base.Connection;
      }
      set
      {
        StopInitComponent("Connection");
        base.Connection = value;
      }
    }

    [Category("Data"), LocDescription("DbLoader_TableName")]
    [Editor("Devart.Data.Sugar.Design.SugarTableNameEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public new string TableName
    {
      get
      {
        return base.TableName;
      }
      set
      {
        StopInitComponent("TableName");
        base.TableName = value;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new int BufferSize
    {
      get
      {
        return -1;
      }
      set
      {
      }
    }

    /// <summary>
    /// Calling Open again while already open does nothing. Transactional insert mode is refused
    /// before any connection work is done.
    /// </summary>
    public override void Open()
    {
      if (isOpened)
        return;
      if (Mode == LoaderMode.lmInsertTransactional)
        throw new InvalidOperationException(String.Format("SugarLoader component does not support '{0}' mode.", Mode.ToString()));

      FBatchSize = 0;
      CheckTableName();
      CheckConnection();
      JsonConvert.OutputLicense = 2;
      FExecutor = Connection.ProviderFactory.CreateSqlExecutor() as SugarConnection2;

      // The table metadata comes from the executor, and SetValue uses it to look up each column.
      fExecInfo = FExecutor.ConnectionInfo.GetTable(TableName);
      CheckMode(fExecInfo, Mode);
      // With no columns configured, CreateColumns fills them; otherwise CheckColumns validates the
      // ones given.
      if (Columns.Count == 0)
        CreateColumns();
      else
        CheckColumns();
      
      if (Mode == LoaderMode.lmUpdate || Mode == LoaderMode.lmDelete)
      {
        // Update and delete address each row through the table's auto-increment column, so that
        // column must be loaded. SingleOrDefault also throws if more than one column is
        // auto-increment.
        SqlColumnInfo idColumn = fExecInfo.ColumnCollection.SingleOrDefault(c => c.AutoIncrement);
        if (idColumn == null || !Columns.Contains(idColumn.PropName))
          throw new InvalidOperationException("Id field is required to update, and delete operations.");
      }

      // Results start empty on each open and collect entries across every send until Close.
      FLoadRowResults = new List<LoaderResult>();
      jobject = new JObject();
      isOpened = true;
      FInitialize = true;
    }

    /// <summary>
    /// Stores the value of column i in the current row. Each column should be set at most once per
    /// row, because JObject.Add throws on a duplicate key.
    /// </summary>
    public override void SetValue(int i, object value)
    {
      CheckOpen();
      if ((i < 0) || (i >= Columns.Count))
        throw new IndexOutOfRangeException(string.Format(MetaData.GetLoc("DbLoader_ColunmWithIndexDoesNotExist"), i.ToString()));

      SqlColumnInfo ci = fExecInfo.GetColumn(Columns[i].Name);
      bool isNull = value == null || value == DBNull.Value;

      if (Mode != LoaderMode.lmDelete)
      {
        // In update mode the id goes into the URL and not into the body.
        if (ci.AutoIncrement && !isNull && Mode == LoaderMode.lmUpdate)
        {
          fLastInsertId = JsonUpdateBuilder.FormatJsonValue(ci, value);
          return;
        }
        else if (ci.PropName == "email")
        {
          // A raw JSON array replaces any non-primary entries already set in this row, and an
          // empty value resets it to an empty array.
          if (!string.IsNullOrEmpty(value as string))
          {
            try
            {
              jarray = JArray.Parse(value.ToString());
            }
            catch
            {
              throw new FormatException("The value of the column \"email\" has incorrect JSON format.");
            }
          }
          else
            jarray = new JArray();
        }
        else if (ci.PropName == "email_addresses_non_primary" && !string.IsNullOrEmpty(value as string))
        {
          if (jarray == null)
            jarray = new JArray();
          var emails = ((string)value).Split(';');
          foreach (var email in emails)
          {
            string[] features = email.Split(',');
            JObject jsonEmail = new JObject();
            jsonEmail.Add("email_address", JToken.FromObject(features[0]));
            jsonEmail.Add("primary_address", JToken.FromObject(false));
            jsonEmail.Add("reply_to_address", JToken.FromObject(false));
            jsonEmail.Add("invalid_email", JToken.FromObject(features.Length > 1 && features[1] == "1"));
            jsonEmail.Add("opt_out", JToken.FromObject(features.Length > 2 && features[2] == "1"));
            jarray.Add(jsonEmail);
          }
          return;
        }
        else if (ci.PropName == "email1" && !string.IsNullOrEmpty(value as string))
        {
          // The primary entry is kept apart and appended to the array only in NextRow, so it
          // follows any non-primary entries whatever the column order.
          if (emailJson == null)
            emailJson = new JObject();
          emailJson.Add("email_address", JToken.FromObject(value));
          emailJson.Add("primary_address", JToken.FromObject(true));
          emailJson.Add("reply_to_address", JToken.FromObject(false));
          if (emailJson["invalid_email"] == null)
            emailJson.Add("invalid_email", JToken.FromObject(false));
          if (emailJson["opt_out"] == null)
            emailJson.Add("opt_out", JToken.FromObject(false));
          return;
        }
        else if (ci.PropName == "invalid_email" && !string.IsNullOrEmpty(value as string))
        {
          // If invalid_email or opt_out comes before email1, emailJson already holds that key, and
          // email1 keeps the value set here.
          if (emailJson == null)
          {
            emailJson = new JObject();
            emailJson.Add("invalid_email", JToken.FromObject(Convert.ToBoolean((string)value)));
          }
          else
            emailJson["invalid_email"] = JToken.FromObject(Convert.ToBoolean((string)value));

          return;
        }
        else if (ci.PropName == "opt_out" && !string.IsNullOrEmpty(value as string))
        {
          // Convert.ToBoolean accepts text such as "true" or "False" here; other text, such as
          // "1", throws a FormatException.
          if (emailJson == null)
          {
            emailJson = new JObject();
            emailJson.Add("opt_out", JToken.FromObject(Convert.ToBoolean((string)value)));
          }
          else
            emailJson["opt_out"] = JToken.FromObject(Convert.ToBoolean((string)value));
          return;            
        }
        else if (ci.PropName == "team_name" && !string.IsNullOrEmpty(value as string))
        {
          // This has the same shape as in BuildJson: only the first comma-separated id is marked
          // primary.
          JArray jTeam = new JArray();
          bool isFirst = true;
          var teams = ((string)value).Split(',');
          foreach (var team in teams)
          {
            JObject jsonTeam = new JObject();
            jsonTeam.Add("id", JToken.FromObject(team));
            jsonTeam.Add("primary", JToken.FromObject(isFirst));
            isFirst = false;
            jTeam.Add(jsonTeam);
          }

          jobject.Add(ci.PropName, jTeam);
        }
        else if (ci.NativeType == JsonUpdateBuilder.MultiEnumNativeType && !string.IsNullOrEmpty(value as string) && (ci.Values != null))
        {
          string text = ((string)value).TrimStart('[').TrimEnd(']');
          // The list is parsed exactly as in BuildJson. This local jarray shadows the field, so
          // the row's email array is left untouched.
          JArray jarray = new JArray();

          List<string> list = new List<string>();
          string res = String.Empty;
          bool bOpenQuote = false;

          foreach (char c in text)
          {
            if (c == ',' && ! bOpenQuote)
            {
              list.Add(res);
              res = String.Empty;
            }
            else if (c == '{')
              bOpenQuote = true;
            else if (c == '}')
              bOpenQuote = false;
            else if (bOpenQuote || !(c == ' ' || c == '\r' || c == '\n' || c == '\t'))
              res += c;
          }

          if (!String.IsNullOrEmpty(res))
            list.Add(res);

          foreach (string valueElem in list)
          {
            string temp = valueElem;
            for (int j = 0; j < ci.Values.Length; j++)
            {
              if (ci.Values[j].Text == temp)
              {
                temp = ci.Values[j].Value;
                break;
              }
            }
            jarray.Add(JToken.FromObject(temp));
          }
          jobject.Add(ci.PropName, jarray);
          return;
        }
        else if (ci.NativeType == JsonUpdateBuilder.EnumNativeType || ci.NativeType == JsonUpdateBuilder.RadioEnumNativeType)
        {
          // Unlike BuildJson, an empty value, or a column without Values, is written here through
          // FormatJsonValue and skips the Boolean check.
          if (!string.IsNullOrEmpty(value as string) && ci.Values != null)
          {
            string temp = ((string)value).Trim().TrimStart('"').TrimEnd('"');

            for (int j = 0; j < ci.Values.Length; j++)
            {
              if (ci.Values[j].Text == temp)
              {
                temp = ci.Values[j].Value;
                break;
              }
            }
            jobject.Add(ci.PropName, new JValue(temp));
            return;
          }
          else
            jobject.Add(ci.PropName, new JValue(JsonUpdateBuilder.FormatJsonValue(ci, value)));
        }
        else if (ci.DataType == DbType.Boolean && !isNull)
          jobject.Add(ci.PropName, new JValue(Convert.ToBoolean(value)));
        else
          jobject.Add(ci.PropName, new JValue(JsonUpdateBuilder.FormatJsonValue(ci, value)));
      }
      else
      {
        // Delete sends no body, so only the id is kept and all other columns are ignored.
        if (ci.AutoIncrement && !isNull)
          fLastInsertId = JsonUpdateBuilder.FormatJsonValue(ci, value);
      }
    }

    /// <summary>
    /// Finishes the current row: queues its body and id, resets the per-row state, and sends when
    /// the threshold is reached.
    /// </summary>
    public override void NextRow()
    {
      CheckOpen();

      if (Mode == LoaderMode.lmInsert || Mode == LoaderMode.lmUpdate)
      {
        // The primary email entry is added last, after any entries from email or
        // email_addresses_non_primary.
        if (emailJson != null)
        {
          if (jarray == null)
            jarray = new JArray();
          jarray.Add(emailJson);
        }

        if (jarray != null)
          jobject.Add("email", jarray);

        jrequests.Add(jobject);

        jarray = null;
        emailJson = null;
        jobject = new JObject();
      }
      if (Mode == LoaderMode.lmUpdate || Mode == LoaderMode.lmDelete)
        FParameters.Add(fLastInsertId == null ? Guid.Empty.ToString() : fLastInsertId);
      // This is cleared in every mode so that an id never carries over into the next row.
      fLastInsertId = null;

      FBatchSize++;

      if (FBatchSize >= BatchSize)
        SendData();
    }

    /// <summary>
    /// The loader is marked closed before sending, so it stays closed even if the send throws. With
    /// sendData false, queued rows are discarded but results from earlier sends are kept.
    /// </summary>
    public override void Close(bool sendData = true)
    {
      if (!isOpened)
        return;

      isOpened = false;

      if (sendData)
      {
        if (FBatchSize > 0)
          SendData();

        // Failures raise one exception that carries the success count and the failed results. For
        // example, 5 results with 2 failures pass 3 along with both failures.
        var count = FLoadRowResults.Where(r => !r.Success).ToArray();
        if (count.Length > 0)
          throw new SqlShimLoaderException(FLoadRowResults.Count - count.Length, count);
      }
      else
      {
        jrequests.Clear();
        FParameters.Clear();
        FBatchSize = 0;
      }
    }

    /// <summary>
    /// Each queued row becomes one entry in the request. For update on Contacts with id 42, the
    /// entry is {"url":"/v10/Contacts/42","method":"PUT","data":{...}}. Insert uses POST without an
    /// id in the URL, and delete uses DELETE without data.
    /// </summary>
    private void SendData()
    {
      JObject root = new JObject();
      JArray requests = new JArray();
      root.Add("requests", requests);
      for (int i = 0; i < FBatchSize; i++)
      {
        JObject request = new JObject();
        if (Mode == LoaderMode.lmInsert)
          request.Add("url", JToken.FromObject("/v10/" + TableName));
        else
          request.Add("url", JToken.FromObject("/v10/" + TableName + "/" + FParameters[i]));
        request.Add("method", JToken.FromObject(Mode == LoaderMode.lmInsert ? "POST" : (Mode == LoaderMode.lmUpdate ? "PUT" : "DELETE")));
        if (Mode == LoaderMode.lmInsert || Mode == LoaderMode.lmUpdate)
          request.Add("data", jrequests[i]);
        requests.Add(request);
      }

      // Response items are matched to requests by position, so the array must be in request order
      // and hold at least FBatchSize items.
      JArray response = FExecutor.PostBulk(root.ToString());
      for (int i = 0; i < FBatchSize; i ++)
      {
        var item = response[i];
        LoaderResult lr = new LoaderResult();
        // Only a status_text of "OK" counts as success, and then contents.id is stored. Otherwise
        // contents.error_message is kept as the error text.
        if ((string)item["status_text"] == "OK")
        {
          lr.Success = true;
          lr.Id = (string)item["contents"]["id"];
        }
        else
        {
          lr.Success = false;
          lr.ErrorText = (string)item["contents"]["error_message"];
        }
        FLoadRowResults.Add(lr);
      }

      // Resetting all three keeps the queues and the counter in step for the next batch.
      jrequests.Clear();
      FParameters.Clear();
      FBatchSize = 0;
    }
  }
}
