/*
 * Type mapping that stores a SalesforceType code as its provider type code and stamps that code on
 * each parameter it creates. The clone overrides rebuild the mapping so that EF Core's copies keep
 * the kind and the code.
 */
using System;
using System.Data.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Devart.Data.Salesforce.Entity
{
  using ValueConverter = Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter;

  internal class SalesforceTypeMapping : PrimitiveTypeMapping
  {
    #region Constructors
    public SalesforceTypeMapping(string typeName, Type type, SalesforceType salesforceType)
      : this(typeName, type, (int)salesforceType)
    {
    }

    public SalesforceTypeMapping(string typeName, Type type, Int32 jetType)
      : base(typeName, type, jetType)
    {
    }

    protected SalesforceTypeMapping(RelationalTypeMapping.RelationalTypeMappingParameters parameters, PrimitiveTypeKind typeKind, Int32 jetType)
      : base(parameters, typeKind, jetType)
    {
    }
    #endregion

    #region Overrided methods
    public override DbParameter CreateParameter(DbCommand command, string name, object value, bool? nullable = null)
    {
      // The base parameter is cast to SalesforceParameter, and its SalesforceType is set from the
      // stored code.
      SalesforceParameter p = (SalesforceParameter)(object)base.CreateParameter(command, name, value, nullable);
      p.SalesforceType = GetTypeKind();
      return p;
    }

    /// <summary>
    /// Empty, so no settings are applied beyond what CreateParameter sets.
    /// </summary>
    protected override void ConfigureParameter(DbParameter parameter)
    {
    }

    protected override PrimitiveTypeMapping Clone2(string storeType, int? size)
    {
      // Rebuilds through the public constructor, so the kind is derived again from ClrType.
      return new SalesforceTypeMapping(StoreType, ClrType, DatabaseSpecificType);
    }

    protected override PrimitiveTypeMapping Clone3(ValueConverter converter)
    {
      // WithComposedConverter chains the new converter with any existing one; kind and code are
      // copied unchanged.
      return new SalesforceTypeMapping(Parameters.WithComposedConverter(converter), PrimitiveTypeKind, DatabaseSpecificType);
    }

    protected override PrimitiveTypeMapping Clone4(RelationalTypeMapping.RelationalTypeMappingParameters parameters)
    {
      return new SalesforceTypeMapping(parameters, PrimitiveTypeKind, DatabaseSpecificType);
    }
    #endregion

    #region Properties
    public SalesforceType GetTypeKind()
    {
      return (SalesforceType)DatabaseSpecificType;
    }
    #endregion
  }
}
