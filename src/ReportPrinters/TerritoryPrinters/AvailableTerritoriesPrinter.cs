/*
 * Builds an "available territories" report from a Word template and saves it as Word, PDF, XPS or
 * a PNG image. SaveSchedule loads the template and fills its text placeholders with the
 * congregation name, translated labels and today's date. It then writes one table row for each
 * territory that has no current assignment, ordered by last completion date and then by area name.
 * Any exception is passed to the shared printing handler, and the method returns false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
  internal class AvailableTerritoriesPrinter
  {

    private readonly JWSchedulerDataObject JWSchedulerDataObject;

    public AvailableTerritoriesPrinter(JWSchedulerDataObject jwSchedulerDataObject)
    {
      JWSchedulerDataObject = jwSchedulerDataObject;
    }

    public bool SaveSchedule(string templateFilePath, string outputFile, ReportFileFormats fileFormat)
    {
      try
      {
        var document = new Document();
        document.LoadFromFile(templateFilePath);

        // Replace is called with whole-word and case-sensitive matching, so each placeholder must
        // appear in the template exactly as written here.
        document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
        document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.AvailableTerritories, true, true);
        document.Replace("<DATE>", DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);

        document.Replace("<AREA>", JWSchedulerDataObject.CongregationLanguageUI.Area, true, true);
        document.Replace("<NUMBER>", JWSchedulerDataObject.CongregationLanguageUI.Number, true, true);
        document.Replace("<DATE_COMPLETED>", JWSchedulerDataObject.CongregationLanguageUI.DateCompleted, true, true);

        document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

        // The rows go into the template's second table in its first section. Row 0 is never
        // written, and row 1 is the template row that gets filled first.
        Table table = document.Sections[0].Tables[1] as Table;

        int row = 1;
        // LINQ's default comparer puts a null DateTime? before any date. Territories that have
        // never been completed therefore come first, then the rest from oldest completion to
        // newest, with ties broken by area name.
        foreach (Territory territory in JWSchedulerDataObject.TerritoriesList.OrderBy(x => JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID)).ThenBy(x => JWSchedulerDataObject.GetTerritoryAreaName(x.AreaID)))
        {
          // Territories that still have an assigned date are skipped, so they take no row and do
          // not advance the row counter.
          if (JWSchedulerDataObject.GetTerritoryDateAssigned(territory.ID, true) == null)
          {
            string area = JWSchedulerDataObject.TerritoryAreasList.FirstOrDefault(x => x.ID == territory.AreaID)?.Name ?? "";
            string number = JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
            DateTime? dateCompleted = JWSchedulerDataObject.GetTerritoryDateLastCompleted(territory.ID);

            // The first listed territory reuses the row that already exists in the template. If no
            // territory qualifies, that row keeps whatever the template put there.
            if (row == 1)
            {
              table.Rows[row].Cells[0].Paragraphs[0].Text = area;
              table.Rows[row].Cells[1].Paragraphs[0].Text = number;
              if (dateCompleted.HasValue)
              {
                table.Rows[row].Cells[2].Paragraphs[0].Text = dateCompleted.Value.ToString(JWSchedulerDataObject.Settings.DateFormat);
              }
            }
            else
            {
              // AddRow(true) appends a row that copies the formatting of the previous row. Text is
              // put into the new cells with AddParagraph instead of Paragraphs[0].
              table.AddRow(true);
              table.Rows[row].Cells[0].AddParagraph().Text = area;
              table.Rows[row].Cells[1].AddParagraph().Text = number;
              if (dateCompleted.HasValue)
              {
                table.Rows[row].Cells[2].AddParagraph().Text = dateCompleted.Value.ToString(JWSchedulerDataObject.Settings.DateFormat);
              }
            }
            row++;
          }
        }

        //Save doc file.
        if (fileFormat == ReportFileFormats.Word)
        { document.SaveToFile(outputFile, FileFormat.Docx); }
        else if (fileFormat == ReportFileFormats.PDF)
        { document.SaveToFile(outputFile, FileFormat.PDF); }
        else if (fileFormat == ReportFileFormats.XPS)
        { document.SaveToFile(outputFile, FileFormat.XPS); }
        else if (fileFormat == ReportFileFormats.Image)
        {
          // Only page 0 is rendered, so an image export shows just the first page of a report that
          // runs to several pages.
          document.SaveToImages(0, ImageType.Emf)
              .Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
        }
        document.Close();

        return true;
      }
      catch (Exception ex)
      {
        // The document is not closed on this path, and the caller only learns about the failure
        // through the false return value.
        HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
        return false;
      }
    }

  }
}
