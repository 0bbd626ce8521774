/*
 * Converts rows that have already been read from a CSV into territory addresses and apartments in
 * the shared JWSchedulerDataObject, and returns a text log of what happened to each row. For each
 * row the method reads the optional columns into local values with defaults. It then works out
 * which territory the row belongs to: the selected territory, a match by ID or by category and
 * number, or a newly created one. Next it checks the plan and per-territory limits, and finally
 * updates a matching existing address or apartment, or adds new ones. Progress is published
 * through ImportProgressText while the loop runs. An exception stops the loop and is written into
 * the log, the log is still returned, and rows handled before the failure stay applied.
 */
using CsvHelper;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Timers;
using System.Windows.Documents;

namespace JW_Scheduler.DataConnection
{
    internal static partial class DataImporterCSV
    {
        /// <summary>
        /// The columns are read as dynamic properties under fixed lowercase names, and the results
        /// are written into JWSchedulerDataObject. Failures are reported through the returned log
        /// rather than thrown. selectedTerritory may be null. When it is set, every imported row is
        /// placed in that territory and the territory ID, category and number columns play no part
        /// in placement.
        /// </summary>
        public static string ImportTerritoryAddressesFromCSV(List<dynamic> records, JWSchedulerDataObject JWSchedulerDataObject, Territory selectedTerritory)
        {
            // The log header holds today's date in yyyy-MM-dd form plus the program and build
            // versions. Every later message is appended to this one string, so the log reads in
            // row order.
            string importLogs = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territory Addresses from CSV - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;

            // The header states which placement rule applies: all rows forced into one territory,
            // or each row matched by its own territory columns.
            if (selectedTerritory != null)
            {
                importLogs += "Selected Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(selectedTerritory.ID) + Environment.NewLine + Environment.NewLine;
            }
            else
            {
                importLogs += "No Territory Selected. Attempting to match Territory using Territory ID, Category and/or Territory Number, otherwise will create a New Territory." + Environment.NewLine + Environment.NewLine;
            }

            try
            {
                // Cleared before the loop so that text left over from an earlier import is not
                // shown while this one starts.
                JWSchedulerDataObject.ImportProgressText = "";

                int recordCount = 0;
                foreach (var record in records)
                {
                    // Progress is computed before recordCount is incremented, so it shows the
                    // share of rows already finished. With 200 rows, the first row shows 0.0% and
                    // the 51st row shows 50 / 200 × 100 = 25.0%. The F1 format gives one decimal
                    // place.
                    JWSchedulerDataObject.ImportProgressText = string.Format("{0:F1}", ((((double)recordCount) / (double)records.Count) * 100)) + "%";
                    recordCount++;

                    // Reset from selectedTerritory at the start of every row. A territory found or
                    // created for one row therefore never carries over to the next row when no
                    // territory was selected.
                    Territory csvRecordTerritory = selectedTerritory;

                    // HasProperty guards every column read because a row may lack any column, and
                    // a missing column keeps the default set just before the check. TryParse
                    // leaves 0 on text that is not an integer, so a bad ID acts exactly like no
                    // ID, and 0 skips the ID lookup further down.
                    int territoryID = 0;

                    if (HelperMethods.HasProperty(record, "territoryid"))
                    {
                        Int32.TryParse(record.territoryid, out territoryID);
                    }

                    // The category code and the category name are both kept because the category
                    // lookup further down accepts a match on either one.
                    string territoryCategoryCode = "";
                    if (HelperMethods.HasProperty(record, "categorycode"))
                    {
                        territoryCategoryCode = record.categorycode;
                    }

                    // When both the territorycategory and category columns exist,
                    // territorycategory is used.
                    string territoryCategoryName = "";
                    if (HelperMethods.HasProperty(record, "territorycategory"))
                    {
                        territoryCategoryName = record.territorycategory;
                    }
                    else if (HelperMethods.HasProperty(record, "category"))
                    {
                        territoryCategoryName = record.category;
                    }

                    // A territory number of 0 (missing or unparseable) still takes part in the
                    // number lookups. If no existing territory matches, though, it cannot create a
                    // numbered territory, and the row goes to the shared territory -1 instead.
                    int territoryNumber = 0;
                    if (HelperMethods.HasProperty(record, "territorynumber"))
                    {
                        Int32.TryParse(record.territorynumber, out territoryNumber);
                    }

                    // Type text is matched without regard to case. A missing column or an empty
                    // value gives House, and the four known words map to their types. Any other
                    // text, such as "Unit", becomes Other.
                    string csvAddressTypeString = "";
                    TerritoryAddressTypes csvAddressType = TerritoryAddressTypes.House;
                    if (HelperMethods.HasProperty(record, "type"))
                    {
                        csvAddressTypeString = record.type;

                        if (csvAddressTypeString.ToLower() == "house" || csvAddressTypeString == "")
                        {
                            csvAddressType = TerritoryAddressTypes.House;
                        }
                        else if (csvAddressTypeString.ToLower() == "apartment")
                        {
                            csvAddressType = TerritoryAddressTypes.Apartment;
                        }
                        else if (csvAddressTypeString.ToLower() == "business")
                        {
                            csvAddressType = TerritoryAddressTypes.Business;
                        }
                        else if (csvAddressTypeString.ToLower() == "street")
                        {
                            csvAddressType = TerritoryAddressTypes.Street;
                        }
                        else
                        {
                            csvAddressType = TerritoryAddressTypes.Other;
                        }
                    }

                    // Status text is compared in upper case, and both spaced and unspaced forms
                    // are accepted. For example, "dnc", "Do Not Call" and "donotcall" all give
                    // DoNotCall, and "Not Home" gives NotHome. A missing column or any
                    // unrecognised text leaves the status as Available.
                    string csvTerritoryAddressStatusTypeString = "";
                    TerritoryAddressStatusTypes csvTerritoryAddressStatusType = TerritoryAddressStatusTypes.Available;

                    if (HelperMethods.HasProperty(record, "status"))
                    {
                        csvTerritoryAddressStatusTypeString = record.status;

                        if (csvTerritoryAddressStatusTypeString.ToUpper() == "DO NOT CALL" || csvTerritoryAddressStatusTypeString.ToUpper() == "DNC" || csvTerritoryAddressStatusTypeString.ToUpper() == "DONOTCALL")
                        {
                            csvTerritoryAddressStatusType = TerritoryAddressStatusTypes.DoNotCall;
                        }
                        else if (csvTerritoryAddressStatusTypeString.ToUpper() == "AT HOME" || csvTerritoryAddressStatusTypeString.ToUpper() == "ATHOME")
                        {
                            csvTerritoryAddressStatusType = TerritoryAddressStatusTypes.Home;
                        }
                        else if (csvTerritoryAddressStatusTypeString.ToUpper() == "NOT HOME" || csvTerritoryAddressStatusTypeString.ToUpper() == "NOTHOME")
                        {
                            csvTerritoryAddressStatusType = TerritoryAddressStatusTypes.NotHome;
                        }
                        else if (csvTerritoryAddressStatusTypeString.ToUpper() == "CUSTOM1")
                        {
                            csvTerritoryAddressStatusType = TerritoryAddressStatusTypes.Custom1;
                        }
                        else if (csvTerritoryAddressStatusTypeString.ToUpper() == "CUSTOM2")
                        {
                            csvTerritoryAddressStatusType = TerritoryAddressStatusTypes.Custom2;
                        }
                        else if (csvTerritoryAddressStatusTypeString.ToUpper() == "CUSTOM3")
                        {
                            csvTerritoryAddressStatusType = TerritoryAddressStatusTypes.Custom3;
                        }
                    }

                    // Coordinates are parsed with the invariant culture, so a dot is the decimal
                    // separator whatever the machine's locale. A failed parse leaves 0, and a 0 in
                    // either coordinate later means the pair is not stored at all.
                    double latitude = 0;
                    if (HelperMethods.HasProperty(record, "latitude"))
                    {
                        Double.TryParse(record.latitude, NumberStyles.Any, CultureInfo.InvariantCulture, out latitude);
                    }

                    double longitude = 0;
                    if (HelperMethods.HasProperty(record, "longitude"))
                    {
                        Double.TryParse(record.longitude, NumberStyles.Any, CultureInfo.InvariantCulture, out longitude);
                    }
                    
                    // The apartment column is preferred over apartmentnumber. A nonblank value
                    // makes the row an apartment inside an address rather than a separate address
                    // of its own.
                    string apartmentNumber = "";
                    if (HelperMethods.HasProperty(record, "apartment"))
                    {
                        apartmentNumber = record.apartment;
                    }
                    else
                    {
                        if (HelperMethods.HasProperty(record, "apartmentnumber"))
                        {
                            apartmentNumber = record.apartmentnumber;
                        }
                    }
                    
                    // Number and street are also the keys used to find an existing address, so
                    // their exact text decides whether a row updates a record or adds one.
                    string addressNumber = "";
                    if (HelperMethods.HasProperty(record, "number"))
                    {
                        addressNumber = record.number;
                    }

                    string street = "";
                    if (HelperMethods.HasProperty(record, "street"))
                    {
                        street = record.street;
                    }

                    // The city column takes precedence over suburb; either one fills the address's
                    // Suburb field.
                    string suburb = "";
                    if (HelperMethods.HasProperty(record, "city"))
                    {
                        suburb = record.city;
                    }
                    else
                    {
                        if (HelperMethods.HasProperty(record, "suburb"))
                        {
                            suburb = record.suburb;
                        }
                    }

                    string postalCode = "";
                    if (HelperMethods.HasProperty(record, "postalcode"))
                    {
                        postalCode = record.postalcode;
                    }

                    string state = "";
                    if (HelperMethods.HasProperty(record, "state"))
                    {
                        state = record.state;
                    }

                    // Each date column is tried first with the user's ShortDateFormat setting
                    // under the invariant culture. A failed exact parse leaves the default
                    // DateTime, which triggers a second, looser TryParse in the current culture.
                    // If that also fails, the value stays default, and a default date is treated
                    // as absent everywhere below.
                    DateTime statusDate = new DateTime();
                    if (HelperMethods.HasProperty(record, "statusdate"))
                    {
                        DateTime.TryParseExact(record.statusdate, JWSchedulerDataObject.Settings.ShortDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out statusDate);

                        if (statusDate == new DateTime())
                        {
                            DateTime.TryParse(record.statusdate, out statusDate);
                        }
                    }

                    // The parsed date1 is used only when statusdate produced no date, as decided
                    // when Date1 is assigned further down.
                    DateTime date1 = new DateTime();
                    if (HelperMethods.HasProperty(record, "date1"))
                    {
                        DateTime.TryParseExact(record.date1, JWSchedulerDataObject.Settings.ShortDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date1);

                        if (date1 == new DateTime())
                        {
                            DateTime.TryParse(record.date1, out date1);
                        }
                    }

                    // date2 through date5 follow the same two-step parse and are copied one to one
                    // into Date2 through Date5 of a new address when set.
                    DateTime date2 = new DateTime();
                    if (HelperMethods.HasProperty(record, "date2"))
                    {
                        DateTime.TryParseExact(record.date2, JWSchedulerDataObject.Settings.ShortDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date2);

                        if (date2 == new DateTime())
                        {
                            DateTime.TryParse(record.date2, out date2);
                        }
                    }

                    DateTime date3 = new DateTime();
                    if (HelperMethods.HasProperty(record, "date3"))
                    {
                        DateTime.TryParseExact(record.date3, JWSchedulerDataObject.Settings.ShortDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date3);

                        if (date3 == new DateTime())
                        {
                            DateTime.TryParse(record.date3, out date3);
                        }
                    }

                    DateTime date4 = new DateTime();
                    if (HelperMethods.HasProperty(record, "date4"))
                    {
                        DateTime.TryParseExact(record.date4, JWSchedulerDataObject.Settings.ShortDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date4);

                        if (date4 == new DateTime())
                        {
                            DateTime.TryParse(record.date4, out date4);
                        }
                    }

                    DateTime date5 = new DateTime();
                    if (HelperMethods.HasProperty(record, "date5"))
                    {
                        DateTime.TryParseExact(record.date5, JWSchedulerDataObject.Settings.ShortDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date5);

                        if (date5 == new DateTime())
                        {
                            DateTime.TryParse(record.date5, out date5);
                        }
                    }

                    // Name, phone and notes also feed apartment records. Blank values never
                    // overwrite stored ones when an existing record is updated.
                    string name = "";
                    if (HelperMethods.HasProperty(record, "name"))
                    {
                        name = record.name;
                    }

                    // When both the phonenumber and phone columns exist, phonenumber is used.
                    string phone = "";
                    if (HelperMethods.HasProperty(record, "phonenumber"))
                    {
                        phone = record.phonenumber;
                    }
                    else
                    {
                        if (HelperMethods.HasProperty(record, "phone"))
                        {
                            phone = record.phone;
                        }
                    }

                    string notes = "";
                    if (HelperMethods.HasProperty(record, "notes"))
                    {
                        notes = record.notes;
                    }

                    // The language is matched by name, ignoring case, against the congregation's
                    // languages. An unknown or missing language leaves 0, which also means an
                    // update keeps the existing LanguageID.
                    int languageID = 0;
                    string languageString = "";
                    if (HelperMethods.HasProperty(record, "language"))
                    {
                        languageString = record.language;

                        Language csvLanguage = JWSchedulerDataObject.CongregationTerritory.Languages.FirstOrDefault(x => x.Name.ToLower() == languageString.ToLower());
                        if (csvLanguage != null)
                        {
                            languageID = csvLanguage.ID;
                        }
                    }

                    // A row needs at least a number or a street. Rows without either are logged
                    // and skipped before territory resolution, so they never create a territory.
                    if (string.IsNullOrWhiteSpace(addressNumber) && string.IsNullOrWhiteSpace(street))
                    {
                        importLogs += " - Could not import Territory Address. Number and Street not found." + Environment.NewLine;
                    }
                    else
                    {
                        // Built from the parsed values even when the row ends up updating an
                        // existing record. In that case it only carries Date1, Name, Phone and
                        // Notes, plus the text used by LogAddress. Its ID is drawn here, before
                        // territory resolution and the limit checks.
                        TerritoryAddress csvTerritoryAddress = new TerritoryAddress()
                        {
                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                            Status = (int)csvTerritoryAddressStatusType,
                            AddressType = (int)csvAddressType,
                            Number = addressNumber,
                            Street = street,
                            Suburb = suburb,
                            PostalCode = postalCode,
                            State = state,
                            Name = name,
                            Phone = phone,
                            Notes = notes,
                            LanguageID = languageID,
                        };

                        // Both values must be nonzero, so a row with only one coordinate, or with
                        // either value exactly 0, stores no position.
                        if (latitude != 0 && longitude != 0)
                        {
                            csvTerritoryAddress.Latitude = latitude;
                            csvTerritoryAddress.Longitude = longitude;
                        }

                        // statusdate takes precedence over date1. If a row parses both, Date1 gets
                        // the status date and the date1 column is dropped.
                        if (statusDate != new DateTime())
                        {
                            csvTerritoryAddress.Date1 = statusDate;
                        }
                        else
                        {
                            if (date1 != new DateTime())
                            {
                                csvTerritoryAddress.Date1 = date1;
                            }
                        }

                        if (date2 != new DateTime())
                        {
                            csvTerritoryAddress.Date2 = date2;
                        }

                        if (date3 != new DateTime())
                        {
                            csvTerritoryAddress.Date3 = date3;
                        }

                        if (date4 != new DateTime())
                        {
                            csvTerritoryAddress.Date4 = date4;
                        }

                        if (date5 != new DateTime())
                        {
                            csvTerritoryAddress.Date5 = date5;
                        }

                        // Territory resolution runs only when no territory was selected. The order
                        // is: by territory ID, then by category plus number, then by number alone,
                        // and finally a new territory.
                        if (csvRecordTerritory == null)
                        {
                            TerritoryCategory territoryCategory = null;
                            // An ID that matches nothing is logged, and resolution continues with
                            // the category and number. A territory found by ID leaves
                            // territoryCategory null, but that value is then no longer needed.
                            if (territoryID > 0)
                            {
                                csvRecordTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
                                if (csvRecordTerritory != null)
                                {
                                    importLogs += " - Territory found by Territory ID. Territory: " + JWSchedulerDataObject.GetTerritoryCategoryName(csvRecordTerritory.ID) + Environment.NewLine;
                                }
                                else
                                {
                                    importLogs += " - Territory with Territory ID " + territoryID + " NOT FOUND." + Environment.NewLine;
                                }
                            }

                            if (csvRecordTerritory == null)
                            {
                                // A category matches when its name equals a nonblank category name
                                // or its code equals a nonblank code, using case-sensitive
                                // equality. Blank columns never match, so a row with both blank
                                // gets no category.
                                territoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => (!string.IsNullOrWhiteSpace(territoryCategoryName) && x.Name == territoryCategoryName) || (!string.IsNullOrWhiteSpace(territoryCategoryCode) && x.Code == territoryCategoryCode));
                                if (territoryCategory != null)
                                {
                                    // With a category found, only a territory in that category
                                    // with the same number qualifies. Number 12 of another
                                    // category is not taken.
                                    Territory territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber && x.CategoryID == territoryCategory.ID);
                                    if (territory != null)
                                    {
                                        csvRecordTerritory = territory;
                                    }
                                    else
                                    {
                                        importLogs += " - Territory with Number: " + territoryNumber + " in Category: " + territoryCategoryName + " NOT FOUND." + Environment.NewLine;
                                    }
                                }
                                else
                                {
                                    // Without a category, the first territory with that number in
                                    // any category is taken.
                                    Territory territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber);
                                    if (territory != null)
                                    {
                                        csvRecordTerritory = territory;
                                    }
                                    else
                                    {
                                        importLogs += " - Territory with Number: " + territoryNumber + " with No Category NOT FOUND" + Environment.NewLine;
                                    }
                                }
                            }

                            if (csvRecordTerritory == null)
                            {
                                // When nothing matched, a positive number creates a new territory
                                // that carries the matched category, if any. A category that
                                // exists but has no territory with this number therefore gains a
                                // new one.
                                if(territoryNumber > 0)
                                {
                                    importLogs += " + Creating New Territory with Number: " + territoryNumber + Environment.NewLine;
                                    csvRecordTerritory = new Territory() { ID = JWSchedulerDataObject.TerritoriesNextID(), Number = territoryNumber };
                                    if (territoryCategory != null)
                                    {
                                        csvRecordTerritory.CategoryID = territoryCategory.ID;
                                    }
                                    JWSchedulerDataObject.AddUpdateTerritory(csvRecordTerritory);
                                }
                                else
                                {
                                    // Rows without a usable number collect in one shared territory
                                    // numbered -1, which is created the first time it is needed.
                                    csvRecordTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == -1);
                                    if (csvRecordTerritory != null)
                                    {
                                        importLogs += " Adding to Territory Number -1 (No Number found in CSV)" + Environment.NewLine;
                                    }
                                    else
                                    {
                                        importLogs += " + Creating New Territory with Number -1 (No Number found in CSV)" + Environment.NewLine;
                                        csvRecordTerritory = new Territory() { ID = JWSchedulerDataObject.TerritoriesNextID(), Number = -1 };
                                        JWSchedulerDataObject.AddUpdateTerritory(csvRecordTerritory);
                                    }
                                }
                            }
                        }

