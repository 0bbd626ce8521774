/*
 * Builds a printable address list for territories by filling a Word template with Spire.Doc. It
 * produces either one combined document or one file per territory for the person it was last
 * assigned to. Save loads the template and replaces its header placeholders with language strings
 * and territory details. It then writes one table row per matching address or apartment and
 * removes the table cells the caller's options turn off. RemoveHeadingsAndClean makes the same
 * cell removals in the column-heading table of the first section's header and clears leftover
 * placeholders, so it runs once per document, after all filling and just before saving. All data
 * comes from the shared JWSchedulerDataObject, whose progress value Save also resets.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
	/// <summary>
	/// Relies on a fixed template layout: a body table whose rows have ten cells in a set column
	/// order, and a first-section header whose fifth child object is a heading table with the same
	/// cell positions.
	/// </summary>
	class TerritoryAddressesPrinter
	{
		/// <summary>
		/// Supplies territories, addresses, apartments, assignments, people, localized strings and
		/// date formats for every lookup the printer makes.
		/// </summary>
		private readonly JWSchedulerDataObject JWSchedulerDataObject;


		#region Constructor
		public TerritoryAddressesPrinter(JWSchedulerDataObject jWSchedulerDataObject)
		{
			JWSchedulerDataObject = jWSchedulerDataObject;
		}
		#endregion

		#region METHODS
		/// <summary>
		/// Returns whether the whole run finished and the IDs of the people a per-territory file
		/// was written for; in combined mode the list stays empty. A selectedAddressStatusType of 0
		/// keeps every entry; any other value n keeps only entries whose Status equals n - 1. On
		/// any exception the error goes to HandlePrintingException, and the method returns false
		/// with the IDs gathered so far, whose files may already be on disk.
		/// </summary>
		public (bool successful, List<string> publisherIDs) Save(List<Territory> territories, int selectedAddressStatusType, bool includeTerritoryCardsNotes1, bool includeTerritoryCardsNotes2, bool showAddressStatus, bool includeAddressNotes,
						 bool showCitySuburb, bool showPostalCode, bool showStateProvince, bool showName, bool showPhone, bool includeNotHomeAtHomeColumns, bool sendIndividually, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
		{
			List<string> publisherIDs = new List<string>();
			try
			{
				JWSchedulerDataObject.WaitingProgressPercent = 0;
				// This is double division, so an empty list gives infinity here rather than
				// throwing.
				double singleProgressPercent = 100.0 / territories.Count();
				Document templateDocument = new Document();
				templateDocument = new Document();
				templateDocument.LoadFromFile(templateFilePath);

				int sectionCount = 0;
				// With no territories the loop is skipped, and combined mode still cleans and
				// saves the bare template.
				foreach (var territory in territories)
				{
					// In per-territory mode the document is closed after each territory, so every
					// territory after the first reloads a fresh template, while the first uses the
					// copy loaded above. In combined mode each later territory appends another
					// copy of the template, which the code then reaches as Sections[sectionCount].
					if (sendIndividually && territory != territories.First())
					{
						templateDocument.LoadFromFile(templateFilePath);
					}
					else
					{
						if (sectionCount > 0)
						{
							templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
						}
					}

					// Each Replace acts on the whole document, not just the current section.
					// Placeholders already filled in earlier sections no longer match, so each
					// pass lands on the newly appended copy. Any placeholder left unfilled is
					// filled by a later territory or cleared in RemoveHeadingsAndClean.
					string territoryCodeAndName = JWSchedulerDataObject.GetTerritoryCodeAndName(territory.ID);

					//Header
					templateDocument.Replace("<ADDRESS>", JWSchedulerDataObject.CongregationLanguageUI.Address, true, true);
					templateDocument.Replace("<STATUS>", JWSchedulerDataObject.CongregationLanguageUI.Status, true, true);
					templateDocument.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
					templateDocument.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
					templateDocument.Replace("<PHONE>", JWSchedulerDataObject.CongregationLanguageUI.Phone, true, true);
					templateDocument.Replace("<NOTES>", JWSchedulerDataObject.CongregationLanguageUI.Notes, true, true);
					templateDocument.Replace("<NOT_HOME>", JWSchedulerDataObject.CongregationLanguageUI.NotHome, true, true);
					templateDocument.Replace("<HOME>", JWSchedulerDataObject.CongregationLanguageUI.AtHome, true, true);
					templateDocument.Replace("<NH>", JWSchedulerDataObject.CongregationLanguageUI.NotHomeAbbreviation, true, true);
					templateDocument.Replace("<H>", JWSchedulerDataObject.CongregationLanguageUI.AtHomeAbbreviation, true, true);
					// The printed stamp joins the localized word with the current time in the
					// configured DateFormat.
					templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

					//Notes
					if (includeTerritoryCardsNotes1 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1))
					{
						// This block runs only when the option is on and the congregation-wide
						// heading is non-blank; otherwise both custom placeholders stay and the
						// final regex clears them. Blank territory notes become an empty string,
						// so the heading still shows with nothing under it.
						templateDocument.Replace("<CUSTOM1_HEADING>", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1, true, true);
						if (!string.IsNullOrWhiteSpace(territory.CustomNotes1))
						{
							templateDocument.Replace("<CUSTOM1_TEXT>", territory.CustomNotes1, true, true);
						}
						else
						{
							templateDocument.Replace("<CUSTOM1_TEXT>", "", true, true);
						}
					}

					if (includeTerritoryCardsNotes2 && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2))
					{
						templateDocument.Replace("<CUSTOM2_HEADING>", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2, true, true);
						if (!string.IsNullOrWhiteSpace(territory.CustomNotes2))
						{
							templateDocument.Replace("<CUSTOM2_TEXT>", territory.CustomNotes2, true, true);
						}
						else
						{
							templateDocument.Replace("<CUSTOM2_TEXT>", "", true, true);
						}
					}

					// A blank code and name leaves <MAP_NUMBER> in place, and the cleanup regex
					// removes it later; the same applies to <CATEGORY> when CategoryID is 0.
					if (!string.IsNullOrWhiteSpace(territoryCodeAndName))
					{
						templateDocument.Replace("<MAP_NUMBER>", territoryCodeAndName, true, true);
					}

					// AreaID 0 means no area, so the placeholder is blanked explicitly.
					if (territory.AreaID != 0)
					{
						templateDocument.Replace("<AREA>", JWSchedulerDataObject.GetTerritoryAreaName(territory.AreaID), true, true);
					}
					else
					{
						templateDocument.Replace("<AREA>", "", true, true);
					}

					if (territory.CategoryID != 0)
					{
						templateDocument.Replace("<CATEGORY>", JWSchedulerDataObject.GetTerritoryCategoryDisplayName(territory.CategoryID), true, true);
					}

					// Picks the font size for rows appended below from the template's path. "A5"
					// is tested first, so a path containing both "A5" and "Small" gets 9. Row 0
					// keeps the template's own formatting.
					int textSize = 11;
					if (templateFilePath.Contains("A5"))
					{
						textSize = 9;
					}
					else if (templateFilePath.Contains("Small"))
					{
						textSize = 8;
					}

					// Takes the first table of the current section. In per-territory mode
					// sectionCount stays 0 because each territory gets its own document.
					Table table = templateDocument.Sections[sectionCount].Tables[0] as Table;
					int rowNumber = 0;

					// Orders addresses by suburb, then street, then the value
					// HelperMethods.GetNumbersFromString returns for the house number.
					foreach (var address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID).OrderBy(x => x.Suburb).ThenBy(x => x.Street).ThenBy(x => HelperMethods.GetNumbersFromString(x.Number)).ToList())
					{
						// An apartment building gets one row per apartment, and the status filter
						// applies to each apartment's own Status. The continue skips the
						// building-level row below, so the building itself is never listed.
						if (address.AddressType == (int)TerritoryAddressTypes.Apartment)
						{
							var apartments = JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == address.ID).OrderBy(x => HelperMethods.GetNumbersFromString(x.Number));

							foreach (var apartment in apartments)
							{
								// Example: a selected type of 2 keeps only apartments with Status
								// 1.
								if (selectedAddressStatusType == 0 || apartment.Status == (selectedAddressStatusType - 1))
								{
									string address1 = HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, apartment.Number, showCitySuburb, showPostalCode, showStateProvince);
									// ElementAtOrDefault yields null instead of throwing when
									// Status falls outside the localized list.
									string status1 = JWSchedulerDataObject.TerritoryAddressStatusTypesCongregationLanguage.ElementAtOrDefault(apartment.Status);
									string date1 = "";
									// DateTime.MinValue marks an unset date, which leaves the cell
									// blank.
									if (apartment.Date1 != DateTime.MinValue)
									{
										date1 = apartment.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
									}

									// Row 0 already exists in the template and is filled in place.
									// Each later entry appends a row, so rowNumber points at the
									// row just added as long as the template table starts with
									// exactly one row.
									if (rowNumber == 0)
									{
										table.Rows[rowNumber].Cells[0].Paragraphs[0].Text = address1;
										table.Rows[rowNumber].Cells[1].Paragraphs[0].Text = status1;
										table.Rows[rowNumber].Cells[2].Paragraphs[0].Text = date1;
										table.Rows[rowNumber].Cells[3].Paragraphs[0].Text = apartment.Name;
										table.Rows[rowNumber].Cells[4].Paragraphs[0].Text = apartment.Phone;
										table.Rows[rowNumber].Cells[5].Paragraphs[0].Text = apartment.Notes;
									}
									else
									{
										table.AddRow(true);
										table.Rows[rowNumber].Cells[0].AddParagraph().AppendText(address1).CharacterFormat.FontSize = textSize;
										table.Rows[rowNumber].Cells[1].AddParagraph().AppendText(status1).CharacterFormat.FontSize = textSize;
										table.Rows[rowNumber].Cells[2].AddParagraph().AppendText(date1).CharacterFormat.FontSize = textSize;
										table.Rows[rowNumber].Cells[3].AddParagraph().AppendText(apartment.Name).CharacterFormat.FontSize = textSize;
										table.Rows[rowNumber].Cells[4].AddParagraph().AppendText(apartment.Phone).CharacterFormat.FontSize = textSize;
										table.Rows[rowNumber].Cells[5].AddParagraph().AppendText(apartment.Notes).CharacterFormat.FontSize = textSize;
									}

									rowNumber++;
								}
							}
							continue;
						}


						// Non-apartment addresses use the same status filter and cell layout, with
						// no unit number passed to the display helper.
						if (selectedAddressStatusType == 0 || address.Status == (selectedAddressStatusType - 1))
						{
							string address1 = HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, "", showCitySuburb, showPostalCode, showStateProvince);
							string status1 = JWSchedulerDataObject.TerritoryAddressStatusTypesCongregationLanguage.ElementAtOrDefault(address.Status);
							string date1 = "";
							if (address.Date1 != DateTime.MinValue)
							{
								date1 = address.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
							}
							if (rowNumber == 0)
							{
								table.Rows[rowNumber].Cells[0].Paragraphs[0].Text = address1;
								table.Rows[rowNumber].Cells[1].Paragraphs[0].Text = status1;
								table.Rows[rowNumber].Cells[2].Paragraphs[0].Text = date1;
								table.Rows[rowNumber].Cells[3].Paragraphs[0].Text = address.Name;
								table.Rows[rowNumber].Cells[4].Paragraphs[0].Text = address.Phone;
								table.Rows[rowNumber].Cells[5].Paragraphs[0].Text = address.Notes;
							}
							else
							{
								table.AddRow(true);
								table.Rows[rowNumber].Cells[0].AddParagraph().AppendText(address1).CharacterFormat.FontSize = textSize;
								table.Rows[rowNumber].Cells[1].AddParagraph().AppendText(status1).CharacterFormat.FontSize = textSize;
								table.Rows[rowNumber].Cells[2].AddParagraph().AppendText(date1).CharacterFormat.FontSize = textSize;
								table.Rows[rowNumber].Cells[3].AddParagraph().AppendText(address.Name).CharacterFormat.FontSize = textSize;
								table.Rows[rowNumber].Cells[4].AddParagraph().AppendText(address.Phone).CharacterFormat.FontSize = textSize;
								table.Rows[rowNumber].Cells[5].AddParagraph().AppendText(address.Notes).CharacterFormat.FontSize = textSize;
							}
							rowNumber++;
						}
					}

					// Cells are removed from the highest index down at every step, so the lower
					// indices still point at their intended columns. Cells 0 to 5 hold address,
					// status, date, name, phone and notes, and 6 to 9 the tick-box columns.
					// RemoveHeadingsAndClean repeats this exact order so the headings stay aligned
					// with the body.
					if (!includeNotHomeAtHomeColumns)
					{
						//Remove Home\Not Home tick boxes
						for (int i = 0; i < table.Rows.Count; i++)
						{
							table.Rows[i].Cells.RemoveAt(9);
							table.Rows[i].Cells.RemoveAt(8);
							table.Rows[i].Cells.RemoveAt(7);
							table.Rows[i].Cells.RemoveAt(6);
						}
					}
					else
					{
						//Remove not home\at home columns as needed
						if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts < 3)
						{
							// An attempts setting of 3 or more keeps all four tick cells. Worked
							// values: 2 removes cell 9, 1 removes cells 9 and 8, and 0 or less
							// removes 9, 8 and 7. Cell 6 is never removed in this branch.
							for (int i = 0; i < table.Rows.Count; i++)
							{
								if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts <= 2)
								{
									table.Rows[i].Cells.RemoveAt(9);
								}
								if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts <= 1)
								{
									table.Rows[i].Cells.RemoveAt(8);
								}
								if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts <= 0)
								{
									table.Rows[i].Cells.RemoveAt(7);
								}
							}
						}
					}

					//Remove notes column
					if (!includeAddressNotes)
					{
						for (int i = 0; i < table.Rows.Count; i++)
						{
							// These loops cover every row, including the ones appended above.
							table.Rows[i].Cells.RemoveAt(5);
						}
					}

					//Remove phone column if needed
					if (!showPhone)
					{
						for (int i = 0; i < table.Rows.Count; i++)
						{
							table.Rows[i].Cells.RemoveAt(4);
						}
					}

					//Remove name column if needed
					if (!showName)
					{
						for (int i = 0; i < table.Rows.Count; i++)
						{
							table.Rows[i].Cells.RemoveAt(3);
						}
					}

					//Remove status column if needed
					if (!showAddressStatus)
					{
						for (int i = 0; i < table.Rows.Count; i++)
						{
							// Hiding status removes both the status cell and the date cell beside
							// it, index 2 before index 1.
							table.Rows[i].Cells.RemoveAt(2);
							table.Rows[i].Cells.RemoveAt(1);
						}
					}

					// In combined mode the next territory's table sits in the next appended
					// section.
					if (!sendIndividually)
					{
						sectionCount++;
					}

					if (sendIndividually)
					{
						RemoveHeadingsAndClean(templateDocument, includeTerritoryCardsNotes1, includeTerritoryCardsNotes2, showAddressStatus, includeAddressNotes, showName, showPhone, includeNotHomeAtHomeColumns);

						//Send individually
						var territoryAssignment = JWSchedulerDataObject.TerritoryAssignmentsList.OrderByDescending(x => x.DateAssigned).FirstOrDefault(x => x.TerritoryID == territory.ID);
						// Uses the assignment with the latest DateAssigned for this territory.
						// With no assignment, or no matching person, nothing is saved or added to
						// the ID list for this territory.
						if (territoryAssignment != null)
						{
							Person publisher = null;
							// Prefers the directly assigned publisher; otherwise it uses the
							// overseer of the assigned field service group.
							if (territoryAssignment.PublisherID > 0)
							{
								publisher = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == territoryAssignment.PublisherID);
							}
							else if (territoryAssignment.FieldServiceGroupID > 0)
							{
								publisher = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == territoryAssignment.FieldServiceGroupID && x.GroupResponsibility == GroupResponsibilities.Overseer);
							}

							if (publisher != null)
							{
								publisherIDs.Add(publisher.ID);
								// Replaces the caller's outputFile with a path in the attachments
								// folder built from the person's ID and name, the territory code
								// and name, and the localized title, passed through CleanFileName.
								outputFile = ProgramConstants.ATTACHMENTS_FOLDER + HelperMethods.CleanFileName(publisher.ID + "_" + publisher.DisplayName + " " + territoryCodeAndName + " " + JWSchedulerDataObject.CongregationLanguageUI.TerritoryAddresses) + HelperMethods.GetAttachmentExtension(fileFormat);
								switch (fileFormat)
								{
									case ReportFileFormats.Word:
										templateDocument.SaveToFile(outputFile, FileFormat.Docx);
										break;

									case ReportFileFormats.PDF:
										templateDocument.SaveToFile(outputFile, FileFormat.PDF);
										break;

									case ReportFileFormats.XPS:
										templateDocument.SaveToFile(outputFile, FileFormat.XPS);
										break;

									case ReportFileFormats.Image:
										// Only the first page is rendered here, while combined
										// mode joins all pages into one image.
										templateDocument.SaveToImages(0, ImageType.Metafile).Save(outputFile, ImageFormat.Png);
										break;

									default:
										break;
								}
							}
						}
						// Runs whether or not a file was saved, so the next territory's reload
						// starts from an empty document.
						templateDocument.Close();
					}
				}

				if (!sendIndividually)
				{
					// The heading cleanup runs once, after every territory has been added, on the
					// single combined document.
					RemoveHeadingsAndClean(templateDocument, includeTerritoryCardsNotes1, includeTerritoryCardsNotes2, showAddressStatus, includeAddressNotes, showName, showPhone, includeNotHomeAtHomeColumns);

					//Send to printer
					switch (fileFormat)
					{
						case ReportFileFormats.Word:
							templateDocument.SaveToFile(outputFile, FileFormat.Docx);
							break;

						case ReportFileFormats.PDF:
							templateDocument.SaveToFile(outputFile, FileFormat.PDF);
							break;

						case ReportFileFormats.XPS:
							templateDocument.SaveToFile(outputFile, FileFormat.XPS);
							break;

						case ReportFileFormats.Image:
							// CombinePageImages merges all rendered pages so one PNG holds the
							// whole document.
							HelperMethods.CombinePageImages(templateDocument.SaveToImages(ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
							break;

						default:
							break;
					}

					templateDocument.Close();
				}

				return (true, publisherIDs);
			}
			catch (Exception ex)
			{
				HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
				return (false, publisherIDs);
			}
		}

		/// <summary>
		/// Edits only the first section's header: it trims the heading row to match the body
		/// columns and drops the custom-notes heading block when both note options are off. It then
		/// removes every remaining &lt;...&gt; token with a lazy regex, which also removes any
		/// other angle-bracketed text in the document. A second call on the same document would
		/// remove further cells, so each document gets one call.
		/// </summary>
		private void RemoveHeadingsAndClean(Document templateDocument, bool includeTerritoryCardsNotes1, bool includeTerritoryCardsNotes2, bool showAddressStatus, bool includeAddressNotes, bool showName, bool showPhone, bool includeNotHomeAtHomeColumns)
		{
			// The table is fetched by position before header child 2 is removed below, because
			// that removal would shift later children down one index.
			Table headerTable = ((templateDocument.Sections[0].HeadersFooters.Header).ChildObjects[4] as Table);
			if (!includeNotHomeAtHomeColumns)
			{
				//Remove Home\Not Home tick boxes
				headerTable.Rows[0].Cells.RemoveAt(9);
				headerTable.Rows[0].Cells.RemoveAt(8);
				headerTable.Rows[0].Cells.RemoveAt(7);
				headerTable.Rows[0].Cells.RemoveAt(6);
			}
			else
			{
				//Remove not home\at home columns as needed
				if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts < 3)
				{
					// Same attempts rule as the body table: 2 removes cell 9, 1 also removes 8,
					// and 0 or less also removes 7.
					if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts <= 2)
					{
						headerTable.Rows[0].Cells.RemoveAt(9);
					}
					if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts <= 1)
					{
						headerTable.Rows[0].Cells.RemoveAt(8);
					}
					if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts <= 0)
					{
						headerTable.Rows[0].Cells.RemoveAt(7);
					}
				}
			}

			//Remove notes column
			if (!includeAddressNotes)
			{
				headerTable.Rows[0].Cells.RemoveAt(5);
			}

			//Remove phone column if needed
			if (!showPhone)
			{
				headerTable.Rows[0].Cells.RemoveAt(4);
			}

			//Remove name column if needed
			if (!showName)
			{
				headerTable.Rows[0].Cells.RemoveAt(3);
			}

			//Remove status column if needed
			if (!showAddressStatus)
			{
				headerTable.Rows[0].Cells.RemoveAt(2);
				// Hiding status drops the status and date headings together, matching the two body
				// cells removed in Save.
				headerTable.Rows[0].Cells.RemoveAt(1);
			}

			//Remove heading if needed
			if (!includeTerritoryCardsNotes1 && !includeTerritoryCardsNotes2)
			{
				(templateDocument.Sections[0].HeadersFooters.Header).ChildObjects.RemoveAt(2);
			}


			//Clean up any bookmarks that were not used
			templateDocument.Replace(new Regex("<.*?>"), "");
		}
		#endregion
	}
}
