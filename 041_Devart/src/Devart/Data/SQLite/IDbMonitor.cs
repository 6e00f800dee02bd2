/*
 * Three parts of the SQLite provider's public surface live here. The first is a monitor class that
 * keeps at most one active instance in a static weak reference and forwards trace events to the
 * shared monitor dispatcher. The second is a table of schema collection names. The third is a
 * parameter type with its design-time converter. The parameter uses an explicit storage type, or
 * one inferred from its value, and caches a coerced copy of the value that is rebuilt lazily
 * whenever the cache is null. The converter turns a parameter into an InstanceDescriptor for the
 * shortest of its constructors that still carries the parameter's non-default state.
 */
using System;
using System.Text;
using System.Data;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Devart.Common;
namespace Devart.Data.SQLite
{
    [Devart.Common.ResourceKey("DbMonitor_Description")]
    [ToolboxItem(true)]
    [Designer("Devart.Common.Design.DbMonitorDesigner, Devart.Data.Design")]
    internal class SQLiteDbMonitor : Devart.Common.DbMonitorBase
    {
        /// <summary>
        /// Weak reference to the single active monitor, shared by every instance. A monitor that
        /// nothing else references can still be collected.
        /// </summary>
        private static WeakReference activeMonitor;

        internal static SQLiteDbMonitor GetActiveMonitor()
        {
            return (SQLiteDbMonitor)Utils.GetWeakTarget(activeMonitor);
        }

        internal static void SetActiveMonitor(SQLiteDbMonitor monitor)
        {
            Utils.SetWeakTarget(ref activeMonitor, monitor);
        }

        public override bool IsActive
        {
            // Only the instance held in the static reference reports true, so making another
            // monitor active makes this one report false.
            get { return GetActiveMonitor() == this; }
            set
            {
                // This parses as (GetActiveMonitor() == this) != value, so work is done only when
                // the requested state differs from the current one, and repeated sets do nothing.
                if (GetActiveMonitor() == this != value)
                {
                    SetMonitorActive(value);
                    // Deactivating stores null, after which every static Trace method passes null
                    // as the monitor.
                    SetActiveMonitor(value ? this : null);
                }
            }
        }

        protected override bool IsSupported()
        {
            return true;
        }

        protected override string GetProductName()
        {
            return "dotConnect for SQLite";
        }

        protected override void GetParameterInfo(IDbDataParameter parameter, out string name, out string dataType, out string size, out string direction)
        {
            // The base fills all four out values. Only the data type is then replaced with the
            // storage type's enum name. The cast throws InvalidCastException if the parameter is
            // not a SQLiteParameter.
            base.GetParameterInfo(parameter, out name, out dataType, out size, out direction);
            dataType = ((SQLiteParameter)parameter).GetSqliteType().ToString();
        }

        /// <summary>
        /// Each static Trace method looks up the active monitor when it is called and hands it to
        /// the shared dispatcher, so callers never need a monitor instance.
        /// </summary>
        internal static void TraceDisconnect(MonitorTracePoint tracePoint, object connection)
        {
            Devart.Common.DbMonitor.OnDisconnect(GetActiveMonitor(), tracePoint, connection);
        }

        internal static void TraceExecute(MonitorTracePoint tracePoint, IDbCommand command, string param, int executeTime)
        {
            Devart.Common.DbMonitor.OnExecute(GetActiveMonitor(), tracePoint, command, param, executeTime);
        }

        internal static void TracePrepare(MonitorTracePoint tracePoint, IDbCommand command, string param)
        {
            Devart.Common.DbMonitor.OnPrepare(GetActiveMonitor(), tracePoint, command, param);
        }

        internal static void TraceError(Exception exception, SqliteProviderConnection connection)
        {
            Devart.Common.DbMonitor.OnError(GetActiveMonitor(), exception, connection);
        }

