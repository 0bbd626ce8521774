/*
 * Imports territories from a CSV file into the shared JWSchedulerDataObject and returns a
 * plain-text log of what happened to each row. Each record is parsed field by field into a new
 * Territory; on the way, any missing category or area is created on the data object. The finished
 * territory is then either merged into an existing territory (same ID, or same number, category
 * and suffix) or added as new. How many territories may be stored depends on the program status
 * and is checked before every row. Errors stop the loop, but rows already added stay on the data
 * object, and the error text is appended to the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JW_Scheduler.Models;
using ThinkGeo.Core;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.DataConnection
{
     static partial class DataImporterCSV
    {
        /// <summary>
        /// Reads every row of fileName and adds or updates territories, categories and areas on
        /// JWSchedulerDataObject. It returns the log text rather than throwing: an IOException adds
        /// a note to close the file, and any other exception adds its full text.
        /// </summary>
        public static string ImportTerritoriesFromCSV(string fileName, JWSchedulerDataObject JWSchedulerDataObject)
        {
            // The log starts with a header line holding today's date and the program and build
            // version constants; every later message is appended to this string.
            string outputText = DateTime.Now.ToString("yyyy-MM-dd") + " Import Territories from CSV - " + UI_Objects.ProgramConstants.PROGRAM_VERSION + " " + UI_Objects.ProgramConstants.BUILD_VERSION + Environment.NewLine;

            try
            {
                List<dynamic> records = HelperMethods.GetCSVRecords(fileName, false, false);
                // One-based row counter used only in the log lines; it is advanced at the bottom
                // of the loop, so the continue statements for the limit checks skip it.
                int recordCount = 1;
                foreach (dynamic record in records)
                {
                    outputText += "- Importing Record " + recordCount.ToString() + ": " + Environment.NewLine;

                    // Stays 0 when there is no number field, and int.TryParse also leaves 0 when
                    // the text is not a whole number, so both cases reach the "missing" branch
                    // below.
                    int territoryNumber = 0;

                    if (HelperMethods.HasProperty(record, "number"))
                        int.TryParse(record.number, out territoryNumber);

                    // Only positive numbers are imported; 0 or negative values are logged as
                    // missing.
                    if (territoryNumber > 0)
                    {
                        // Limits by status: Individual and CongregationBronze stop at 100
                        // territories, CongregationSilver at 500, and every other status at 1000.
                        // The check counts the whole list before any matching is done, so at 100
                        // territories under Bronze even a row that would only update an existing
                        // territory is refused.
                        if (JWSchedulerDataObject.ProgramStatus == UI_Objects.Enums.ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == UI_Objects.Enums.ProgramStatusTypes.CongregationBronze)
                        {
                            if (JWSchedulerDataObject.TerritoriesList.Count >= 100)
                            {
                                outputText += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories + Environment.NewLine;
                                continue;
                            }
                        }
                        else if (JWSchedulerDataObject.ProgramStatus == UI_Objects.Enums.ProgramStatusTypes.CongregationSilver)
                        {
                            if (JWSchedulerDataObject.TerritoriesList.Count >= 500)
                            {
                                outputText += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded500Territories + Environment.NewLine;
                                continue;
                            }
                        }
                        else
                        {
                            if (JWSchedulerDataObject.TerritoriesList.Count >= 1000)
                            {
                                outputText += " - Could not Import Territory. " + JWSchedulerDataObject.ProgramUI.FeatureExceeded1000Territories + Environment.NewLine;
                                continue;
                            }
                        }

                        int territoryCategoryID = 0;
                        int territoryID = 0;

                        // A positive territoryid both replaces the generated ID of the new
                        // territory and is used to find an existing territory to update.
                        if (HelperMethods.HasProperty(record, "territoryid"))
                            int.TryParse(record.territoryid, out territoryID);

                        string territoryCategory = "";

                        if (HelperMethods.HasProperty(record, "category"))
                            territoryCategory = record.category;

                        string territoryCategoryCode = "";
                        if (HelperMethods.HasProperty(record, "categorycode"))
                            territoryCategoryCode = record.categorycode;


                        // A category is resolved only when the row gives a name or a code;
                        // otherwise CategoryID stays 0.
                        if (!string.IsNullOrEmpty(territoryCategory) || !string.IsNullOrEmpty(territoryCategoryCode))
                        {
                            // The match is trimmed and case-insensitive. The category text is
                            // compared with both Code and Name, and the categorycode text only
                            // with Code; blank Codes or Names never match. For example, a category
                            // of " Rural" matches an existing category named "rural".
                            TerritoryCategory category = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => (!string.IsNullOrWhiteSpace(x.Code) && x.Code.Trim().ToLower() == territoryCategory.Trim().ToLower()) || (!string.IsNullOrWhiteSpace(x.Name) && x.Name.Trim().ToLower() == territoryCategory.Trim().ToLower()) || (!string.IsNullOrWhiteSpace(x.Code) && x.Code.Trim().ToLower() == territoryCategoryCode.Trim().ToLower()));
                            if (category != null)
                            {
                                territoryCategoryID = category.ID;
                            }
                            else
                            {
                                // No match, so a new category is created from the row's own name
                                // and code, and later rows with the same text will find it.
                                territoryCategoryID = JWSchedulerDataObject.TerritoryCategoriesNextID();
                                TerritoryCategory newTerritoryCategory = new TerritoryCategory
                                {
                                    ID = territoryCategoryID,
                                    Name = territoryCategory,
                                    Code = territoryCategoryCode
                                };

                                JWSchedulerDataObject.AddUpdateTerritoryCategory(newTerritoryCategory);
                                outputText += "  + Adding new Territory Category: " + territoryCategory + Environment.NewLine;
                            }
                        }

                        // The ID comes from TerritoriesNextID unless a territoryid was given; if
                        // an existing match is found later, this object only carries the values
                        // over.
                        Territory newTerritory = new Territory
                        {
                            ID = JWSchedulerDataObject.TerritoriesNextID(),
                            Number = territoryNumber,
                            CategoryID = territoryCategoryID
                        };

                        if (territoryID > 0)
                        {
                            newTerritory.ID = territoryID;
                        }

                        string territoryType = "";

                        // The type is compared case-insensitively, and several spellings are
                        // accepted; an unknown value leaves Type at its default.
                        if (HelperMethods.HasProperty(record, "type"))
                        {
                            
                            territoryType = record.type;
                            if (territoryType.ToUpper() == "INPERSON")
                            {
                                newTerritory.Type = UI_Objects.Enums.TerritoryTypes.InPerson;
                            }
                            else if (territoryType.ToUpper() == "PHONE" || territoryType.ToUpper() == "PHONEWITNESSING")
                            {
                                newTerritory.Type = UI_Objects.Enums.TerritoryTypes.Phone;
                            }
                            else if (territoryType.ToUpper() == "LETTER" || territoryType.ToUpper() == "LETTERWRITING")
                            {
                                newTerritory.Type = UI_Objects.Enums.TerritoryTypes.LetterWriting;
                            }
                            else if (territoryType.ToUpper() == "BUSINESS")
                            {
                                newTerritory.Type = UI_Objects.Enums.TerritoryTypes.Business;
                            }
                        }

                        // With no area field the lookup uses an empty name, so rows without areas
                        // share one area named "", and it is created the first time if it does not
                        // exist.
                        string area = "";
                        if (HelperMethods.HasProperty(record, "area"))
                            area = record.area;

                        // Area names are matched exactly, so unlike categories, case and spaces
                        // matter.
                        TerritoryArea territoryArea = JWSchedulerDataObject.TerritoryAreasList.FirstOrDefault(x => x.Name == area);
                        if (territoryArea != null)
                        {
                            newTerritory.AreaID = territoryArea.ID;
                        }
                        else
                        {
                            int newTerritoryAreaID = JWSchedulerDataObject.TerritoryAreasNextID();
                            JWSchedulerDataObject.AddUpdateTerritoryArea(new TerritoryArea
                            {
                                ID = newTerritoryAreaID,
                                Name = area
                            });
                            newTerritory.AreaID = newTerritoryAreaID;
                            outputText += " - Adding new Area: " + area + Environment.NewLine;
                        }

                        // When a row has several columns for one field, the later check wins:
                        // link1 beats link, customnotes1 beats notes1 and notes, and for
                        // CustomNotes2 the order of precedence is donotcalls, dncs, dnc,
                        // customnotes2, then notes2.
                        if (HelperMethods.HasProperty(record, "suffix"))
                            newTerritory.Suffix = record.suffix;

                        if (HelperMethods.HasProperty(record, "link"))
                            newTerritory.Link1 = record.link;

                        if (HelperMethods.HasProperty(record, "link1"))
                            newTerritory.Link1 = record.link1;

                        if (HelperMethods.HasProperty(record, "link2"))
                            newTerritory.Link2 = record.link2;

                        if (HelperMethods.HasProperty(record, "notes"))
                            newTerritory.CustomNotes1 = record.notes;

                        if (HelperMethods.HasProperty(record, "notes1"))
                            newTerritory.CustomNotes1 = record.notes1;

                        if (HelperMethods.HasProperty(record, "notes2"))
                            newTerritory.CustomNotes2 = record.notes2;

                        if (HelperMethods.HasProperty(record, "customnotes1"))
                            newTerritory.CustomNotes1 = record.customnotes1;

                        if (HelperMethods.HasProperty(record, "customnotes2"))
                            newTerritory.CustomNotes2 = record.customnotes2;

                        if (HelperMethods.HasProperty(record, "dnc"))
                            newTerritory.CustomNotes2 = record.dnc;

                        if (HelperMethods.HasProperty(record, "dncs"))
                            newTerritory.CustomNotes2 = record.dncs;

                        if (HelperMethods.HasProperty(record, "donotcalls"))
                            newTerritory.CustomNotes2 = record.donotcalls;

                        // Holds the message returned by the boundary helper; it is written to the
                        // log only after the add or update, and only if it is not blank.
                        string output = "";

                        //Save Boundary
                        if (HelperMethods.HasProperty(record, "boundary"))
                        {
                            string boundaryPoints = record.boundary;
                            if (!string.IsNullOrWhiteSpace(boundaryPoints))
                            {
                                // Only a non-blank boundary is passed on. The helper works on
                                // newTerritory, and any GeoJson or MapPolygon it leaves there is
                                // copied to an existing territory below.
                                output = HelperMethods.AddBoundaryfromCoordinates(newTerritory, boundaryPoints);
                            }
                        }


                        // A territory is matched either by the given ID or by the same number,
                        // category and suffix together, so the same number under another category
                        // or suffix becomes a separate territory.
                        Territory territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID || (x.Number == territoryNumber && x.CategoryID == territoryCategoryID && x.Suffix == newTerritory.Suffix));
                        if (territory != null)
                        {
                            outputText += "  - Existing Territory found. Updating Territory Number: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + Environment.NewLine;

                            // Number, category, suffix and area are always overwritten, with the
                            // values this row resolved.
                            territory.Number = territoryNumber;
                            territory.CategoryID = territoryCategoryID;
                            territory.Suffix = newTerritory.Suffix;
                            if (HelperMethods.HasProperty(record, "type")) territory.Type = newTerritory.Type;
                            if (HelperMethods.HasProperty(record, "type")) territory.Type = newTerritory.Type;
                            territory.AreaID = newTerritory.AreaID;
                            // Link and note fields are copied only when the row has one of their
                            // columns, so columns absent from the CSV keep the stored values.
                            if (HelperMethods.HasProperty(record, "link") || HelperMethods.HasProperty(record, "link1")) territory.Link1 = newTerritory.Link1;
                            if (HelperMethods.HasProperty(record, "link2")) territory.Link2 = newTerritory.Link2;
                            if (HelperMethods.HasProperty(record, "notes") || HelperMethods.HasProperty(record, "notes1") || HelperMethods.HasProperty(record, "customnotes1")) territory.CustomNotes1 = newTerritory.CustomNotes1;
                            if (HelperMethods.HasProperty(record, "notes2") || HelperMethods.HasProperty(record, "customnotes2") || HelperMethods.HasProperty(record, "dnc") || HelperMethods.HasProperty(record, "dncs") || HelperMethods.HasProperty(record, "donotcalls")) territory.CustomNotes2 = newTerritory.CustomNotes2;
                            if (HelperMethods.HasProperty(record, "type")) territory.Type = newTerritory.Type;

                            // Geometry is replaced only when the new value is non-blank, so a row
                            // without a usable boundary keeps the existing shape.
                            if (!string.IsNullOrWhiteSpace(newTerritory.GeoJson))
                            {
                                territory.GeoJson = newTerritory.GeoJson;
                            }
                            if (!string.IsNullOrWhiteSpace(newTerritory.MapPolygon))
                            {
                                territory.MapPolygon = newTerritory.MapPolygon;
                            }
                        }
                        else
                        {
                            outputText += "  - New Territory Imported! Territory Number: " + newTerritory.Number.ToString() + Environment.NewLine;
                            // AddUpdateTerritory stores the new territory, so later rows in this
                            // file can match it as an existing one.
                            JWSchedulerDataObject.AddUpdateTerritory(newTerritory);
                        }

                        if (!string.IsNullOrWhiteSpace(output))
                        {
                            outputText += "    - " + output;
                        }

                    }
                    else
                    {
                        // No territory, category or area is created for this row.
                        outputText += "  - Territory Number missing. Cannot import." + Environment.NewLine;
                    }

                    recordCount++;

                }
            }
            catch (IOException)
            {
                // Reached when the file cannot be read, typically because another program has it
                // open; the message asks the user to close it.
                outputText += Environment.NewLine + "DataImporterCSV - Import Territories - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes into the log, after the
                // lines for rows that were already imported.
                outputText += Environment.NewLine + "DataImporterCSV - Import Territories - ERROR" + Environment.NewLine + ex.ToString();
            }

            // The log is returned in every case, whether all rows were imported or the loop
            // stopped on an error.
            return outputText;
        }

    }
}
