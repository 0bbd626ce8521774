/*
 * Reverse-geocodes a coordinate pair into an address by passing it to the provider chosen by the
 * settings index. Index 0 selects LocationIQ, 2 selects Mapbox and 1 selects OpenCage. When the
 * first provider leaves a non-blank resultsMessage, OpenCage is also queried and its tuple
 * replaces the earlier one.
 */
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
        /// <summary>
        /// X and Y go unchanged to each provider. If the index is not 0, 1 or 2, no query runs and
        /// all three values keep their defaults.
        /// </summary>
        internal static async Task<(string resultsMessage, string resultsDetails, TerritoryAddress territoryAddress)> PerformReverseGeocodingQueryAsync(JWSchedulerDataObject JWSchedulerDataObject, double X, double Y)
		{
			// The empty default matters because the OpenCage check reads resultsMessage, so a
			// blank value stops that query unless the index is 1.
			string resultsMessage = "";
			string resultsDetails = "";
			TerritoryAddress territoryAddress = null;

			//Search in LocationIQ
			if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 0)
			{
				(resultsMessage, resultsDetails, territoryAddress) = await PerformReverseGeocodingQueryLocationIQAsync(JWSchedulerDataObject, X, Y);
			}

			//Search in Mapbox
			if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 2)
			{
				(resultsMessage, resultsDetails, territoryAddress) = await PerformReverseGeocodingQueryMapboxAsync(JWSchedulerDataObject, X, Y);
			}

			//Search in OpenCage Geocoder
			if (JWSchedulerDataObject.Settings.SelectedGeocodingProviderIndex == 1 || !string.IsNullOrWhiteSpace(resultsMessage))
			{
				(resultsMessage, resultsDetails, territoryAddress) = await PerformReverseGeocodingQueryOpenCageAsync(JWSchedulerDataObject, X, Y);
			}

			// For example, with index 0 and a non-blank LocationIQ message, two queries run and
			// only OpenCage's tuple is returned.
			return (resultsMessage, resultsDetails, territoryAddress);
		}
        #endregion
    }
}
