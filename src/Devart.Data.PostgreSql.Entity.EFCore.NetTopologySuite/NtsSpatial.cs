// Own code: what part 010 (the PostgreSQL NetTopologySuite plug-in) builds on and no part holds: the spatial
// services bases, the WKT value converter and the value comparer of geometry columns, and the translators of
// NetTopologySuite methods and properties to PostGIS functions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace Devart.Common.Entity
{
    // The process-wide spatial services of the provider, installed by SetDefault.
    public abstract class EntitySpatialServices
    {
        private static EntitySpatialServices defaultServices;

        /// <summary>
        /// Each call replaces the services for the whole process, so the last call wins.
        /// </summary>
        public static void SetDefault(EntitySpatialServices spatialServices)
        {
            defaultServices = spatialServices;
        }

        public abstract Type GeographyType { get; }

        public abstract Type GeometryType { get; }

        public abstract int GetSridFromProviderValue(object providerValue);

        public abstract bool IsAllowedClrType(Type type);

        protected internal abstract object ConvertToDbValue(object spatialValue);

        protected abstract bool ProviderValueTypeSupported(object providerValue);

        protected void CheckProviderValueType(object providerValue)
        {
            if (!ProviderValueTypeSupported(providerValue))
                throw new NotSupportedException(string.Format("The type '{0}' is not a spatial type of this provider.", providerValue.GetType()));
        }
    }

    // The NetTopologySuite side: the precision of the geometries read, and the SRID prefix of extended WKT.
    public abstract class EntityBaseNetTopologySuiteSpatialServices : EntitySpatialServices
    {
        // A positive value is the scale of a fixed precision model.
        public double PrecisionModel { get; set; }

        // Whether the server reads extended WKT ("SRID=n;WKT").
        protected internal virtual bool SupportsNativeExtendedValue
        {
            get { return false; }
        }

        protected string GetWktOrEwktIfNeed(int srid, string wkt)
        {
            // 0 and -1 both mean no SRID, so plain WKT goes out. Otherwise, and only when
            // SupportsNativeExtendedValue, SRID 4326 gives "SRID=4326;POINT (1 2)".
            if (srid != 0 && srid != -1 && SupportsNativeExtendedValue)
                return "SRID=" + srid + ";" + wkt;
            return wkt;
        }
    }

    // NetTopologySuite methods that PostGIS functions compute; the result of an index-taking method counts from 1.
    public class EntityNetTopologySuiteMethodCallTranslator : IMethodCallTranslator
    {
        private static readonly Dictionary<string, string> Functions = new Dictionary<string, string>
        {
            { "AsBinary", "ST_AsBinary" }, { "AsText", "ST_AsText" }, { "Buffer", "ST_Buffer" }, { "Contains", "ST_Contains" },
            { "ConvexHull", "ST_ConvexHull" }, { "CoveredBy", "ST_CoveredBy" }, { "Covers", "ST_Covers" }, { "Crosses", "ST_Crosses" },
            { "Difference", "ST_Difference" }, { "Disjoint", "ST_Disjoint" }, { "Distance", "ST_Distance" }, { "EqualsTopologically", "ST_Equals" },
            { "Intersection", "ST_Intersection" }, { "Intersects", "ST_Intersects" }, { "IsWithinDistance", "ST_DWithin" }, { "Overlaps", "ST_Overlaps" },
            { "Relate", "ST_Relate" }, { "SymmetricDifference", "ST_SymDifference" }, { "ToBinary", "ST_AsBinary" }, { "ToText", "ST_AsText" },
            { "Touches", "ST_Touches" }, { "Union", "ST_Union" }, { "Within", "ST_Within" },
            { "GetGeometryN", "ST_GeometryN" }, { "GetPointN", "ST_PointN" }, { "GetInteriorRingN", "ST_InteriorRingN" }
        };

        private readonly ISqlExpressionFactory sqlExpressionFactory;

        public EntityNetTopologySuiteMethodCallTranslator(ISqlExpressionFactory sqlExpressionFactory)
        {
            this.sqlExpressionFactory = sqlExpressionFactory;
        }

        public virtual SqlExpression Translate(SqlExpression instance, MethodInfo method, IReadOnlyList<SqlExpression> arguments)
        {
            string function;
            // Null lets the next translator try. This covers static calls, methods of other types
            // and names not in the table.
            if (instance == null || !typeof(Geometry).IsAssignableFrom(method.DeclaringType) || !Functions.TryGetValue(method.Name, out function))
                return null;
            // instance.Union() with no argument would become the one-argument ST_Union, which
            // PostGIS treats as an aggregate.
            if (method.Name == "Union" && arguments.Count == 0)
                return null;
            // The instance's mapping is used, else the first geometry argument's, so a geometry
            // parameter takes the column's mapping.
            RelationalTypeMapping geometryMapping = instance.TypeMapping ?? arguments.Where(a => typeof(Geometry).IsAssignableFrom(a.Type)).Select(a => a.TypeMapping).FirstOrDefault(m => m != null);
            var sqlArguments = new List<SqlExpression> { sqlExpressionFactory.ApplyTypeMapping(instance, geometryMapping) };
            foreach (SqlExpression argument in arguments)
            {
                // NetTopologySuite indexes count from 0 and PostGIS from 1, so the index of a Get
                // method is raised by one: GetPointN(0) becomes ST_PointN(g, 0 + 1).
                if (typeof(Geometry).IsAssignableFrom(argument.Type))
                    sqlArguments.Add(sqlExpressionFactory.ApplyTypeMapping(argument, geometryMapping));
                else if (method.Name.StartsWith("Get", StringComparison.Ordinal))
                    sqlArguments.Add(sqlExpressionFactory.Add(argument, sqlExpressionFactory.Constant(1)));
                else
                    sqlArguments.Add(sqlExpressionFactory.ApplyDefaultTypeMapping(argument));
            }
            // Only a geometry result keeps the geometry mapping. A scalar result is left to the
            // default mapping.
            return sqlExpressionFactory.Function(function, sqlArguments, method.ReturnType, typeof(Geometry).IsAssignableFrom(method.ReturnType) ? geometryMapping : null);
        }
    }

    // NetTopologySuite properties that PostGIS functions compute.
    public class EntityNetTopologySuiteMemberTranslator : IMemberTranslator
    {
        private static readonly Dictionary<string, string> Functions = new Dictionary<string, string>
        {
            { "Area", "ST_Area" }, { "Boundary", "ST_Boundary" }, { "Centroid", "ST_Centroid" }, { "Dimension", "ST_Dimension" },
            { "Envelope", "ST_Envelope" }, { "InteriorPoint", "ST_PointOnSurface" }, { "PointOnSurface", "ST_PointOnSurface" },
            { "IsEmpty", "ST_IsEmpty" }, { "IsSimple", "ST_IsSimple" }, { "IsValid", "ST_IsValid" }, { "Length", "ST_Length" },
            { "NumGeometries", "ST_NumGeometries" }, { "NumPoints", "ST_NPoints" }, { "SRID", "ST_SRID" },
            { "X", "ST_X" }, { "Y", "ST_Y" }, { "Z", "ST_Z" }, { "M", "ST_M" },
            { "StartPoint", "ST_StartPoint" }, { "EndPoint", "ST_EndPoint" }, { "IsClosed", "ST_IsClosed" }, { "IsRing", "ST_IsRing" },
            { "ExteriorRing", "ST_ExteriorRing" }, { "NumInteriorRings", "ST_NumInteriorRings" }
        };

        private readonly ISqlExpressionFactory sqlExpressionFactory;

        public EntityNetTopologySuiteMemberTranslator(ISqlExpressionFactory sqlExpressionFactory)
        {
            this.sqlExpressionFactory = sqlExpressionFactory;
        }

        public virtual SqlExpression Translate(SqlExpression instance, MemberInfo member, Type returnType)
        {
            string function;
            if (instance == null || !typeof(Geometry).IsAssignableFrom(member.DeclaringType) || !Functions.TryGetValue(member.Name, out function))
                return null;
            // Properties pass only the instance. InteriorPoint and PointOnSurface both map to
            // ST_PointOnSurface.
            return sqlExpressionFactory.Function(function, new[] { instance }, returnType, typeof(Geometry).IsAssignableFrom(returnType) ? instance.TypeMapping : null);
        }
    }
}

namespace Devart.Data.PostgreSql.Entity
{
    // Geometry values go to the server and come back as WKT text.
    internal partial class GeometryValueConverter<T>
    {
        /// <summary>
        /// Read returns a Geometry, so text of another geometry type makes the cast to T throw
        /// InvalidCastException.
        /// </summary>
        public GeometryValueConverter(WKTReader reader, WKTWriter writer)
            : base(g => writer.Write(g), wkt => (T)reader.Read(wkt))
        {
        }
    }

    // Geometries are equal when they are exactly equal and have the same SRID; a snapshot is a copy.
    internal class GeometryValueComparer<T> : ValueComparer<T> where T : Geometry
    {
        /// <summary>
        /// EqualsExact compares coordinates exactly but not the SRID, so the SRID is checked
        /// separately. Two nulls are equal, and one null is not. The snapshot is a copy so
        /// coordinates changed in place still show up as a change.
        /// </summary>
        public GeometryValueComparer()
            : base((a, b) => a == null ? b == null : b != null && a.SRID == b.SRID && a.EqualsExact(b), g => g.GetHashCode(), g => (T)g.Copy())
        {
        }
    }
}
