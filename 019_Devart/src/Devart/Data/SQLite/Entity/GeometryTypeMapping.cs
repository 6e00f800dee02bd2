/*
 * An EF Core type mapping for SQLite columns that hold NetTopologySuite geometries of type T,
 * stored in the BLOB storage class. A private converter built from GaiaGeoWriter and GaiaGeoReader
 * turns geometries into bytes and back. CreateParameter uses it for command values, and
 * CustomizeDataReaderExpression inlines it into the materializer, which reads the column as
 * byte[]. SQL literals come out as GeomFromText calls, and code literals rebuild the value from
 * WKT with an SRID prefix. Clone passes the same converter on, so copies with changed facets share
 * one reader and writer.
 */
namespace Devart.Data.SQLite.Entity
{
	using Microsoft.EntityFrameworkCore.ChangeTracking;
	using Microsoft.EntityFrameworkCore.Query;
	using Microsoft.EntityFrameworkCore.Storage;
	using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
	using NetTopologySuite;
	using NetTopologySuite.Geometries;
	using NetTopologySuite.IO;
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Globalization;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Reflection;

	internal class GeometryTypeMapping<T> : SQLiteTypeMapping where T : Geometry
	{
        /// <summary>
        /// This converter is kept outside the base mapping parameters, which carry no converter, so
        /// only this class's code applies it.
        /// </summary>
        private ValueConverter<T, byte[]> converter;

        /// <summary>
        /// Resolved once per closed generic type as DbDataReader.GetFieldValue&lt;byte[]&gt;(int),
        /// so columns are read as raw blobs before conversion.
        /// </summary>
        private static readonly MethodInfo _getFieldValueMethod
            = typeof(DbDataReader).GetRuntimeMethod(nameof(DbDataReader.GetFieldValue), new[] { typeof(int) })
                  .MakeGenericMethod(typeof(byte[]));

        public GeometryTypeMapping(NtsGeometryServices ntsGeometryServices, string storeType)
            : base(CreateRelationalTypeMappingParameters(storeType), (Devart.Common.Entity.PrimitiveTypeKind)PrimitiveTypeKindEF.Geometry, 4 /* the BLOB storage class */)
        {
            // The writer handles only X and Y, so Z and M values are not stored. The reader uses
            // the services' default coordinate sequence factory and precision model.
            this.converter
                = new GeometryValueConverter<T>(
                    new GaiaGeoReader(ntsGeometryServices.DefaultCoordinateSequenceFactory, ntsGeometryServices.DefaultPrecisionModel),
                    new GaiaGeoWriter { HandleOrdinates = Ordinates.XY });
        }

        protected GeometryTypeMapping(RelationalTypeMappingParameters parameters, ValueConverter<T, byte[]> converter)
            : base(parameters, (Devart.Common.Entity.PrimitiveTypeKind)PrimitiveTypeKindEF.Geometry, 4 /* the BLOB storage class */)
        {
            this.converter = converter;
        }

        private static RelationalTypeMappingParameters CreateRelationalTypeMappingParameters(string storeType)
        {
            // One GeometryValueComparer instance serves as both the value comparer and the key
            // comparer for T.
            ValueComparer valueComparer = new GeometryValueComparer<T>();

            return new RelationalTypeMappingParameters(
               new CoreTypeMappingParameters(
                   typeof(T), converter: null, valueComparer, valueComparer),
               storeType,
               storeTypePostfix: StoreTypePostfix.None);
        }

        protected override RelationalTypeMapping Clone(RelationalTypeMappingParameters parameters) => new GeometryTypeMapping<T>(parameters, converter);

