/*
 * Turns rows of an OTM export into territories, territory categories, addresses and apartments
 * inside a JWSchedulerDataObject. Each row is a dynamic object whose columns are probed with
 * HelperMethods.HasProperty before being read, so a missing column falls back to a default instead
 * of failing. Both import methods walk the rows in order, write a percentage to ImportProgressText
 * for each row, enforce caps chosen by ProgramStatus, and add or update records through the data
 * object's AddUpdate methods and NextID counters. Each step is appended to a plain-text log that
 * is returned to the caller, including any exception, which ends the loop but leaves earlier rows
 * applied.
 */
using CsvHelper;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using ThinkGeo.Core;

namespace JW_Scheduler.DataImportersExporters
{
    /// <summary>
    /// Holds no state of its own; both routines are static and work only on the rows and the
    /// JWSchedulerDataObject passed in.
    /// </summary>
    internal class DataImporterOTM
    {
        #region Methods

        /// <summary>
        /// Creates or updates one territory per row from the terid, ternamenum, terdescr and
        /// terpolydata columns. Existing territories are matched on category plus number, not on
        /// the terid value, so a row whose category and number already exist updates that
        /// territory's boundary and notes instead of adding a second copy.
        /// </summary>
        public static string ImportTerritoriesFromOTM(List<object> records, JWSchedulerDataObject JWSchedulerDataObject)
        {
            // The log starts with the date and the program and build versions; every later step
            // appends to this one string, which is the method's only result.
            var log = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territories from OTM - "
                + ProgramConstants.PROGRAM_VERSION + " "
                + ProgramConstants.BUILD_VERSION + Environment.NewLine;

            try
            {
                JWSchedulerDataObject.ImportProgressText = "";

                // Starts at 1 and is read before it is incremented, so with 4 rows the progress
                // text reads 25.0%, 50.0%, 75.0% and 100.0%.
                var progressCounter = 1;

                foreach (dynamic row in records)
                {
                    JWSchedulerDataObject.ImportProgressText = string.Format("{0:F1}", (double)progressCounter / records.Count * 100) + "%";
                    progressCounter++;

                    log += "- Importing Record " + progressCounter + ": " + Environment.NewLine;

                    // Territory caps by status: Individual and CongregationBronze stop at 100,
                    // CongregationSilver at 500. The count is taken before the row is matched, so
                    // once a cap is reached even rows that would only update an existing territory
                    // are skipped with a log line.
                    if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze)
                    {
                        if (JWSchedulerDataObject.TerritoriesList.Count >= 100)
                        {
                            log += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories + Environment.NewLine;
                            continue;
                        }
                    }
                    if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver)
                    {
                        if (JWSchedulerDataObject.TerritoriesList.Count >= 500)
                        {
                            log += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded500Territories + Environment.NewLine;
                            continue;
                        }
                    }
                    // This cap of 1000 applies whatever the status, so it is the only territory
                    // limit for statuses not named above.
                    if (JWSchedulerDataObject.TerritoriesList.Count >= 1000)
                    {
                        log += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded1000Territories + Environment.NewLine;
                        continue;
                    }

                    var territoryID = 0;
                    // A terid that is missing or does not parse leaves 0, and 0 is replaced with
                    // the next free territory ID; a parsed terid is used as the new territory's ID
                    // as it stands.
                    if (HelperMethods.HasProperty(row, "terid"))
                    {
                        int.TryParse(row.terid, out territoryID);
                    }
                    if (territoryID == 0)
                    {
                        territoryID = JWSchedulerDataObject.TerritoriesNextID();
                    }

                    var territory = new Territory() { ID = territoryID };

                    // ternamenum mixes category and number: "12B3" gives the digits 123 and, after
                    // removing digits and hyphens, the category "B"; "A-12" gives 12 and "A". A
                    // value with no digits makes TryParse set 0, so -1 survives only when the
                    // column is absent.
                    var territoryNumber = -1;
                    var category = "";
                    if (HelperMethods.HasProperty(row, "ternamenum"))
                    {
                        string number = row.ternamenum;
                        int.TryParse(new string(number.Where(char.IsDigit).ToArray()), out territoryNumber);
                        category = System.Text.RegularExpressions.Regex.Replace(number, @"[\d-]", string.Empty);
                    }

                    territory.Number = territoryNumber;

                    // Compares trimmed, upper-cased text against both Code and Name of each
                    // category; a blank category never matches, so such territories are left
                    // without a CategoryID.
                    var existingCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => (!string.IsNullOrWhiteSpace(category) && x.Code.Trim().ToUpper() == category.Trim().ToUpper())
                      || (!string.IsNullOrWhiteSpace(category) && x.Name.Trim().ToUpper() == category.Trim().ToUpper()));
                    if (existingCategory != null)
                    {
                        log += " - Found existing Territory Category: " + existingCategory.DisplayName + Environment.NewLine;
                        territory.CategoryID = existingCategory.ID;
                    }
                    else if (!string.IsNullOrWhiteSpace(category))
                    {
                        log += " - Creating new Territory Category: " + category + Environment.NewLine;
                        // An unknown, non-blank category gets the next category ID and the
                        // territory is linked to it through that ID.
                        var newTerritoryCategory = new TerritoryCategory()
                        {
                            ID = JWSchedulerDataObject.TerritoryCategoriesNextID(),
                            Name = category
                        };
                        JWSchedulerDataObject.AddUpdateTerritoryCategory(newTerritoryCategory, false);

                        territory.CategoryID = newTerritoryCategory.ID;
                    }
                    else
                    {
                        log += " - No Territory Category found" + Environment.NewLine;
                    }

