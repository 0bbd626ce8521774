/*
 * Reads a CSV export row by row and turns each row into a territory assignment in the shared data
 * object. The row's territory code is split into a number and a letter category. The matching
 * category and territory are found or created first, then an assignment is built from the checkout
 * and checkin dates and the publisher's name. The method returns a text log of what it created or
 * skipped. Exceptions stop the import and are appended to that log instead of being thrown.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.DataConnection
{
    public static class DataImporterTerritoryAssistant
    {
        /// <summary>
        /// dateFormat is passed unchanged to GetDateFromString for both the checkout and checkin
        /// columns. The returned log starts with a dated header line and then gains one or more
        /// lines per row.
        /// </summary>
        public static string ImportTerritoryAddressesFromTerritoryAssistant(string fileName, JWSchedulerDataObject JWSchedulerDataObject, string dateFormat)
        {
            string log = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territories from Territory Assistant - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;

            try
            {
                foreach (var record in HelperMethods.GetCSVRecords(fileName, false, false))
                {
                    int territoryNumber = 0; string categoryCode = "";
                    if (HelperMethods.HasProperty(record, "territorynumber"))
                    {
                        string territoryCode = record.territorynumber;
                        // The number comes from the first run of digits and the category from
                        // every letter in the code: "12A" gives 12 and "A", and "A12B" gives 12
                        // and "AB". A code with no digits yields an empty match, so TryParse fails
                        // and the number stays 0.
                        int.TryParse(Regex.Match(territoryCode, @"\d+").Value, out territoryNumber);
                        categoryCode = new string(territoryCode.Where(char.IsLetter).ToArray());
                    }

                    string suffix = "";
                    if (HelperMethods.HasProperty(record, "suffix"))
                        suffix = record.suffix;

                    // A number of 0 comes from a missing territorynumber column, an unparsable
                    // code or a literal zero. The row is skipped with nothing created.
                    if (territoryNumber == 0)
                    {
                        log += " - Could not import Territory. Territory Number  not found." + Environment.NewLine;
                        continue;
                    }

                    Territory territory = null;
                    // The empty-code check inside the predicate stops a row with no letters from
                    // matching any category. Such rows fall through to the uncategorised branch. A
                    // category matches if the letters equal either its Name or its Code.
                    var existingCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => !string.IsNullOrWhiteSpace(categoryCode) && (x.Name == categoryCode || x.Code == categoryCode));
                    if (existingCategory != null)
                    {
                        // A territory is identified by number, suffix and category together, so 12
                        // with suffix "a" and plain 12 are different territories.
                        territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber && x.Suffix == suffix && x.CategoryID == existingCategory.ID);
                        if (territory == null)
                        {
                            log += " - Territory not found. Creating new Territory: " + territoryNumber.ToString() + Environment.NewLine;
                            territory = new Territory { ID = JWSchedulerDataObject.TerritoriesNextID(), CategoryID = existingCategory.ID, Number = territoryNumber, Suffix = suffix };
                            JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(categoryCode))
                    {
                        // The letters become both Name and Code of the new category. Its territory
                        // is created without a lookup, since a brand-new category has no
                        // territories yet.
                        log += " - Territory Category not found. Creating new Territory Category: " + categoryCode + Environment.NewLine;
                        TerritoryCategory category = new TerritoryCategory { ID = JWSchedulerDataObject.TerritoryCategoriesNextID(), Name = categoryCode, Code = categoryCode };
                        JWSchedulerDataObject.AddUpdateTerritoryCategory(category, false);

                        log += " - Territory not found. Creating new Territory: " + territoryNumber.ToString() + Environment.NewLine;
                        territory = new Territory { ID = JWSchedulerDataObject.TerritoriesNextID(), CategoryID = category.ID, Number = territoryNumber, Suffix = suffix };
                        JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                    }
                    else
                    {
                        // CategoryID 0 stands for territories with no category.
                        territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber && x.Suffix == suffix && x.CategoryID == 0);
                        if (territory == null)
                        {
                            log += " - Territory not found. Creating new Territory: " + territoryNumber.ToString() + Environment.NewLine;
                            territory = new Territory
                            {
                                ID = JWSchedulerDataObject.TerritoriesNextID(),
                                Number = territoryNumber, Suffix = suffix
                            };
                            JWSchedulerDataObject.AddUpdateTerritory(territory, false);
                        }
                    }

                    string name = "";
                    if (HelperMethods.HasProperty(record, "name"))
                        name = record.name;

                    // The default DateTime value means "no date" throughout the rest of the loop.
                    // Only Item1 of the parsed result is used.
                    DateTime dateAssigned = new DateTime();
                    if (HelperMethods.HasProperty(record, "checkout"))
                    {
                        var checkOutDateAndNameAssigned = HelperMethods.GetDateFromString((string)record.checkout, dateFormat);
                        dateAssigned = checkOutDateAndNameAssigned.Item1;
                    }

                    DateTime dateCompleted = new DateTime();
                    if (HelperMethods.HasProperty(record, "checkin"))
                    {
                        var checkInDateAndName = HelperMethods.GetDateFromString((string)record.checkin, dateFormat);
                        dateCompleted = checkInDateAndName.Item1;
                    }

                    // Rows with neither date are dropped here, after their territory and category
                    // have already been created above.
                    if(dateAssigned == new DateTime() && dateCompleted == new DateTime())
                    {
                        continue;
                    }

                    int personID = 0;
                    // The name match ignores case by lowercasing both sides, and the first
                    // matching person wins. A row with no name column compares against an empty
                    // string.
                    var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.DisplayName.ToLower() == name.ToLower());
                    if (person != null) { personID = person.PersonID; }

                    log += "   - Importing Territory Assignment for " + territoryNumber.ToString() + Environment.NewLine;
                    // A missing checkin date becomes a null DateCompleted. An unmatched name
                    // leaves PublisherID at 0, and the assignment is still saved with that value.
                    TerritoryAssignment TerritoryAssignment = new TerritoryAssignment
                    {
                        ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(),
                        TerritoryID = territory.ID,
                        DateAssigned = dateAssigned,
                        DateCompleted = dateCompleted == new DateTime() ? null : dateCompleted,
                        PublisherID = personID
                    };

                    if (personID == 0)
                    {
                        log += "     - Could not add Publisher. No publisher found with DisplayName: " + name + Environment.NewLine;
                    }

                    JWSchedulerDataObject.AddUpdateTerritoryAssignment(TerritoryAssignment, false, false);
                }
            }
            catch (System.IO.IOException)
            {
                // IOException is caught ahead of the general handler so it gets its own message.
                // Rows processed before any exception are not undone.
                log += Environment.NewLine + "DataImporterTerritoryAssistant - Import Territory Addresses - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                log += Environment.NewLine + "DataImporterTerritoryAssistant - Import Territory Addresses - ERROR" + Environment.NewLine + ex.ToString();
            }

            return log;
        }
    }
}
