/*
 * A value converter between T and byte[]: writing goes through the given GaiaGeoWriter, and
 * reading goes through the given GaiaGeoReader with a cast to T. A blob that decodes to a
 * different geometry kind than T therefore throws InvalidCastException.
 */
namespace Devart.Data.SQLite.Entity
{
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using NetTopologySuite.Geometries;
    using NetTopologySuite.IO;

    internal class GeometryValueConverter<T> : ValueConverter<T, byte[]> where T : Geometry
    {
        public GeometryValueConverter(
               GaiaGeoReader gaiaGeoReader,
               GaiaGeoWriter gaiaGeoWriter)
                : base(geom => gaiaGeoWriter.Write(geom),
                      bytes => (T)gaiaGeoReader.Read(bytes))
        {
        }
    }
}
