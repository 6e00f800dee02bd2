// Own code: the paged reader base of 066's PagedDataReader: rows of the current page of a reply (a JSON array of
// records), the next page fetched when a page is read through, and the stored value of a pick-list field shown as
// its text (written from the callers).
using System;
using System.Globalization;
using Devart.Data;
using Newtonsoft.Json.Linq;

namespace Devart.Connectivity
{
  internal abstract class PageReader : StatementReader
  {
    // The records of the current page, their count, the current one and whether another page follows.
    protected JsonArray records;
    protected int recordCount;
    protected int currentIndex = -1;
    protected bool hasMorePages;

    protected PageReader(ColumnCollection columns)
      : base(columns)
    {
    }

    // Fetches the next page; false when it holds no rows.
    protected abstract bool NextPage();

    public override bool HasRows
    {
      get { return recordCount > 0; }
    }

    public override bool Read()
    {
      if (currentIndex + 1 < recordCount)
      {
        currentIndex++;
        return true;
      }
      while (hasMorePages)
      {
        if (!NextPage())
          return false;
        if (currentIndex + 1 < recordCount)
        {
          currentIndex++;
          return true;
        }
      }
      return false;
    }

    protected JsonValue CurrentValue(int ordinal)
    {
      JsonObject record = (JsonObject)records[currentIndex];
      return record[Columns[ordinal].Name];
    }

    public override object GetValue(int i)
    {
      JsonValue value = CurrentValue(i);
      if (value == null || value.Type == JTokenType.Null)
        return DBNull.Value;
      if (value is JsonPrimitiveBase)
        return ((JsonPrimitiveBase)value).GetRawValue();
      return value.ToString();
    }
  }

  internal abstract class PagedReaderBase : PageReader
  {
    protected PagedReaderBase(ResultSchema columns, int rowCount, string rowsToken)
      : base(columns)
    {
    }

    // Loads the next page (the first one when nothing is read yet).
    protected new abstract bool Read();

    protected sealed override bool NextPage()
    {
      return Read();
    }

    internal ColumnCollection GetColumns()
    {
      return Columns;
    }

    internal JsonValue GetJsonValue(int ordinal)
    {
      return CurrentValue(ordinal);
    }

    // The text a pick-list field shows for a stored value (the value itself when the list has none for it).
    internal string GetPickListText(PickListColumnInfo column, string value)
    {
      string key = value.Trim().Trim('"');
      PickListValue[] values = column.GetValues();
      if (values != null)
        foreach (PickListValue item in values)
          if (item.GetValue() == key)
            return item.GetText();
      return key;
    }

    internal string GetValueText(int ordinal)
    {
      return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
    }

    internal void DisposeBase(bool disposing)
    {
      base.Dispose(disposing);
    }
  }
}

namespace Devart.Data
{
  // The parameter values of one execution, as the translators of 066 read them.
  internal sealed class SqlInfoManagerBase
  {
    private readonly ParameterValues values;

    internal SqlInfoManagerBase(ParameterValues values)
    {
      this.values = values ?? new ParameterValues();
    }

    internal ParameterValue GetParam(string name)
    {
      ParameterValue value = values.GetParameter(name);
      if (value == null)
        throw new ArgumentException(string.Format("Parameter '{0}' is not set.", name));
      return value;
    }

    // The name a placeholder of the parameter carries.
    internal string GetPlaceholderName(string name)
    {
      return GetParam(name).Name;
    }
  }
}
