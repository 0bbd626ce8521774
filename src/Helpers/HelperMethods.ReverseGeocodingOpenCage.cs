/*
 * Looks up a street address for a coordinate pair through the OpenCage reverse geocoding web API
 * and turns the first result into a new TerritoryAddress. The returned tuple holds an error title,
 * error detail and the address, and both strings are empty on success. On failure the caught
 * exception's text fills the strings, and the address is either null or partly filled, depending
 * on how far the work got.
 */
using FontAwesome6;
using ImageResizer;
using JW_Scheduler.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using QRCoder;
using Syncfusion.Licensing;
using System;
using System.Globalization;
using System.IO.Compression;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Application = System.Windows.Application;
using Image = System.Drawing.Image;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        //Geocoding and Reverse Geocoding
        internal static async Task<(string, string, TerritoryAddress)> PerformReverseGeocodingQueryOpenCageAsync(JWSchedulerDataObject JWSchedulerDataObject, double X, double Y)
        {
            // Stays null if the download or JSON parsing throws, so callers receive a null address
            // in those failure tuples.
            TerritoryAddress TerritoryAddress = null;

            // Invariant culture keeps the decimal point, so a value like 1.5 never becomes "1,5"
            // and gets confused with the comma separator in the query.
            string XString = Convert.ToString(X, CultureInfo.InvariantCulture);
            string YString = Convert.ToString(Y, CultureInfo.InvariantCulture);

            // Build the URL for the reverse geocoding query.
            string URL = "https://api.opencagedata.com/geocode/v1/json?key=" +
                         JWSchedulerDataObject.Config.OPEN_CAGE_API_KEY +
                         "&q=" + XString + "%2C+" + YString +
                         "&pretty=1";

            try
            {
                // UTF-8 decoding keeps non-ASCII street and suburb names intact.
                var Client = new WebClient() { Encoding = Encoding.UTF8 };
                var Content = await Client.DownloadStringTaskAsync(URL);

                // In the OpenCage API, the first result (index 0) is the most appropriate.
                dynamic Json = JsonConvert.DeserializeObject(Content);

                // The address gets its ID and coordinates before any component is read, so a later
                // failure still returns this partly filled object.
                TerritoryAddress = new TerritoryAddress()
                {
                    ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                    Latitude = X,
                    Longitude = Y
                };

                // An empty results array throws here and lands in the general handler with the
                // address already created.
                if (Json.results[0].components != null)
                {
                    // Missing or blank components are skipped, leaving the matching
                    // TerritoryAddress field untouched.
                    if (!string.IsNullOrWhiteSpace((string)Json.results[0].components.house_number))
                    {
                        TerritoryAddress.Number = (string)Json.results[0].components.house_number;
                    }

                    if (!string.IsNullOrWhiteSpace((string)Json.results[0].components.road))
                    {
                        TerritoryAddress.Street = (string)Json.results[0].components.road;
                    }

                    if (!string.IsNullOrWhiteSpace((string)Json.results[0].components.suburb))
                    {
                        TerritoryAddress.Suburb = (string)Json.results[0].components.suburb;
                    }
                    else if (!string.IsNullOrWhiteSpace((string)Json.results[0].components.city))
                    {
                        TerritoryAddress.Suburb = (string)Json.results[0].components.city;
                    }

                    if (!string.IsNullOrWhiteSpace((string)Json.results[0].components.state))
                    {
                        TerritoryAddress.State = (string)Json.results[0].components.state;
                    }

                    if (!string.IsNullOrWhiteSpace((string)Json.results[0].components.postcode))
                    {
                        TerritoryAddress.PostalCode = (string)Json.results[0].components.postcode;
                    }
                }

                // Empty strings mark success for the caller.
                return ("", "", TerritoryAddress);
            }
            catch (WebException Ex)
            {
                // Network and HTTP failures get the connection-error title; any other exception
                // falls to the general error title below.
                return (JWSchedulerDataObject.ProgramUI.ConnectionError + " - OpenCage - Performing Reverse Geocoding Query", Ex.ToString(), TerritoryAddress);
            }
            catch (Exception Ex)
            {
                return (JWSchedulerDataObject.ProgramUI.Error + " - OpenCage - Performing Reverse Geocoding Query", Ex.ToString(), TerritoryAddress);
            }
        }
    }
}
