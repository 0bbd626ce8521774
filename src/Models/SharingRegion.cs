using JW_Scheduler.Helpers;
using MicroMvvm;
using Newtonsoft.Json;
using System.Windows;

namespace JW_Scheduler.Models
{
    public class Region
    {
        public string RegionCode { get; set; }

        public string CountryCode { get; set; }

        public string Name { get; set; }

        /// <summary>The public speaker sharing location of this region: where its circuits are kept on the server.</summary>
        public int LocationID => GetLocationID(CountryCode, RegionCode);

        /// <summary>
        /// The location the circuits of a country (and, in the United States, region) are kept under on the server:
        /// the same number on every computer for the same country and region. 0: no location chosen yet.
        /// </summary>
        public static int GetLocationID(string countryCode, string regionCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode) || (countryCode == "US" && string.IsNullOrWhiteSpace(regionCode)))
            {
                return 0;
            }

            // Only the United States is split by region; every other country has one location, so
            // its region code is ignored.
            string location = countryCode == "US" ? countryCode + "-" + regionCode : countryCode;
            // Seven hex digits give 0 to 268,435,455, which always fits in an int. Adding 1 makes
            // this 1 to 268,435,456, so a real location is never 0. Upper-casing makes codes that
            // differ only in case hash alike.
            return int.Parse(HelperMethods.GetStringSha256Hash(location.ToUpperInvariant()).Substring(0, 7), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture) + 1;
        }
    }

    public class SharingRegion
    {
        public int ID { get; set; }

        public string DisplayName { get; set; }

        public string ServerName { get; set; }

        public string API { get; set; }

        public string CloudFunction { get; set; }
    }
}
