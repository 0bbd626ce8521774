using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JW_Scheduler.Helpers
{
	/// <summary>
	/// Converts a Territory CongregationBoundary GeoJSON (TerritoryU) into KML
	/// polygons suitable for Google Earth / Google My Maps. KML requires
	/// longitude,latitude(,altitude) where the first value is the longitude --
	/// the reverse of the latitude-first order used by most GPS and mapping apps.
	/// </summary>
	internal static class GeoJsonKmlHelper
	{
		/// <summary>
		/// Extracts zero or more KML coordinate-list strings (one per polygon/ring
		/// ready to drop into a &lt;Polygon&gt;&lt;outerBoundaryIs&gt;&lt;LinearRing&gt;
		/// &lt;coordinates&gt;) from a GeoJSON string. MultiPolygon features yield
		/// one entry per sub-polygon's outer ring; a feature with only Polygon
		/// geometry yields a single entry.
		/// </summary>
		public static List<string> ExtractKmlPolygonsFromGeoJson(string geoJson)
		{
			List<string> result = new List<string>();

			if (string.IsNullOrWhiteSpace(geoJson))
			{
				return result;
			}

			JObject root;
			try
			{
				root = JObject.Parse(geoJson);
			}
			catch
			{
				// Any parse failure, including a root that is an array rather than an object,
				// returns the empty list instead of throwing, so callers see bad input the same
				// way as no boundary.
				return result;
			}

			// Only a FeatureCollection is read. A bare Geometry or a single Feature at the root
			// has no "features" array and yields nothing.
			JArray features = root["features"] as JArray;
			if (features == null || features.Count == 0)
			{
				return result;
			}

			foreach (JObject feature in features.OfType<JObject>())
			{
				JObject geometry = feature["geometry"] as JObject;
				if (geometry == null)
				{
					continue;
				}

				string geometryType = (string)geometry["type"] ?? "";
				JToken coordinatesToken = geometry["coordinates"];
				if (coordinatesToken == null)
				{
					continue;
				}

				if (string.Equals(geometryType, "Polygon", System.StringComparison.OrdinalIgnoreCase))
				{
					// Polygon Coordinates: array of rings, first = outer ring
					JArray rings = coordinatesToken as JArray;
					// Rings after index 0 (holes) are dropped, so only the outer outline of each
					// polygon is exported.
					string ringKml = ToKmlCoordinateString(rings != null && rings.Count > 0 ? rings[0] as JArray : null);
					if (!string.IsNullOrWhiteSpace(ringKml))
					{
						result.Add(ringKml);
					}
				}
				else if (string.Equals(geometryType, "MultiPolygon", System.StringComparison.OrdinalIgnoreCase))
				{
					// MultiPolygon Coordinates: array of Polygons; each Polygon is rings
					// -- take the outer ring (index 0) of each sub-polygon.
					JArray polygons = coordinatesToken as JArray;
					if (polygons != null)
					{
						foreach (JArray polygon in polygons.OfType<JArray>())
						{
							string ringKml = ToKmlCoordinateString(polygon.Count > 0 ? polygon[0] as JArray : null);
							if (!string.IsNullOrWhiteSpace(ringKml))
							{
								result.Add(ringKml);
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Convenience wrapper that extracts KML polygons from a Territory's
		/// TerritoryU (CongregationBoundary GeoJSON stored as a string).
		/// </summary>
		public static List<string> ExtractKmlPolygonsFromTerritoryU(string territoryU)
		{
			return ExtractKmlPolygonsFromGeoJson(territoryU);
		}

		/// <summary>
		/// Converts a single GeoJSON ring (array of [lng lat] pairs, possibly with a
		/// third element for altitude) into a KML coordinate-list string: longitude
		/// first, altitude omitted, points separated by spaces. Closes the ring if
		/// it isn't already closed. Returns "" if the ring can't be parsed.
		/// </summary>
		private static string ToKmlCoordinateString(JArray ring)
		{
			if (ring == null || ring.Count == 0)
			{
				return "";
			}

			List<(double lng, double lat)> points = new List<(double, double)>();

			foreach (JArray coord in ring.OfType<JArray>())
			{
				if (coord.Count < 2)
				{
					continue;
				}

				// GeoJSON already stores longitude at index 0, so the pair keeps its order for
				// KML. Any third element (altitude) is ignored.
				double lng = coord[0].Value<double>();
				double lat = coord[1].Value<double>();
				points.Add((lng, lat));
			}

			// The count is taken before the closing point is added, so an input ring that is
			// already closed counts its repeated last point towards the minimum of three.
			if (points.Count < 3)
			{
				return "";
			}

			// KML requires a closed ring: the last coordinate must match the first.
			if (points[0].lng != points[points.Count - 1].lng ||
				points[0].lat != points[points.Count - 1].lat)
			{
				points.Add(points[0]);
			}

			StringBuilder kml = new StringBuilder();
			for (int i = 0; i < points.Count; i++)
			{
				if (i > 0)
				{
					kml.Append(" ");
				}
				// InvariantCulture keeps '.' as the decimal separator. Under a comma-decimal
				// culture the numbers would mix with KML's comma tuple separator. Each point is
				// written as e.g. "-0.1276,51.5072,0", with altitude fixed at 0.
				kml.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},0", points[i].lng, points[i].lat);
			}

			return kml.ToString();
		}

		/// <summary>
		/// Formats a KML document containing the provided polygon(s) as Placemarks.
		/// Each entry in <paramref name="polygonOuterRings"/> is one polygon
		/// (outer-ring KML coordinate string from <see cref="ExtractKmlPolygonsFromGeoJson"/>).
		/// When more than one ring is supplied (MultiPolygon) they are grouped into a
		/// single MultiGeometry Placemark.
		/// </summary>
		public static string BuildKmlDocument(string documentName, string placemarkName, List<string> polygonOuterRings)
		{
			List<KmlPlacemark> placemarks = new List<KmlPlacemark>
			{
				new KmlPlacemark { Name = placemarkName, PolygonOuterRings = polygonOuterRings ?? new List<string>() }
			};
			return BuildKmlDocument(documentName, placemarks);
		}

		/// <summary>
		/// Formats a KML document containing multiple placemarks.
		/// Each placemark holds one or more polygon outer-ring KML coordinate strings.
		/// When a placemark has more than one ring (MultiPolygon) they are grouped into
		/// a single MultiGeometry inside that placemark.
		/// </summary>
		public static string BuildKmlDocument(string documentName, IEnumerable<KmlPlacemark> placemarks)
		{
			XmlWriterSettings settings = new XmlWriterSettings
			{
				OmitXmlDeclaration = false,
				Indent = true,
				Encoding = new UTF8Encoding(false) // no BOM
			};

			MemoryStream ms = new MemoryStream();
			using (XmlWriter xw = XmlWriter.Create(ms, settings))
			{
				xw.WriteStartDocument();
				xw.WriteStartElement("kml", "http://www.opengis.net/kml/2.2");
				xw.WriteStartElement("Document");
				xw.WriteElementString("name", documentName ?? "Territories");

				if (placemarks != null)
				{
					foreach (KmlPlacemark placemark in placemarks)
					{
						// A placemark with no rings is left out entirely rather than written as an
						// empty Placemark.
						if (placemark == null ||
							placemark.PolygonOuterRings == null ||
							placemark.PolygonOuterRings.Count == 0)
						{
							continue;
						}

						xw.WriteStartElement("Placemark");
						xw.WriteElementString("name", placemark.Name ?? "Territory");

						// A Placemark holds a single geometry, so two or more rings are wrapped in
						// one MultiGeometry.
						if (placemark.PolygonOuterRings.Count == 1)
						{
							WritePolygon(xw, placemark.PolygonOuterRings[0]);
						}
						else
						{
							xw.WriteStartElement("MultiGeometry");
							foreach (string kmlCoords in placemark.PolygonOuterRings)
							{
								WritePolygon(xw, kmlCoords);
							}
							xw.WriteEndElement();
						}

						xw.WriteEndElement(); // Placemark
					}
				}

				xw.WriteEndElement(); // Document
				xw.WriteEndElement(); // kml
				xw.WriteEndDocument();
			}

			// The stream is read only after the using block has disposed the writer, which flushes
			// everything written.
			return new UTF8Encoding(false).GetString(ms.ToArray());
		}

		private static void WritePolygon(XmlWriter xw, string kmlCoords)
		{
			xw.WriteStartElement("Polygon");
			xw.WriteStartElement("outerBoundaryIs");
			xw.WriteStartElement("LinearRing");
			xw.WriteElementString("coordinates", kmlCoords);
			xw.WriteEndElement();
			xw.WriteEndElement();
			xw.WriteEndElement();
		}
	}
}
