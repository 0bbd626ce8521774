using System.Collections.Generic;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject
    {
        private int _mapboxGeocodingAPIKeyIndex = -1;
        private int _locationIQAPIKeyIndex = -1;

        // The geocoding services' keys are used in turn, so that the requests are spread over them.
        public string GetMapboxGeocodingNextAPIKey() => NextAPIKey(Config?.MAPBOX_GEOLOCATING_API_KEYS, ref _mapboxGeocodingAPIKeyIndex);

        public string GetLocationIQNextAPIKey() => NextAPIKey(Config?.LOCATION_IQ_API_KEYS, ref _locationIQAPIKeyIndex);

        private static string NextAPIKey(List<string> keys, ref int index)
        {
            if (keys == null || keys.Count == 0)
            {
                return "";
            }
            index = (index + 1) % keys.Count;
            return keys[index];
        }
    }
}
