///////////////////////////////////
//HelperMethods.cs
///////////////////////////////////

namespace JW_Scheduler.Helpers
{
    using FontAwesome6;
    using JW_Scheduler.UI_Objects.Enums;
    using JW_Scheduler.Helpers;
    using JW_Scheduler.Models;
    using Microsoft.WindowsAPICodePack.Dialogs;
    using Microsoft.WindowsAPICodePack.Shell;
    using Newtonsoft.Json;
    using System;

    public static partial class HelperMethods
    {
        #region Reverse Geocoding / Addresses

        #region LocationIQ API

        /// <summary>
        /// Runs one LocationIQ reverse geocoding query for a coordinate pair and returns a tuple.
        /// On success, both message strings are empty and the address is filled in. On failure, the
        /// first string is the localized error label plus a context suffix, the second is the
        /// exception text, and the address is whatever had been built before the exception.
        /// </summary>
        internal static async System.Threading.Tasks.Task<(string result, string exception, TerritoryAddress TerritoryAddress)> PerformReverseGeocodingQueryLocationIQAsync(JWSchedulerDataObject JWSchedulerDataObject, double X, double Y)
        {
            TerritoryAddress TerritoryAddress = null;
            // A key is requested from the data object on every call, so any choice between keys
            // happens there.
            string api_key = JWSchedulerDataObject.GetLocationIQNextAPIKey();
            // Invariant culture keeps a period as the decimal separator whatever the user's
            // locale, so 51.5 is sent as "51.5", not "51,5".
            string x = Convert.ToString(X, System.Globalization.CultureInfo.InvariantCulture);
            string y = Convert.ToString(Y, System.Globalization.CultureInfo.InvariantCulture);
            string server = "us1";

            // Sharing region values 3 and 5 select the eu1 host; every other value keeps us1.
            if (JWSchedulerDataObject.Settings.SharingServerRegion == 3 || JWSchedulerDataObject.Settings.SharingServerRegion == 5)
            {
                server = "eu1";
            }

            // X is sent as lat and Y as lon, which matches Latitude = X and Longitude = Y below.
            string locationIqApiUrl = "https://" + server + ".locationiq.com/v1/reverse?key=" + api_key + "&lat=" + x + "&lon=" + y + "&format=json";

            try
            {
                System.Net.WebClient webClient = new System.Net.WebClient
                {
                    Encoding = System.Text.Encoding.UTF8
                };
                string result = await webClient.DownloadStringTaskAsync(locationIqApiUrl);

                dynamic data = JsonConvert.DeserializeObject(result);

                // The record is created before any address field is read, so a response without an
                // address object still returns a record that holds only the coordinates.
                TerritoryAddress = new TerritoryAddress
                {
                    ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                    Latitude = X,
                    Longitude = Y
                };

                if (data["address"] != null)
                {
                    // Each field is copied only when it is non-blank, so absent or empty values
                    // leave that property unset.
                    if (!string.IsNullOrWhiteSpace((string)data["address"].house_number))
                    {
                        TerritoryAddress.Number = (string)data["address"].house_number;
                    }
                    if (!string.IsNullOrWhiteSpace((string)data["address"].road))
                    {
                        TerritoryAddress.Street = (string)data["address"].road;
                    }
                    // A blank suburb falls back to city; if both are blank, Suburb stays unset.
                    if (!string.IsNullOrWhiteSpace((string)data["address"].suburb))
                    {
                        TerritoryAddress.Suburb = (string)data["address"].suburb;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace((string)data["address"].city))
                        {
                            TerritoryAddress.Suburb = (string)data["address"].city;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace((string)data["address"].state))
                    {
                        TerritoryAddress.State = (string)data["address"].state;
                    }
                    if (!string.IsNullOrWhiteSpace((string)data["address"].postcode))
                    {
                        TerritoryAddress.PostalCode = (string)data["address"].postcode;
                    }
                }

                return ("", "", TerritoryAddress);

            }
            catch (System.Net.WebException we)
            {
                // Network failures get the connection-error label; any other exception gets the
                // general error label below.
                return (JWSchedulerDataObject.ProgramUI.ConnectionError + " - LocationIQ - Performing Reverse Geocoding Query", we.ToString(), TerritoryAddress);
            }
            catch (Exception e)
            {
                return (JWSchedulerDataObject.ProgramUI.Error + " - LocationIQ - Performing Reverse Geocoding Query", e.ToString(), TerritoryAddress);
            }
        }

        #endregion
        #endregion
    }
}
