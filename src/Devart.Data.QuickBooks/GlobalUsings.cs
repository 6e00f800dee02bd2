// Own code: 057 calls the classes of the shared cloud layer (Devart.Data.SqlShim) by several names; each name
// here stands for the one class of the layer.
global using SqlNode = Devart.Data.Expressions.SqlExpression;
global using SqlNodeType = Devart.Data.Expressions.SqlExpressionType;
global using ba = Devart.Data.QueryCommand;
global using IQueryExecutor = Devart.Data.QueryCommand;
global using FieldMetadata = Devart.Data.FieldBase;
global using ColumnInfo = Devart.Data.FieldBase;
global using EntityReferences = Devart.Data.EntityDefinition;
global using ConnectionSettingsProvider = Devart.Data.EntityDefinition;
global using EntityMapperBase = Devart.Data.SchemaProvider;
global using ResultSetInfo = Devart.Data.ShimDataReader;
global using CommandParameters = Devart.Data.ParameterValues;
