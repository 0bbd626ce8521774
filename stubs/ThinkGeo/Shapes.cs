// Stand-in for the ThinkGeo.Core package (not served by any registry): the shapes the program
// keeps territory points and boundaries in. Only points and polygons, with the plain computations
// the callers need: centre point (middle of the bounding box), Well-Known Text and GeoJSON
// geometry. Nothing here draws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ThinkGeo.Core
{
    public abstract class BaseShape
    {
        public abstract PointShape GetCenterPoint();

        internal abstract BaseShape Transform(Func<double, double, (double X, double Y)> transform);

        internal abstract string ToWellKnownText();

        internal abstract string ToGeoJsonGeometry();

        internal static string Format(double value) => value.ToString("R", CultureInfo.InvariantCulture);
    }

    public class PointShape : BaseShape
    {
        public PointShape(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public override PointShape GetCenterPoint() => new PointShape(X, Y);

        internal override BaseShape Transform(Func<double, double, (double X, double Y)> transform)
        {
            var (x, y) = transform(X, Y);
            return new PointShape(x, y);
        }

        internal override string ToWellKnownText() => "POINT(" + Format(X) + " " + Format(Y) + ")";

        internal override string ToGeoJsonGeometry() => "{\"coordinates\":[" + Format(X) + "," + Format(Y) + "],\"type\":\"Point\"}";
    }

    /// <summary>A polygon: an outer ring, then any holes; each ring a list of (X, Y) vertices.</summary>
    internal sealed class PolygonShape : BaseShape
    {
        internal PolygonShape(List<List<(double X, double Y)>> rings)
        {
            if (rings.Count == 0 || rings[0].Count == 0) throw new ArgumentException("A polygon needs at least one vertex.");
            Rings = rings;
        }

        internal List<List<(double X, double Y)>> Rings { get; }

        public override PointShape GetCenterPoint()
        {
            var outer = Rings[0];
            return new PointShape((outer.Min(p => p.X) + outer.Max(p => p.X)) / 2, (outer.Min(p => p.Y) + outer.Max(p => p.Y)) / 2);
        }

        internal override BaseShape Transform(Func<double, double, (double X, double Y)> transform) =>
            new PolygonShape(Rings.Select(ring => ring.Select(p => transform(p.X, p.Y)).ToList()).ToList());

        internal override string ToWellKnownText() =>
            "POLYGON(" + string.Join(",", Rings.Select(ring => "(" + string.Join(",", ring.Select(p => Format(p.X) + " " + Format(p.Y))) + ")")) + ")";

        // "coordinates" comes first so that the ring array is followed by a comma (a caller cuts the ring out on "]],").
        internal override string ToGeoJsonGeometry() =>
            "{\"coordinates\":[" + string.Join(",", Rings.Select(ring => "[" + string.Join(",", ring.Select(p => "[" + Format(p.X) + "," + Format(p.Y) + "]")) + "]")) + "],\"type\":\"Polygon\"}";
    }
}