                        // The address is linked to the resolved territory before the limit checks.
                        // A row refused by those checks is logged and never added.
                        if (csvRecordTerritory != null)
                        {
                            csvTerritoryAddress.TerritoryID = csvRecordTerritory.ID;

                            // The limit checks run in order, and the first one that applies logs
                            // its message and skips the row. Any status other than
                            // CongregationGold is refused once the total address count reaches
                            // TRIAL_PERIOD_MAX_ADDRESSES, with FreeTrial getting its own message.
                            // After that, the territory's address count and then its addresses
                            // plus apartments are compared against their maximums.
                            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.FreeTrial && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                            {
                                importLogs += " - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimitFreeTrial + Environment.NewLine;
                            }
                            else if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
                            {
                                importLogs += " - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold + Environment.NewLine;
                            }
                            else if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == csvRecordTerritory.ID) > ProgramConstants.MAX_ADDRESSES_PER_TERRITORY)
                            {
                                importLogs += " - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimit + Environment.NewLine;
                            }
                            else if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == csvRecordTerritory.ID) + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == csvRecordTerritory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
                            {
                                importLogs += " - Could not import Territory Address: " + JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit + Environment.NewLine;
                            }
                            else
                            {
                                // An existing address matches on territory, Number and Street
                                // using exact, case-sensitive string equality. "Main St" and "main
                                // st" are therefore different addresses, and the second would be
                                // added as new.
                                TerritoryAddress existingAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == csvRecordTerritory.ID && x.Number == addressNumber && x.Street == street);

                                if (existingAddress != null)
                                {
                                    // With an apartment number, the row describes a unit of the
                                    // existing address. The parent is switched to Apartment type,
                                    // and only the apartment record takes the row's values; the
                                    // parent's other fields are left as they are.
                                    if (!string.IsNullOrWhiteSpace(apartmentNumber))
                                    {
                                        existingAddress.AddressType = (int)TerritoryAddressTypes.Apartment;

                                        TerritoryAddressApartment existingAddressApartment = JWSchedulerDataObject.TerritoryAddressApartments.FirstOrDefault(x => x.TerritoryAddressID == existingAddress.ID && x.Number == apartmentNumber);
                                        // An apartment is matched by its parent address ID and
                                        // exact apartment number. Its status is always
                                        // overwritten, while Date1, Name, Phone and Notes change
                                        // only when the row supplied them, so blank cells keep the
                                        // stored values.
                                        if (existingAddressApartment != null)
                                        {
                                            importLogs += " - Updating existing Address (Apartment): " + apartmentNumber + "/" + csvTerritoryAddress.LogAddress + " (Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(csvRecordTerritory.ID) + ", Territory ID: #" + csvRecordTerritory.ID + ")" + Environment.NewLine;

                                            existingAddressApartment.Status = (int)csvTerritoryAddressStatusType;
                                            if (csvTerritoryAddress.Date1 != new DateTime())
                                            {
                                                existingAddressApartment.Date1 = csvTerritoryAddress.Date1;
                                            }
                                            if (!string.IsNullOrWhiteSpace(csvTerritoryAddress.Name))
                                            {
                                                existingAddressApartment.Name = csvTerritoryAddress.Name;
                                            }
                                            if (!string.IsNullOrWhiteSpace(csvTerritoryAddress.Phone))
                                            {
                                                existingAddressApartment.Phone = csvTerritoryAddress.Phone;
                                            }
                                            if (!string.IsNullOrWhiteSpace(csvTerritoryAddress.Notes))
                                            {
                                                existingAddressApartment.Notes = csvTerritoryAddress.Notes;
                                            }
                                        }
                                        else
                                        {
                                            importLogs += " + Adding new Territory Address (Apartment Number): " + apartmentNumber + "/" + csvTerritoryAddress.LogAddress + " (Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(csvRecordTerritory.ID) + ", Territory ID: #" + csvRecordTerritory.ID + ")" + Environment.NewLine;

                                            // A new unit under the existing address takes its ID
                                            // from TerritoryAddressesNextID and points at the
                                            // existing address through TerritoryAddressID. It also
                                            // records the territory ID so the per-territory
                                            // apartment counts above include it.
                                            TerritoryAddressApartment csvNewAddressApartment = new TerritoryAddressApartment()
                                            {
                                                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                                TerritoryID = csvRecordTerritory.ID,
                                                TerritoryAddressID = existingAddress.ID,
                                                Number = apartmentNumber,
                                                Status = (int)csvTerritoryAddressStatusType,
                                                Date1 = csvTerritoryAddress.Date1,
                                                Name = csvTerritoryAddress.Name,
                                                Phone = csvTerritoryAddress.Phone,
                                                Notes = csvTerritoryAddress.Notes,
                                                LanguageID = languageID,
                                            };
                                            JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(csvNewAddressApartment, false, false);
                                        }
                                    }
                                    else
                                    {
                                        // Without an apartment number, the row updates the address
                                        // itself. Type and status are always replaced with the
                                        // row's values, which are House and Available when those
                                        // columns are missing. Coordinates, suburb, postal code,
                                        // state, Date1, contact fields and language change only
                                        // when the row has a value.
                                        importLogs += " - Updating existing address: " + existingAddress.ID + " (Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(csvRecordTerritory.ID) + ", Territory ID: #" + csvRecordTerritory.ID + ")" + Environment.NewLine;

                                        if (latitude != 0 && longitude != 0)
                                        {
                                            existingAddress.Latitude = latitude;
                                            existingAddress.Longitude = longitude;
                                        }

                                        existingAddress.AddressType = (int)csvAddressType;
                                        existingAddress.Status = (int)csvTerritoryAddressStatusType;
                                        if (!string.IsNullOrWhiteSpace(suburb))
                                        {
                                            existingAddress.Suburb = suburb;
                                        }
                                        if (!string.IsNullOrWhiteSpace(postalCode))
                                        {
                                            existingAddress.PostalCode = postalCode;
                                        }
                                        if (!string.IsNullOrWhiteSpace(state))
                                        {
                                            existingAddress.State = state;
                                        }
                                        if (csvTerritoryAddress.Date1 != new DateTime())
                                        {
                                            existingAddress.Date1 = csvTerritoryAddress.Date1;
                                        }
                                        if (!string.IsNullOrWhiteSpace(csvTerritoryAddress.Name))
                                        {
                                            existingAddress.Name = csvTerritoryAddress.Name;
                                        }
                                        if (!string.IsNullOrWhiteSpace(csvTerritoryAddress.Phone))
                                        {
                                            existingAddress.Phone = csvTerritoryAddress.Phone;
                                        }
                                        if (!string.IsNullOrWhiteSpace(csvTerritoryAddress.Notes))
                                        {
                                            existingAddress.Notes = csvTerritoryAddress.Notes;
                                        }
                                        if (languageID > 0)
                                        {
                                            existingAddress.LanguageID = languageID;
                                        }
                                    }
                                }
                                else
                                {
                                    // With no matching address, a new one is added. If the row has
                                    // an apartment number, an apartment pointing at the new
                                    // address's ID is created first, and the address is switched
                                    // to Apartment type before it is saved.
                                    importLogs += " + Adding new Territory Address: " + csvTerritoryAddress.LogAddress + " (Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(csvRecordTerritory.ID) + ", Territory ID: #" + csvRecordTerritory.ID + ")" + Environment.NewLine;

                                    if (!string.IsNullOrWhiteSpace(apartmentNumber))
                                    {
                                        importLogs += " + Adding new Territory Address (Apartment Number): " + apartmentNumber + "/" + csvTerritoryAddress.LogAddress + " (Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(csvRecordTerritory.ID) + ", Territory ID: #" + csvRecordTerritory.ID + ")" + Environment.NewLine;

                                        TerritoryAddressApartment csvNewAddressApartment = new TerritoryAddressApartment()
                                        {
                                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                            TerritoryID = csvRecordTerritory.ID,
                                            TerritoryAddressID = csvTerritoryAddress.ID,
                                            Number = apartmentNumber,
                                            Status = (int)csvTerritoryAddressStatusType,
                                            Date1 = csvTerritoryAddress.Date1,
                                            Name = csvTerritoryAddress.Name,
                                            Phone = csvTerritoryAddress.Phone,
                                            Notes = csvTerritoryAddress.Notes,
                                            LanguageID = languageID,
                                        };
                                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(csvNewAddressApartment, false, false);

                                        csvTerritoryAddress.AddressType = (int)TerritoryAddressTypes.Apartment;
                                    }

                                    // The address is added after its type may have been changed to
                                    // Apartment, so it is stored with the final type.
                                    JWSchedulerDataObject.AddUpdateTerritoryAddress(csvTerritoryAddress, false, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (IOException)
            {
                // Either catch ends the loop. Rows processed before the failure stay applied, and
                // the remaining rows are not imported.
                importLogs += Environment.NewLine + "DataImporterCSV - Import Territory Addresses - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // The full exception text, including its stack trace, goes into the log instead of
                // being rethrown, so the caller receives it as part of the returned log.
                importLogs += Environment.NewLine + "DataImporterCSV - Import Territory Addresses - ERROR" + Environment.NewLine + ex.ToString();
            }

            // The log is returned whether every row was handled or the loop stopped on an
            // exception.
            return importLogs;
        }
    }
}
