/*
 * Asks the Mapbox reverse geocoding service about one coordinate pair and turns the first result
 * into a new TerritoryAddress. The shared data object supplies the access key and a fresh address
 * ID. The JSON reply is read dynamically, and each context field that is present and not blank is
 * copied onto the address. Failures come back as text in the returned tuple instead of being
 * thrown.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using JW_Scheduler.Models;
using Newtonsoft.Json;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {

        /// <summary>
        /// Returns (error title, error detail, address), and both strings are empty on success. X
        /// is sent as latitude and Y as longitude.
        /// </summary>
        internal static async Task<(string, string, TerritoryAddress)> PerformReverseGeocodingQueryMapboxAsync(JWSchedulerDataObject JWSchedulerDataObject, double X, double Y)
        {
            TerritoryAddress territoryAddress = null;

            string PrivateKey = JWSchedulerDataObject.GetMapboxGeocodingNextAPIKey();
            // Invariant culture keeps a dot as the decimal separator, so -33.8688 is sent as
            // "-33.8688" and not "-33,8688" under a comma-decimal culture.
            string XString = Convert.ToString(X, CultureInfo.InvariantCulture);
            string YString = Convert.ToString(Y, CultureInfo.InvariantCulture);
            string uri = $"https://api.mapbox.com/search/geocode/v6/reverse" +
                $"?access_token={PrivateKey}" +
                $"&latitude={XString}" +
                $"&longitude={YString}";

            try
            {
                WebClient client = new WebClient();
                client.Encoding = Encoding.UTF8;
                var data = await client.DownloadStringTaskAsync(uri);
                dynamic geocodingResults = JsonConvert.DeserializeObject(data);

                Console.WriteLine("result jsonObject: " + geocodingResults);

                // The address is built only after the download succeeds. A WebException therefore
                // returns a null address, while a later parsing error returns this address with
                // its ID and coordinates already set.
                territoryAddress = new TerritoryAddress()
                {
                    ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                    Latitude = X,
                    Longitude = Y
                };

                // Only the first feature is read. An empty features array makes this indexing
                // throw, and the general catch turns that into an error result.
                if (geocodingResults["features"][0]["properties"]["context"] != null)
                {
                    string StreetNumber;
                    // The ?. means a missing address entry gives null instead of throwing, and a
                    // blank value leaves the property unset.
                    if (string.IsNullOrWhiteSpace(StreetNumber = (string)geocodingResults["features"][0]["properties"]["context"]["address"]?.address_number) == false) { territoryAddress.Number = StreetNumber; }
                    string StreetName;
                    if (string.IsNullOrWhiteSpace(StreetName = (string)geocodingResults["features"][0]["properties"]["context"]["address"]?.street_name) == false) { territoryAddress.Street = StreetName; }
                    string Locality;
                    // Suburb takes the locality name first and uses the place name only when the
                    // locality is missing or blank.
                    if (string.IsNullOrWhiteSpace(Locality = (string)geocodingResults["features"][0]["properties"]["context"]["locality"]?.name) == false) { territoryAddress.Suburb = Locality; }
                    else if (string.IsNullOrWhiteSpace(Locality = (string)geocodingResults["features"][0]["properties"]["context"]["place"]?.name) == false) { territoryAddress.Suburb = Locality; }
                    string State;
                    if (string.IsNullOrWhiteSpace(State = (string)geocodingResults["features"][0]["properties"]["context"]["region"]?.region_code) == false) { territoryAddress.State = State; }
                    string PostCode;
                    if (string.IsNullOrWhiteSpace(PostCode = (string)geocodingResults["features"][0]["properties"]["context"]["postcode"]?.name) == false) { territoryAddress.PostalCode = PostCode; }
                }

                return ("", "", territoryAddress);
            }
            catch (WebException ex) { return (JWSchedulerDataObject.ProgramUI.ConnectionError + " - Mapbox - Performing Reverse Geocoding Query", ex.ToString(), territoryAddress); }
            catch (Exception ex) { return (JWSchedulerDataObject.ProgramUI.Error + " - Mapbox - Performing Reverse Geocoding Query", ex.ToString(), territoryAddress); }
        }

    }

}