                    // Used only for the log text; it records why a boundary was or was not
                    // imported.
                    var boundarystatus = "";
                    if (HelperMethods.HasProperty(row, "terdescr"))
                    {
                        territory.CustomNotes1 = (string)row.terdescr;
                    }

                    if (HelperMethods.HasProperty(row, "terpolydata"))
                    {
                        var terPolyData = (string)row.terpolydata;
                        // A terpolydata column that is present but blank is logged the same way as
                        // a missing column.
                        if (!string.IsNullOrWhiteSpace(terPolyData))
                        {
                            // Boundary caps count territories that already have a MapPolygon. A
                            // free trial at TRIAL_PERIOD_MAX_BOUNDARIES gets the trial message;
                            // any other status except CongregationGold hits the same limit with
                            // the upgrade message, so only Gold imports boundaries with no cap
                            // here.
                            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.FreeTrial && JWSchedulerDataObject.TerritoriesList.Count(x => !string.IsNullOrWhiteSpace(x.MapPolygon)) >= ProgramConstants.TRIAL_PERIOD_MAX_BOUNDARIES)
                            {
                                boundarystatus = "Cannot import Territory Boundary. " + JWSchedulerDataObject.ProgramUI.TerritoryExceedBoundaryLimitFreeTrial;
                            }
                            else if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold && JWSchedulerDataObject.TerritoriesList.Count(x => !string.IsNullOrWhiteSpace(x.MapPolygon)) >= ProgramConstants.TRIAL_PERIOD_MAX_BOUNDARIES)
                            {
                                boundarystatus = "Cannot import Territory Boundary. " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold;
                            }
                            else
                            {
                                // Rewrites the polygon text into bracketed pairs: "1.5 2.5, 3.5
                                // 4.5" becomes "1.5 2.5],[3.5 4.5", then "1.5,2.5],[3.5,4.5", then
                                // "[1.5,2.5],[3.5,4.5]". The pair separator must be replaced
                                // first; swapping the two Replace calls would turn ", " into ",,"
                                // and merge all pairs into one list.
                                terPolyData = terPolyData.Replace(", ", "],[");
                                terPolyData = terPolyData.Replace(" ", ",");
                                terPolyData = "[" + terPolyData + "]";
                                // The helper receives the territory and the coordinate text; its
                                // returned string is what the log shows as the boundary status.
                                boundarystatus = HelperMethods.AddBoundaryfromCoordinates(territory, terPolyData);
                            }
                        }
                        else
                        {
                            boundarystatus = "No Boundary found.";
                        }
                    }
                    else
                    {
                        boundarystatus = "No Boundary found.";
                    }

                    // Matching uses CategoryID and Number; a territory left without a category
                    // matches only others whose CategoryID still holds its default value.
                    var existingTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.CategoryID == territory.CategoryID && x.Number == territory.Number);
                    if (existingTerritory == null)
                    {
                        log += " + Importing New Territory: " + category + "-" + territory.Number + ", Boundary: " + boundarystatus + Environment.NewLine;
                        // The new territory carries the ID, number, category, notes and boundary
                        // gathered above.
                        JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                    }
                    else
                    {
                        log += " - Updating existing Territory: " + category + "-" + territory.Number + ", Boundary: " + boundarystatus + Environment.NewLine;

                        // An existing territory keeps its ID and its current boundary unless this
                        // row produced a MapPolygon, in which case GeoJson, polygon and centre
                        // point are copied as one set.
                        if (!string.IsNullOrWhiteSpace(territory.MapPolygon))
                        {
                            existingTerritory.GeoJson = territory.GeoJson;
                            existingTerritory.MapPolygon = territory.MapPolygon;
                            existingTerritory.CenterLatitude = territory.CenterLatitude;
                            existingTerritory.CenterLongitude = territory.CenterLongitude;
                        }

                        // Notes are copied unconditionally, so a row without terdescr replaces
                        // them with whatever a fresh Territory holds.
                        existingTerritory.CustomNotes1 = territory.CustomNotes1;
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // An IOException ends the import with this message; rows processed before it stay
                // in the data object.
                log += Environment.NewLine + "Import Territories From OTM - IOERROR" + Environment.NewLine + "Territory Helper File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // Any other exception is appended in full, stack trace included, and no further
                // rows are processed.
                log += "ImportTerritoriesFromOTM()" + Environment.NewLine + ex.ToString();
            }

            return log;
        }

        /// <summary>
        /// Adds addresses and apartments from address rows and returns the log. When
        /// selectedTerritory is given, every row goes to it and the row's terid and ternamenum are
        /// parsed but not used; otherwise each row is placed by terid, then by category and number,
        /// creating missing territories and categories as needed.
        /// </summary>
        public static string ImportTerritoryAddressesFromOTM(List<object> records, JWSchedulerDataObject JWSchedulerDataObject, Territory selectedTerritory)
        {
            string log = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territory Adddresses from Territory OTM - "
               + ProgramConstants.PROGRAM_VERSION + " "
               + ProgramConstants.BUILD_VERSION + Environment.NewLine;

            if (selectedTerritory != null)
            {
                log += "Selected Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(selectedTerritory.ID) + Environment.NewLine + Environment.NewLine;
            }
            else
            {
                log += "No Territory Selected. Attempting to match Territories using Territory Category and Territory Number, otherwise a new Territory will be created." + Environment.NewLine + Environment.NewLine;
            }

            try
            {
                JWSchedulerDataObject.ImportProgressText = "";

                var progressCounter = 1;

                foreach (dynamic row in records)
                {
                    // Same progress rule as the territory import: with 4 rows the text goes 25.0%,
                    // 50.0%, 75.0%, 100.0%.
                    JWSchedulerDataObject.ImportProgressText = string.Format("{0:F1}", (double)progressCounter / records.Count * 100) + "%";
                    progressCounter++;

                    var territory = selectedTerritory;
                    var territoryID = 0;
                    // A missing or unparsable terid leaves 0, which is still looked up as a
                    // territory ID when no territory was selected.
                    if (HelperMethods.HasProperty(row, "terid"))
                    {
                        int.TryParse(row.terid, out territoryID);
                    }

                    var territoryNumber = -1;
                    var territoryCategoryName = "";
                    // Same split as the territory import, e.g. "C-7" gives number 7 and category
                    // "C".
                    if (HelperMethods.HasProperty(row, "ternamenum"))
                    {
                        string number = row.ternamenum;
                        int.TryParse(new string(number.Where(char.IsDigit).ToArray()), out territoryNumber);
                        territoryCategoryName = System.Text.RegularExpressions.Regex.Replace(number, @"[\d-]", string.Empty);
                    }

                    var addressStatus = TerritoryAddressStatusTypes.Available;
                    // Only the exact text "1" marks the address DoNotCall; any other value, such
                    // as "true" or "yes", leaves it Available.
                    if (HelperMethods.HasProperty(row, "donotcall") && row.donotcall == "1")
                    {
                        addressStatus = TerritoryAddressStatusTypes.DoNotCall;
                    }

                    // Coordinates default to 0.0 when missing or unparsable; they are applied
                    // later only if both are non-zero, so a point with a latitude or longitude of
                    // exactly 0 is not stored.
                    var addressLatitude = 0.0;
                    if (HelperMethods.HasProperty(row, "latitude"))
                    {
                        double.TryParse(row.latitude, out addressLatitude);
                    }

                    var addressLongitude = 0.0;
                    if (HelperMethods.HasProperty(row, "longitude"))
                    {
                        double.TryParse(row.longitude, out addressLongitude);
                    }

                    var addressType = TerritoryAddressTypes.House;
                    var unitNumber = "";
                    // A non-blank apartment or box number makes the row an apartment; the same
                    // value later becomes the apartment's Number under a shared street address.
                    if (HelperMethods.HasProperty(row, "aptboxnum"))
                    {
                        unitNumber = row.aptboxnum;
                        if (!string.IsNullOrWhiteSpace(unitNumber))
                        {
                            addressType = TerritoryAddressTypes.Apartment;
                        }
                    }

                    var addressNumber = "";
                    if (HelperMethods.HasProperty(row, "housenum"))
                    {
                        addressNumber = row.housenum;
                    }

                    var street = "";
                    if (HelperMethods.HasProperty(row, "street"))
                    {
                        street = row.street;
                    }

                    var city = "";
                    if (HelperMethods.HasProperty(row, "city"))
                    {
                        city = row.city;
                    }

                    var postalCode = "";
                    if (HelperMethods.HasProperty(row, "zip"))
                    {
                        postalCode = row.zip;
                    }

                    var state = "";
                    if (HelperMethods.HasProperty(row, "state"))
                    {
                        state = row.state;
                    }

                    var name = "";
                    // contactname wins whenever that column exists, even if its value is empty;
                    // name is read only when contactname is absent.
                    if (HelperMethods.HasProperty(row, "contactname"))
                    {
                        name = row.contactname;
                    }
                    else
                    {
                        if (HelperMethods.HasProperty(row, "name"))
                        {
                            name = row.name;
                        }
                    }

                    var phone = "";
                    if (HelperMethods.HasProperty(row, "phone"))
                    {
                        phone = row.phone;
                    }

                    var notes = "";
                    if (HelperMethods.HasProperty(row, "notes"))
                    {
                        notes = row.notes;
                    }

                    // Resolution order when no territory was selected: exact ID match, then
                    // category (by Code or Name) plus number, then creation of the category and
                    // territory; for rows with no category text, a number match across all
                    // territories or a new uncategorised territory.
                    if (territory == null)
                    {
                        var existingTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
                        if (existingTerritory != null)
                        {
                            territory = existingTerritory;
                        }
                        else
                        {
                            var existingTerritoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => (!string.IsNullOrWhiteSpace(territoryCategoryName) && x.Code.Trim().ToUpper() == territoryCategoryName.Trim().ToUpper())
                           || (!string.IsNullOrWhiteSpace(territoryCategoryName) && x.Name.Trim().ToUpper() == territoryCategoryName.Trim().ToUpper()));

                            if (existingTerritoryCategory != null)
                            {
                                existingTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber && x.CategoryID == existingTerritoryCategory.ID);
                                if (existingTerritory != null)
                                {
                                    territory = existingTerritory;
                                }
                                else
                                {
                                    log += " - Territory not found. Creating new Territory: " + territoryNumber + Environment.NewLine;
                                    // A territory created here carries only ID, category and
                                    // number, with no boundary or notes.
                                    territory = new Territory() { ID = JWSchedulerDataObject.TerritoriesNextID(), CategoryID = existingTerritoryCategory.ID, Number = territoryNumber };
                                    JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(territoryCategoryName))
                            {
                                log += " - Territory Category not found. Creating new Territory Category: " + territoryCategoryName + ", and new Territory: " + territoryNumber + Environment.NewLine;
                                var newTerritoryCategory = new TerritoryCategory()
                                {
                                    ID = JWSchedulerDataObject.TerritoryCategoriesNextID(),
                                    Name = territoryCategoryName
                                };
                                JWSchedulerDataObject.AddUpdateTerritoryCategory(newTerritoryCategory, false);

                                territory = new Territory() { ID = JWSchedulerDataObject.TerritoriesNextID(), CategoryID = newTerritoryCategory.ID, Number = territoryNumber };
                                JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                            }
                            else
                            {
                                // With no category text the first territory with this number in
                                // any category is taken; a row without ternamenum searches for
                                // number -1.
                                existingTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber);
                                if (existingTerritory != null)
                                {
                                    territory = existingTerritory;
                                }
                                else
                                {
                                    log += " - Territory not found. Creating new Territory: " + territoryNumber + Environment.NewLine;
                                    territory = new Territory() { ID = JWSchedulerDataObject.TerritoriesNextID(), Number = territoryNumber };
                                    JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                                }
                            }

                        }
                    }

                    if (territory != null)
                    {
                        // Free trial and every other non-Gold status stop at
                        // TRIAL_PERIOD_MAX_ADDRESSES across all territories, with different
                        // messages. The target territory is then checked against
                        // MAX_ADDRESSES_PER_TERRITORY for addresses alone and
                        // MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY for addresses plus
                        // apartments, using >, so a territory already at exactly a limit still
                        // takes one more row. A refused row still leaves any territory or category
                        // created for it above.
                        if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.FreeTrial && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                        {
                            log += " - Could not import Territory Addresses: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedBoundaryLimitFreeTrial + Environment.NewLine;
                        }
                        else if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                        {
                            log += " - Could not import Territory Addresses: " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold + Environment.NewLine;
                        }
                        else if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == territory.ID) > ProgramConstants.MAX_ADDRESSES_PER_TERRITORY)
                        {
                            log += " - Could not import Territory Addresses: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimit + Environment.NewLine;
                        }
                        else if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == territory.ID) + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == territory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
                        {
                            log += " - Could not import Territory Addresses: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit + Environment.NewLine;
                        }
                        else
                        {
                            // A row is the same address only if territory, house number, street,
                            // city (stored as Suburb), postal code and state all match; string ==
                            // is ordinal and case-sensitive, so "Main St" and "main st" become two
                            // addresses.
                            var existingAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == territory.ID && x.Number == addressNumber && x.Street == street && x.Suburb == city && x.PostalCode == postalCode && x.State == state);
                            if (existingAddress != null)
                            {
                                // We found an existing Address, but this might be an Apartment.
                                if (!string.IsNullOrWhiteSpace(unitNumber))
                                {
                                    // Check if we already have the Apartment
                                    if (!JWSchedulerDataObject.TerritoryAddressApartments.Any(x => x.TerritoryAddressID == existingAddress.ID && x.Number == unitNumber))
                                    {
                                        // Apartment IDs come from the same
                                        // TerritoryAddressesNextID counter as addresses; status,
                                        // name, phone and notes come from this row.
                                        log += "Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + ", Adding Apartment: " + unitNumber + "/" + existingAddress.LogAddress + Environment.NewLine;

                                        var newApartment = new TerritoryAddressApartment()
                                        {
                                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                            TerritoryID = territory.ID,
                                            TerritoryAddressID = existingAddress.ID,
                                            Number = unitNumber,
                                            Status = (int)addressStatus,
                                            Name = name,
                                            Phone = phone,
                                            Notes = notes
                                        };
                                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(newApartment, false, false);
                                    }
                                    else
                                    {
                                        log += "Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + ", Address (Apartment) already exists. Not adding. " + unitNumber + "/" + existingAddress.LogAddress + Environment.NewLine;
                                    }
                                }
                                else
                                {
                                    // Overwrite the existing address...
                                    log += "Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + ", Updating existing address: " + existingAddress.ID + Environment.NewLine;

                                    // Stored coordinates are kept when this row has none, meaning
                                    // either value is 0.
                                    if (addressLatitude != 0.0 && addressLongitude != 0.0)
                                    {
                                        existingAddress.Latitude = addressLatitude;
                                        existingAddress.Longitude = addressLongitude;
                                    }

                                    // The street fields are not rewritten because they were the
                                    // match keys; type, status, contact name, phone and notes are
                                    // replaced, even by empty values.
                                    existingAddress.AddressType = (int)addressType;
                                    existingAddress.Status = (int)addressStatus;
                                    existingAddress.Name = name;
                                    existingAddress.Phone = phone;
                                    existingAddress.Notes = notes;
                                }
                            }
                            else
                            {
                                // A new address takes the row's status, type and contact details
                                // even when the row describes an apartment, so the parent address
                                // of a first apartment carries that apartment's details and the
                                // Apartment type.
                                var newAddress = new TerritoryAddress()
                                {
                                    ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                    TerritoryID = territory.ID,
                                    Status = (int)addressStatus,
                                    AddressType = (int)addressType,

                                    Number = addressNumber,
                                    Street = street,
                                    Suburb = city,
                                    PostalCode = postalCode,
                                    State = state,

                                    Name = name,
                                    Phone = phone,
                                    Notes = notes
                                };

                                log += "Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + ", Adding Address: " + newAddress.LogAddress + Environment.NewLine;

                                if (addressLatitude != 0.0 && addressLongitude != 0.0)
                                {
                                    newAddress.Latitude = addressLatitude;
                                    newAddress.Longitude = addressLongitude;
                                }

                                JWSchedulerDataObject.AddUpdateTerritoryAddress(newAddress, false, false);

                                // Worked case: rows for unit 1 and unit 2 at one street address;
                                // the first creates the address here plus apartment 1, the second
                                // finds that address in the lookup above and only adds apartment
                                // 2.
                                if (!string.IsNullOrWhiteSpace(unitNumber))
                                {
                                    log += "Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + ", Adding Apartment: " + unitNumber + "/" + newAddress.LogAddress + Environment.NewLine;

                                    var newApartment = new TerritoryAddressApartment()
                                    {
                                        ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                        TerritoryID = territory.ID,
                                        TerritoryAddressID = newAddress.ID,
                                        Number = unitNumber,
                                        Status = (int)addressStatus,
                                        Name = name,
                                        Phone = phone,
                                        Notes = notes
                                    };
                                    JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(newApartment, false, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // An IOException ends the import with this message; addresses added before it
                // remain.
                log += Environment.NewLine + "Import Territory Addresses from OTM - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // Any other exception is appended with its stack trace, and the remaining rows are
                // not imported.
                log += "ImportTerritoryAddressesFromOTM() Error" + Environment.NewLine + ex.ToString();
            }

            // The caller gets the log whether the loop finished or stopped on an exception.
            return log;
        }

        #endregion
    }
}
