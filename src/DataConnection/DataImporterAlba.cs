/*
 * Imports a list of dynamic records into the shared scheduler data object as territory addresses
 * and apartments, and returns a text log of what happened. Each record's optional fields are read
 * by name. The code then picks a target territory: the selected one, or one matched or created
 * from the record's ID, number, suffix and category code. It then adds a new address, adds an
 * apartment under an existing address, or updates an existing address, within the trial and
 * per-territory limits. Progress is published through ImportProgressText, and exceptions end the
 * loop and are written into the returned log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
    public static class DataImporterAlba
    {
        /// <summary>
        /// Every field read is guarded by HelperMethods.HasProperty, so records with missing
        /// columns still import with defaults. When selectedTerritory is null, each record is
        /// matched to a territory on its own, and new categories or territories may be created
        /// along the way.
        /// </summary>
        public static string ImportTerritoryAddressesFromAlba(List<dynamic> records, JWSchedulerDataObject JWSchedulerDataObject, Territory selectedTerritory)
        {
            // The log starts with a dated header and the program and build version constants;
            // every later step appends lines to this one string.
            var logMessage = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territory Addresses from Alba - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;

            if (selectedTerritory != null)
            {
                logMessage += "Selected Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(selectedTerritory.ID) + Environment.NewLine + Environment.NewLine;
            }
            else
            {
                logMessage += "No Territory Selected. Attempting to match Territory using Territory ID, Category and/or Territory Number..." + Environment.NewLine + Environment.NewLine;
            }

            try
            {
                // Clears the progress text before the loop so a value left from an earlier import
                // is not shown.
                JWSchedulerDataObject.ImportProgressText = "";

                int recordCounter = 1;
                foreach (var record in records)
                {
                    // Multiplying by 1.0 forces floating-point division, since integer division
                    // would show 0 until the last record. For example, record 3 of 8 gives 3.0 /
                    // 8.0 * 100 = 37.5 and shows "37.5%". The counter starts at 1, so the last
                    // record shows 100.0%, and an empty list never enters the loop, so nothing is
                    // divided by zero.
                    JWSchedulerDataObject.ImportProgressText = (((recordCounter * 1.0) / (records.Count * 1.0)) * 100.0).ToString("F1") + "%"; recordCounter++;

                    // The territory is reset to the selected one on every record, so a territory
                    // matched for one record does not carry over to the next.
                    var territory = selectedTerritory;
                    // Stays 0 when the field is absent or does not parse, because TryParse writes
                    // 0 on failure.
                    int territoryID = 0;

                    if (HelperMethods.HasProperty(record, "territory_id"))
                    {
                        int.TryParse(record.territory_id, out territoryID);
                    }

                    string categoryCode = ""; int territoryNumber = 0; string suffix = "";

                    if (HelperMethods.HasProperty(record, "territory_number"))
                    {
                        string number = record.territory_number;
                        // Only the first run of digits is used. For example, "NW-12A" gives 12,
                        // splitting on space and hyphen gives ["NW", "12A"], so the category is
                        // "NW", and the last character gives suffix "A". Plain "12" yields no
                        // category and no suffix. With no digits, Match.Value is empty, the parse
                        // fails and the number stays 0.
                        int.TryParse(Regex.Match(number, @"\d+").Value, out territoryNumber);
                        var codeArray = number.Split(new char[] { ' ', '-' });
                        if (codeArray.Length > 1)
                        {
                            categoryCode = codeArray[0];
                        }
                        // The suffix comes from the last character after upper-casing, so "12b"
                        // gives "B". Only A to F count. An empty string gives '\0' from
                        // LastOrDefault, so no suffix is set.
                        if (number.ToUpper().LastOrDefault() == 'A') { suffix = "A"; }
                        else if (number.ToUpper().LastOrDefault() == 'B') { suffix = "B"; }
                        else if (number.ToUpper().LastOrDefault() == 'C') { suffix = "C"; }
                        else if (number.ToUpper().LastOrDefault() == 'D') { suffix = "D"; }
                        else if (number.ToUpper().LastOrDefault() == 'E') { suffix = "E"; }
                        else if (number.ToUpper().LastOrDefault() == 'F') { suffix = "F"; }
                    }

                    // A number of 0 (missing, unparseable or literally zero) is replaced by a
                    // random value from 100 to 998, because Next(899) returns 0 to 898. This
                    // happens even when a territory was selected.
                    if (territoryNumber == 0)
                    {
                        territoryNumber = JWSchedulerDataObject.Random.Next(899) + 100;
                    }

                    var statusString = "";
                    // Status defaults to Available. Only the three do-not-call spellings and
                    // CUSTOM change it, compared case-insensitively by upper-casing, and any other
                    // text leaves it Available.
                    var status = TerritoryAddressStatusTypes.Available;

                    if (HelperMethods.HasProperty(record, "status"))
                    {
                        statusString = record.status;
                        if (statusString.ToUpper() == "DO NOT CALL" || statusString.ToUpper() == "DNC" || statusString.ToUpper() == "DONOTCALL") { status = TerritoryAddressStatusTypes.DoNotCall; }
                        else if (statusString.ToUpper() == "CUSTOM") { status = TerritoryAddressStatusTypes.Custom1; }
                    }


                    // Latitude and longitude stay 0.0 when absent or unparseable; 0.0 is later
                    // read as "no coordinate".
                    double latitude = 0.0;
                    if (HelperMethods.HasProperty(record, "latitude"))
                    {
                        double.TryParse(record.latitude, out latitude);
                    }

                    double longitude = 0.0;
                    if (HelperMethods.HasProperty(record, "longitude"))
                    {
                        double.TryParse(record.longitude, out longitude);
                    }


                    var apartmentNumber = "";
                    if (HelperMethods.HasProperty(record, "suite"))
                    {
                        apartmentNumber = record.suite;
                    }


                    var street = "";
                    if (HelperMethods.HasProperty(record, "address"))
                    {
                        street = record.address;
                    }


                    var city = "";
                    if (HelperMethods.HasProperty(record, "city"))
                    {
                        city = record.city;
                    }


                    var zip = "";
                    if (HelperMethods.HasProperty(record, "postal_code"))
                    {
                        zip = record.postal_code;
                    }


                    var state = "";
                    if (HelperMethods.HasProperty(record, "province"))
                    {
                        state = record.province;
                    }



                    var notes = "";
                    if (HelperMethods.HasProperty(record, "notes"))
                    {
                        notes = record.notes;
                    }
                    // A non-blank name is put in front of the notes with a space, so "Smith" with
                    // empty notes becomes "Smith " with a trailing space.
                    if (HelperMethods.HasProperty(record, "name") && !string.IsNullOrWhiteSpace(record.name))
                    {
                        notes = record.name + " " + notes;
                    }



                    // A street is the one required field. A skipped record still advanced the
                    // progress counter, and the log line does not identify which record it was.
                    if (string.IsNullOrWhiteSpace(street))
                    {
                        logMessage += " - Could not import Territory Address. Address not found." + Environment.NewLine;
                        continue;
                    }


                    // The ID is drawn here before it is known whether this object will be added.
                    // If the record turns out to update an existing address or only add an
                    // apartment to it, this object is discarded.
                    var territoryAddress = new TerritoryAddress()
                    {
                        ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                        Status = (int)status,
                        Street = street,
                        Suburb = city,
                        PostalCode = zip,
                        State = state,
                        Notes = notes
                    };

                    // Coordinates are copied only when both are non-zero, so a point lying exactly
                    // on the equator or the prime meridian is treated as missing.
                    if (latitude != 0.0 && longitude != 0.0)
                    {
                        territoryAddress.Latitude = latitude;
                        territoryAddress.Longitude = longitude;
                    }

                    // Matching and creation run only when no territory was selected for the
                    // import.
                    if (territory == null)
                    {
                        int territoryCategoryID = 0;

                        // An empty categoryCode still matches a category whose Code is the empty
                        // string, if one exists.
                        var territoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.Code == categoryCode);

                        if (territoryCategory != null)
                        {
                            territoryCategoryID = territoryCategory.ID;
                        }
                        else
                        {
                            // A category is created only for a non-blank code. Otherwise
                            // territoryCategoryID stays 0 and the territory is matched or created
                            // with category 0.
                            if (!string.IsNullOrWhiteSpace(categoryCode))
                            {
                                logMessage += " - Creating New Territory Category. Territory Category Code: " + categoryCode + Environment.NewLine;

                                var newTerritoryCategory = new TerritoryCategory()
                                {
                                    ID = JWSchedulerDataObject.TerritoryCategoriesNextID(),
                                    Code = categoryCode,
                                };
                                // The new category goes into TerritoryCategoriesList at once, so
                                // later records with the same code find it on the lookup above and
                                // do not create a duplicate.
                                JWSchedulerDataObject.AddUpdateTerritoryCategory(newTerritoryCategory, false);
                                territoryCategoryID = newTerritoryCategory.ID;
                            }
                        }


                        // A territory matches either by ID, or by number, suffix and category all
                        // together. FirstOrDefault returns the first hit in list order, so an ID
                        // match on one territory can win over a number match on another.
                        territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID || (x.Number == territoryNumber && x.Suffix == suffix && x.CategoryID == territoryCategoryID));

                        if (territory != null)
                        {
                            logMessage += " - Territory found by Territory ID or Number. Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(territory.ID) + Environment.NewLine;
                        }
                        else
                        {
                            logMessage += " - Territory with Territory ID or Number NOT FOUND. Territory Number: " + territoryNumber + Environment.NewLine;
                        }


                        if (territory == null)
                        {
                            logMessage += " - Creating New Territory. Territory Number: " + territoryNumber + ", Category ID: " + territoryCategoryID + Environment.NewLine;

                            // The created territory is added straight away, so later records with
                            // the same number, suffix and category are matched to it.
                            territory = new Territory()
                            {
                                ID = JWSchedulerDataObject.TerritoriesNextID(),
                                Number = territoryNumber,
                                Suffix = suffix,
                                CategoryID = territoryCategoryID
                            };
                            JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                        }
                    }

                    if (territory != null)
                    {
                        territoryAddress.TerritoryID = territory.ID;

                        // The trial limit counts every address in every territory, including those
                        // added earlier in this same import, and it applies whenever the status is
                        // not CongregationGold.
                        if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                        {
                            logMessage += "   - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold + Environment.NewLine;
                        }
                        else if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == territory.ID) > ProgramConstants.MAX_ADDRESSES_PER_TERRITORY)
                        {
                            // This check uses greater-than, so a territory holding exactly
                            // MAX_ADDRESSES_PER_TERRITORY addresses still accepts one more.
                            logMessage += "   - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimit + Environment.NewLine;
                        }
                        else if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == territory.ID)
                            + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == territory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
                        {
                            // The combined limit adds this territory's address count and its
                            // apartment count, and it also compares with greater-than.
                            logMessage += "   - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit + Environment.NewLine;
                        }
                        else
                        {
                            // A duplicate is found by exact, case-sensitive street and city within
                            // the same territory. Postal code and state are not compared.
                            var existingAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == territory.ID && x.Street == street && x.Suburb == city);
                            if (existingAddress != null)
                            {
                                if (!string.IsNullOrWhiteSpace(apartmentNumber))
                                {
                                    // An apartment is skipped when the same number already exists
                                    // under this address, so re-importing the same file does not
                                    // duplicate apartments.
                                    if (!JWSchedulerDataObject.TerritoryAddressApartments.Any(x => x.TerritoryAddressID == existingAddress.ID && x.Number == apartmentNumber))
                                    {
                                        logMessage += "   + Adding new Territory Address (Apartment Number): " + apartmentNumber + "/" + territoryAddress.LogAddress + " (Territory ID #" + territory.ID + ")" + Environment.NewLine;
                                        // Apartment IDs are drawn from the same
                                        // TerritoryAddressesNextID sequence as addresses.
                                        var newTerritoryAddress = new TerritoryAddressApartment()
                                        {
                                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                            TerritoryID = territory.ID,
                                            TerritoryAddressID = existingAddress.ID,
                                            Number = apartmentNumber,
                                            Status = (int)status,
                                            Date1 = territoryAddress.Date1,
                                            Notes = territoryAddress.Notes,
                                        };
                                        // Date1 and Notes are copied from the unsaved
                                        // territoryAddress object, so Date1 carries only that
                                        // object's initial value.
                                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(newTerritoryAddress, false, false);
                                    }
                                    else
                                    {
                                        logMessage += "   - Territory Address (Apartment Number) already exists. Not adding. " + apartmentNumber + "/" + territoryAddress.LogAddress + " (Territory ID #" + territory.ID + ")" + Environment.NewLine;
                                    }
                                    // The existing address is marked as an apartment building even
                                    // when the apartment itself was a duplicate and was not added.
                                    existingAddress.AddressType = (int)TerritoryAddressTypes.Apartment;
                                }
                                else
                                {
                                    // Without an apartment number, an update refreshes only the
                                    // coordinates (when both are non-zero) and the status. The
                                    // street, notes, postal code and state are left as they were.
                                    logMessage += "   - Updating existing address: " + existingAddress.ID + " (Territory ID #" + territory.ID + ")" + Environment.NewLine;

                                    if (latitude != 0.0 && longitude != 0.0)
                                    {
                                        existingAddress.Latitude = latitude;
                                        existingAddress.Longitude = longitude;
                                    }

                                    existingAddress.Status = (int)status;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(apartmentNumber))
                                {
                                    logMessage += "   + Adding new Territory Address (Apartment Number): " + apartmentNumber + "/" + territoryAddress.LogAddress + " (Territory ID #" + territory.ID + ")" + Environment.NewLine;

                                    // The apartment points at territoryAddress.ID before that
                                    // address is added below, so the parent is added right after
                                    // its first apartment.
                                    var newTerritoryAddress = new TerritoryAddressApartment()
                                    {
                                        ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                        TerritoryID = territory.ID,
                                        TerritoryAddressID = territoryAddress.ID,
                                        Number = apartmentNumber,
                                        Status = (int)status,
                                        Date1 = territoryAddress.Date1,
                                        Notes = territoryAddress.Notes,
                                    };
                                    JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(newTerritoryAddress, false, false);
                                    // The type is set before the add below, so the address is
                                    // stored as an apartment building.
                                    territoryAddress.AddressType = (int)TerritoryAddressTypes.Apartment;
                                }


                                // The building address is added in both cases, with or without an
                                // apartment.
                                logMessage += "   + Adding new Territory Address: " + territoryAddress.LogAddress + " (Territory ID #" + territory.ID + ")" + Environment.NewLine;
                                JWSchedulerDataObject.AddUpdateTerritoryAddress(territoryAddress, false, false);
                            }
                        }
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // Records handled before the exception stay applied, and the remaining records are
                // not processed. The message tells the user to close the CSV file.
                logMessage += Environment.NewLine + "DataImporterAlba - Import Territory Addresses - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // Any other exception also stops the loop, and its full text, including the stack
                // trace, is appended to the log.
                logMessage += Environment.NewLine + "DataImporterAlba - Import Territory Addresses - ERROR" +
                              Environment.NewLine + ex.ToString();
            }

            // The log is returned rather than displayed, so the caller decides how to show it.
            return logMessage;
        }

    }
}
