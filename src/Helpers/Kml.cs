/*
 * Pairs a placemark's name with the outer rings of its polygons, each held as a string.
 */
using System.Collections.Generic;

namespace JW_Scheduler.Helpers
{
    internal sealed class KmlPlacemark
    {
        public string Name { get; set; }

        public List<string> PolygonOuterRings { get; set; }
    }
}