        /// <summary>
        /// For example, a point at (1, 2) with SRID 4326 gives GeomFromText('POINT (1 2)', then the
        /// Comma separator, then 4326 and a closing parenthesis. With SRID 0 or -1, no SRID
        /// argument is added.
        /// </summary>
        protected override string GenerateNonNullSqlLiteral(object value)
        {
            Geometry geometry = (Geometry)value;
            string wkt = geometry.AsText();

            string srid = null;
            if (geometry.SRID != -1 && geometry.SRID != 0)
            {
                srid = geometry.SRID.ToString(CultureInfo.InvariantCulture);
            }

            // The 10 + 6 covers the 16 fixed characters of "GeomFromText('", the closing quote and
            // ")", and the SRID part adds its digits plus the separator; this is only an initial
            // capacity.
            var builder = new System.Text.StringBuilder(capacity: wkt.Length + 10 + 6 + (srid == null ? 0 : srid.Length + Devart.Common.Entity.EntityConfig.SqlFormatting.Comma.Length));

            builder.Append("GeomFromText('");
            builder.Append(wkt);
            builder.Append("'");

            if (srid != null)
            {
                builder.Append(Devart.Common.Entity.EntityConfig.SqlFormatting.Comma);
                builder.Append(srid);
            }

            builder.Append(")");

            return builder.ToString();
        }

        /// <summary>
        /// Creates a connector-specific parameter for an ADO.NET command.
        /// </summary>
        /// <param name="command">A command with already populated <see cref="DbCommand.Parameters"/> collection</param>
        /// <param name="parameterName">The name of the parameter to create.</param>
        /// <param name="value">The value of the parameter.</param>
        /// <param name="nullable">A value indicating whether the parameter should allow nullable values. When null, the <paramref name="value"/> will be used to determine this.</param>
        /// <returns>The created parameter</returns>
        public override DbParameter CreateParameter(DbCommand command, string parameterName, object value, bool? nullable = null)
        {
            // The base creates the parameter; its direction and name are then set explicitly,
            // whatever the base set.
            var parameter = base.CreateParameter(command, parameterName, value, nullable);

            parameter.Direction = ParameterDirection.Input;
            parameter.ParameterName = parameterName;

            // If the mapping parameters carry a converter, it runs first, and its output must
            // still be a T for the private converter below to accept it.
            if (Converter != null)
            {
                value = Converter.ConvertToProvider(value);
            }

            // A null value becomes DBNull.Value. Any other value is converted to the byte array
            // that GaiaGeoWriter produces.
            if (value == null)
            {
                parameter.Value = DBNull.Value;
            }
            else
            {
                parameter.Value = this.converter.ConvertToProvider(value);
            }

            // IsNullable is changed only when the caller passes a value; otherwise it keeps what
            // the base set.
            if (nullable.HasValue)
            {
                parameter.IsNullable = nullable.Value;
            }

            return parameter;
        }

        public override MethodInfo GetDataReaderMethod() => _getFieldValueMethod;

        /// <summary>
        /// The read expression is cast to byte[] when its type differs. The converter's
        /// from-provider lambda body is then inlined, with its parameter replaced by that
        /// expression, so compiled materialization calls GaiaGeoReader directly.
        /// </summary>
        public override Expression CustomizeDataReaderExpression(Expression expression)
        {
            if (expression.Type != converter.ProviderClrType)
            {
                expression = Expression.Convert(expression, converter.ProviderClrType);
            }

            return ReplacingExpressionVisitor.Replace(
                converter.ConvertFromProviderExpression.Parameters.Single(), expression, converter.ConvertFromProviderExpression.Body);
        }

        /// <summary>
        /// Emits code equal to new WKTReader().Read(text) cast to the value's runtime type. For
        /// example, SRID 4326 gives the text "SRID=4326;POINT (1 2)".
        /// </summary>
        public override Expression GenerateCodeLiteral(object value)
        {
            return Expression.Convert(
                     Expression.Call(Expression.New(typeof(WKTReader)),
                     typeof(WKTReader).GetMethod(nameof(WKTReader.Read), new[] { typeof(string) }),
                     Expression.Constant(GetWktWithSrid(value), typeof(string))), value.GetType());
        }

        private string GetWktWithSrid(object geography)
        {
            var geom = (Geometry)geography;

            int sridToUse = geom.SRID;
            var wkt = geom.AsText();

            // Only SRID -1 leaves out the prefix; SRID 0 still yields "SRID=0;".
            if (sridToUse != -1)
            {
                wkt = string.Format("SRID={0};", sridToUse) + wkt;
            }

            return wkt;
        }
	}
}
