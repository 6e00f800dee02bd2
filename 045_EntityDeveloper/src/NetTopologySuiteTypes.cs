/*
 * Gives Type objects for eight NetTopologySuite geometry types, from their full names. Each
 * property calls TypeHelpers.GetFakeType while its backing field is null and keeps the result. If
 * GetFakeType returns null, the field stays empty and the lookup repeats on every read.
 */
using System;

namespace EntityDeveloper
{
    public static class NetTopologySuiteTypes
    {
        /// <summary>
        /// The name is fully qualified with its namespace; the Geometry property passes it to
        /// GetFakeType unchanged.
        /// </summary>
        public const string GeometryTypeName = "NetTopologySuite.Geometries.Geometry";
        private static Type _Geometry;
        public static Type Geometry
        {
            get
            {
                // The lookup runs on the first read of the property and not when the class loads.
                // Reading only the constant names never calls GetFakeType, because constants are
                // compiled into the code that uses them.
                if (_Geometry == null)
                    _Geometry = TypeHelpers.GetFakeType(GeometryTypeName);

                return _Geometry;
            }
        }

        public const string GeometryCollectionTypeName = "NetTopologySuite.Geometries.GeometryCollection";
        private static Type _GeometryCollection;
        public static Type GeometryCollection
        {
            get
            {
                // Each type has its own cache field, so reading GeometryCollection looks up only
                // that name and leaves the other seven fields as they are.
                if (_GeometryCollection == null)
                    _GeometryCollection = TypeHelpers.GetFakeType(GeometryCollectionTypeName);

                return _GeometryCollection;
            }
        }

        /// <summary>
        /// Like the other names here, this string must match the full name GetFakeType is meant to
        /// find; a change to it changes what the property returns.
        /// </summary>
        public const string LineStringTypeName = "NetTopologySuite.Geometries.LineString";
        private static Type _LineString;
        public static Type LineString
        {
            get
            {
                if (_LineString == null)
                    _LineString = TypeHelpers.GetFakeType(LineStringTypeName);

                return _LineString;
            }
        }

        public const string PointTypeName = "NetTopologySuite.Geometries.Point";
        private static Type _Point;
        public static Type Point
        {
            get
            {
                // Point follows the same rule as the others: the first non-null result is kept for
                // the life of the process.
                if (_Point == null)
                    _Point = TypeHelpers.GetFakeType(PointTypeName);

                return _Point;
            }
        }

        public const string PolygonTypeName = "NetTopologySuite.Geometries.Polygon";
        private static Type _Polygon;
        public static Type Polygon
        {
            get
            {
                if (_Polygon == null)
                    _Polygon = TypeHelpers.GetFakeType(PolygonTypeName);

                return _Polygon;
            }
        }

        public const string MultiLineStringTypeName = "NetTopologySuite.Geometries.MultiLineString";
        private static Type _MultiLineString;
        public static Type MultiLineString
        {
            get
            {
                if (_MultiLineString == null)
                    _MultiLineString = TypeHelpers.GetFakeType(MultiLineStringTypeName);

                return _MultiLineString;
            }
        }

        /// <summary>
        /// Unlike the other entries, this constant is separated from its cache field by a blank
        /// line; the behavior is the same.
        /// </summary>
        public const string MultiPointTypeName = "NetTopologySuite.Geometries.MultiPoint";

        private static Type _MultiPoint;
        public static Type MultiPoint
        {
            get
            {
                if (_MultiPoint == null)
                    _MultiPoint = TypeHelpers.GetFakeType(MultiPointTypeName);

                return _MultiPoint;
            }
        }

        public const string MultiPolygonTypeName = "NetTopologySuite.Geometries.MultiPolygon";
        private static Type _MultiPolygon;
        public static Type MultiPolygon
        {
            get
            {
                // MultiPolygon is the last of the eight cached types. A new geometry type needs
                // its own constant, field and property built the same way.
                if (_MultiPolygon == null)
                    _MultiPolygon = TypeHelpers.GetFakeType(MultiPolygonTypeName);

                return _MultiPolygon;
            }
        }
    }
}
