/*
 * Reads a remote record set page by page, starting at offset 0 with pages of 500 records. Read
 * fetches the page at the current offset and then moves the offset to the response's next_offset,
 * which also decides whether more pages follow. The base reader walks the records array and the
 * current index that Read resets. GetString and GetDateTime reinterpret single JSON values:
 * pick-list codes become display text, team arrays become comma-separated ids and date strings
 * become UTC values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Devart.Data.Sugar
{
  internal class PagedDataReader : Devart.Connectivity.PagedReaderBase
  {
    /// <summary>
    /// The provider is cast to this concrete type, so any other ISugarSchemaProvider fails with an
    /// InvalidCastException in the constructor.
    /// </summary>
    private SugarConnection2 connection;
    /// <summary>
    /// The base resource query; paging arguments are appended to it on every fetch.
    /// </summary>
    private string query;
    /// <summary>
    /// Offset of the next page to fetch, replaced by next_offset after each page; -1 means no page
    /// follows.
    /// </summary>
    private int offset;
    private int pageSize;
    private Devart.Connectivity.SqlInfoTable table;

    internal PagedDataReader(string query, ISugarSchemaProvider provider, Devart.Connectivity.SqlInfoTable table, Devart.Connectivity.ResultSchema columns)
      : base(columns, 0, (string) null)
    {
      this.connection = (SugarConnection2) provider;
      this.query = query;
      this.table = table;
      this.pageSize = 500;
      this.offset = 0;
      // The first page is fetched during construction, so the reader already holds records before
      // the first row is consumed.
      this.Read();
    }

    protected override void Dispose(bool disposing)
    {
      // Only the connection reference is dropped here; the rest of the cleanup is left to the
      // base.
      this.connection = (SugarConnection2) null;
      base.DisposeBase(disposing);
    }

    public override string GetString(int ordinal)
    {
      Devart.Connectivity.SqlColumnInfo column = this.table.GetColumn(this.GetColumns()[ordinal].GetName());
      // For native type 14 the value is a JSON array, and each element is mapped to its pick-list
      // text.
      if (((Devart.Connectivity.PickListColumnInfo) column).GetNativeType() == 14)
      {
        List<string> list = new List<string>();
        foreach (JToken jtoken in (JArray) this.GetJsonValue(ordinal))
          list.Add(this.GetPickListText((Devart.Connectivity.PickListColumnInfo) column, jtoken.ToString()));
        // One element comes back bare, while several are braced and bracketed, e.g. texts A and B
        // give "[{A},{B}]".
        if (list.Count == 1)
          return list[0];
        return "[" + string.Join(",", list.Select<string, string>((Func<string, string>) (t => "{" + t + "}")).ToArray<string>()) + "]";
      }
      if (((Devart.Connectivity.PickListColumnInfo) column).GetNativeType() == 13 || ((Devart.Connectivity.PickListColumnInfo) column).GetNativeType() == 15)
        return this.GetPickListText((Devart.Connectivity.PickListColumnInfo) column, this.GetJsonValue(ordinal).ToString());
      // A team_name array is reduced to its members' ids; a team_name value that is not an array
      // falls through to the base text.
      if (this.GetColumns()[ordinal].GetName() == "team_name" && this.GetJsonValue(ordinal).GetTokenType() == JTokenType.Array)
        return this.JoinTeamIds((JArray) this.GetJsonValue(ordinal));
      return base.GetValueText(ordinal);
    }

    public override DateTime GetDateTime(int ordinal)
    {
      JToken jtoken = this.GetJsonValue(ordinal);
      // Non-date tokens are parsed as invariant-culture text taken as UTC; if parsing fails,
      // TryParse leaves DateTime.MinValue, which is returned.
      if (jtoken.GetTokenType() != JTokenType.Date)
      {
        DateTime result;
        DateTime.TryParse(((object) jtoken).ToString(), (IFormatProvider) CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result);
        return result;
      }
      if (((JValue) jtoken).GetRawValue() is DateTimeOffset)
        return JToken.ReadDateTimeOffset(jtoken).UtcDateTime;
      // A DateTime raw value is converted with ToUniversalTime, so Local and Unspecified kinds are
      // shifted as local time.
      if (((JValue) jtoken).GetRawValue() is DateTime)
        return JToken.ReadDateTime(jtoken).ToUniversalTime();
      // Any other date value keeps its ticks and is only relabelled as UTC, without shifting.
      return new DateTime(JToken.ReadDateTime(jtoken).Ticks, DateTimeKind.Utc);
    }

    /// <summary>
    /// Joins the id member of each team with commas, e.g. teams with ids 7 and 9 give "7,9"; an
    /// empty array gives "".
    /// </summary>
    private string JoinTeamIds(JArray teams)
    {
      string ids = "";
      foreach (JToken team in teams)
      {
        if (!string.IsNullOrEmpty(ids))
          ids = ids + ",";
        ids = ids + JToken.ToText(team.GetMember((object) "id"));
      }
      return ids;
    }

    protected override bool Read()
    {
      // The index is reset before loading so the base starts at the first record of the new page.
      base.currentIndex = -1;
      JObject page = this.FetchPage(this.offset, this.pageSize);
      if (page != null)
      {
        this.offset = JToken.ToInt32(page.Get("next_offset"));
        // A next_offset of -1 ends paging; any other value is the offset for the following fetch.
        base.hasMorePages = this.offset > -1;
        // A single record object is wrapped into a one-element array so the base always walks a
        // JArray.
        if ((object) page.Get("records") is JObject)
          base.records = new JArray((object) page.Get("records"));
        else
          base.records = (JArray) (object) page.Get("records");
        base.recordCount = ((Newtonsoft.Json.Linq.JsonToken) base.records).Count;
      }
      else
      {
        // A null page is treated as an empty, final page.
        base.recordCount = 0;
        base.hasMorePages = false;
      }
      return base.recordCount > 0;
    }

    private JObject FetchPage(int pageOffset, int count)
    {
      // Assumes the query already has a '?' part, since paging is appended with '&', e.g. offset
      // 500 adds "&offset=500&max_num=500".
      string resource = this.query + string.Format("&offset={0}&max_num={1}", (object) pageOffset, (object) count);
      return (JObject) (object) this.connection.GetResource(resource);
    }
  }
}
