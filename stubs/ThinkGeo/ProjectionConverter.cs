// Stand-in for the ThinkGeo.Core package (not served by any registry): converts shapes and
// features between EPSG:4326 (longitude/latitude degrees) and EPSG:3857 (spherical Web Mercator
// metres), the only two projections the program uses.
using System;

namespace ThinkGeo.Core
{
    public class ProjectionConverter
    {
        private const double EarthRadius = 6378137.0;
        private readonly int internalSrid;
        private readonly int externalSrid;

        public ProjectionConverter(int internalProjectionSrid, int externalProjectionSrid)
        {
            internalSrid = internalProjectionSrid;
            externalSrid = externalProjectionSrid;
        }

        public void Open()
        {
        }

        public void Close()
        {
        }

        public Feature ConvertToExternalProjection(Feature feature) =>
            new Feature(ConvertToExternalProjection(feature.GetShape()), feature.Id);

        public BaseShape ConvertToExternalProjection(BaseShape shape)
        {
            if (internalSrid == externalSrid) return shape.Transform((x, y) => (x, y));
            if (internalSrid == 4326 && externalSrid == 3857) return shape.Transform(DegreesToMeters);
            if (internalSrid == 3857 && externalSrid == 4326) return shape.Transform(MetersToDegrees);
            // Any other pair of EPSG codes throws in this stub, whereas ThinkGeo converts between
            // many projections.
            throw new NotSupportedException($"Projection from EPSG:{internalSrid} to EPSG:{externalSrid} is not supported.");
        }

        private static (double X, double Y) DegreesToMeters(double longitude, double latitude) =>
            (EarthRadius * longitude * Math.PI / 180,
             EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360)));

        private static (double X, double Y) MetersToDegrees(double x, double y) =>
            (x / EarthRadius * 180 / Math.PI,
             (2 * Math.Atan(Math.Exp(y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI);
    }
}
