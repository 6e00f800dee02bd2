/*
 * Resolves geometry mappings for EF Core. It maps a Geometry CLR type to a store type name, or a
 * known store type name to a CLR type, and then builds a new GeometryTypeMapping<T> by reflection
 * for that CLR type. The shared NtsGeometryServices is passed to each mapping, which uses it for
 * its blob reader. Requests that match neither way return null, so other plugins or the provider
 * can answer them.
 */
namespace Devart.Data.SQLite.Entity
{
	using Devart.Common.Entity;
	using Microsoft.EntityFrameworkCore.Storage;
	using NetTopologySuite;
	using NetTopologySuite.Geometries;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class NtsTypeMappingSourcePlugin : IRelationalTypeMappingSourcePlugin
	{
		private readonly Dictionary<string, Type> _storeTypeMappings;
		private readonly NtsGeometryServices _ntsGeometryServices;

		public NtsTypeMappingSourcePlugin(NtsGeometryServices ntsGeometryServices)
		{
			Guard.ThrowIfNull(ntsGeometryServices, nameof(ntsGeometryServices));

			_ntsGeometryServices = ntsGeometryServices;

			// Keys match case-insensitively, so "POINT" and "Point" both give Point. The
			// "geometry" entry accepts every Geometry type, so the CLR-type search below always
			// finds a key.
			_storeTypeMappings = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
			{
				{ "point", typeof(Point) },
				{ "linestring", typeof(LineString) },
				{ "polygon", typeof(Polygon) },
				{ "multipoint", typeof(MultiPoint) },
				{ "multilinestring", typeof(MultiLineString) },
				{ "multipolygon", typeof(MultiPolygon) },
				{ "geometrycollection", typeof(GeometryCollection) },
				{ "geometry", typeof(Geometry) }
            };
        }

		/// <summary>
		/// The &amp;&amp; tests bind tighter than ||, so the CLR type is tried first. When it is a
		/// Geometry, the store name comes from the table, in place of any name the request carried.
		/// Otherwise a known store name supplies the CLR type.
		/// </summary>
		public RelationalTypeMapping FindGeometryMapping(in RelationalTypeMappingInfo mappingInfo)
		{
			var clrType = mappingInfo.ClrType;
			var storeTypeName = mappingInfo.StoreTypeName;

			if (clrType != null
				&& FindNameBasedOnClrType(clrType, ref storeTypeName)
				|| storeTypeName != null
				&& _storeTypeMappings.TryGetValue(storeTypeName, out clrType))
			{
				var clrTypeGeometry = clrType ?? typeof(Geometry);
				var typeNameGeometry = storeTypeName ?? "geometry";

				// Reflection calls the public (NtsGeometryServices, string) constructor of the
				// closed generic type, so each successful lookup creates a new mapping object.
				return (RelationalTypeMapping)Activator.CreateInstance(
					typeof(GeometryTypeMapping<>).MakeGenericType(clrTypeGeometry),
					_ntsGeometryServices,
					typeNameGeometry);
			}

			return null;
		}

        bool FindNameBasedOnClrType(Type clrType, ref string storeTypeName)
        {
            if (!typeof(Geometry).IsAssignableFrom(clrType))
                return false;

            // First cannot fail here, because the check above ensures clrType is a Geometry and
            // the "geometry" entry accepts every Geometry. For example, a plain Geometry resolves
            // to "geometry".
            var name = _storeTypeMappings.First(m => m.Value.IsAssignableFrom(clrType)).Key;
            storeTypeName = name;
            return true;
        }

		/// <summary>
		/// The interface entry point only forwards to FindGeometryMapping.
		/// </summary>
		RelationalTypeMapping IRelationalTypeMappingSourcePlugin.FindMapping(in RelationalTypeMappingInfo mappingInfo)
		{
			return FindGeometryMapping(mappingInfo);
		}
    }
}
