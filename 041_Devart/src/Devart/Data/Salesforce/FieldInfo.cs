/*
 * Holds metadata for one result column: name and alias, source table, DbType, size, precision and
 * scale, and flags for nullability, key, uniqueness, read-only, computed expression and constant
 * value. The public properties are read-only outside the assembly because their setters are
 * internal, while IsConstant, Value and Table are internal entirely. QueryResultReader picks a
 * value reader for each field from IsConstant, IsExpression and Table, and SqliteTableHelper turns
 * Name and DbType into SQLite column definitions.
 */
using System.Data;
using System.Diagnostics;

namespace Devart.Data.Salesforce
{
  /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/class[@name="FieldInfo"]/*'/>
  public class FieldInfo
  {
		#region Fields

    /// <summary>
    /// The backing fields are hidden from the debugger so only the properties appear; no property
    /// validates, so any value, null included, is stored as given.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _alias;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isConstant;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object _value;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _table;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DbType _dbType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short _numericPrecision;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short _numericScale;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _allowDBNull;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isExpression;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isReadOnly;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isUnique;

		#endregion

    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="Name"]/*'/>
    public string Name
    {
      // Used by SqliteTableHelper as the CREATE TABLE column name, and upper-cased together with
      // Table by QueryResultReader as the key that lets repeated fields share one reader.
      get { return this._name; }
      internal set { this._name = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="Alias"]/*'/>
    public string Alias
    {
      get { return this._alias; }
      internal set { this._alias = value; }
    }
    /// <summary>
    /// When true, QueryResultReader returns Value for every row instead of reading the record, and
    /// the field takes no position in the record.
    /// </summary>
    internal bool IsConstant
    {
      get { return this._isConstant; }
      set { this._isConstant = value; }
    }
    internal object Value
    {
      get { return this._value; }
      set { this._value = value; }
    }
    /// <summary>
    /// Compared case-insensitively with the queried table name: a match reads the value at the
    /// record's top level, while any other name reads it from a nested element. It must be
    /// non-empty for fields that are neither constant nor expression, or building the readers
    /// throws InvalidOperationException.
    /// </summary>
    internal string Table
    {
      get { return this._table; }
      set { this._table = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="DbType"]/*'/>
    public DbType DbType
    {
      // Only String, StringFixedLength, Binary, Boolean, Double, Date, DateTime, Time and Int32
      // map to a CLR type and an SQLite type name; any other value makes those lookups throw
      // NotSupportedException.
      get { return this._dbType; }
      internal set { this._dbType = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="Size"]/*'/>
    public int Size
    {
      get { return this._size; }
      internal set { this._size = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="NumericPrecision"]/*'/>
    public short NumericPrecision
    {
      get { return this._numericPrecision; }
      internal set { this._numericPrecision = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="NumericScale"]/*'/>
    public short NumericScale
    {
      get { return this._numericScale; }
      internal set { this._numericScale = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="AllowDBNull"]/*'/>
    public bool AllowDBNull
    {
      get { return this._allowDBNull; }
      internal set { this._allowDBNull = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="IsExpression"]/*'/>
    public bool IsExpression
    {
      // An expression field is read by its position in the record rather than by table and name.
      get { return this._isExpression; }
      internal set { this._isExpression = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="IsReadOnly"]/*'/>
    public bool IsReadOnly
    {
      get { return this._isReadOnly; }
      internal set { this._isReadOnly = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="IsKey"]/*'/>
    public bool IsKey
    {
      get { return this._isKey; }
      internal set { this._isKey = value; }
    }
    /// <include file='Doc/Devart.Data.Salesforce/Docs/FieldInfo.xml' path='docs/property[@name="IsUnique"]/*'/>
    public bool IsUnique
    {
      get { return this._isUnique; }
      internal set { this._isUnique = value; }
    }
  }
}
