#region Using Directives

using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using JW_Scheduler.Models;
using Newtonsoft.Json;
using ThinkGeo.Core;
#endregion

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        #region Internal Methods

        // Forward Geocoding : Convert Origin Address To Geographic Shape & Display It
        internal static async Task<(string status, string error, PointShape pointShape)> PerformForwardGeocodingQueryOpenCageAsync(JWSchedulerDataObject JWSchedulerDataObject, string searchText)
        {
            // Stays null unless both coordinates are present, so callers can get empty status and
            // error strings with a null point; the catch blocks also return it as null.
            PointShape pointShape = null;

            // JSON String - Format
            // > "https://api.opencagedata.com/geocode/v1/json?key=APIKEY&q=ADDRESS"

            // JSON String - Create Formatted String w/ Key & Location
            string url = "https://api.opencagedata.com/geocode/v1/json?key=" + JWSchedulerDataObject.Config.OPEN_CAGE_API_KEY + "&q=" + Uri.EscapeDataString(searchText ?? "") + "&countrycode=" + JWSchedulerDataObject.Congregation.CountryCode + "&limit=1";

            // WebException is caught first so network failures report ConnectionError, while parse
            // or shape failures report the general Error.
            try
            {
                // Dynamic indexing resolves at runtime, so an empty results array or a missing key
                // throws and lands in the general catch.
                dynamic jsonObject;

                // Start Web Client - Request Data From Web Using Established Format & Get Results In JSON String
                using (WebClient webClient = new WebClient() { Encoding = Encoding.UTF8 })
                {
                    // Forward Geocoding Query For Location : Wait For Results
                    string jsonText = await webClient.DownloadStringTaskAsync(url).ConfigureAwait(true);

                    // Deserialize JSON Returned Text From Service To native JSON String - Generic (Dynamic) Object
                    jsonObject = JsonConvert.DeserializeObject(jsonText);
                }

                // Deserialized JSON Object : read the first result
                // there is a results[0] -> geometry[lat] and geometry[lng]
                var results = jsonObject["results"][0];
                // The query sends limit=1 and the congregation's country code, so results[0] is
                // the only match returned.
                var geometry = results["geometry"];

                // Then convert to the PointShape Object for ThinkGeo as the Longitude & Latitude
                if (geometry["lat"] != null && geometry["lng"] != null)
                {
                    // These casts throw if the value is not numeric, which the general catch
                    // reports.
                    double forwardGeocodedLocationLongitude = (double)geometry["lng"];
                    double forwardGeocodedLocationLatitude = (double)geometry["lat"];

                    // ThinkGeo : Create a point shape object to represent geographic coordinates for Geocoded Location
                    pointShape = ReprojectPointShapeDecimalDegreesToMeters(new PointShape(forwardGeocodedLocationLongitude, forwardGeocodedLocationLatitude));  // GEO JSON - Ordering Sequence - Reversed In Code : X =  Longitude  Y =  Latitude
                }

                // Return Point Shape
                return ("", "", pointShape);
            }
            catch (WebException ex)
            {
                // Return Point Shape
                return (JWSchedulerDataObject.ProgramUI.ConnectionError + " - OpenCage - Performing Forward Geocoding Query", ex.ToString(), pointShape);
            }
            catch (Exception ex)
            {
                // Return Point Shape
                return (JWSchedulerDataObject.ProgramUI.Error + " - OpenCage - Performing Forward Geocoding Query", ex.ToString(), pointShape);
            }
        }
        #endregion
    }
}