        internal static void TraceCommit(MonitorTracePoint tracePoint, SQLiteConnection connection)
        {
            // The cast gives the argument the static type IDbConnection for the dispatcher call.
            Devart.Common.DbMonitor.OnCommit(GetActiveMonitor(), tracePoint, (IDbConnection)connection);
        }

        internal static void TraceRollback(MonitorTracePoint tracePoint, SQLiteConnection connection)
        {
            Devart.Common.DbMonitor.OnRollback(GetActiveMonitor(), tracePoint, (IDbConnection)connection);
        }
    }

    /// <summary>
    /// Schema collection names as string fields, each holding its own name as the value.
    /// </summary>
    internal class MetadataCollectionNames
    {
        public static readonly string MetadataCollections = "MetadataCollections";
        public static readonly string DataSourceInformation = "DataSourceInformation";
        public static readonly string DataTypes = "DataTypes";
        public static readonly string Catalogs = "Catalogs";
        public static readonly string Tables = "Tables";
        public static readonly string Columns = "Columns";
        public static readonly string SSISColumns = "SSISColumns";
        public static readonly string Indexes = "Indexes";
        public static readonly string IndexColumns = "IndexColumns";
        public static readonly string Views = "Views";
        public static readonly string ViewColumns = "ViewColumns";
        public static readonly string ForeignKeys = "ForeignKeys";
        public static readonly string ForeignKeyColumns = "ForeignKeyColumns";
        public static readonly string ReservedWords = "ReservedWords";
        public static readonly string Restrictions = "Restrictions";
        public static readonly string PrimaryKeys = "PrimaryKeys";
        public static readonly string UniqueKeys = "UniqueKeys";
        public static readonly string Triggers = "Triggers";
        public static readonly string UserDefinedFunctions = "UserDefinedFunctions";
    }

    /// <summary>
    /// Storage type rule: a value in dbType other than Unknown is explicit, and Unknown means
    /// GetSqliteType infers the type from Value. CoercedValue holds Value converted to that type
    /// and is recomputed on demand when it is null.
    /// </summary>
    [TypeConverter(typeof(SQLiteParameterConverter))]
    internal class SQLiteParameter: DbParameterBase, IDbDataParameter, System.ICloneable
    {
        public SQLiteParameter()
        {
        }

        public SQLiteParameter(string parameterName, SqliteStorageType dbType)
        {
            this.ParameterName = parameterName;
            SetSqliteType(dbType);
        }

        public SQLiteParameter(string parameterName, object value)
        {
            this.ParameterName = parameterName;
            Value = value;
        }

        public SQLiteParameter(string parameterName, SqliteStorageType dbType, int size)
        {
            this.ParameterName = parameterName;
            SetSqliteType(dbType);
            Size = size;
        }

        public SQLiteParameter(string parameterName)
        {
            this.ParameterName = parameterName;
        }

        public SQLiteParameter(string parameterName, SqliteStorageType dbType, int size, string sourceColumn)
        {
            this.ParameterName = parameterName;
            SetSqliteType(dbType);
            Size = size;
            SourceColumn = sourceColumn;
        }

