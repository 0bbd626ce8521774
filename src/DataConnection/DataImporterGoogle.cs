/*
 * Reads a KML file with LINQ to XML and turns its placemarks into territory data held by the
 * JWSchedulerDataObject. One method turns each placemark's coordinate text into a WKT polygon and
 * then updates the selected territory, updates a territory with the same number, or creates a new
 * one. The other turns point placemarks into addresses under one selected territory. Both build
 * and return a text log, and most failures end up as log lines: a problem with one placemark skips
 * to the next, while a load error or other exception stops the import with a message. Limits tied
 * to ProgramStatus are checked before each change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using ThinkGeo.Core;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Static KML import routines; each call loads the file itself and keeps no state between
    /// calls.
    /// </summary>
    internal class DataImporterGoogle
    {
        /// <summary>
        /// Imports boundaries from every Placemark in the file. With selectedTerritory set, each
        /// valid placemark overwrites that one territory's boundary, so the last valid placemark
        /// wins. With no selection, a territory number is taken from each placemark name and
        /// matched against existing territories.
        /// </summary>
        public static string ImportTerritoriesFromGoogleKML(string filename, JWSchedulerDataObject JWSchedulerDataObject, Territory selectedTerritory)
        {
            // Matches runs of two or more spaces, so KML indentation is removed while the single
            // spaces that separate coordinate tuples stay.
            Regex regex = new Regex("[ ]{2,}");

            string importLogText = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territories from Google KML - Import Log " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;
            if (selectedTerritory != null)
            {
                importLogText += "Selected Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(selectedTerritory.ID) + Environment.NewLine + Environment.NewLine;
            }
            else
            {
                importLogText += "No Territory Selected. Attempting to find Territories using Territory Type and Territory Number." + Environment.NewLine + Environment.NewLine;
            }

            try
            {
                XNamespace ns = "http://www.opengis.net/kml/2.2";

                XDocument doc = XDocument.Load(filename);
                IEnumerable<XElement> placemarks = doc.Descendants(ns + "Placemark");

                // An empty file returns early, so the log ends after this single line.
                if (placemarks.Count() == 0)
                {
                    importLogText += " - No Territories found in KML file. <Placemark> Element not found, or count is 0." + Environment.NewLine;
                    return importLogText;
                }

                // Counter used when no number comes from a name, or when a territory is selected.
                // It counts independently from 1, so names "Area 12", "Park" and "North" give 12,
                // 1 and 2.
                int sequentialTerritoryNumber = 1;

                foreach (var pm in placemarks)
                {
                    Territory newTerritory = null;

                    int territoryNumber = 0;
                    if (selectedTerritory == null)
                    {
                        XElement nameElement = pm.Element(ns + "name");
                        if (nameElement != null)
                        {
                            // Takes the first run of digits, so "T-07 North 3" yields "07", which
                            // parses to 7. A digit run too large for int fails TryParse, leaving
                            // 0, so the sequential number is used.
                            var match = Regex.Match(nameElement.Value, @"\d+");
                            if (match.Success)
                            {
                                int.TryParse(match.Value, out territoryNumber);
                            }
                        }
                    }

                    if (territoryNumber == 0)
                    {
                        territoryNumber = sequentialTerritoryNumber;
                        sequentialTerritoryNumber += 1;
                    }

                    // Only the first coordinates element in document order is used, even if the
                    // placemark holds several rings or geometries.
                    XElement coords = pm.Descendants(ns + "coordinates").FirstOrDefault();

                    if (coords == null)
                    {
                        importLogText += " - Could not add Territory. <coordinates> Element not found, or count is 0." + Environment.NewLine;
                        continue;
                    }

                    if (selectedTerritory == null)
                    {
                        // Tier caps are checked against the whole territory list before the
                        // existing-number lookup further down. Individual and CongregationBronze
                        // stop at 100 and CongregationSilver at 500.
                        if ((JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual) || (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze))
                        {
                            if (JWSchedulerDataObject.TerritoriesList.Count >= 100)
                            {
                                importLogText += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories + Environment.NewLine;
                                continue;
                            }
                        }

                        if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver)
                        {
                            if (JWSchedulerDataObject.TerritoriesList.Count >= 500)
                            {
                                importLogText += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded500Territories + Environment.NewLine;
                                continue;
                            }
                        }

                        // The 1000 cap applies whatever the ProgramStatus.
                        if (JWSchedulerDataObject.TerritoriesList.Count >= 1000)
                        {
                            importLogText += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded1000Territories + Environment.NewLine;
                            continue;
                        }

                        newTerritory = new Territory();
                        newTerritory.ID = JWSchedulerDataObject.TerritoriesNextID();
                        newTerritory.Number = territoryNumber;
                    }


                    // Converts KML "lon,lat,alt" tuples into WKT point text. For
                    // "\n\t\t151.2,-33.8,0 151.3,-33.9,0\n", the tabs go, each ",0 " or ",0\n"
                    // becomes "@", the remaining commas become spaces, and "@" becomes a comma,
                    // giving "151.2 -33.8,151.3 -33.9" after the trailing comma is trimmed. Only
                    // altitude values 0, 1 and 2 are recognised as tuple ends.
                    string geoJson = regex.Replace(coords.Value, "").TrimStart('\n').TrimStart('\r').Replace("\t", "").Replace(",0 ", "@").Replace(",1 ", "@").Replace(",2 ", "@").Replace(",0\n", "@").Replace(",1\n", "@").Replace(",2\n", "@").Replace(",0\r", "@").Replace(",1\r", "@").Replace(",2\r", "@").Replace(",", " ").Replace("@", ",").TrimEnd('\r').TrimEnd('\n').TrimEnd(',');
                    string tempGeoJson = "";
                    // Coordinates spread over several lines are joined into one list, and each
                    // line is given a trailing comma so tuples from adjacent lines stay separated.
                    using (StringReader sr = new StringReader(geoJson))
                    {
                        string line = null;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (!line.EndsWith(","))
                            {
                                line = line + ",";
                            }
                            tempGeoJson = tempGeoJson + line;
                        }
                    }

                    geoJson = tempGeoJson.TrimEnd(',');

                    if (!string.IsNullOrWhiteSpace(geoJson))
                    {
                        // The text becomes a single-ring WKT polygon, despite the variable name.
                        // An empty result is left empty and is reported as a missing MapPolygon
                        // further down.
                        geoJson = "POLYGON((" + geoJson + "))";
                    }

                    // Outside CongregationGold, the number of territories that already have a
                    // MapPolygon is capped. This applies to updates as well as new territories.
                    if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
                    {
                        if (JWSchedulerDataObject.TerritoriesList.Where(x => !string.IsNullOrWhiteSpace(x.MapPolygon)).Count() >= ProgramConstants.TRIAL_PERIOD_MAX_BOUNDARIES)
                        {
                            importLogText += " - Could not Import Territory: " + territoryNumber.ToString() + ", " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold + Environment.NewLine;
                            continue;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(geoJson))
                    {
                        try
                        {
                            // Invalid polygon text makes the Feature calls throw; the catch below
                            // logs the WKT and moves on to the next placemark.
                            Feature fmp = new Feature(geoJson, "ID");
                            string prettyMapPolygonWKT = HelperMethods.ReprojectFeatureDecimalDegreesToMeters(fmp).GetWellKnownText();
                            string prettyGeoJson = HelperMethods.GetFormattedGeoJson(fmp.GetGeoJson());
                            // The center point's Y is stored as latitude and its X as longitude.
                            double centerLatitude = fmp.GetShape().GetCenterPoint().Y;
                            double centerLongitude = fmp.GetShape().GetCenterPoint().X;

                            // All four boundary fields are assigned together for each of the three
                            // targets, so GeoJson, MapPolygon and the center always come from the
                            // same placemark.
                            if (selectedTerritory != null)
                            {
                                importLogText += " - Updating selected Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, selectedTerritory) + ", Boundary: " + prettyMapPolygonWKT + Environment.NewLine;

                                selectedTerritory.GeoJson = prettyGeoJson;
                                selectedTerritory.MapPolygon = prettyMapPolygonWKT;
                                selectedTerritory.CenterLatitude = centerLatitude;
                                selectedTerritory.CenterLongitude = centerLongitude;
                            }
                            else
                            {
                                // Match by number on the first territory found; when one exists,
                                // the pre-built newTerritory is discarded.
                                Territory existingTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == newTerritory.Number);

                                if (existingTerritory != null)
                                {
                                    importLogText += " - Updating existing Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, existingTerritory) + ", Boundary: " + prettyMapPolygonWKT + Environment.NewLine;

                                    existingTerritory.GeoJson = prettyGeoJson;
                                    existingTerritory.MapPolygon = prettyMapPolygonWKT;
                                    existingTerritory.CenterLatitude = centerLatitude;
                                    existingTerritory.CenterLongitude = centerLongitude;
                                }
                                else
                                {
                                    // Only this branch adds to TerritoriesList, so the tier caps
                                    // above count territories created earlier in the same import.
                                    importLogText += " + Creating new Territory: " + territoryNumber.ToString() + ", Boundary: " + prettyMapPolygonWKT + Environment.NewLine;

                                    newTerritory.GeoJson = prettyGeoJson;
                                    newTerritory.MapPolygon = prettyMapPolygonWKT;
                                    newTerritory.CenterLatitude = centerLatitude;
                                    newTerritory.CenterLongitude = centerLongitude;
                                    JWSchedulerDataObject.AddUpdateTerritory(newTerritory, false);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The log keeps the WKT text that failed, plus the full exception, so
                            // the bad placemark can be traced.
                            importLogText += " - Could not add Territory Number: " + territoryNumber.ToString() + ". MapPolygon contains an error. MapPolygon: " + geoJson + Environment.NewLine;
                            importLogText += "   Error" + Environment.NewLine + ex.ToString() + Environment.NewLine + Environment.NewLine;
                            continue;
                        }
                    }
                    else
                    {
                        importLogText += " - Could not add Territory. MapPolygon not found." + Environment.NewLine;
                        continue;
                    }
                }
            }
            catch (IOException)
            {
                // Load errors such as a locked file land here; the partial log built so far is
                // still returned.
                importLogText += Environment.NewLine + "Import Territories from GoogleKML - IOERROR" + Environment.NewLine + "KML File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // Any other exception, including one thrown while loading or parsing the file,
                // ends the loop with the log written so far.
                importLogText += "ImportTerritoriesFromGoogleKML() Error" + Environment.NewLine + ex.ToString();
            }

            return importLogText;
        }

        /// <summary>
        /// Adds one TerritoryAddress per point placemark, all under selectedTerritory. Existing
        /// addresses are never matched or updated, so running the import twice adds duplicates.
        /// </summary>
        public static string ImportTerritoryAddressesFromGoogleKML(string filename, JWSchedulerDataObject JWSchedulerDataObject, Territory selectedTerritory)
        {
            string importLogText = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territory Addresses from Google KML - Import Log " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;
            // Without a selected territory there is nothing to attach addresses to, so the log is
            // returned at once.
            if (selectedTerritory == null)
            {
                importLogText += " Cannot import Territory Addresses. Selected Territory is null.";
                return importLogText;
            }

            try
            {
                XNamespace ns = "http://www.opengis.net/kml/2.2";

                XDocument doc = XDocument.Load(filename);
                List<XElement> placemarks;

                // Placemarks are read directly under Document or, if none are there, under its
                // first Folder. A missing kml, Document or Folder element makes a call on null
                // throw, which the general catch below reports. Only placemarks that contain a
                // Point are kept.
                if (doc.Element(ns + "kml")
                        .Element(ns + "Document")
                        .Elements(ns + "Placemark").Any())
                {
                    placemarks = doc.Element(ns + "kml")
                        .Element(ns + "Document")
                        .Elements(ns + "Placemark")
                        .Where(x => x.Elements(ns + "Point").Any()).ToList();
                }
                else
                {
                    placemarks = doc.Element(ns + "kml")
                        .Element(ns + "Document")
                        .Element(ns + "Folder")
                        .Elements(ns + "Placemark")
                        .Where(x => x.Elements(ns + "Point").Any()).ToList();
                }

                // Unlike the boundary import, this does not return; the empty loop falls through
                // to the end.
                if (placemarks.Count == 0)
                {
                    importLogText += " - No Territories found in KML file. <Placemark> count is 0." + Environment.NewLine;
                }

                foreach (var placemark in placemarks)
                {
                    string number = "";
                    string street = "";
                    string suburb = "";
                    string postalCode = "";
                    string state = "";

                    // The name is split on single spaces. "12 Smith Street Springfield 1234 NSW"
                    // gives number "12", street "Smith Street", suburb "Springfield", postal code
                    // "1234" and state "NSW". Words after the sixth are dropped. A placemark with
                    // no name element throws and ends the whole import through the general catch.
                    string[] funcName = placemark.Element(ns + "name").Value.Split(' ');
                    if (funcName.Length >= 1)
                    {
                        number = funcName[0];
                    }

                    if (funcName.Length > 1)
                    {
                        street = funcName[1];
                    }

                    if (funcName.Length > 2)
                    {
                        street += " " + funcName[2];
                    }

                    if (funcName.Length > 3)
                    {
                        suburb = funcName[3];
                    }

                    if (funcName.Length > 4)
                    {
                        postalCode = funcName[4];
                    }

                    if (funcName.Length > 5)
                    {
                        state = funcName[5];
                    }

                    double latitude = 0;
                    double longitude = 0;

                    if (placemark.Elements(ns + "Point").Elements(ns + "coordinates").Any())
                    {
                        foreach (var coord in placemark.Elements(ns + "Point").Elements(ns + "coordinates"))
                        {
                            // KML points are "lon,lat[,alt]", so index 1 is latitude and index 0
                            // is longitude. The invariant culture makes "." the decimal separator.
                            // A failed parse leaves 0, and if there are several coordinates
                            // elements, the last one wins.
                            string[] latlon = coord.Value.Split(',');
                            if (latlon.Length > 1)
                            {
                                double.TryParse(latlon[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out latitude);
                                double.TryParse(latlon[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out longitude);
                            }
                        }
                    }

                    // Outside CongregationGold, the cap counts addresses in every territory, not
                    // just the selected one.
                    if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
                    {
                        if (JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                        {
                            importLogText += " - Could not import Territory Addresses: " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold + Environment.NewLine;
                            continue;
                        }
                    }

                    // Counts only the addresses already stored under the selected territory. These
                    // counts are taken again for each placemark, so addresses added earlier in
                    // this run count toward the limits.
                    if (JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == selectedTerritory.ID).Count() > ProgramConstants.MAX_ADDRESSES_PER_TERRITORY)
                    {
                        importLogText += " - Could not import Territory Addresses: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimit + Environment.NewLine;
                        continue;
                    }

                    // Addresses and apartments of the selected territory are counted together
                    // against a separate combined limit.
                    if (JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == selectedTerritory.ID).Count()
                        + JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryID == selectedTerritory.ID).Count() > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
                    {
                        importLogText += " - Could not import Territory Addresses: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit + Environment.NewLine;
                        continue;
                    }

                    TerritoryAddress territoryAddress = new TerritoryAddress();
                    territoryAddress.ID = JWSchedulerDataObject.TerritoryAddressesNextID();
                    territoryAddress.TerritoryID = selectedTerritory.ID;
                    territoryAddress.Number = number;
                    territoryAddress.Street = street;
                    territoryAddress.Suburb = suburb;
                    territoryAddress.PostalCode = postalCode;
                    territoryAddress.State = state;

                    // Zero is treated as "no coordinates", so the address keeps its default
                    // position when either value is 0 or failed to parse.
                    if (latitude != 0 && longitude != 0)
                    {
                        territoryAddress.Latitude = latitude;
                        territoryAddress.Longitude = longitude;
                    }

                    importLogText += " + Adding new Territory Address: " + territoryAddress.LogAddress + Environment.NewLine;
                    JWSchedulerDataObject.AddUpdateTerritoryAddress(territoryAddress, false, false);
                }
            }
            catch (IOException)
            {
                // Same file-lock message as the boundary import; addresses already added stay
                // added.
                importLogText += Environment.NewLine + "Import Territory Addresses from Google KML - IOERROR" + Environment.NewLine + "KML File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                importLogText += "ImportTerritoryAddressesFromGoogleKML() Error" + Environment.NewLine + ex.ToString();
            }

            return importLogText;
        }
    }
}
