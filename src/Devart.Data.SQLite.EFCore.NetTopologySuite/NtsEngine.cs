using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using NetTopologySuite.Geometries;

namespace Devart.Data.SQLite.Entity
{
  // The primitive kinds as the spatial type mappings name them.
  internal enum PrimitiveTypeKindEF
  {
    /// <summary>
    /// Each value equals the common kind, so casts between the two enums keep their meaning.
    /// </summary>
    Geometry = Devart.Common.Entity.PrimitiveTypeKind.Geometry,
    Geography = Devart.Common.Entity.PrimitiveTypeKind.Geography,
  }

  // Geometries are compared by their exact coordinates; snapshots are copies.
  internal class GeometryValueComparer<T> : ValueComparer<T> where T : Geometry
  {
    /// <summary>
    /// EqualsExact treats two geometries as equal only when they have the same type and the same
    /// coordinates in the same order, so a ring that starts at another vertex counts as a change.
    /// The snapshot is a Copy, so a geometry edited in place still differs from it and gets saved.
    /// </summary>
    public GeometryValueComparer()
      : base((a, b) => a == null ? b == null : b != null && a.EqualsExact(b), v => v.GetHashCode(), v => v == null ? null : (T)v.Copy())
    {
    }
  }
}

namespace Devart.Common.Entity
{
  // The spatial services of the NetTopologySuite plug-ins: geometry values go to the database as
  // (E)WKT, the SRID written as a prefix when it is set.
  public abstract class EntityBaseNetTopologySuiteSpatialServices : EntitySpatialServices
  {
    internal override string SpatialServiceName
    {
      get { return "NetTopologySuite"; }
    }

    internal override bool SqlTransformationNeeded
    {
      get { return true; }
    }

    internal override System.Data.DbType DbType
    {
      get { return System.Data.DbType.Binary; }
    }

    internal override bool UseWkbComparison
    {
      get { return false; }
    }

    internal override SridValueHandling SridValueHandling
    {
      get { return SridValueHandling.Default; }
    }

    // Digits after the decimal point parsed geometries keep; 0 keeps the floating precision.
    public double PrecisionModel { get; set; }

    protected string GetWktOrEwktIfNeed(int srid, string wkt)
    {
      // Only a positive SRID is written. For example, srid 4326 with "POINT (1 2)" gives
      // "SRID=4326;POINT (1 2)", while 0 or a negative SRID leaves the WKT unchanged.
      return srid > 0 ? "SRID=" + srid + ";" + wkt : wkt;
    }
  }

  // Geometry members as SpatiaLite functions of the column.
  internal class NetTopologyMemberTranslator : IMemberTranslator
  {
    private static readonly Dictionary<string, string> functions = new Dictionary<string, string>
    {
      { nameof(Geometry.Area), "Area" },
      { nameof(Geometry.Length), "GLength" },
      { nameof(Geometry.SRID), "SRID" },
      { nameof(Geometry.IsEmpty), "IsEmpty" },
      { nameof(Geometry.IsValid), "IsValid" },
      { nameof(Geometry.NumPoints), "NumPoints" },
      { nameof(Geometry.GeometryType), "GeometryType" },
      { nameof(Geometry.Centroid), "Centroid" },
      { nameof(Geometry.Envelope), "Envelope" },
      { nameof(Geometry.Boundary), "Boundary" },
      { nameof(Point.X), "X" },
      { nameof(Point.Y), "Y" },
    };

    private readonly ISqlExpressionFactory sqlExpressionFactory;

    public NetTopologyMemberTranslator(ISqlExpressionFactory sqlExpressionFactory)
    {
      this.sqlExpressionFactory = sqlExpressionFactory;
    }

    public SqlExpression Translate(SqlExpression instance, MemberInfo member, Type returnType)
    {
      string function;
      // Returning null lets EF Core try the next translator. Static members (no instance), members
      // of other types and members missing from the table are not translated here.
      if (instance == null || !typeof(Geometry).IsAssignableFrom(member.DeclaringType) || !functions.TryGetValue(member.Name, out function))
        return null;
      // Geometry results such as Centroid or Envelope keep the column's mapping so they read back
      // as geometries. Scalar results get no mapping here.
      RelationalTypeMapping mapping = typeof(Geometry).IsAssignableFrom(returnType) ? instance.TypeMapping : null;
      return sqlExpressionFactory.Function(function, new[] { instance }, returnType, mapping);
    }
  }

  // Geometry methods as SpatiaLite functions of the instance and the arguments.
  internal class NetTopologyMethodCallTranslator : IMethodCallTranslator
  {
    private static readonly Dictionary<string, string> functions = new Dictionary<string, string>
    {
      { nameof(Geometry.Distance), "Distance" },
      { nameof(Geometry.Contains), "ST_Contains" },
      { nameof(Geometry.Intersects), "ST_Intersects" },
      { nameof(Geometry.Within), "ST_Within" },
      { nameof(Geometry.Touches), "ST_Touches" },
      { nameof(Geometry.Crosses), "ST_Crosses" },
      { nameof(Geometry.Overlaps), "ST_Overlaps" },
      { nameof(Geometry.Disjoint), "ST_Disjoint" },
      { nameof(Geometry.Buffer), "Buffer" },
      { nameof(Geometry.Intersection), "Intersection" },
      { nameof(Geometry.Union), "GUnion" },
      { nameof(Geometry.Difference), "Difference" },
      { nameof(Geometry.AsText), "AsText" },
      { nameof(Geometry.AsBinary), "AsBinary" },
    };

    private readonly ISqlExpressionFactory sqlExpressionFactory;

    public NetTopologyMethodCallTranslator(ISqlExpressionFactory sqlExpressionFactory)
    {
      this.sqlExpressionFactory = sqlExpressionFactory;
    }

    public SqlExpression Translate(SqlExpression instance, MethodInfo method, IReadOnlyList<SqlExpression> arguments)
    {
      string function;
      if (instance == null || !typeof(Geometry).IsAssignableFrom(method.DeclaringType) || !functions.TryGetValue(method.Name, out function))
        return null;
      // When the instance has no mapping, as with a parameter in point.Distance(e.Location), it
      // takes the mapping of the first geometry argument that has one.
      RelationalTypeMapping geometryMapping = instance.TypeMapping ?? arguments.Select(a => a.TypeMapping).FirstOrDefault(m => m != null && typeof(Geometry).IsAssignableFrom(m.ClrType));
      var operands = new List<SqlExpression> { instance };
      // Geometry arguments share that mapping so both sides are sent alike. Other arguments, such
      // as the distance given to Buffer, take their default mapping.
      operands.AddRange(arguments.Select(a => typeof(Geometry).IsAssignableFrom(a.Type) ? sqlExpressionFactory.ApplyTypeMapping(a, geometryMapping) : sqlExpressionFactory.ApplyDefaultTypeMapping(a)));
      Type returnType = method.ReturnType;
      RelationalTypeMapping mapping = typeof(Geometry).IsAssignableFrom(returnType) ? geometryMapping : null;
      return sqlExpressionFactory.Function(function, operands, returnType, mapping);
    }
  }
}
