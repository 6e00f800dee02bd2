using System;
using System.IO;
using NetTopologySuite.Geometries;

namespace NetTopologySuite.IO
{
  // SpatiaLite's BLOB-Geometry format: 0x00, byte order (1 little endian), SRID, MBR (minX, minY,
  // maxX, maxY), 0x7C, class type, body, 0xFE. Collection members start with 0x69 and their class type.
  internal static class GaiaGeo
  {
    public const byte Start = 0x00;
    public const byte MbrEnd = 0x7C;
    public const byte Entity = 0x69;
    public const byte End = 0xFE;

    /// <summary>
    /// Class types with Z add 1000 to these, so a Point with Z is 1001. Adding 2000 marks M, and
    /// 3000 marks both Z and M.
    /// </summary>
    public const int Point = 1, LineString = 2, Polygon = 3, MultiPoint = 4, MultiLineString = 5, MultiPolygon = 6, GeometryCollection = 7;
  }

  public class GaiaGeoWriter
  {
    public Ordinates HandleOrdinates { get; set; } = Ordinates.XY;

    private bool WritesZ
    {
      get { return (HandleOrdinates & Ordinates.Z) == Ordinates.Z; }
    }

    public byte[] Write(Geometry geometry)
    {
      using (var stream = new MemoryStream())
      using (var writer = new BinaryWriter(stream))
      {
        Envelope envelope = geometry.EnvelopeInternal;
        writer.Write(GaiaGeo.Start);
        writer.Write((byte)(BitConverter.IsLittleEndian ? 1 : 0));
        writer.Write(geometry.SRID);
        // An empty geometry has a null envelope, so its MBR is written as four zeros.
        writer.Write(envelope.IsNull ? 0d : envelope.MinX);
        writer.Write(envelope.IsNull ? 0d : envelope.MinY);
        writer.Write(envelope.IsNull ? 0d : envelope.MaxX);
        writer.Write(envelope.IsNull ? 0d : envelope.MaxY);
        writer.Write(GaiaGeo.MbrEnd);
        WriteGeometry(writer, geometry);
        writer.Write(GaiaGeo.End);
        return stream.ToArray();
      }
    }

    private int ClassType(Geometry geometry)
    {
      int type;
      if (geometry is Point) type = GaiaGeo.Point;
      else if (geometry is LineString) type = GaiaGeo.LineString;
      else if (geometry is Polygon) type = GaiaGeo.Polygon;
      else if (geometry is MultiPoint) type = GaiaGeo.MultiPoint;
      else if (geometry is MultiLineString) type = GaiaGeo.MultiLineString;
      else if (geometry is MultiPolygon) type = GaiaGeo.MultiPolygon;
      else if (geometry is GeometryCollection) type = GaiaGeo.GeometryCollection;
      else throw new NotSupportedException("Geometry type " + geometry.GeometryType + " is not supported.");
      // Only Z is ever written. M ordinates are dropped even when HandleOrdinates includes them.
      return WritesZ ? type + 1000 : type;
    }

    private void WriteGeometry(BinaryWriter writer, Geometry geometry)
    {
      writer.Write(ClassType(geometry));
      WriteBody(writer, geometry);
    }

    private void WriteBody(BinaryWriter writer, Geometry geometry)
    {
      if (geometry is Point)
        WriteCoordinate(writer, ((Point)geometry).Coordinate);
      else if (geometry is LineString)
        WriteCoordinates(writer, ((LineString)geometry).Coordinates);
      else if (geometry is Polygon)
      {
        var polygon = (Polygon)geometry;
        // The ring count includes the exterior ring, so a polygon with two holes writes 3.
        writer.Write(1 + polygon.NumInteriorRings);
        WriteCoordinates(writer, polygon.ExteriorRing.Coordinates);
        foreach (LinearRing hole in polygon.InteriorRings)
          WriteCoordinates(writer, hole.Coordinates);
      }
      else
      {
        var collection = (GeometryCollection)geometry;
        writer.Write(collection.NumGeometries);
        foreach (Geometry member in collection.Geometries)
        {
          // Each member carries its own mark and class type, but no SRID or MBR of its own.
          writer.Write(GaiaGeo.Entity);
          WriteGeometry(writer, member);
        }
      }
    }

    private void WriteCoordinates(BinaryWriter writer, Coordinate[] coordinates)
    {
      writer.Write(coordinates.Length);
      foreach (Coordinate coordinate in coordinates)
        WriteCoordinate(writer, coordinate);
    }

    private void WriteCoordinate(BinaryWriter writer, Coordinate coordinate)
    {
      writer.Write(coordinate.X);
      writer.Write(coordinate.Y);
      if (WritesZ)
        writer.Write(double.IsNaN(coordinate.Z) ? 0d : coordinate.Z);
    }
  }

  public class GaiaGeoReader
  {
    private readonly GeometryFactory factory;
    private readonly CoordinateSequenceFactory coordinateSequenceFactory;
    private readonly PrecisionModel precisionModel;

    public GaiaGeoReader(CoordinateSequenceFactory coordinateSequenceFactory, PrecisionModel precisionModel)
    {
      this.coordinateSequenceFactory = coordinateSequenceFactory;
      this.precisionModel = precisionModel;
      factory = new GeometryFactory(precisionModel, 0, coordinateSequenceFactory);
    }

