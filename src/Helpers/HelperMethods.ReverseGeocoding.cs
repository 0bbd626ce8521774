using System;
using System.Windows;
using GongSolutions.Wpf.DragDrop.Utilities;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Net;

using JW_Scheduler.Models;
using System.Threading.Tasks;
using JW_Scheduler.ViewModels;
using System.Windows.Controls;
using static System.Net.WebRequestMethods;
using Google.Cloud.Firestore;

namespace JW_Scheduler.Helpers
{
	public static partial class HelperMethods
	{
        
        #region REVERSE GEOCODING HELPER METHOD
        internal static async Task<(string city, string postcode, TerritoryAddress normalizedAddress)> PerformReverseGeocodingQueryAsync(JWSchedulerDataObject JWSchedulerDataObject, double X, double Y)
		{
			string city = "";
			string postcode = "";
			TerritoryAddress normalizedAddress = null;

			//Search in LocationIQ
			if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 0)
			{
				(city, postcode, normalizedAddress) = await PerformReverseGeocodingQueryLocationIQAsync(JWSchedulerDataObject, X, Y);
			}

			//Search in Mapbox
			if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 2)
			{
				(city, postcode, normalizedAddress) = await PerformReverseGeocodingQueryMapboxAsync(JWSchedulerDataObject, X, Y);
			}

			//Search in OpenCage Geocoder
			if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 1 || !string.IsNullOrWhiteSpace(city))
			{
				(city, postcode, normalizedAddress) = await PerformReverseGeocodingQueryOpenCageAsync(JWSchedulerDataObject, X, Y);
			}

			return (city, postcode, normalizedAddress);
		}
        #endregion
    }
}
