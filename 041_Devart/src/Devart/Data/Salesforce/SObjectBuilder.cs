/*
 * Turns an INSERT column list whose values are constants, NULL or parameters into a Partner API
 * sObject. Initialize resolves each value into a FieldBinding; when no column is bound to a
 * parameter, the sObject is built once and Build returns that same instance every time. With
 * parameters, Build copies the values in and rebuilds on the first call or whenever a parameter
 * changes between null and non-null. Otherwise it only rewrites the text of the existing XML
 * elements.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SqlTypes;
using System.Collections.Generic;

using Expr = Devart.Data.Expressions;
using PartnerService = Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce {
internal sealed class SObjectBuilder {

 internal SObjectBuilder(string objectType, List<Expr.SqlColumn> columns, List<Expr.SqlExpression> values, ParameterInfo[] parameters) {
  if (string.IsNullOrEmpty(objectType))
   throw new ArgumentNullException("objectType");
  if (columns == null)
   throw new ArgumentNullException("columns");
  if (values == null)
   throw new ArgumentNullException("values");
  // An empty column list is rejected as well as a count mismatch.
  if (values.Count != columns.Count || values.Count == 0)
   throw new InvalidOperationException("Number of columns does not match with number of values.");
  this.objectType = objectType;
  this.Initialize(columns, values, parameters);
 }

 internal PartnerService.sObject Build(object[] values) {
  if (this.hasParameters) {
   bool rebuild = this.cached == null;
   for (int index = 0; index < this.parameterBindings.Length; index++) {
    FieldBinding binding = this.parameterBindings[index];
    binding.Value = values[binding.ParamIndex];
    // Both null and DBNull count as null.
    bool isNull = (binding.Value == null) || (binding.Value is System.DBNull);
    // A change between null and non-null forces a rebuild, because null fields go to fieldsToNull
    // instead of Any, which shifts the XmlIndex of later fields. The first call always rebuilds
    // because cached is still null.
    rebuild |= (binding.isNull != isNull);
    binding.isNull = isNull;
   }
   if (rebuild) {
    this.cached = this.CreateSObject();
   }
   else {
    foreach (FieldBinding binding in this.parameterBindings) {
     // XmlIndex, recorded by the last CreateSObject, locates the element to update in place.
     this.cached.Any[binding.XmlIndex].InnerText = SchemaHelper.ToSoapText(binding.DbType, binding.Value);
    }
   }
  }
  return this.cached;
 }

 private void Initialize(List<Expr.SqlColumn> columns, List<Expr.SqlExpression> values, ParameterInfo[] parameters) {
  System.Collections.Generic.Dictionary<string, int> parameterIndexes = null;
  this.hasParameters = parameters != null && parameters.Length != 0;
  if (this.hasParameters) {
   parameterIndexes = new System.Collections.Generic.Dictionary<string, int>(parameters.Length);
   for (int index = 0; index < parameters.Length; index++) {
    ParameterInfo parameter = parameters[index];
    // Parameter names are uppercased so that matching ignores case; two names that differ only in
    // case make Add throw.
    parameterIndexes.Add(parameter.Name.ToUpper(), index);
   }
  }

  this.bindings = new FieldBinding[columns.Count];
  List<FieldBinding> boundToParameters = new List<FieldBinding>();
  for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++) {
   Expr.SqlColumn column = columns[columnIndex];
   Expr.SqlExpression value = values[columnIndex];

   FieldBinding binding = new FieldBinding();
   binding.DbType = System.Data.DbType.String;
   binding.FieldName = column.Name;
   if (value.Type == Expr.SqlExpressionType.Parameter) {
    // The value's parameter name must appear in parameters, or the dictionary lookup fails.
    binding.ParamIndex = parameterIndexes[((Expr.SqlParameter)value).Name.ToUpper()];
    binding.DbType = parameters[binding.ParamIndex].Type;
    boundToParameters.Add(binding);
   }
   else if (value.Type == Expr.SqlExpressionType.Constant) {
    Expr.SqlConstant constant = (Expr.SqlConstant)value;
    binding.ParamIndex = -1;
    binding.isNull = false;
    binding.Value = constant.Value;
    binding.DbType = SchemaHelper.GetConstantDbType(constant.ValueType);
   }
   else if (value.Type == Expr.SqlExpressionType.Null) {
    binding.ParamIndex = -1;
    binding.isNull = true;
   }
   else
    throw new NotSupportedException(string.Format("Expression of type '{0}' is not supported by sObjectFormatter.", value.Type));
   this.bindings[columnIndex] = binding;
  }
  // If no column actually uses a parameter, hasParameters is cleared so the sObject is built once
  // below.
  if (boundToParameters.Count > 0)
   this.parameterBindings = boundToParameters.ToArray();
  else
   this.hasParameters = false;

  if (!this.hasParameters) {
   this.cached = this.CreateSObject();
  }
 }

 private PartnerService.sObject CreateSObject() {
  XmlDocument document = null;
  List<XmlElement> elements = null;
  List<string> nullFields = null;
  int index = 0;
  int elementIndex = 0;
  for (; index < this.bindings.Length; index++) {
   FieldBinding binding = this.bindings[index];
   if (binding.isNull) {
    if (nullFields == null)
     nullFields = new List<string>();
    nullFields.Add(binding.FieldName);
   }
   else {
    if (document == null)
     document = new XmlDocument();
    if (elements == null)
     elements = new List<XmlElement>();
    XmlElement element = document.CreateElement(binding.FieldName);
    // String types are written verbatim through ToString; other types are formatted by
    // SchemaHelper.ToSoapText.
    if (binding.DbType == DbType.String || binding.DbType == DbType.StringFixedLength)
     element.InnerText = binding.Value.ToString();
    else
     element.InnerText = SchemaHelper.ToSoapText(binding.DbType, binding.Value);
    elements.Add(element);
    // Only non-null fields are numbered. For columns A (null), B and C, B gets XmlIndex 0, C gets
    // 1, and A is listed in fieldsToNull.
    binding.XmlIndex = elementIndex++;
   }
  }
  PartnerService.sObject result = new PartnerService.sObject();
  result.type = this.objectType;
  if (elements != null)
   result.Any = elements.ToArray();
  if (nullFields != null)
   result.fieldsToNull = nullFields.ToArray();
  return result;
 }

 private PartnerService.sObject cached;
 private bool hasParameters;
 private FieldBinding[] bindings;
 private FieldBinding[] parameterBindings;
 private string objectType;
  /// <summary>
  /// ParamIndex is -1 for constant and NULL bindings; for parameter bindings, Value and isNull are
  /// refreshed by each Build.
  /// </summary>
  private sealed class FieldBinding {
   internal string FieldName;
   internal int ParamIndex;
   internal int XmlIndex;
   internal bool isNull;
   internal object Value;
   internal DbType DbType;
  }
}

}
