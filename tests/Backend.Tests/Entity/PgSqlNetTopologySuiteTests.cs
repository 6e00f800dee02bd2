using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Devart.Data.PostgreSql;
using Devart.Data.PostgreSql.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using NetTopologySuite.Geometries;
using Xunit;

namespace Backend.Tests.Entity
{
    // Part 010 without a PostgreSQL EF Core provider or PostGIS: the services UseNetTopologySuite registers map
    // geometry columns, convert values to and from WKT and translate spatial members to PostGIS functions.
    [Collection("Program")]
    public class PgSqlNetTopologySuiteTests
    {
        // The type mappings a provider would hold: the plug-ins first, then int and double.
        private class TypeMappings : IRelationalTypeMappingSource
        {
            private readonly IEnumerable<IRelationalTypeMappingSourcePlugin> plugins;

            public TypeMappings(IEnumerable<IRelationalTypeMappingSourcePlugin> plugins)
            {
                this.plugins = plugins;
            }

            /// <summary>
            /// The first plug-in that returns a mapping wins. Only int and double have fallbacks,
            /// and every other type yields null.
            /// </summary>
            public RelationalTypeMapping FindMapping(Type type)
            {
                var info = new RelationalTypeMappingInfo(type);
                return plugins.Select(p => p.FindMapping(info)).FirstOrDefault(m => m != null)
                    ?? (type == typeof(int) ? new IntTypeMapping("int4") : type == typeof(double) ? (RelationalTypeMapping)new DoubleTypeMapping("float8") : null);
            }

            /// <summary>
            /// Only the Type lookup is expected here. The other lookups throw so that an unexpected
            /// call fails the test instead of returning a guessed mapping.
            /// </summary>
            public RelationalTypeMapping FindMapping(IProperty property) { throw new NotSupportedException(); }
            public RelationalTypeMapping FindMapping(MemberInfo member) { throw new NotSupportedException(); }
            public RelationalTypeMapping FindMapping(string storeTypeName) { throw new NotSupportedException(); }
            public RelationalTypeMapping FindMapping(Type type, string storeTypeName, bool keyOrIndex = false, bool? unicode = null, int? size = null, bool? rowVersion = null, bool? fixedLength = null, int? precision = null, int? scale = null) { throw new NotSupportedException(); }
            CoreTypeMapping ITypeMappingSource.FindMapping(IProperty property) { throw new NotSupportedException(); }
            CoreTypeMapping ITypeMappingSource.FindMapping(Type type) { return FindMapping(type); }
            CoreTypeMapping ITypeMappingSource.FindMapping(MemberInfo member) { throw new NotSupportedException(); }
        }

        [Fact]
        public void UseNetTopologySuiteMapsGeometryConvertsValuesAndTranslatesSpatialMembers()
        {
            var options = new DbContextOptionsBuilder();
            new PgSqlDbContextOptionsBuilder(options).UseNetTopologySuite();
            var services = new ServiceCollection();
            // ApplyServices adds only what the extension brings. The two registrations that follow
            // supply what a full provider would hold.
            options.Options.FindExtension<PgSqlNetTopologySuiteOptionsExtension>().ApplyServices(services);
            services.AddSingleton<IRelationalTypeMappingSource>(p => new TypeMappings(p.GetServices<IRelationalTypeMappingSourcePlugin>()));
            // The factory takes its type mappings from the same provider, so it sees the spatial
            // plug-ins.
            services.AddSingleton<ISqlExpressionFactory>(p => new SqlExpressionFactory(new SqlExpressionFactoryDependencies(p.GetService<IRelationalTypeMappingSource>())));
            IServiceProvider provider = services.BuildServiceProvider();

            // A Point column maps to geography; literals and parameters carry the value as (extended) WKT.
            RelationalTypeMapping mapping = provider.GetService<IRelationalTypeMappingSource>().FindMapping(typeof(Point));
            Assert.Equal("geography", mapping.StoreType);
            var point = new Point(1, 2) { SRID = 4326 };
            // The literal carries the SRID as extended WKT, while the parameter below carries
            // plain WKT without it.
            Assert.Equal("ST_GeogFromText('SRID=4326;POINT (1 2)')", mapping.GenerateSqlLiteral(point));
            Assert.Equal("POINT (1 2)", mapping.CreateParameter(new PgSqlCommand(), "p0", point).Value);
            // Compiling the reader expression over a string constant stands in for reading a
            // column value.
            Point read = Expression.Lambda<Func<Point>>(mapping.CustomizeDataReaderExpression(Expression.Constant("POINT (3 4)"))).Compile()();
            Assert.Equal(new[] { 3.0, 4.0 }, new[] { read.X, read.Y });

            // Methods and properties of the geometries become PostGIS functions.
            var sql = provider.GetService<ISqlExpressionFactory>();
            SqlExpression column = sql.Constant(point, mapping);
            // Single asserts that the plug-ins bring exactly one method translator, and the next
            // line does the same for members.
            IMethodCallTranslator methods = provider.GetServices<IMethodCallTranslatorPlugin>().SelectMany(p => p.Translators).Single();
            IMemberTranslator members = provider.GetServices<IMemberTranslatorPlugin>().SelectMany(p => p.Translators).Single();
            var distance = (SqlFunctionExpression)methods.Translate(column, typeof(Geometry).GetMethod("Distance"), new[] { sql.Constant(new Point(4, 6), mapping) });
            Assert.Equal("ST_Distance", distance.Name);
            // The second argument keeps the geography mapping, so it is written in the same form
            // as the instance.
            Assert.Same(mapping, distance.Arguments[1].TypeMapping);
            var buffer = (SqlFunctionExpression)methods.Translate(column, typeof(Geometry).GetMethod("Buffer", new[] { typeof(double) }), new[] { sql.Constant(2.0) });
            Assert.Equal("ST_Buffer", buffer.Name);
            // Buffer returns a geometry, so its result carries the instance's mapping.
            Assert.Same(mapping, buffer.TypeMapping);
            Assert.Equal("ST_X", ((SqlFunctionExpression)members.Translate(column, typeof(Point).GetProperty("X"), typeof(double))).Name);
            // A null result means the member is not translated, leaving it to other translators.
            Assert.Null(members.Translate(column, typeof(Geometry).GetProperty("UserData"), typeof(object)));
        }
    }
}
