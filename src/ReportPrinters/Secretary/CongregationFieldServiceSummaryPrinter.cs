/*
 * Fills a Word template with one month's congregation field service figures and their rolling 3-,
 * 6- and 12-month averages, then saves the result as Word, PDF, XPS or a PNG image. SaveSchedule
 * loads the template, swaps placeholder tokens for localized labels from CongregationLanguageUI,
 * and locates the data tables by their position in the first section. For each publisher group it
 * reads the selected month's report and averages over the three trailing windows, writing counts
 * into row 1 and per-person ratios into the rows below. An optional chart image goes into the last
 * table. Any exception is passed to HelperMethods.HandlePrintingException and turns into a false
 * return.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Secretary
{
  /// <summary>
  /// Holds only the shared data object, so one instance can print reports for several months and
  /// templates in turn.
  /// </summary>
  internal class CongregationFieldServiceSummaryPrinter
  {
    /// <summary>
    /// Supplies every input the report reads: the congregation name, localized labels, date format
    /// settings, the monthly CongregationFieldServiceReports list and the ProgramUI handed to the
    /// error handler.
    /// </summary>
    private readonly JWSchedulerDataObject JWSchedulerDataObject;

    /// <summary>
    /// Stores the reference as given; nothing is read until SaveSchedule runs, so the object must
    /// be populated by then.
    /// </summary>
    public CongregationFieldServiceSummaryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
    {
      JWSchedulerDataObject = jwSchedulerDataObject;
    }

    /// <summary>
    /// Returns true once the document is saved, false if any step throws; the caller learns of
    /// failures only through this flag and the helper's handling. bibleStudiesChart must be
    /// non-null, since its Length is read; an empty array means no chart. templateFilePath must
    /// point to a document laid out with tables at positions 1 to 6 of its first section.
    /// </summary>
    public bool SaveSchedule(Month selectedMonth, byte[] bibleStudiesChart, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
    {
      try
      {
        Document WordDoc = new Document();
        // The template is loaded fresh on each call, so replacements and cell edits never carry
        // over from one report to the next.
        WordDoc.LoadFromFile(templateFilePath);

        // Every lookup below matches report dates against this value's Date part, so the
        // exact-month lookups succeed only when a report's date falls on the same calendar day as
        // selectedMonth.Date.
        DateTime reportUntilMonth = selectedMonth.Date;

        // Header
        WordDoc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
        // The two true arguments ask Spire.Doc for case-sensitive, whole-word matching, so each
        // token must appear in the template exactly as spelled here.
        WordDoc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationFieldServiceSummary, true, true);
        // "MMMM" writes the full month name in the current culture, while the next token uses the
        // numeric year-month form, so the two can differ in language and shape.
        WordDoc.Replace("<PERIOD>", selectedMonth.Date.ToString("MMMM yyyy"), true, true);
        WordDoc.Replace("<THIS_MONTH>", reportUntilMonth.ToString("yyyy-MM"), true, true);
        WordDoc.Replace("<3_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.ThreeMonthAvg, true, true);
        WordDoc.Replace("<6_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.SixMonthAvg, true, true);
        WordDoc.Replace("<12_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.TwelveMonthAvg, true, true);
        WordDoc.Replace("<AVERAGE_PER_PERSON>", JWSchedulerDataObject.CongregationLanguageUI.AveragePerPerson, true, true);

        // Tables Headers
        WordDoc.Replace("<SHARED_IN_MINISTRY>", JWSchedulerDataObject.CongregationLanguageUI.SharedInMinistry, true, true);
        WordDoc.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
        WordDoc.Replace("<BIBLE_STUDIES>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies, true, true);

        WordDoc.Replace("<PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.Publishers, true, true);
        WordDoc.Replace("<AUXILIARY_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneers, true, true);
        WordDoc.Replace("<REGULAR_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers, true, true);
        WordDoc.Replace("<SPECIAL_PIONEERS_AND_FIELD_MISSIONARIES>", JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneersAndFieldMissionaries, true, true);
        WordDoc.Replace("<TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.Total, true, true);

        // The print stamp joins the localized word with the current local time, formatted by the
        // user's DateFormat setting; an invalid format string throws and ends in the catch.
        WordDoc.Replace("<PRINTED_DATE>", $"{JWSchedulerDataObject.CongregationLanguageUI.Printed} {DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat)}", true, true);

        // Track the tables
        Table Publishers = WordDoc.Sections[0].Tables[1] as Table;
        // Tables are addressed by index rather than by name, so inserting or reordering tables in
        // the template shifts every one of these; index 0 is never touched and index 6 is read
        // later for the chart.
        Table AuxiliaryPioneers = WordDoc.Sections[0].Tables[2] as Table;
        Table RegularPioneers = WordDoc.Sections[0].Tables[3] as Table;
        Table SpecialFieldMissionaries = WordDoc.Sections[0].Tables[4] as Table;
        Table Total = WordDoc.Sections[0].Tables[5] as Table;

        #region MINISTRY
        // Get publishers count
        int thisMonthPublisher = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).PublishersCount;
        // Each window keeps reports dated after the cutoff and up to the selected month. If the
        // selected month is M on day 1, AddMonths(-3) gives day 1 of M-3, which is excluded, so
        // the window holds M-2, M-1 and M. The average divides by the number of reports actually
        // found, so a missing month lowers the divisor rather than counting as zero. An empty
        // window makes Average throw, as does a missing report for the selected month in the
        // FirstOrDefault line above, and either ends in the catch.
        double threeMonthsAvgPubl = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.PublishersCount);
        double sixMonthsAvgPubl = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.PublishersCount);
        double twelveMonthsAvgPubl = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.PublishersCount);

        // Populate values
        ((Body)Publishers.Rows[1].Cells[1]).Paragraphs[0].Text = thisMonthPublisher.ToString();
        ((Body)Publishers.Rows[1].Cells[2]).Paragraphs[0].Text = threeMonthsAvgPubl.ToString("0");
        ((Body)Publishers.Rows[1].Cells[3]).Paragraphs[0].Text = sixMonthsAvgPubl.ToString("0");
        ((Body)Publishers.Rows[1].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgPubl.ToString("0");

        // Get Publishers Bible Studies
        int thisMonthPublisherBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).PublishersBibleStudies;
        // Bible study averages use the same windows as the publisher counts, so each study figure
        // and its divisor cover the same set of months.
        double threeMonthsAvgPublBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.PublishersBibleStudies);
        double sixMonthsAvgPublBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.PublishersBibleStudies);
        double twelveMonthsAvgPublBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.PublishersBibleStudies);

        // Population Bible Studies Table
        if (thisMonthPublisher != 0)
        {
          ((Body)Publishers.Rows[2].Cells[1]).Paragraphs[0].Text = thisMonthPublisherBibleStudies.ToString() + $" ({(float)thisMonthPublisherBibleStudies / thisMonthPublisher:0.0})";
        }
        // Each ratio cell is written only when its divisor is non-zero; otherwise the cell keeps
        // whatever text the template holds. Cell text is the rounded study figure followed by
        // studies per publisher to one decimal. With an average of 25 studies over 41.67
        // publishers, the cell reads "25 (0.6)". The (float) cast in the this-month cell avoids
        // integer division: 7 studies for 10 publishers gives 0.7 rather than 0.
        if (threeMonthsAvgPubl != 0)
        {
          ((Body)Publishers.Rows[2].Cells[2]).Paragraphs[0].Text = threeMonthsAvgPublBibleStudies.ToString("0") + $" ({threeMonthsAvgPublBibleStudies / (float)threeMonthsAvgPubl:0.0})";
        }
        if (sixMonthsAvgPubl != 0)
        {
          ((Body)Publishers.Rows[2].Cells[3]).Paragraphs[0].Text = sixMonthsAvgPublBibleStudies.ToString("0") + $" ({sixMonthsAvgPublBibleStudies / (float)sixMonthsAvgPubl:0.0})";
        }
        if (twelveMonthsAvgPubl != 0)
        {
          ((Body)Publishers.Rows[2].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgPublBibleStudies.ToString("0") + $" ({twelveMonthsAvgPublBibleStudies / (float)twelveMonthsAvgPubl:0.0})";
        }

        // Get Auxiliary Pioneers count
        int thisMonthAux = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).AuxiliaryPioneersCount;
        // Auxiliary pioneer counts fill row 1 of the second data table, with "0" rounding each
        // average to a whole number; an average of 2.5 is shown with no fraction.
        double threeMonthsAvgAux = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersCount);
        double sixMonthsAvgAux = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersCount);
        double twelveMonthsAvgAux = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersCount);

        // Populate values
        ((Body)AuxiliaryPioneers.Rows[1].Cells[1]).Paragraphs[0].Text = thisMonthAux.ToString();
        ((Body)AuxiliaryPioneers.Rows[1].Cells[2]).Paragraphs[0].Text = threeMonthsAvgAux.ToString("0");
        ((Body)AuxiliaryPioneers.Rows[1].Cells[3]).Paragraphs[0].Text = sixMonthsAvgAux.ToString("0");
        ((Body)AuxiliaryPioneers.Rows[1].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgAux.ToString("0");

        // Get Auxiliary Hours
        float thisMonthAuxHours = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).AuxiliaryPioneersHours;
        // Hours are float, so these Average calls return float directly. The this-month hours cell
        // uses float's default ToString and may show a fraction such as "152.5", while the
        // averaged cells are rounded with "0".
        float threeMonthsAvgAuxHours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersHours);
        float sixMonthsAvgAuxHours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersHours);
        float twelveMonthsAvgAuxHours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersHours);

        // Populate Hours Table
        if (thisMonthAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[2].Cells[1]).Paragraphs[0].Text = thisMonthAuxHours.ToString() + $" ({thisMonthAuxHours / thisMonthAux:0.0})";
        }
        // The hour ratios are divided by the auxiliary pioneer counts from row 1, giving hours per
        // pioneer. For example, 152.5 hours among 3 pioneers shows "152.5 (50.8)".
        if (threeMonthsAvgAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[2].Cells[2]).Paragraphs[0].Text = threeMonthsAvgAuxHours.ToString("0") + $" ({threeMonthsAvgAuxHours / (float)threeMonthsAvgAux:0.0})";
        }
        if (sixMonthsAvgAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[2].Cells[3]).Paragraphs[0].Text = sixMonthsAvgAuxHours.ToString("0") + $" ({sixMonthsAvgAuxHours / (float)sixMonthsAvgAux:0.0})";
        }
        if (twelveMonthsAvgAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[2].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgAuxHours.ToString("0") + $" ({twelveMonthsAvgAuxHours / (float)twelveMonthsAvgAux:0.0})";
        }

        // Get Auxiliary BS
        int thisMonthAuxBS = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).AuxiliaryPioneersBibleStudies;
        // Bible studies for auxiliary pioneers go to row 3 of the same table, below the hours row.
        double threeMonthsAvgAuxBS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersBibleStudies);
        double sixMonthsAvgAuxBS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersBibleStudies);
        double twelveMonthsAvgAuxBS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.AuxiliaryPioneersBibleStudies);

        // Populate BS Table
        if (thisMonthAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[3].Cells[1]).Paragraphs[0].Text = thisMonthAuxBS.ToString() + $" ({(float)thisMonthAuxBS / thisMonthAux:0.0})";
        }
        // These checks reuse the auxiliary pioneer count averages, so the studies-per-pioneer
        // ratio and the hours ratio above are skipped or written together for each column.
        if (threeMonthsAvgAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[3].Cells[2]).Paragraphs[0].Text = threeMonthsAvgAuxBS.ToString("0") + $" ({threeMonthsAvgAuxBS / (float)threeMonthsAvgAux:0.0})";
        }
        if (sixMonthsAvgAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[3].Cells[3]).Paragraphs[0].Text = sixMonthsAvgAuxBS.ToString("0") + $" ({sixMonthsAvgAuxBS / (float)sixMonthsAvgAux:0.0})";
        }
        if (twelveMonthsAvgAux != 0)
        {
          ((Body)AuxiliaryPioneers.Rows[3].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgAuxBS.ToString("0") + $" ({twelveMonthsAvgAuxBS / (float)twelveMonthsAvgAux:0.0})";
        }

        // Get RP count
        int thisMonthReg = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).RegularPioneersCount;
        // Regular pioneers repeat the auxiliary layout in the third data table: count in row 1,
        // hours in row 2, Bible studies in row 3, with cells 1 to 4 for this month, then the 3-,
        // 6- and 12-month windows.
        double threeMonthsAvgReg = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersCount);
        double sixMonthsAvgReg = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersCount);
        double twelveMonthsAvgReg = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersCount);

        // Populate values
        ((Body)RegularPioneers.Rows[1].Cells[1]).Paragraphs[0].Text = thisMonthReg.ToString();
        ((Body)RegularPioneers.Rows[1].Cells[2]).Paragraphs[0].Text = threeMonthsAvgReg.ToString("0");
        ((Body)RegularPioneers.Rows[1].Cells[3]).Paragraphs[0].Text = sixMonthsAvgReg.ToString("0");
        ((Body)RegularPioneers.Rows[1].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgReg.ToString("0");

        // Get Regular Hours
        float thisMonthRegHours = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).RegularPioneersHours;
        // These are float averages over the same windows, matching the auxiliary hours handling.
        float threeMonthsAvgRegHours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersHours);
        float sixMonthsAvgRegHours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersHours);
        float twelveMonthsAvgRegHours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersHours);

        // Populate Hours Table
        if (thisMonthReg != 0)
        {
          ((Body)RegularPioneers.Rows[2].Cells[1]).Paragraphs[0].Text = thisMonthRegHours.ToString() + $" ({thisMonthRegHours / thisMonthReg:0.0})";
        }
        if (threeMonthsAvgReg != 0)
        {
          ((Body)RegularPioneers.Rows[2].Cells[2]).Paragraphs[0].Text = threeMonthsAvgRegHours.ToString("0") + $" ({threeMonthsAvgRegHours / (float)threeMonthsAvgReg:0.0})";
        }
        if (sixMonthsAvgReg != 0)
        {
          ((Body)RegularPioneers.Rows[2].Cells[3]).Paragraphs[0].Text = sixMonthsAvgRegHours.ToString("0") + $" ({sixMonthsAvgRegHours / (float)sixMonthsAvgReg:0.0})";
        }
        if (twelveMonthsAvgReg != 0)
        {
          ((Body)RegularPioneers.Rows[2].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgRegHours.ToString("0") + $" ({twelveMonthsAvgRegHours / (float)twelveMonthsAvgReg:0.0})";
        }

        // Get Regular BS
        int thisMonthRegBS = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).RegularPioneersBibleStudies;
        // The studies ratios below divide by the regular pioneer count averages, and each is
        // guarded by the same non-zero check as the hours row.
        double threeMonthsAvgRegBS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersBibleStudies);
        double sixMonthsAvgRegBS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersBibleStudies);
        double twelveMonthsAvgRegBS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.RegularPioneersBibleStudies);

        // Populate BS Table
        if (thisMonthReg != 0)
        {
          ((Body)RegularPioneers.Rows[3].Cells[1]).Paragraphs[0].Text = thisMonthRegBS.ToString() + $" ({(float)thisMonthRegBS / thisMonthReg:0.0})";
        }
        if (threeMonthsAvgReg != 0)
        {
          ((Body)RegularPioneers.Rows[3].Cells[2]).Paragraphs[0].Text = threeMonthsAvgRegBS.ToString("0") + $" ({threeMonthsAvgRegBS / (float)threeMonthsAvgReg:0.0})";
        }
        if (sixMonthsAvgReg != 0)
        {
          ((Body)RegularPioneers.Rows[3].Cells[3]).Paragraphs[0].Text = sixMonthsAvgRegBS.ToString("0") + $" ({sixMonthsAvgRegBS / (float)sixMonthsAvgReg:0.0})";
        }
        if (twelveMonthsAvgReg != 0)
        {
          ((Body)RegularPioneers.Rows[3].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgRegBS.ToString("0") + $" ({twelveMonthsAvgRegBS / (float)twelveMonthsAvgReg:0.0})";
        }

        // Get SP and FM count
        int thisMonthSP_FM = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).SpecialPioneersCount +
          JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).FieldMissionariesCount;
        // Special pioneers and field missionaries share one table, so each report's two counts are
        // added before averaging. A window with reports of 2+1 and 3+0 averages to 3. The
        // this-month value above looks up the matching report twice, once for each term.
        double threeMonthsAvgSP_FM = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersCount + x.FieldMissionariesCount);
        double sixMonthsAvgSP_FM = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersCount + x.FieldMissionariesCount);
        double twelveMonthsAvgSP_FM = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersCount + x.FieldMissionariesCount);

        // Populate values
        ((Body)SpecialFieldMissionaries.Rows[1].Cells[1]).Paragraphs[0].Text = thisMonthSP_FM.ToString();
        ((Body)SpecialFieldMissionaries.Rows[1].Cells[2]).Paragraphs[0].Text = threeMonthsAvgSP_FM.ToString("0");
        ((Body)SpecialFieldMissionaries.Rows[1].Cells[3]).Paragraphs[0].Text = sixMonthsAvgSP_FM.ToString("0");
        ((Body)SpecialFieldMissionaries.Rows[1].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgSP_FM.ToString("0");

        // Get SP and FM Hours
        float thisMonthSP_FM_hours = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).SpecialPioneersHours +
          JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).FieldMissionariesHours;
        // Hours are combined the same way for each report before the float average is taken, so
        // the per-person figure below spreads the combined hours over the combined head count.
        float threeMonthsAvgSP_FM_hours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersHours + x.FieldMissionariesHours);
        float sixMonthsAvgSP_FM_hours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersHours + x.FieldMissionariesHours);
        float twelveMonthsAvgSP_FM_hours = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersHours + x.FieldMissionariesHours);

        // Populate Hours Table
        if (thisMonthSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[2].Cells[1]).Paragraphs[0].Text = thisMonthSP_FM_hours.ToString() + $" ({thisMonthSP_FM_hours / thisMonthSP_FM:0.0})";
        }
        // The guards use the combined special pioneer and field missionary average, so a window
        // where both counts are zero leaves the hours and studies cells as the template has them.
        if (threeMonthsAvgSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[2].Cells[2]).Paragraphs[0].Text = threeMonthsAvgSP_FM_hours.ToString("0") + $" ({threeMonthsAvgSP_FM_hours / (float)threeMonthsAvgSP_FM:0.0})";
        }
        if (sixMonthsAvgSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[2].Cells[3]).Paragraphs[0].Text = sixMonthsAvgSP_FM_hours.ToString("0") + $" ({sixMonthsAvgSP_FM_hours / (float)sixMonthsAvgSP_FM:0.0})";
        }
        if (twelveMonthsAvgSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[2].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgSP_FM_hours.ToString("0") + $" ({twelveMonthsAvgSP_FM_hours / (float)twelveMonthsAvgSP_FM:0.0})";
        }

        // Get SP and FM BS
        int thisMonthSP_FM_BS = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).SpecialPioneersBibleStudies +
          JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).FieldMissionariesBibleStudies;
        // Bible studies for the two groups are summed per report, mirroring the count and hours
        // sums, and are written to row 3 of the fourth data table.
        double threeMonthsAvgSP_FM_BS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies);
        double sixMonthsAvgSP_FM_BS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies);
        double twelveMonthsAvgSP_FM_BS = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies);

        // Populate BS Table
        if (thisMonthSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[3].Cells[1]).Paragraphs[0].Text = thisMonthSP_FM_BS.ToString() + $" ({(float)thisMonthSP_FM_BS / thisMonthSP_FM:0.0})";
        }
        if (threeMonthsAvgSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[3].Cells[2]).Paragraphs[0].Text = threeMonthsAvgSP_FM_BS.ToString("0") + $" ({threeMonthsAvgSP_FM_BS / (float)threeMonthsAvgSP_FM:0.0})";
        }
        if (sixMonthsAvgSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[3].Cells[3]).Paragraphs[0].Text = sixMonthsAvgSP_FM_BS.ToString("0") + $" ({sixMonthsAvgSP_FM_BS / (float)sixMonthsAvgSP_FM:0.0})";
        }
        if (twelveMonthsAvgSP_FM != 0)
        {
          ((Body)SpecialFieldMissionaries.Rows[3].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgSP_FM_BS.ToString("0") + $" ({twelveMonthsAvgSP_FM_BS / (float)twelveMonthsAvgSP_FM:0.0})";
        }

        #endregion

        #region TOTALS

        // Get this month total
        int thisMonthTotal = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).TotalCount;
        // Totals come from the stored TotalCount field rather than being summed from the groups
        // above, so they match those groups only if the stored reports keep them consistent.
        double threeMonthsAvgTotal = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.TotalCount);
        double sixMonthsAvgTotal = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.TotalCount);
        double twelveMonthsAvgTotal = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.TotalCount);

        // Populate values
        ((Body)Total.Rows[1].Cells[1]).Paragraphs[0].Text = thisMonthTotal.ToString();
        ((Body)Total.Rows[1].Cells[2]).Paragraphs[0].Text = threeMonthsAvgTotal.ToString("0");
        ((Body)Total.Rows[1].Cells[3]).Paragraphs[0].Text = sixMonthsAvgTotal.ToString("0");
        ((Body)Total.Rows[1].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgTotal.ToString("0");

        // Get Totals BS
        int thisMonthTotalBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).TotalBibleStudies;
        // The total table has no hours row, so Bible studies go to row 2 here, unlike the pioneer
        // tables where they sit in row 3.
        double threeMonthsAvgTotalBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.TotalBibleStudies);
        double sixMonthsAvgTotalBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.TotalBibleStudies);
        double twelveMonthsAvgTotalBibleStudies = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date).Average(x => x.TotalBibleStudies);

        // Populate BS Table
        if (thisMonthTotal != 0)
        {
          ((Body)Total.Rows[2].Cells[1]).Paragraphs[0].Text = thisMonthTotalBibleStudies.ToString() + $" ({(float)thisMonthTotalBibleStudies / thisMonthTotal:0.0})";
        }
        // The ratio is total Bible studies per counted person, guarded by the total count average
        // for the same window.
        if (threeMonthsAvgTotal != 0)
        {
          ((Body)Total.Rows[2].Cells[2]).Paragraphs[0].Text = threeMonthsAvgTotalBibleStudies.ToString("0") + $" ({threeMonthsAvgTotalBibleStudies / (float)threeMonthsAvgTotal:0.0})";
        }
        if (sixMonthsAvgTotal != 0)
        {
          ((Body)Total.Rows[2].Cells[3]).Paragraphs[0].Text = sixMonthsAvgTotalBibleStudies.ToString("0") + $" ({sixMonthsAvgTotalBibleStudies / (float)sixMonthsAvgTotal:0.0})";
        }
        if (twelveMonthsAvgTotal != 0)
        {
          ((Body)Total.Rows[2].Cells[4]).Paragraphs[0].Text = twelveMonthsAvgTotalBibleStudies.ToString("0") + $" ({twelveMonthsAvgTotalBibleStudies / (float)twelveMonthsAvgTotal:0.0})";
        }

        #endregion

        // The chart cell is row 0, cell 0 of this table, and the table is read even when no chart
        // is supplied.
        Table GraphTable = WordDoc.Sections[0].Tables[6] as Table;

        // Handle bible studies chart
        if (bibleStudiesChart.Length != 0)
        {
          // Add header text
          WordDoc.Replace("<BIBLE_STUDIES_GRAPH>", $"{JWSchedulerDataObject.CongregationLanguageUI.BibleStudies}{JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR}{JWSchedulerDataObject.CongregationLanguageUI.Graph}", true, true);

          // Add image
          ((Body)GraphTable.Rows[0].Cells[0]).Paragraphs[0].AppendPicture(Image.FromStream(new MemoryStream(bibleStudiesChart)));
        }
        else
        {
          // With no chart bytes the heading token is cleared so the raw placeholder does not
          // appear, and the cell stays empty.
          WordDoc.Replace("<BIBLE_STUDIES_GRAPH>", "", true, true);
        }

        // Save the file to desired format
        if (fileFormat == ReportFileFormats.Word)
        {
          // Word and the fixed-layout formats save the whole document in one call; outputFile is
          // written as given, and its extension is not checked against the chosen format.
          WordDoc.SaveToFile(outputFile, FileFormat.Docx);
        }
        else if (fileFormat == ReportFileFormats.PDF)
        {
          WordDoc.SaveToFile(outputFile, FileFormat.PDF);
        }
        else if (fileFormat == ReportFileFormats.XPS)
        {
          WordDoc.SaveToFile(outputFile, FileFormat.XPS);
        }
        else if (fileFormat == ReportFileFormats.Image)
        {
          // Only page 0 is rendered, as a bitmap, and saved as PNG. Any ReportFileFormats value
          // not matched by these four branches writes no file, and the method still returns true.
          WordDoc.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
        }

        // The document is closed only on success; the catch path returns without calling Close.
        WordDoc.Close();
        return true;
      }
      catch (Exception ex)
      {
        // The exception and the program UI go to the shared printing handler, which deals with
        // reporting the error; this method itself only signals failure through the false return.
        Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
        return false;
      }
    }
  }
}
