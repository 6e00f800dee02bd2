// Own code: 066 calls the classes of the shared cloud layer (Devart.Data.SqlShim) by other names; each name here
// stands for the one class of the layer.
global using Devart.Data.Expressions;
global using SqlNode = Devart.Data.Expressions.SqlExpression;
global using SqlNodeType = Devart.Data.Expressions.SqlExpressionType;
global using JObject = Newtonsoft.Json.Linq.JsonObject;
global using JArray = Newtonsoft.Json.Linq.JsonArray;
global using JToken = Newtonsoft.Json.Linq.JsonValue;
global using JValue = Newtonsoft.Json.Linq.JsonPrimitiveBase;
global using LocDescriptionAttribute = Devart.Data.Sugar.LocalizedDescriptionAttribute;
global using ResourceDescriptionAttribute = Devart.Data.Sugar.LocalizedDescriptionAttribute;
global using DevartLicenseProvider = Devart.Common.bb;
global using SqlBinary = Devart.Data.Expressions.SqlBinary;
global using MetadataContext = Devart.Connectivity.MetadataContext;
global using SqlStatement = Devart.Data.QueryCommand;
global using RequestParameters = Devart.Connectivity.SqlInfoTable;
global using ResultSchema = Devart.Connectivity.ResultSchema;
global using SqlColumnInfo = Devart.Connectivity.SqlColumnInfo;
global using SqlInfoTable = Devart.Connectivity.SqlInfoTable;
global using SqlInfoManagerBase = Devart.Data.SqlInfoManagerBase;
global using SqlUpdateStatementBase = Devart.Data.Expressions.SqlDmlStatement;
global using SerializationOptions = Devart.Connectivity.SerializationOptions;
global using StrUtils = Devart.Common.StrUtils;
global using JsonUtils = Devart.Common.JsonUtils;
global using System.Linq;
