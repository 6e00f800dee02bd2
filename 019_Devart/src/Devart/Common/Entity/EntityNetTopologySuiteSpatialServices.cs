/*
 * Adapts NetTopologySuite geometries to the shared spatial-services base. It reports Geometry as
 * both the geography and the geometry CLR type, and accepts that type and any subclass of it.
 * Values are written as WKT, and the text plus the SRID then go to the base class, which returns
 * the final string. WKT readers get a fixed-precision geometry factory when the base
 * PrecisionModel number is positive.
 */
namespace Devart.Common.Entity
{
    using NetTopologySuite.Geometries;
    using NetTopologySuite.Geometries.Implementation;
    using NetTopologySuite.IO;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// This class is public, but it must be a base class for EF providers only.
    /// It can be changed or deleted in next versions without any notice.
    /// Do not use it in application, use <b>EntitySpatialServices</b> instead.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class EntityNetTopologySuiteSpatialServices : EntityBaseNetTopologySuiteSpatialServices
    {
        protected EntityNetTopologySuiteSpatialServices()
        {
        }

        public override Type GeographyType => typeof(Geometry);

        public override Type GeometryType => typeof(Geometry);

        /// <summary>
        /// A null or DBNull value gives SRID 0. Any other value is cast to Geometry, so a
        /// non-geometry object throws InvalidCastException instead of returning a number.
        /// </summary>
        public override int GetSridFromProviderValue(object providerValue)
        {
            if (providerValue is null || providerValue == DBNull.Value)
                return 0;

            return ((Geometry)providerValue).SRID;
        }

        /// <summary>
        /// IsSubclassOf is false for Geometry itself, so the equality test is what admits the base
        /// type, while the second test admits Point, Polygon and the like.
        /// </summary>
        public override bool IsAllowedClrType(Type type)
        {
            return type == typeof(Geometry)
                || type.IsSubclassOf(typeof(Geometry));
        }

        /// <summary>
        /// Null returns null before any type check. A non-null value is checked, written to WKT,
        /// and the text and SRID are then passed to GetWktOrEwktIfNeed, which picks the returned
        /// form.
        /// </summary>
        protected internal override object ConvertToDbValue(object spatialValue)
        {
            if (spatialValue is null)
                return null;

            CheckProviderValueType(spatialValue);

            Geometry geometry = (Geometry)spatialValue;
            var wktWriter = new WKTWriter();

            string wkt = wktWriter.Write(geometry);
            return GetWktOrEwktIfNeed(geometry.SRID, wkt);
        }

        protected override bool ProviderValueTypeSupported(object providerValue)
        {
            Type type = providerValue.GetType();
            return type == typeof(Geometry)
                || type.IsSubclassOf(typeof(Geometry));
        }

        internal WKTReader CreateWktReader()
        {
            // A positive PrecisionModel becomes the scale of a fixed NTS precision model. For
            // example, 1000 rounds parsed coordinates to three decimal places. Zero or a negative
            // value gives a reader with default settings.
            if (PrecisionModel > 0)
                return new WKTReader(CreateGeometryFactoryWithPrecision());

            return new WKTReader();
        }

        private GeometryFactory CreateGeometryFactoryWithPrecision()
            => new GeometryFactory(new PrecisionModel(PrecisionModel));
    }
}
