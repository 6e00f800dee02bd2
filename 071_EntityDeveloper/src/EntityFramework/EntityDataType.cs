/*
 * Conceptual data types a model property can have. The spatial types are split into a Geography
 * family and a Geometry family, each with point, line string, polygon, their multi forms and a
 * collection.
 */
namespace EntityDeveloper.EntityFramework
{
  public enum EntityDataType
  {
        Binary, 
        Boolean, 
        Byte, 
        DateTime, 
        DateTimeOffset, 
        Decimal, 
        Double, 
        Geography, 
        GeographyCollection, 
        GeographyLineString, 
        GeographyMultiLineString, 
        GeographyMultiPoint, 
        GeographyMultiPolygon, 
        GeographyPoint, 
        GeographyPolygon, 
        Geometry, 
        GeometryCollection, 
        GeometryLineString, 
        GeometryMultiLineString, 
        GeometryMultiPoint, 
        GeometryMultiPolygon, 
        GeometryPoint, 
        GeometryPolygon, 
        Guid,
        Int16, 
        Int32, 
        Int64, 
        SByte, 
        Single, 
        String,
        Time,
        /// <summary>
        /// Unknown is last, so an unassigned value (0) is Binary, not Unknown.
        /// </summary>
        Unknown,
  }
}
