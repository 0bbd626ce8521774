/*
 * Builds a territory assignment record report from a Word template, with each territory taking a
 * pair of table rows that show up to four assignments in the chosen service years. SaveSchedule
 * filters territories by type, category and area, then walks them grouped by the order of the
 * category list. For every 20 territories it appends another copy of the template and fills that
 * copy's placeholders. Progress is published through WaitingProgressPercent. At the end, any
 * leftover angle-bracket text is removed and the document is saved in the requested format. The
 * helper methods format the assignee name and dates for each cell.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
  internal class TerritoryAssignmentRecordsPrinter
  {

    private readonly JWSchedulerDataObject JWSchedulerDataObject;

    /// <summary>
    /// The non-greedy pattern matches each tag separately, so "&lt;A&gt; x &lt;B&gt;" loses both
    /// tags but keeps " x ".
    /// </summary>
    private readonly Regex regex = new Regex("<.*?>");

    public TerritoryAssignmentRecordsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
    {
      JWSchedulerDataObject = jwSchedulerDataObject;
    }

    public bool SaveSchedule(List<Year> serviceYears, int selectedTerritoryTypeIndex, TerritoryCategory selectedTerritoryCategory, int selectedTerritoryAreaIndex, bool useActualLastCompletedDate, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
    {
      try
      {
        // Index 0 means "all" for both type and area, and a category ID of -1 means "all".
        // Otherwise the type index is one past the enum value (index 2 selects type value 1), and
        // the area index is one past its position in TerritoryAreasList. This query is deferred,
        // so it runs again each time it is counted or enumerated.
        IEnumerable<Territory> selectedTerritoriesList = JWSchedulerDataObject.TerritoriesList
            .Where(x => (selectedTerritoryTypeIndex == 0 || (int)x.Type == selectedTerritoryTypeIndex - 1) && (selectedTerritoryCategory.ID == -1 || x.CategoryID == selectedTerritoryCategory.ID)
                && (selectedTerritoryAreaIndex == 0 || x.AreaID == JWSchedulerDataObject.TerritoryAreasList.ElementAt(selectedTerritoryAreaIndex - 1).ID));

        if (selectedTerritoriesList.Count() == 0)
        {
          // The dialog is shown through the application dispatcher, so it appears on the UI thread
          // even when SaveSchedule runs elsewhere. Invoke blocks until the dialog closes.
          App.Current.Dispatcher.Invoke(() => { new CustomErrorSmallView("Sorry, no Territories found.", "") { Owner = App.Current.MainWindow, DataContext = this }.ShowDialog(); });
          return false;
        }

        var document = new Document();

        JWSchedulerDataObject.WaitingProgressPercent = 0;
        // Each printed territory adds an equal share of progress. With 40 territories, for
        // example, each one adds 2.5. Territories whose category is missing from
        // TerritoryCategoriesList are never visited, so in that case the total stays below 100.
        double percentage = 100.0 / selectedTerritoriesList.Count();

        // Each template section holds 20 territories. saveMonth counts the territories placed in
        // the current section and triggers a new section once it passes 20.
        int numRows = 20;
        ParagraphStyle paragraphStyle = null;
        Table table = null;
        bool firstSection = true;
        int sectionsAdded = 0;

        // Each territory uses two table rows, starting at row 2: names and the last completion
        // date on the first row, assigned and completed dates on the second.
        int row = 2, saveMonth = 1;
        foreach (TerritoryCategory territoryCategory in JWSchedulerDataObject.TerritoryCategoriesList)
        {
          foreach (Territory territory in selectedTerritoriesList.Where(x => x.CategoryID == territoryCategory.ID))
          {
            JWSchedulerDataObject.WaitingProgressPercent += percentage;

            if (firstSection || saveMonth > numRows)
            {
              row = 2;
              saveMonth = 1;
              if (sectionsAdded == 0)
              {
                document = new Document();
                document.LoadFromFile(templateFilePath);

                // Create a new ParagraphStyle instance  
                paragraphStyle = new ParagraphStyle(document);

                // Set style identification name  
                paragraphStyle.Name = "fontStyle";

                // Set font size  
                paragraphStyle.CharacterFormat.FontSize = 10;

                // Add the style to document  
                document.Styles.Add(paragraphStyle);

                firstSection = false;
              }
              else
              {
                // A later template copy is appended to the document. The table lookup below by
                // sectionsAdded assumes that each copy adds exactly one section.
                document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
              }
              table = document.Sections[sectionsAdded].Tables[2] as Table;
              sectionsAdded++;

              // Replacements run over the whole document, but earlier sections no longer contain
              // these placeholders, so only the newly appended copy changes.
              document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.TerritoryAssignmentRecords, true, true);
              document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
              document.Replace("<TYPE>", JWSchedulerDataObject.CongregationLanguageUI.TerritoryTypesWithAll.ElementAt(selectedTerritoryTypeIndex), true, true);
              document.Replace("<CATEGORY>", selectedTerritoryCategory.DisplayName, true, true);
              document.Replace("<AREA>", JWSchedulerDataObject.TerritoryAreasListWithAll.ElementAt(selectedTerritoryAreaIndex).Name, true, true);
              document.Replace("<SERVICE_YEAR>", JWSchedulerDataObject.CongregationLanguageUI.ServiceYear, true, true);
              document.Replace("<TERR>", JWSchedulerDataObject.CongregationLanguageUI.S13Terr, true, true);
              document.Replace("<NO>", JWSchedulerDataObject.CongregationLanguageUI.S13No, true, true);
              string lastDateText = JWSchedulerDataObject.CongregationLanguageUI.LastDateCompleted;
              string noteText = "";
              // When the last completion date is limited to earlier service years, the column
              // header gets an asterisk and the note text explains it. Otherwise the note
              // placeholder is replaced with an empty string.
              if (!useActualLastCompletedDate)
              {
                lastDateText += "*";
                noteText = "*" + JWSchedulerDataObject.CongregationLanguageUI.S13Note;
              }
              document.Replace("<LAST_DATE_COMPLETED>", lastDateText, true, true);
              document.Replace("<ASSIGNED_TO>", JWSchedulerDataObject.CongregationLanguageUI.AssignedTo, true, true);
              document.Replace("<DATE_ASSIGNED>", JWSchedulerDataObject.CongregationLanguageUI.DateAssigned, true, true);
              document.Replace("<DATE_COMPLETED>", JWSchedulerDataObject.CongregationLanguageUI.DateCompleted, true, true);

              // The first and last list entries are used as the range bounds, for example
              // "2023-2024". This relies on serviceYears being ordered and not empty.
              if (serviceYears.Count == 1)
              {
                document.Replace("<YEAR>", serviceYears.FirstOrDefault().Number.ToString(), true, true);
              }
              else
              {
                document.Replace("<YEAR>", serviceYears.FirstOrDefault().Number.ToString() + "-" + serviceYears.LastOrDefault().Number.ToString(), true, true);
              }

              document.Replace("<S-13_NOTE>", noteText, true, true);
              document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
            }

            string cellValue = JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
            table.Rows[row].Cells[0].Paragraphs[0].Text = cellValue;

            // By default, only completions in service years before the first selected year count.
            // With years 2023-2024, for example, a completion in service year 2022 is shown, but
            // one in 2023 is not.
            DateTime? lastDateCompleted = JWSchedulerDataObject.TerritoryAssignmentsList
                  .Where(x => x.TerritoryID == territory.ID && x.DateCompleted.HasValue && Helpers.HelperMethods.DateToServiceYear(x.DateCompleted.Value) < serviceYears.FirstOrDefault().Number)
                  .OrderByDescending(x => x.DateCompleted)
                  .FirstOrDefault()?.DateCompleted;
            // This replaces the earlier-years value with the latest completion of any date, so the
            // first query's result is discarded.
            if (useActualLastCompletedDate)
            {
              lastDateCompleted = JWSchedulerDataObject.TerritoryAssignmentsList
                .Where(x => x.TerritoryID == territory.ID && x.DateCompleted.HasValue)
                .OrderByDescending(x => x.DateCompleted)
                .FirstOrDefault()?.DateCompleted;
            }
            if (lastDateCompleted != null)
            {
              table.Rows[row].Cells[1].Paragraphs[0].Text = lastDateCompleted.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
            }

            //Get completed date with possibilty of having a new assignment. If so, the completed date might not be there, so I need to up the territory assigned by one. Up to 4 now.
            IEnumerable<TerritoryAssignment> lastAssignments = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.TerritoryID == territory.ID &&
                ((x.DateAssigned != null && Helpers.HelperMethods.DateToServiceYear(x.DateAssigned.Value) >= serviceYears.FirstOrDefault().Number && Helpers.HelperMethods.DateToServiceYear(x.DateAssigned.Value) <= serviceYears.LastOrDefault().Number)
                || (x.DateCompleted != null && Helpers.HelperMethods.DateToServiceYear(x.DateCompleted.Value) >= serviceYears.FirstOrDefault().Number && Helpers.HelperMethods.DateToServiceYear(x.DateCompleted.Value) <= serviceYears.LastOrDefault().Number)))
                .OrderByDescending(x => x.DateAssigned).Take(4);

            int count = 2;
            foreach (TerritoryAssignment lastAssignment in lastAssignments.Reverse())
            {
              // For slots 1 to 4, count runs 2, 4, 6, 8. The name goes into cell 2, 3, 4 or 5 of
              // the upper row, and the two dates go into cells 2-3, 4-5, 6-7 or 8-9 of the lower
              // row.
              Paragraph paragraph = table.Rows[row].Cells[count / 2 + 1].Paragraphs[0];
              paragraph.Text = GetTerritoryAssignmentName(lastAssignment, nameFormat);
              paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;

              Paragraph paragraph2 = table.Rows[row + 1].Cells[count].Paragraphs[0];
              paragraph2.Text = GetDateAssignedString(lastAssignment);
              paragraph2.Format.HorizontalAlignment = HorizontalAlignment.Center;

              Paragraph paragraph3 = table.Rows[row + 1].Cells[count + 1].Paragraphs[0];
              paragraph3.Text = GetDateCompletedString(lastAssignment);
              paragraph3.Format.HorizontalAlignment = HorizontalAlignment.Center;

              count += 2;
            }


            row += 2;
            saveMonth++;
          }
        }
        // This removes any text between angle brackets left in the document, including
        // placeholders in the template rows of a partly filled last section.
        document.Replace(regex, "");

        //Save doc file.
        if (fileFormat == ReportFileFormats.Word)
        { document.SaveToFile(outputFile, FileFormat.Docx); }
        else if (fileFormat == ReportFileFormats.PDF)
        { document.SaveToFile(outputFile, FileFormat.PDF); }
        else if (fileFormat == ReportFileFormats.XPS)
        { document.SaveToFile(outputFile, FileFormat.XPS); }
        else if (fileFormat == ReportFileFormats.Image)
        {
          // Unlike the other formats, the image export renders every page and joins the page
          // images into a single PNG.
          HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Emf))
              .Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
        }
        document.Close();

        return true;
      }
      catch (Exception ex)
      {
        HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
        return false;
      }
    }

    /// <summary>
    /// A non-zero PublisherID takes precedence over a positive field service group ID. If neither
    /// applies, the name comes from the public speaker congregation lookup.
    /// </summary>
    private string GetTerritoryAssignmentName(TerritoryAssignment territoryAssignment, NameFormats nameFormat)
    {
      string returnValue = "";
      if (territoryAssignment.PublisherID != 0)
      {
        returnValue = JWSchedulerDataObject.GetPersonName(territoryAssignment.PublisherID, nameFormat, "", false);
      }
      else if (territoryAssignment.FieldServiceGroupID > 0)
      {
        returnValue = JWSchedulerDataObject.GetFieldServiceGroupName(territoryAssignment.FieldServiceGroupID);
      }
      else
      {
        returnValue = JWSchedulerDataObject.GetPublicSpeakerCongregationName(territoryAssignment.PublicSpeakerCongregationID, null);
      }

      // Campaign assignments get the first character of the translated campaign label in brackets.
      // A label of "Campaign", for example, adds " (C)".
      if (territoryAssignment.CampaignID > 0)
      {
        returnValue += " (" + JWSchedulerDataObject.CongregationLanguageUI.Campaign.First().ToString() + ")";
      }

      return returnValue;
    }

    /// <summary>
    /// An assignment without a date yields an empty string, which overwrites any text the template
    /// cell held. GetDateCompletedString below follows the same rule.
    /// </summary>
    private string GetDateAssignedString(TerritoryAssignment territoryAssignment)
    {
      string returnValue = "";
      if (territoryAssignment.DateAssigned != null)
      {
        returnValue = territoryAssignment.DateAssigned.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
      }
      return returnValue;
    }

    private string GetDateCompletedString(TerritoryAssignment territoryAssignment)
    {
      string returnValue = "";
      if (territoryAssignment.DateCompleted != null)
      {
        returnValue = territoryAssignment.DateCompleted.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
      }
      return returnValue;
    }
  }
}