        /// <summary>
        /// The dbType field is assigned directly here instead of through SetSqliteType, so no
        /// coercion happens at this point and ComputeCoercedValue converts the value later.
        /// </summary>
        public SQLiteParameter(string parameterName, SqliteStorageType dbType, int size, ParameterDirection direction,
           bool isNullable, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
        {
            this.ParameterName = parameterName;
            this.dbType = dbType;
            Size = size;
            // The assignment goes through the Direction override, which throws
            // NotSupportedException for any direction other than Input.
            this.Direction = direction;
            IsNullable = isNullable;
            SetPrecision(precision);
            SetScale(scale);
            SourceColumn = sourceColumn;
            SourceVersion = sourceVersion;
            Value = value;
        }

        public SQLiteParameter(string parameterName, SqliteStorageType dbType, int size, ParameterDirection direction,
           bool isNullable, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, Boolean sourceColumnNullMapping, object value)
        {
            this.ParameterName = parameterName;
            this.dbType = dbType;
            Size = size;
            this.Direction = direction;
            IsNullable = isNullable;
            SetPrecision(precision);
            SetScale(scale);
            SourceColumn = sourceColumn;
            SourceVersion = sourceVersion;
            SourceColumnNullMapping = sourceColumnNullMapping;
            Value = value;
        }

        public SQLiteParameter(string parameterName, ParameterDirection direction,
           bool isNullable, string sourceColumn, DataRowVersion sourceVersion, object value)
        {
            this.ParameterName = parameterName;
            this.Direction = direction;
            SourceColumn = sourceColumn;
            SourceVersion = sourceVersion;
            Value = value;
        }

        public override string ToString()
        {
            return ParameterName;
        }

        /// <summary>
        /// The type is copied through GetSqliteType, so a source whose type was only inferred from
        /// its value produces a copy with that type set explicitly.
        /// </summary>
        public SQLiteParameter Copy()
        {
            SQLiteParameter param = new SQLiteParameter();

            param.ParameterName = ParameterName;
            param.SetSqliteType(GetSqliteType());
            param.Size = Size;
            param.Direction = Direction;
            param.Value = Value;
            param.SourceColumn = SourceColumn;
            param.SourceVersion = SourceVersion;
            param.SourceColumnNullMapping = SourceColumnNullMapping;

            return param;
        }

        object ICloneable.Clone()
        {
            return Copy();
        }

        /// <summary>
        /// After the reset, GetSqliteType infers the type from Value again.
        /// </summary>
        public override void ResetDbType()
        {
            dbType = SqliteStorageType.Unknown;
        }

        internal void ClearSqliteType()
        {
            dbType = SqliteStorageType.Unknown;
        }

        internal void SetOwner(SQLiteParameterCollection collection)
        {
            owner = collection;
        }

        /// <summary>
        /// Both the getter and the setter route through SqliteStorageType, so DbType can only hold
        /// what a storage type can express.
        /// </summary>
        public override DbType DbType
        {
            get
            {
                return SqliteTypeConverter.StorageToDbType(GetSqliteType());
            }

            set
            {
                SetSqliteType(SqliteHelper.ToStorageType(value));
            }
        }

        /// <summary>
        /// An explicit type wins. Otherwise a value that Utils.IsNull treats as null gives
        /// NVarChar, and any other value is mapped from its CLR type.
        /// </summary>
        public SqliteStorageType GetSqliteType()
        {
            if (this.dbType != SqliteStorageType.Unknown)
                return this.dbType;

            if (Utils.IsNull(Value))
                return SqliteStorageType.NVarChar; // default SQLite type
            else
                return SqliteHelper.GetStorageType(Value.GetType());
        }

        /// <summary>
        /// Only a real change of type triggers reconversion. A failed conversion is swallowed and
        /// leaves CoercedValue null, so the error comes back as InvalidCastException from
        /// ComputeCoercedValue the next time the value is read.
        /// </summary>
        public void SetSqliteType(SqliteStorageType dbType)
        {
            if (dbType != this.dbType)
            {
                this.dbType= dbType;
                try
                {
                    if (Value != null)
                        CoercedValue = SqliteTypeConverter.ConvertValue(Value, this.dbType);
                    else
                        CoercedValue = null;
                }
                catch
                {
                    CoercedValue = null;
                }
            }
        }
        /// <summary>
        /// A null Value is returned as it is. Any other value, including DBNull, goes through the
        /// cached or lazily computed conversion.
        /// </summary>
        public object GetConvertedValue()
        {
            if (Value == null)
                return Value;

            return ComputeCoercedValue();
        }

        public void SetCoercedValue(object value)
        {
            // This comparison is by reference, so an equal but separately boxed value is still
            // stored.
            if (CoercedValue != value)
                CoercedValue = value;
        }

        /// <summary>
        /// Precision set through the interface is ignored and always reads as 0. Scale set through
        /// the interface is kept in this class's own field.
        /// </summary>
        byte IDbDataParameter.Precision
        {
          get { return 0; }
          set { }
        }

        private byte scale;

        byte IDbDataParameter.Scale
        {
          get { return (scale); }
          set { scale = value; }
        }

        /// <summary>
        /// Only input parameters are supported. The getter always reports Input, and the setter
        /// rejects any other direction before the base sees it.
        /// </summary>
        public override ParameterDirection Direction
        {
            get { return ParameterDirection.Input; }
            set
            {
                if (value != ParameterDirection.Input)
                    throw new NotSupportedException();
                base.Direction = value;
            }
        }

        /// <summary>
        /// A cached CoercedValue is returned unchanged. With no cache, an Unknown type passes Value
        /// through, and any other type converts Value. Either result is then cached. A conversion
        /// failure becomes InvalidCastException naming the value's CLR type, the enum type name and
        /// the storage type member.
        /// </summary>
        internal object ComputeCoercedValue()
        {
            object value = CoercedValue;

            if (value == null)
            {
                if (SqliteStorageType.Unknown == dbType)
                    value = Value;
                else
                {
                    try
                    {
                        value = SqliteTypeConverter.ConvertValue(Value, dbType);
                    }
                    catch
                    {
                        throw new InvalidCastException(string.Format("Cannot convert parameter value of type '{0}' to SQLite type '{1}.{2}'.",
                                Value.GetType(), dbType.GetType().Name, (object)dbType));
                    }
                }
                CoercedValue = value;
            }

            return value;
        }

        /// <summary>
        /// The collection that holds this parameter, assigned through SetOwner.
        /// </summary>
        private SQLiteParameterCollection owner;

        internal bool hasNullMapping;

        /// <summary>
        /// Unknown here means no explicit type has been set; see GetSqliteType.
        /// </summary>
        private SqliteStorageType dbType;
    }

