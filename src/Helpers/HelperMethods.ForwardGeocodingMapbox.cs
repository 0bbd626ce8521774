/*
 * Turns free search text into a map point through Mapbox's v6 forward geocoding service, limited
 * to the congregation's country and a single result. The first feature's coordinates are
 * reprojected from decimal degrees to meters. Failures come back as a header and detail text
 * instead of being thrown.
 */
using JW_Scheduler.Models;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Threading.Tasks;
using ThinkGeo.Core;


namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        #region Geocoder Methods - Mapbox - Forward Geocoding Query

        internal static async Task<(string consoleOutputHeader, string consoleDetailsErrorMessage, PointShape pointShape)> PerformForwardGeocodingQueryMapboxAsync(JWSchedulerDataObject JWSchedulerDataObject, string searchText)
        {
            PointShape resultPoint = null;

            string apiKey = JWSchedulerDataObject.GetMapboxGeocodingNextAPIKey();
            // Escaping keeps spaces or ampersands in the search text from breaking the query
            // string; null text is sent as empty.
            string requestUri = "https://api.mapbox.com/search/geocode/v6/forward?access_token=" + apiKey + "&q=" + Uri.EscapeDataString(searchText ?? string.Empty) + "&country=" + JWSchedulerDataObject.Congregation.CountryCode + "&format=geojson&limit=1";

            try
            {
                dynamic jsonObject = JsonConvert.DeserializeObject(await new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadStringTaskAsync(requestUri));

                Console.WriteLine("result jsonObject: " + jsonObject);

                // An empty features array makes this indexing throw, so the general catch reports
                // it.
                if (jsonObject["features"][0]["properties"]["coordinates"]["latitude"] != null && jsonObject["features"][0]["properties"]["coordinates"]["longitude"] != null)
                {
                    double longitude = (double)jsonObject["features"][0]["properties"]["coordinates"]["longitude"];
                    double latitude = (double)jsonObject["features"][0]["properties"]["coordinates"]["latitude"];

                    // Longitude is passed first because it is the x coordinate.
                    resultPoint = ReprojectPointShapeDecimalDegreesToMeters(new PointShape(longitude, latitude));
                }


                // Empty strings signal success, but the point stays null when either coordinate is
                // missing.
                return (string.Empty, string.Empty, resultPoint);
            }
            catch (WebException ex)
            {
                // Network and HTTP failures get the connection-error header, while other failures
                // get the general one.
                return (JWSchedulerDataObject.ProgramUI.ConnectionError + " - Mapbox - Performing Forward Geocoding Query", ex.ToString(), resultPoint);
            }
            catch (Exception ex)
            {
                return (JWSchedulerDataObject.ProgramUI.Error + " - Mapbox - Performing Forward Geocoding Query", ex.ToString(), resultPoint);
            }

        }        
        #endregion
    }
}
