/*
 * Gathers spatial function names as string constants, each value spelled exactly like its constant
 * name, so code can compare a function name against a constant instead of a repeated literal. The
 * set covers output formats, building geometry and geography values from binary, text or GML
 * input, property accessors, single-value tests, measurements, derived shapes, two-value
 * operations and relation tests, and an extended-text pair.
 */
namespace Devart.Common.Entity
{
  /// <summary>
  /// These are const fields, so the compiler puts each value directly at every use inside this
  /// assembly.
  /// </summary>
  internal static class EdmSpatialFunction
  {
    /// <summary>
    /// Output conversions to text, binary and GML forms.
    /// </summary>
    public const string AsText = "AsText";
    public const string AsBinary = "AsBinary";
    public const string AsGml = "AsGml";
    /// <summary>
    /// Geometry constructors start with a generic trio for binary, text and GML input, then a
    /// binary and text pair per shape. The shapes have no GML form here, and the line shape is
    /// named Line.
    /// </summary>
    public const string GeometryFromBinary = "GeometryFromBinary";
    public const string GeometryFromText = "GeometryFromText";
    public const string GeometryFromGml = "GeometryFromGml";
    public const string GeometryPointFromBinary = "GeometryPointFromBinary";
    public const string GeometryPointFromText = "GeometryPointFromText";
    public const string GeometryLineFromBinary = "GeometryLineFromBinary";
    public const string GeometryLineFromText = "GeometryLineFromText";
    public const string GeometryPolygonFromBinary = "GeometryPolygonFromBinary";
    public const string GeometryPolygonFromText = "GeometryPolygonFromText";
    public const string GeometryMultiPointFromBinary = "GeometryMultiPointFromBinary";
    public const string GeometryMultiPointFromText = "GeometryMultiPointFromText";
    public const string GeometryMultiLineFromBinary = "GeometryMultiLineFromBinary";
    public const string GeometryMultiLineFromText = "GeometryMultiLineFromText";
    public const string GeometryMultiPolygonFromBinary = "GeometryMultiPolygonFromBinary";
    public const string GeometryMultiPolygonFromText = "GeometryMultiPolygonFromText";
    public const string GeometryCollectionFromBinary = "GeometryCollectionFromBinary";
    public const string GeometryCollectionFromText = "GeometryCollectionFromText";
    /// <summary>
    /// The geography constructors mirror the geometry block one for one, in the same order, with
    /// the Geography prefix.
    /// </summary>
    public const string GeographyFromBinary = "GeographyFromBinary";
    public const string GeographyFromText = "GeographyFromText";
    public const string GeographyFromGml = "GeographyFromGml";
    public const string GeographyPointFromBinary = "GeographyPointFromBinary";
    public const string GeographyPointFromText = "GeographyPointFromText";
    public const string GeographyLineFromBinary = "GeographyLineFromBinary";
    public const string GeographyLineFromText = "GeographyLineFromText";
    public const string GeographyPolygonFromBinary = "GeographyPolygonFromBinary";
    public const string GeographyPolygonFromText = "GeographyPolygonFromText";
    public const string GeographyMultiPointFromBinary = "GeographyMultiPointFromBinary";
    public const string GeographyMultiPointFromText = "GeographyMultiPointFromText";
    public const string GeographyMultiLineFromBinary = "GeographyMultiLineFromBinary";
    public const string GeographyMultiLineFromText = "GeographyMultiLineFromText";
    public const string GeographyMultiPolygonFromBinary = "GeographyMultiPolygonFromBinary";
    public const string GeographyMultiPolygonFromText = "GeographyMultiPolygonFromText";
    public const string GeographyCollectionFromBinary = "GeographyCollectionFromBinary";
    public const string GeographyCollectionFromText = "GeographyCollectionFromText";
    /// <summary>
    /// Accessors for the reference id, type name and dimension, then point values: X and Y,
    /// Measure, Elevation, Latitude and Longitude.
    /// </summary>
    public const string CoordinateSystemId = "CoordinateSystemId";
    public const string SpatialTypeName = "SpatialTypeName";
    public const string SpatialDimension = "SpatialDimension";
    public const string XCoordinate = "XCoordinate";
    public const string YCoordinate = "YCoordinate";
    public const string Measure = "Measure";
    public const string Elevation = "Elevation";
    public const string Latitude = "Latitude";
    public const string Longitude = "Longitude";
    /// <summary>
    /// Single-value tests; the valid and simple tests end in Geometry, while the closed and empty
    /// tests end in Spatial.
    /// </summary>
    public const string IsValidGeometry = "IsValidGeometry";
    public const string IsSimpleGeometry = "IsSimpleGeometry";
    public const string IsClosedSpatial = "IsClosedSpatial";
    public const string IsEmptySpatial = "IsEmptySpatial";
    public const string IsRing = "IsRing";
    /// <summary>
    /// Measurements.
    /// </summary>
    public const string Area = "Area";
    public const string Distance = "Distance";
    public const string SpatialLength = "SpatialLength";
    /// <summary>
    /// Derived parts and shapes: envelope, indexed elements and points with their counts, start and
    /// end points, centroid, buffer, hull, boundary and ring access.
    /// </summary>
    public const string SpatialEnvelope = "SpatialEnvelope";
    public const string SpatialElementAt = "SpatialElementAt";
    public const string SpatialElementCount = "SpatialElementCount";
    public const string PointAt = "PointAt";
    public const string PointCount = "PointCount";
    public const string StartPoint = "StartPoint";
    public const string EndPoint = "EndPoint";
    public const string Centroid = "Centroid";
    public const string PointOnSurface = "PointOnSurface";
    public const string SpatialBuffer = "SpatialBuffer";
    public const string SpatialConvexHull = "SpatialConvexHull";
    public const string SpatialBoundary = "SpatialBoundary";
    public const string ExteriorRing = "ExteriorRing";
    public const string InteriorRingCount = "InteriorRingCount";
    public const string InteriorRingAt = "InteriorRingAt";
    /// <summary>
    /// SpatialIntersection names the operation that returns a shape and SpatialIntersects names the
    /// test; the two differ only by the trailing s.
    /// </summary>
    public const string SpatialIntersection = "SpatialIntersection";
    public const string SpatialIntersects = "SpatialIntersects";
    public const string SpatialUnion = "SpatialUnion";
    public const string SpatialDifference = "SpatialDifference";
    public const string SpatialSymmetricDifference = "SpatialSymmetricDifference";
    public const string SpatialEquals = "SpatialEquals";
    public const string SpatialDisjoint = "SpatialDisjoint";
    public const string SpatialContains = "SpatialContains";
    public const string SpatialRelate = "SpatialRelate";
    public const string SpatialTouches = "SpatialTouches";
    public const string SpatialCrosses = "SpatialCrosses";
    public const string SpatialOverlaps = "SpatialOverlaps";
    public const string SpatialWithin = "SpatialWithin";
    /// <summary>
    /// The extended-text pair converts to and from one text form.
    /// </summary>
    public const string AsExtendedText = "AsExtendedText";
    public const string SpatialFromExtendedText = "SpatialFromExtendedText";
  }
}
