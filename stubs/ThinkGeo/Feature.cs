// Stand-in for the ThinkGeo.Core package (not served by any registry): a feature is a shape with
// an id, read from Well-Known Text (POINT, POLYGON) or GeoJSON (Point, Polygon) and written back
// as Well-Known Text or a GeoJSON Feature.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace ThinkGeo.Core
{
    public class Feature
    {
        public Feature(string wellKnownText)
            : this(wellKnownText, null)
        {
        }

        public Feature(string wellKnownText, string id)
            : this(ParseWellKnownText(wellKnownText), id)
        {
        }

        internal Feature(BaseShape shape, string id)
        {
            Shape = shape;
            Id = id;
        }

        public string Id { get; set; }

        private BaseShape Shape { get; }

        public BaseShape GetShape() => Shape;

        public string GetWellKnownText() => Shape.ToWellKnownText();

        public string GetGeoJson() =>
            "{\"type\":\"Feature\",\"geometry\":" + Shape.ToGeoJsonGeometry()
            + (Id == null ? "" : ",\"id\":" + JsonSerializer.Serialize(Id))
            + ",\"properties\":{}}";

        /// <summary>Reads the first "coordinates" array of the text (a Point or a Polygon); the rest of the text is not checked.</summary>
        public static Feature CreateFeatureFromGeoJson(string geoJson)
        {
            int key = geoJson.IndexOf("\"coordinates\"", StringComparison.Ordinal);
            int start = key < 0 ? -1 : geoJson.IndexOf('[', key);
            if (start < 0) throw new FormatException("No \"coordinates\" array in the GeoJSON.");

            int depth = 0, end = start;
            for (; end < geoJson.Length; end++)
            {
                if (geoJson[end] == '[') depth++;
                else if (geoJson[end] == ']' && --depth == 0) break;
            }
            if (depth != 0) throw new FormatException("Unbalanced brackets in the GeoJSON coordinates.");

            using JsonDocument document = JsonDocument.Parse(geoJson.Substring(start, end - start + 1));
            JsonElement coordinates = document.RootElement;

            if (coordinates.GetArrayLength() >= 2 && coordinates[0].ValueKind == JsonValueKind.Number)
            {
                // Any id or properties in the GeoJSON are dropped in this stub, so the feature
                // gets a null id, whereas ThinkGeo reads the properties into the feature's column
                // values.
                return new Feature(new PointShape(coordinates[0].GetDouble(), coordinates[1].GetDouble()), null);
            }

            var rings = coordinates.EnumerateArray()
                .Select(ring => ring.EnumerateArray().Select(p => (p[0].GetDouble(), p[1].GetDouble())).ToList())
                .ToList();
            return new Feature(new PolygonShape(rings), null);
        }

        private static BaseShape ParseWellKnownText(string wellKnownText)
        {
            string text = wellKnownText.Trim();
            int open = text.IndexOf('(');
            int close = text.LastIndexOf(')');
            if (open < 0 || close < open) throw new FormatException("Not Well-Known Text: " + wellKnownText);

            string kind = text.Substring(0, open).Trim().ToUpperInvariant();
            string body = text.Substring(open + 1, close - open - 1);

            if (kind == "POINT")
            {
                var (x, y) = ParsePoint(body);
                return new PointShape(x, y);
            }

            if (kind == "POLYGON")
            {
                var rings = new List<List<(double X, double Y)>>();
                foreach (string ring in body.Split(')'))
                {
                    string points = ring.Trim().TrimStart(',').Trim().TrimStart('(');
                    if (points.Length > 0) rings.Add(points.Split(',').Select(ParsePoint).ToList());
                }
                return new PolygonShape(rings);
            }

            // Other Well-Known Text types, such as LINESTRING or MULTIPOLYGON, throw here in this
            // stub, whereas ThinkGeo reads them.
            throw new NotSupportedException("Only POINT and POLYGON are supported: " + kind);
        }

        private static (double X, double Y) ParsePoint(string text)
        {
            string[] parts = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2) throw new FormatException("Not a coordinate pair: " + text);
            return (double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
