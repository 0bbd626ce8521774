/*
 * Forward geocoding turns a search string into a map point in meters, using the provider picked by
 * SelectedGeocodingProviderIndex. If that provider reports an error, the dispatcher retries with
 * OpenCage. Each provider method returns a tuple of error message, error details and point. An
 * empty message means the query ran, though the point can still be null. GetFormattedGeoJson
 * separately wraps a geometry in a single-feature object.
 */
using JW_Scheduler.Models;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ThinkGeo.Core;
using ThinkGeo.UI.Wpf;
using ThinkGeo.UI.Wpf.MarkerEditor;
using ImageFormat = ThinkGeo.Core.ImageFormat;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Reads only the top-level "geometry" member of the input and returns
        /// {"features":[{"properties":{},"geometry":...}]}, so any other input members are dropped.
        /// </summary>
        internal static string GetFormattedGeoJson(string geoJson)
        {
            dynamic geometry = JsonConvert.DeserializeObject(geoJson);
            dynamic properties = new ExpandoObject();
            properties.properties = new ExpandoObject();
            properties.geometry = geometry.geometry;
            var features = new List<object>();
            features.Add(properties);
            dynamic Boundary = new ExpandoObject();
            Boundary.features = features.ToArray();
            return JsonConvert.SerializeObject(Boundary);
        }

        internal static async Task<(string, string, PointShape)> PerformForwardGeocodingQueryAsync(JWSchedulerDataObject JWSchedulerDataObject, string searchText)
        {
            string resultsMessage = "";
            string resultsDetails = "";
            PointShape pointShape = null;

            // Index 0 is LocationIQ, 2 is Mapbox and 1 is OpenCage. Any other index skips every
            // branch and returns empty messages with a null point.
            if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 0)
            {
                (resultsMessage, resultsDetails, pointShape) = await PerformForwardGeocodingQueryLocationIQAsync(JWSchedulerDataObject, searchText);
            }
            if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 2)
            {
                (resultsMessage, resultsDetails, pointShape) = await PerformForwardGeocodingQueryMapboxAsync(JWSchedulerDataObject, searchText);
            }

            // A non-empty message from LocationIQ or Mapbox triggers the OpenCage retry, and its
            // tuple replaces the first provider's error.
            if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 1 || !string.IsNullOrWhiteSpace(resultsMessage))
            {
                (resultsMessage, resultsDetails, pointShape) = await PerformForwardGeocodingQueryOpenCageAsync(JWSchedulerDataObject, searchText);
            }

            return (resultsMessage, resultsDetails, pointShape);
        }

        internal static async Task<(string, string, PointShape)> PerformForwardGeocodingQueryLocationIQAsync(JWSchedulerDataObject JWSchedulerDataObject, string searchText)
        {
            PointShape pointShape = null;

            string APIKey = JWSchedulerDataObject.GetLocationIQNextAPIKey();
            string region = "us1";
            // SharingServerRegion 3 or 5 selects the eu1 host; every other value keeps us1.
            if (JWSchedulerDataObject.Settings.SharingServerRegion == 3 || JWSchedulerDataObject.Settings.SharingServerRegion == 5)
            {
                region = "eu1";
            }
            // A null searchText is sent as an empty query. The country code restricts matches, and
            // limit=1 asks for at most one result.
            string url = "https://" + region + ".locationiq.com/v1/search?key=" + APIKey + "&q=" + Uri.EscapeDataString(searchText ?? "") + "&countrycodes=" + JWSchedulerDataObject.Congregation.CountryCode + "&format=json&limit=1";
            try
            {
                WebClient webClient = new WebClient();
                webClient.Encoding = System.Text.Encoding.UTF8;
                string jsonResult = await webClient.DownloadStringTaskAsync(url);

                dynamic geocodingResults = JsonConvert.DeserializeObject(jsonResult);

                // Only the first array element is read. Without lat or lon the method returns an
                // empty message with a null point.
                if (geocodingResults[0]["lat"] != null && geocodingResults[0]["lon"] != null)
                {
                    double x = (double)geocodingResults[0]["lon"];
                    double y = (double)geocodingResults[0]["lat"];
                    // Longitude becomes x and latitude becomes y before reprojecting from decimal
                    // degrees to meters.
                    pointShape = ReprojectPointShapeDecimalDegreesToMeters(new PointShape(x, y));
                }

                return ("", "", pointShape);
            }
            catch (System.Net.WebException ex)
            {
                // The non-empty message returned here is what makes the dispatcher fall back to
                // OpenCage.
                return (JWSchedulerDataObject.ProgramUI.ConnectionError + " - LocationIQ - Performing Forward Geocoding Query", ex.ToString(), pointShape);
            }
            catch (Exception ex)
            {
                return (JWSchedulerDataObject.ProgramUI.Error + " - LocationIQ - Performing Forward Geocoding Query", ex.ToString(), pointShape);
            }
        }

    }
}