    /// <summary>
    /// Lets designers serialize a SQLiteParameter as a constructor call, through an
    /// InstanceDescriptor.
    /// </summary>
    internal class SQLiteParameterConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
                                            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A null destination type is rejected before any other check.
            if (destinationType == null)
                throw new ArgumentException(Devart.Common.ResourceStrings.GetString("Invalid_Dest_Type"));

            if (destinationType == typeof(InstanceDescriptor) && value is SQLiteParameter)
            {
                SQLiteParameter dbParam = (SQLiteParameter)value;
                // Null-mapping parameters need the 11-argument constructor, the only one that
                // takes sourceColumnNullMapping.
                if (dbParam.SourceColumnNullMapping)
                {
                    // The types must match the full constructor's parameter list exactly.
                    // Otherwise GetConstructor returns null and control falls through to the base
                    // converter.
                    Type[] types = new Type[] { typeof(string), typeof(SqliteStorageType), typeof(int), typeof(ParameterDirection), typeof(bool), typeof(byte), typeof(byte), typeof(string), typeof(DataRowVersion), typeof(bool), typeof(object) };
                    ConstructorInfo ci = typeof(SQLiteParameter).GetConstructor(types);
                    if (ci != null)
                        return new InstanceDescriptor(ci, new object[] {
                            dbParam.ParameterName,
                            dbParam.GetSqliteType(),
                            dbParam.Size,
                            dbParam.Direction,
                            dbParam.IsNullable,
                            (byte)0,
                            (byte)0,
                            dbParam.SourceColumn,
                            dbParam.SourceVersion,
                            dbParam.SourceColumnNullMapping,
                            (dbParam.Direction != ParameterDirection.Output && dbParam.Direction != ParameterDirection.ReturnValue ? dbParam.Value : null)
                        });
                }
                else
                {
                    // The 10-argument constructor is forced by any state the short constructors
                    // cannot express. That covers a non-Current source version, nonzero precision
                    // or scale, a non-nullable parameter, a non-input direction, and a non-null
                    // value together with a non-NVarChar type, a source column or a size.
                    if (dbParam.SourceVersion != DataRowVersion.Current ||
                        dbParam.GetPrecision() != 0 || dbParam.GetScale() != 0 || !dbParam.IsNullable ||
                        dbParam.Direction != ParameterDirection.Input ||
                        (dbParam.Value != null && dbParam.GetSqliteType() != SqliteStorageType.NVarChar) ||
                        (dbParam.SourceColumn != string.Empty && dbParam.Value != null) ||
                        (dbParam.Size != 0 && dbParam.Value != null))
                    {
                        Type[] types = new Type[] { typeof(string), typeof(SqliteStorageType), typeof(int), typeof(ParameterDirection), typeof(bool), typeof(byte), typeof(byte), typeof(string), typeof(DataRowVersion), typeof(object) };
                        ConstructorInfo ci = typeof(SQLiteParameter).GetConstructor(types);
                        if (ci != null)
                            return new InstanceDescriptor(ci, new object[] {
                            dbParam.ParameterName,
                            dbParam.GetSqliteType(),
                            dbParam.Size,
                            dbParam.Direction,
                            dbParam.IsNullable,
                            (byte)0,
                            (byte)0,
                            dbParam.SourceColumn,
                            dbParam.SourceVersion,
                            (dbParam.Direction != ParameterDirection.Output && dbParam.Direction != ParameterDirection.ReturnValue ? dbParam.Value : null)
                        });
                    }
                    else
                    {
                        // In the remaining cases all flags are default and the value is null, or
                        // the value is non-null with NVarChar type, no source column and size 0.
                        // The first non-default item among source column, size and storage type
                        // picks the shortest constructor that still carries it. For example, a
                        // name with a non-NVarChar type and nothing else becomes the two-argument
                        // (name, type) call.
                        if (dbParam.SourceColumn != string.Empty)
                        {
                            Type[] types = new Type[] { typeof(string), typeof(SqliteStorageType), typeof(int), typeof(string) };
                            ConstructorInfo ci = typeof(SQLiteParameter).GetConstructor(types);
                            if (ci != null)
                                return new InstanceDescriptor(ci, new object[] {
                            dbParam.ParameterName,
                            dbParam.GetSqliteType(),
                            dbParam.Size,
                            dbParam.SourceColumn
                            });
                        }
                        else if (dbParam.Size != 0)
                        {
                            Type[] types = new Type[] { typeof(string), typeof(SqliteStorageType), typeof(int) };
                            ConstructorInfo ci = typeof(SQLiteParameter).GetConstructor(types);
                            if (ci != null)
                                return new InstanceDescriptor(ci, new object[] {
                            dbParam.ParameterName,
                            dbParam.GetSqliteType(),
                            dbParam.Size
                            });
                        }
                        else if (dbParam.GetSqliteType() != SqliteStorageType.NVarChar)
                        {
                            Type[] types = new Type[] { typeof(string), typeof(SqliteStorageType) };
                            ConstructorInfo ci = typeof(SQLiteParameter).GetConstructor(types);
                            if (ci != null)
                                return new InstanceDescriptor(ci, new object[] {
                            dbParam.ParameterName,
                            dbParam.GetSqliteType()
                            });
                        }
                        else
                        {
                            // The last fallback is (name, value). A null value is emitted as an
                            // empty string, so it is recreated as "" rather than null.
                            Type[] types = new Type[] { typeof(string), typeof(object) };
                            ConstructorInfo ci = typeof(SQLiteParameter).GetConstructor(types);
                            if (ci != null)
                                return new InstanceDescriptor(ci, new object[] {
                            dbParam.ParameterName,
                            (dbParam.Value == null ? string.Empty : dbParam.Value)
                            });
                        }
                    }
                }
            }
            // Any other destination, any non-parameter value, or a constructor that was not found
            // goes to ExpandableObjectConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