    public Geometry Read(byte[] blob)
    {
      // The fixed header is start 1 byte, order 1, SRID 4 and MBR 4 × 8 = 32, so the MBR end mark
      // sits at offset 38 and the class type at 39. The least length is 44: 39 + the 4-byte class
      // type + the 1-byte end mark.
      if (blob.Length < 44 || blob[0] != GaiaGeo.Start || blob[38] != GaiaGeo.MbrEnd || blob[blob.Length - 1] != GaiaGeo.End)
        throw new ParseException("The value is not a SpatiaLite geometry.");
      // Byte 1 = 1 means little endian; any other value is read as big endian.
      var reader = new Reader(blob, blob[1] == 1);
      reader.Position = 2;
      int srid = reader.ReadInt32();
      reader.Position = 39;
      // A factory made per blob carries that blob's SRID into every geometry built from it,
      // members included.
      GeometryFactory sridFactory = new GeometryFactory(precisionModel, srid, coordinateSequenceFactory);
      return ReadGeometry(reader, sridFactory, reader.ReadInt32());
    }

    private Geometry ReadGeometry(Reader reader, GeometryFactory geometryFactory, int classType)
    {
      // For example, class type 3002 gives dimension 3 (Z and M) and base type 2, a line string.
      int dimension = classType / 1000;
      bool hasZ = dimension == 1 || dimension == 3;
      bool hasM = dimension == 2 || dimension == 3;
      switch (classType % 1000)
      {
        case GaiaGeo.Point:
          return geometryFactory.CreatePoint(ReadCoordinate(reader, hasZ, hasM));
        case GaiaGeo.LineString:
          return geometryFactory.CreateLineString(ReadCoordinates(reader, hasZ, hasM));
        case GaiaGeo.Polygon:
        {
          int rings = reader.ReadInt32();
          LinearRing shell = geometryFactory.CreateLinearRing(ReadCoordinates(reader, hasZ, hasM));
          // The ring count includes the shell, so there are rings - 1 holes.
          var holes = new LinearRing[rings - 1];
          for (int i = 0; i < holes.Length; i++)
            holes[i] = geometryFactory.CreateLinearRing(ReadCoordinates(reader, hasZ, hasM));
          return geometryFactory.CreatePolygon(shell, holes);
        }
        case GaiaGeo.MultiPoint:
        case GaiaGeo.MultiLineString:
        case GaiaGeo.MultiPolygon:
        case GaiaGeo.GeometryCollection:
        {
          var members = new Geometry[reader.ReadInt32()];
          for (int i = 0; i < members.Length; i++)
          {
            if (reader.ReadByte() != GaiaGeo.Entity)
              throw new ParseException("A collection member of a SpatiaLite geometry lacks its entity mark.");
            members[i] = ReadGeometry(reader, geometryFactory, reader.ReadInt32());
          }
          // Members are cast to the type the class demands; a member of the wrong type throws.
          switch (classType % 1000)
          {
            case GaiaGeo.MultiPoint: return geometryFactory.CreateMultiPoint(Array.ConvertAll(members, m => (Point)m));
            case GaiaGeo.MultiLineString: return geometryFactory.CreateMultiLineString(Array.ConvertAll(members, m => (LineString)m));
            case GaiaGeo.MultiPolygon: return geometryFactory.CreateMultiPolygon(Array.ConvertAll(members, m => (Polygon)m));
            default: return geometryFactory.CreateGeometryCollection(members);
          }
        }
        default:
          throw new ParseException("SpatiaLite geometry class " + classType + " is not supported.");
      }
    }

    private Coordinate[] ReadCoordinates(Reader reader, bool hasZ, bool hasM)
    {
      var coordinates = new Coordinate[reader.ReadInt32()];
      for (int i = 0; i < coordinates.Length; i++)
        coordinates[i] = ReadCoordinate(reader, hasZ, hasM);
      return coordinates;
    }

    private Coordinate ReadCoordinate(Reader reader, bool hasZ, bool hasM)
    {
      double x = reader.ReadDouble();
      double y = reader.ReadDouble();
      Coordinate coordinate = hasZ ? new CoordinateZ(x, y, reader.ReadDouble()) : new Coordinate(x, y);
      // The M value is read to keep the position right, then dropped.
      if (hasM)
        reader.ReadDouble();
      // Coordinates are snapped to the precision model as they are read.
      precisionModel.MakePrecise(coordinate);
      return coordinate;
    }

    private class Reader
    {
      private readonly byte[] data;
      private readonly bool littleEndian;

      public Reader(byte[] data, bool littleEndian)
      {
        this.data = data;
        this.littleEndian = littleEndian;
      }

      public int Position { get; set; }

      public byte ReadByte()
      {
        return data[Position++];
      }

      public int ReadInt32()
      {
        return BitConverter.ToInt32(Take(4), 0);
      }

      public double ReadDouble()
      {
        return BitConverter.ToDouble(Take(8), 0);
      }

      private byte[] Take(int count)
      {
        var bytes = new byte[count];
        Array.Copy(data, Position, bytes, 0, count);
        Position += count;
        // Bytes are reversed only when the blob's byte order differs from the machine's.
        if (littleEndian != BitConverter.IsLittleEndian)
          Array.Reverse(bytes);
        return bytes;
      }
    }
  }
}
