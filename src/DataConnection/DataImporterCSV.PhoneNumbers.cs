/*
 * Builds a text log while importing phone-number rows from parsed CSV records into the scheduler
 * data, adding each number as a territory address. The log starts with the date and program
 * version. The selected territory is then checked: a non-phone territory stops the import at once,
 * and having no selected territory switches every row into matching mode. For each record,
 * optional columns are read by name through HelperMethods.HasProperty, plan and size limits are
 * tested, and a territory is resolved by ID, then by category plus number, then by number alone,
 * and created when nothing matches. Progress is published through ImportProgressText, and
 * exceptions raised inside the loop are caught and appended to the log rather than thrown.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    static partial class DataImporterCSV
    {
        /// <summary>
        /// records holds dynamic rows whose lower-case member names act as column headers, and
        /// selectedTerritory may be null. The returned log is the only report of which rows were
        /// imported or skipped.
        /// </summary>
        public static string ImportPhoneNumbersFromCSV(List<dynamic> records, JWSchedulerDataObject JWSchedulerDataObject, Territory selectedTerritory)
        {
            string result = DateTime.Now.ToString("yyyy-MM-dd") + " Import Phone Numbers from CSV - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;
            // A selected territory receives every row. Only phone-witnessing territories are
            // accepted, and the early return happens before any record is read.
            if (selectedTerritory != null)
            {
                if (selectedTerritory.Type == TerritoryTypes.Phone)
                {
                    result += "Selected Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(selectedTerritory.ID) + Environment.NewLine + Environment.NewLine;
                }
                else
                {
                    result += "Selected Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(selectedTerritory.ID) + Environment.NewLine + Environment.NewLine + "Error: Not a Phone Witnessing Territory. Cannot Import into this territory.";
                    return result;
                }
            }
            else
            {
                result += "No Territory Selected. Attempting to match Territory using Territory ID, Category and/or Territory Number, otherwise will create a New Territory." + Environment.NewLine + Environment.NewLine;
            }

            try
            {
                // Cleared so that a figure from an earlier import does not show before the first
                // record is processed.
                JWSchedulerDataObject.ImportProgressText = "";
                int currentProcess = 0;
                foreach (var record in records)
                {
                    // The percentage is computed before the counter is incremented, so it reports
                    // rows already finished. With 4 records the values are 0.0%, 25.0%, 50.0% and
                    // 75.0%, and this loop never writes 100%.
                    JWSchedulerDataObject.ImportProgressText = string.Format("{0:F1}", (double)currentProcess / (double)records.Count * 100) + "%";
                    currentProcess++;

                    string phoneNumberName = "";
                    // Every column is optional. A missing column leaves an empty string instead of
                    // failing on dynamic member access.
                    if (HelperMethods.HasProperty(record, "name"))
                    {
                        phoneNumberName = record.name;
                    }

                    string phoneNumberPhone = "";
                    // When both columns exist, 'phone' is used rather than 'phonenumber'.
                    if (HelperMethods.HasProperty(record, "phone"))
                    {
                        phoneNumberPhone = record.phone;
                    }
                    else if (HelperMethods.HasProperty(record, "phonenumber"))
                    {
                        phoneNumberPhone = record.phonenumber;
                    }

                    string phoneNumberSuburb = "";
                    // When both columns exist, 'city' is used rather than 'suburb'; either value
                    // is stored as Suburb.
                    if (HelperMethods.HasProperty(record, "city"))
                    {
                        phoneNumberSuburb = record.city;
                    }
                    else if (HelperMethods.HasProperty(record, "suburb"))
                    {
                        phoneNumberSuburb = record.suburb;
                    }

                    // Limits are tested in order, and the first one that matches skips the row
                    // with a message. The first two tests count addresses across all territories
                    // against the trial cap, so once that cap is reached every later row in this
                    // import is skipped as well.
                    if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.FreeTrial && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                    {
                        result += " - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimitFreeTrial + Environment.NewLine;
                    }
                    else if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                    {
                        result += " - Could not import Phone Number: " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold + Environment.NewLine;
                    }
                    else if (selectedTerritory != null && JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == selectedTerritory.ID) > ProgramConstants.MAX_ADDRESSES_PER_TERRITORY)
                    {
                        result += " - Could not import Phone Number: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimit + Environment.NewLine;
                    }
                    else if (selectedTerritory != null && JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == selectedTerritory.ID) + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == selectedTerritory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
                    {
                        result += " - Could not import Phone Number: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit + Environment.NewLine;
                    }
                    else if (!string.IsNullOrWhiteSpace(phoneNumberPhone))
                    {
                        Territory territory = selectedTerritory;

                        // A failed TryParse leaves 0, which the checks below treat as no ID. For
                        // territoryNumber, 0 leads to the catch-all -1 territory when no match is
                        // found.
                        int territoryID = 0;
                        if (HelperMethods.HasProperty(record, "territoryid"))
                            int.TryParse(record.territoryid, out territoryID);

                        string territoryCategoryCode = "";
                        if (HelperMethods.HasProperty(record, "categorycode"))
                            territoryCategoryCode = record.categorycode;

                        string territoryCategoryName = "";
                        if (HelperMethods.HasProperty(record, "territorycategory"))
                            territoryCategoryName = record.territorycategory;
                        else if (HelperMethods.HasProperty(record, "category"))
                            territoryCategoryName = record.category;

                        int territoryNumber = 0;
                        if (HelperMethods.HasProperty(record, "territorynumber"))
                            int.TryParse(record.territorynumber, out territoryNumber);

                        TerritoryCategory existingCategory = null;
                        // Matching runs only without a selected territory. It is resolved
                        // separately for each row, so different rows can land in different
                        // territories.
                        if (territory == null)
                        {
                            // An ID that names a non-phone territory keeps that territory but logs
                            // NOT FOUND. The category steps are then skipped, and the row is
                            // rejected at the type check further down.
                            if (territoryID > 0)
                            {
                                territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
                                if (territory != null && territory.Type == TerritoryTypes.Phone)
                                    result += " - Territory found by Territory ID. Territory: " + JWSchedulerDataObject.GetTerritoryCategoryName(territory.ID) + Environment.NewLine;
                                else
                                    result += " - Territory with Territory ID " + territoryID + " NOT FOUND." + Environment.NewLine;
                            }

                            if (territory == null)
                            {
                                // A category matches by name or by code, whichever of those
                                // columns is non-blank. Blank values never match, so a row with
                                // neither column gets null here.
                                existingCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => (!string.IsNullOrWhiteSpace(territoryCategoryName) && x.Name == territoryCategoryName) || (!string.IsNullOrWhiteSpace(territoryCategoryCode) && x.Code == territoryCategoryCode));
                                if (existingCategory != null)
                                {
                                    // Inside the found category only the number is compared. The
                                    // territory type is not checked here, so a non-phone match is
                                    // rejected later.
                                    var existingTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber && x.CategoryID == existingCategory.ID);
                                    if (existingTerritory != null)
                                        territory = existingTerritory;
                                    else
                                        result += " - Territory with Number: " + territoryNumber + " in Category: " + territoryCategoryName + " NOT FOUND." + Environment.NewLine;
                                }
                                else
                                {
                                    // Without a category, any phone territory with the same number
                                    // matches, whatever category it belongs to.
                                    var existingTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber && x.Type == TerritoryTypes.Phone);
                                    if (existingTerritory != null)
                                        territory = existingTerritory;
                                    else
                                        result += " - Territory with Number: " + territoryNumber + " with No Category NOT FOUND" + Environment.NewLine;
                                }
                            }

                            if (territory == null)
                            {
                                // Create Territory if Still Cannot Find Territory
                                if (territoryNumber > 0)
                                {
                                    // A new territory takes the matched category's ID when a
                                    // category was found, and 0 otherwise.
                                    result += " + Creating New Territory with Number: " + territoryNumber + Environment.NewLine;
                                    territory = new Territory()
                                    {
                                        ID = JWSchedulerDataObject.TerritoriesNextID(),
                                        Number = territoryNumber,
                                        CategoryID = existingCategory != null ? existingCategory.ID : 0,
                                        Type = TerritoryTypes.Phone
                                    };
                                    JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                                }
                                else
                                {
                                    // Rows without a usable number share one catch-all territory
                                    // numbered -1. That territory is looked up regardless of type
                                    // or category, so if it is not a phone territory the row is
                                    // rejected at the type check.
                                    territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == -1);
                                    if (territory != null)
                                    {
                                        result += " Adding to Territory Number -1 (No Number found in CSV)" + Environment.NewLine;
                                    }
                                    else
                                    {
                                        result += " + Creating New Territory with Number -1 (No Number found in CSV)" + Environment.NewLine;
                                        territory = new Territory()
                                        {
                                            ID = JWSchedulerDataObject.TerritoriesNextID(),
                                            Number = -1,
                                            Type = TerritoryTypes.Phone
                                        };
                                        JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                                    }
                                }
                            }
                        }

                        // Every path above leaves territory set, either found or newly created.
                        // The else-if below therefore only handles the wrong-type case.
                        if (territory != null && territory.Type == TerritoryTypes.Phone)
                        {
                            // A fresh address ID is taken for each imported row, linked to the
                            // resolved territory's ID.
                            TerritoryAddress newTerritoryAddress = new TerritoryAddress()
                            {
                                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                TerritoryID = territory.ID,
                                Phone = phoneNumberPhone,
                                Name = phoneNumberName,
                                Suburb = phoneNumberSuburb
                            };
                            result += " + Adding new Phone Number: " + phoneNumberPhone + Environment.NewLine;
                            JWSchedulerDataObject.AddUpdateTerritoryAddress(newTerritoryAddress, false, false);
                        }
                        else if (territory != null)
                        {
                            result += " - Error: Not a Phone Witnessing territory. Cannot Import.";
                        }
                    }
                    else
                    {
                        result += " - Could not import Phone Number: " + phoneNumberPhone + ". Phone Number not found." + Environment.NewLine;
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // An IOException is reported as the CSV file being open. Rows handled before the
                // failure are not undone.
                result += Environment.NewLine + "DataImporterCSV - Import Phone Numbers - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // Any other exception ends the loop and appends its full text. The partial log is
                // still returned to the caller.
                result += Environment.NewLine + "DataImporterCSV - Import Phone Numbers - ERROR" + Environment.NewLine + ex.ToString();
            }
            return result;
        }
    }
}
