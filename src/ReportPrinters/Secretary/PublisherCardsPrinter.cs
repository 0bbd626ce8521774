/*
 * Builds S-21 publisher record cards as Word documents from template files by replacing
 * angle-bracket placeholders and ticking table cells, then merges them or converts them to PDF.
 * SavePublisherCards produces one card per chosen person. SavePublisherCardsForCO produces an
 * overview page plus cards for each group of people, then three congregation total cards.
 * CreatePublisherCard, CreateOverviewPage and CreateTotalsPublisherCards each save an intermediate
 * .docx into the output folder, and the public methods merge or convert these files and then
 * delete them. personsWithParts and fileName are instance state that is reset or overwritten on
 * each run, so one instance should not run two jobs at the same time.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Models;
using JW_Scheduler.Views.OtherViews;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Drawing;
using System.IO;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    /// <summary>
    /// Fills Spire.Doc templates with data from the shared JWSchedulerDataObject. Every method
    /// reads persons, reports, settings and UI strings from that object and writes progress back to
    /// it.
    /// </summary>
    class PublisherCardsPrinter
    {
        /// <summary>
        /// Source of persons, reports, templates, settings and translated labels, and the target
        /// for WaitingProgressPercent updates that drive the progress display.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// IDs of the persons whose card was saved. SavePublisherCards and SavePublisherCardsForCO
        /// recreate this list at the start of each run, and CreatePublisherCard appends to it after
        /// each successful save.
        /// </summary>
        private List<string> personsWithParts;
        /// <summary>
        /// Lazy match of the shortest "&lt;...&gt;" span. Replacing it with an empty string clears
        /// any placeholder that had no data, such as a month with no report, so the raw tags never
        /// reach the output.
        /// </summary>
        readonly Regex regex = new Regex("<.*?>");
        /// <summary>
        /// Path of the card that CreatePublisherCard saved last. The public methods declare their
        /// own local fileName, so they take the path from the returned tuple and do not read this
        /// field.
        /// </summary>
        string fileName = "";

        public PublisherCardsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Creates one card per person over the given years and returns whether the last card was
        /// filled, plus the IDs of the people whose card was saved. With combineInto1File the cards
        /// are merged into a single Word or PDF file. Without it, PDF mode converts each card
        /// separately and Word mode leaves the separate .docx files in place.
        /// </summary>
        public (bool, List<string>) SavePublisherCards(List<Person> persons, List<Year> years, NameFormats nameFormat, bool combineInto1File, string templateFilePath, string outputFolder, ReportFileFormats fileFormat)
        {
            // Start each run with an empty result list, so IDs from an earlier call are not
            // returned again.
            personsWithParts = new List<string>();
            // Years must be in ascending order. CreatePublisherCard pairs them in order on each
            // card and builds the file name from the first and last year.
            years = years.OrderBy(x => x.Number).ToList();
            try
            {
                string fileName = "";
                string zipFileName = "";
                // The folder label depends on the number of people. One person gives that person's
                // name, two give both names separated by a space, and three or more give the
                // congregation name followed by the count and the "Publishers" label, for example
                // "Name (12 Publishers)".
                if (persons.Count == 1)
                    zipFileName = HelperMethods.GetPersonName(persons.FirstOrDefault(), nameFormat);
                else if (persons.Count == 2)
                    zipFileName = HelperMethods.GetPersonName(persons.FirstOrDefault(), nameFormat) + " " + HelperMethods.GetPersonName(persons.LastOrDefault(), nameFormat);
                else
                    zipFileName = JWSchedulerDataObject.Congregation.Name + " (" + persons.Count().ToString() + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.Publishers + ")";

                // All output goes into a new subfolder named "S-21 <label> (<year> <month name>)".
                // CleanFileName is applied to the label before it becomes part of the path.
                outputFolder = outputFolder + Path.DirectorySeparatorChar + "S-21 " + HelperMethods.CleanFileName(zipFileName) + " (" + DateTime.Now.ToString("yyyy MMMM") + ")" + Path.DirectorySeparatorChar;

                List<string> fileList = new List<string>();

                // The progress bar runs twice, once while cards are created and once while they
                // are merged or converted. Each step adds 100 divided by the person count, so 4
                // people advance it by 25 per card.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                double waitingProgressPlus = 100.0 / persons.Count();

                bool reportFilled = false;
                // Each call loads the template afresh and saves its own .docx, so one card failing
                // does not affect the others.
                for (int i = 0; i < persons.Count; i++)
                {
                    (reportFilled, fileName) = CreatePublisherCard(persons[i], years, nameFormat, templateFilePath, outputFolder, fileFormat);

                    // A failed card returns (false, ""), so only files that were actually written
                    // get merged or converted.
                    if (reportFilled && !String.IsNullOrWhiteSpace(fileName))
                    {
                        fileList.Add(fileName);
                    }

                    JWSchedulerDataObject.WaitingProgressPercent += waitingProgressPlus;
                }

                // When no card was saved, nothing is merged, and the method returns the flag of
                // the last attempt.
                if (fileList.Count > 0)
                {
                    JWSchedulerDataObject.WaitingProgressPercent = 0;

                    // The first card is the base document. In combined mode the other cards are
                    // appended to it. In separate PDF mode it is only used to convert the first
                    // card itself.
                    Document lastDocument = new Document(fileList[0]);

                    for (int i = 1; i < fileList.Count; i++)
                    {
                        // In combined mode each remaining card is appended to the base. Otherwise,
                        // in PDF mode, each remaining card is converted on its own. In separate
                        // Word mode the loop only advances the progress.
                        if (combineInto1File)
                            lastDocument.InsertTextFromFile(fileList[i], FileFormat.Docx_2013);
                        else if (fileFormat == ReportFileFormats.PDF)
                        {
                            // The PDF is written next to the .docx with the same base name,
                            // because ".docx" is replaced by ".pdf" in the path.
                            Document t = new Document(fileList[i]);
                            t.SaveToFile(fileList[i].Replace(".docx", ".pdf"), FileFormat.PDF);
                        }

                        JWSchedulerDataObject.WaitingProgressPercent += waitingProgressPlus;
                    }

                    // Name of the combined file, for example "<year> <month name> <congregation>
                    // S-21" with the extension that GetAttachmentExtension returns for the chosen
                    // format. It is used only by the two combined branches below.
                    string pdfFileName = outputFolder + DateTime.Now.ToString("yyyy MMMM") + " " + HelperMethods.CleanFileName(JWSchedulerDataObject.Congregation.Name) + " S-21" + HelperMethods.GetAttachmentExtension(fileFormat);

                    // Combined Word output saves the merged base document under the congregation
                    // file name.
                    if (combineInto1File && fileFormat == ReportFileFormats.Word)
                    {
                        lastDocument.SaveToFile(pdfFileName, FileFormat.Docx_2013);
                    }
                    else if (combineInto1File && fileFormat == ReportFileFormats.PDF)
                    {
                        // Combined PDF output renders the merged base document straight to PDF
                        // under the same name.
                        lastDocument.SaveToFile(pdfFileName, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        // In separate PDF mode the loop started at index 1, so the first card is
                        // converted here from the base document that was loaded from it.
                        string newFileName = Path.GetFileNameWithoutExtension(fileList[0]) + ".PDF";

                        lastDocument.SaveToFile(fileList[0].Replace(".docx", ".pdf"), FileFormat.PDF);
                    }

                    // The intermediate .docx cards are removed only when they were merged or
                    // converted. In separate Word mode they are the final output and are kept.
                    if (combineInto1File || fileFormat == ReportFileFormats.PDF)
                    {
                        foreach (string file in fileList)
                        {
                            if (File.Exists(file))
                            {
                                File.Delete(file);
                            }
                        }
                    }
                }

                // The flag reflects only the last person's card, while personsWithParts lists
                // every card that was saved.
                return (reportFilled, personsWithParts);
            }
            catch (Exception ex)
            {
                // Errors are passed to the shared printing error handler, and the method reports
                // failure along with the IDs gathered before the error.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithParts);
            }
        }

        /// <summary>
        /// Builds the full set of records. Each block is an overview page followed by its cards:
        /// first active regular, special and field missionary pioneers, then each field service
        /// group's auxiliary pioneers and inactive-status publishers, then inactive persons. After
        /// these come the three total cards. Each block is merged into one .docx, and the set is
        /// then optionally combined or converted to PDF.
        /// </summary>
        public bool SavePublisherCardsForCO(NameFormats nameFormat, bool combineInto1File, string templateFilePath, string outputFolder, ReportFileFormats fileFormat)
        {
            try
            {
                personsWithParts = new List<string>();

                string fileName = "";
                // Output goes to a subfolder named "<year> <month name> <congregation> S-21"
                // inside the chosen folder.
                outputFolder = outputFolder + Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyy MMMM") + " " + HelperMethods.CleanFileName(JWSchedulerDataObject.Congregation.Name) + " S-21" + Path.DirectorySeparatorChar;
                List<string> fileList = new List<string>();
                List<string> createdFiles = new List<string>();
                bool reportFilled = false;

                // The overview template is chosen to match the card template's paper size. A card
                // template path containing "Letter" selects a Letter overview, and any other path
                // selects A4.
                string pageSize = "A4";
                if (templateFilePath.Contains("Letter"))
                    pageSize = "Letter";

                // The first template of type "S21OverviewPage" whose name contains the page size
                // is used.
                Template s21Template = JWSchedulerDataObject.Templates.FirstOrDefault(x => x.Type == "S21OverviewPage" && x.Name.Contains(pageSize));
                if (s21Template == null)
                {
                    // Without an overview template no block can start, so the user is shown an
                    // error dialog and nothing is written.
                    CustomErrorSmallView view = new("S21Overview Template Missing", "") { Owner = Application.Current.MainWindow, DataContext = this };
                    view.ShowDialog();

                    return false;
                }

                // Cards cover two consecutive years, chosen by the current month. From October
                // onward they are the current and the next year; for example in November 2024 they
                // are 2024 and 2025, the latter covering September 2024 to August 2025. Before
                // October they are the previous and the current year.
                List<Year> years = new List<Year>();
                if (DateTime.Now.Month >= 10)
                {
                    years.Add(new Year() { Number = DateTime.Now.Year });
                    years.Add(new Year() { Number = DateTime.Now.Year + 1 });
                }
                else
                {
                    years.Add(new Year() { Number = DateTime.Now.Year - 1 });
                    years.Add(new Year() { Number = DateTime.Now.Year });
                }

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // The step is based on every person in PersonsListHere, while cards are made only
                // for the selected groups, so the bar need not reach 100.
                double waitingProgressPlus = 100.0 / JWSchedulerDataObject.PersonsListHere.Count();

                // Active people with regular pioneer, special pioneer or field missionary status,
                // sorted by FullNameReverse, form the first block.
                List<Person> RPsSPsFMs = JWSchedulerDataObject.PersonsListHere.Where(x => x.Active && (x.PioneerStatus == PioneerStatusTypes.RegularPioneer || x.PioneerStatus == PioneerStatusTypes.SpecialPioneer || x.PioneerStatus == PioneerStatusTypes.FieldMissionary)).OrderBy(x => x.FullNameReverse).ToList();
                (reportFilled, fileName) = CreateOverviewPage(JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers + ", " + JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneers + ", " + JWSchedulerDataObject.CongregationLanguageUI.FieldMissionaries, RPsSPsFMs, nameFormat, s21Template.FilePath, outputFolder);
                // The overview page is added first, so it becomes the base document of this
                // block's merge.
                fileList.Add(fileName);

                foreach (Person person in RPsSPsFMs)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += waitingProgressPlus;

                    (reportFilled, fileName) = CreatePublisherCard(person, years, nameFormat, templateFilePath, outputFolder, fileFormat);

                    if (reportFilled && !String.IsNullOrWhiteSpace(fileName))
                    {
                        fileList.Add(fileName);
                    }
                }

                // The "(1)" and "(2)" in the block file names order the pioneer block ahead of the
                // group blocks when the folder is sorted by name.
                string wordFileName = outputFolder + JWSchedulerDataObject.CongregationLanguageUI.Active + " (1) " + JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers + ", " + JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneers + ", " + JWSchedulerDataObject.CongregationLanguageUI.FieldMissionaries + ".docx";

                if (fileList.Count > 0)
                {
                    // Merges the overview and the cards of this block into a single .docx.
                    Document lastDocument = new Document(fileList[0]);

                    for (int i = 1; i < fileList.Count; i++)
                    {
                        lastDocument.InsertTextFromFile(fileList[i], FileFormat.Docx_2013);
                    }

                    lastDocument.SaveToFile(wordFileName, FileFormat.Docx_2013);

                    createdFiles.Add(wordFileName);

                    // The per-person cards and the overview are deleted once merged, so only the
                    // block file remains.
                    foreach (string file in fileList)
                    {
                        File.Delete(file);
                    }

                    // The list is cleared because the group and inactive blocks below reuse it.
                    fileList.Clear();
                }

                // Each field service group, including the unassigned entry, gets its own block.
                foreach (FieldServiceGroup group in JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned)
                {
                    // People who are active, whose Privilege is not No, and whose PioneerStatus is
                    // AuxiliaryPioneer or InactivePublisher, in this group.
                    List<Person> APs = JWSchedulerDataObject.PersonsListHere.Where(x => x.Active && x.Privilege != Privilege.No && (x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer || x.PioneerStatus == PioneerStatusTypes.InactivePublisher) && x.FieldServiceGroupID == group.ID).OrderBy(x => x.FullNameReverse).ToList();
                    // Groups with no matching person produce no overview, cards or file.
                    if (APs.Count() > 0)
                    {
                        (reportFilled, fileName) = CreateOverviewPage(group.Name, APs, nameFormat, s21Template.FilePath, outputFolder);
                        fileList.Add(fileName);

                        foreach (Person person in APs)
                        {
                            JWSchedulerDataObject.WaitingProgressPercent += waitingProgressPlus;

                            (reportFilled, fileName) = CreatePublisherCard(person, years, nameFormat, templateFilePath, outputFolder, fileFormat);

                            if (reportFilled && !String.IsNullOrWhiteSpace(fileName))
                            {
                                fileList.Add(fileName);
                            }
                        }

                        // Group names go through CleanFileName because they become part of a file
                        // name.
                        wordFileName = outputFolder + JWSchedulerDataObject.CongregationLanguageUI.Active + " (2) " + HelperMethods.CleanFileName(group.Name) + ".docx";

                        // fileList[0] is this group's overview page, and the cards follow in name
                        // order.
                        Document lastDocument = new Document(fileList[0]);
                        for (int i = 1; i < fileList.Count; i++)
                        {
                            lastDocument.InsertTextFromFile(fileList[i], FileFormat.Docx_2013);
                        }

                        lastDocument.SaveToFile(wordFileName, FileFormat.Docx_2013);

                        createdFiles.Add(wordFileName);

                        foreach (string file in fileList)
                        {
                            File.Delete(file);
                        }

                        fileList.Clear();
                    }
                }

                // People who are not active and whose Privilege is not No. This block is built
                // even when the list is empty, in which case it holds only an overview with a
                // count of 0.
                List<Person> inactivePublishers = JWSchedulerDataObject.PersonsListHere.Where(x => !x.Active && x.Privilege != Privilege.No).OrderBy(x => x.FullNameReverse).ToList();
                (reportFilled, fileName) = CreateOverviewPage(JWSchedulerDataObject.CongregationLanguageUI.Inactive, inactivePublishers, nameFormat, s21Template.FilePath, outputFolder);
                // Unlike the groups above, this block does not check for an empty list, because
                // fileList[0] is always the overview page just added.
                fileList.Add(fileName);

                foreach (Person person in inactivePublishers)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += waitingProgressPlus;

                    (reportFilled, fileName) = CreatePublisherCard(person, years, nameFormat, templateFilePath, outputFolder, fileFormat);

                    if (reportFilled && !String.IsNullOrWhiteSpace(fileName))
                    {
                        fileList.Add(fileName);
                    }
                }

                wordFileName = outputFolder + JWSchedulerDataObject.CongregationLanguageUI.Inactive + ".docx";

                Document lastDocument2 = new Document(fileList[0]);
                for (int i = 1; i < fileList.Count; i++)
                {
                    lastDocument2.InsertTextFromFile(fileList[i], FileFormat.Docx_2013);
                }

                lastDocument2.SaveToFile(wordFileName, FileFormat.Docx_2013);

                createdFiles.Add(wordFileName);

                foreach (string file in fileList)
                {
                    File.Delete(file);
                }

                fileList.Clear();

                // Adds the three total cards (pioneers, auxiliary pioneers, publishers) as
                // separate .docx files after the person blocks.
                List<string> combinedFilesList = new List<string>();
                (reportFilled, combinedFilesList) = CreateTotalsPublisherCards(years, templateFilePath, outputFolder);

                createdFiles.AddRange(combinedFilesList);

                // In Word mode without combining, the block and total files stay as they are.
                // Otherwise they are either merged into one file or each converted to PDF.
                if (fileFormat == ReportFileFormats.PDF || combineInto1File)
                {
                    JWSchedulerDataObject.WaitingProgressPercent = 0;

                    // createdFiles[0] is the pioneer block, which serves as the base for merging
                    // or for its own PDF conversion.
                    Document lastDocument = new Document(createdFiles[0]);
                    for (int i = 1; i < createdFiles.Count; i++)
                    {
                        // The bar was reset to 0 above and now advances by 100 divided by the
                        // number of files for each file after the first.
                        JWSchedulerDataObject.WaitingProgressPercent += 100.0 / createdFiles.Count();
                        if (combineInto1File)
                            lastDocument.InsertTextFromFile(createdFiles[i], FileFormat.Docx_2013);
                        else
                        {
                            // In separate PDF mode each block or total file is converted next to
                            // its .docx under the same base name.
                            Document t = new Document(createdFiles[i]);
                            t.SaveToFile(createdFiles[i].Replace(".docx", ".pdf"), FileFormat.PDF);
                        }
                    }

                    string pdfFileName = outputFolder + DateTime.Now.ToString("yyyy MMMM") + " " + HelperMethods.CleanFileName(JWSchedulerDataObject.Congregation.Name) + " S-21" + HelperMethods.GetAttachmentExtension(fileFormat);

                    if (combineInto1File && fileFormat == ReportFileFormats.Word)
                    {
                        lastDocument.SaveToFile(pdfFileName, FileFormat.Docx_2013);
                    }
                    else if (combineInto1File && fileFormat == ReportFileFormats.PDF)
                    {
                        lastDocument.SaveToFile(pdfFileName, FileFormat.PDF);
                    }
                    else
                    {
                        // The loop began at index 1, so the pioneer block is converted here from
                        // the base document loaded from it.
                        string newFileName = Path.GetFileNameWithoutExtension(createdFiles[0]) + ".PDF";

                        lastDocument.SaveToFile(createdFiles[0].Replace(".docx", ".pdf"), FileFormat.PDF);
                    }

                    // Every block and total .docx is deleted in this branch, whether the output
                    // was combined or converted.
                    foreach (string file in createdFiles)
                    {
                        File.Delete(file);
                    }
                }

                // The value returned is the flag from CreateTotalsPublisherCards, the last step to
                // assign it.
                return reportFilled;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        (bool reportFilled, string fileName) CreatePublisherCard(Person person, List<Year> years, NameFormats nameFormat, string templateFilePath, string outputFolder, ReportFileFormats fileFormat)
        {
            // Fills one person's card for the given years, two years per page set. The first pair
            // is filled in the template's first section, and later pairs are filled in another
            // copy of the template appended to the document. It returns true and the saved .docx
            // path, or false and an empty string after reporting the error.
            try
            {
                // The template is loaded fresh for every person, so no value from the previous
                // person remains.
                Document templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                // Tick cells are given this Wingdings style so the appended characters render as
                // box glyphs. It is added to the document's styles before ApplyStyle refers to it
                // by name.
                ParagraphStyle style = new ParagraphStyle(templateDocument)
                {
                    Name = "tickStyle"
                };
                style.CharacterFormat.FontName = "Wingdings";
                style.CharacterFormat.FontSize = 14;
                templateDocument.Styles.Add(style);

                // The name comes from the data object in the chosen format. An empty name leaves
                // the placeholder to be cleared by the regex.
                string personName = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);

                Spire.Doc.Table table;
                int sectionIndex = 0;
                // yearIndex is 1 or 2 and selects the left or right year block of the current page
                // set. sectionIndex selects the page set, which is the template copy.
                int yearIndex = 1;
                foreach (Year year in years)
                {
                    // The second and later pairs need a fresh copy of the template. This relies on
                    // each copy adding exactly one section, because sectionIndex advances by one
                    // per pair.
                    if (year != years.First() && yearIndex == 1)
                    {
                        templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx_2013);
                    }

                    // Personal details and ticks are filled once per page set, because each
                    // appended template copy has its own header placeholders and tables.
                    if (yearIndex == 1)
                    {
                        if (!String.IsNullOrWhiteSpace(personName))
                        {
                            // The later template copies are appended only after this page set's
                            // year blocks are filled and cleared, so each Replace here reaches
                            // only the header that is still unfilled.
                            templateDocument.Replace("<PERSON_NAME>", personName, true, true);
                        }

                        if (person.DOB.HasValue)
                        {
                            templateDocument.Replace("<PERSON_DATE_OF_BIRTH>", person.DOB.Value.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                        }

                        if (person.DateOfBaptism.HasValue)
                        {
                            templateDocument.Replace("<PERSON_DATE_OF_BAPTISM>", person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                        }

                        // In each section the tables are used as follows: the first holds gender
                        // and anointed ticks, the second holds privilege and pioneer ticks, and
                        // the third and fourth hold the months of the first and second year.
                        table = templateDocument.Sections[sectionIndex].Tables[0] as Spire.Doc.Table;
                        // Gender:
                        if(person.Gender == Gender.Male)
                        {
                            // In each tick pair, 'þ' is written into the cell of the option that
                            // applies and '¨' into the other. Here cell (1,2) matches Male and
                            // (1,4) the other gender.
                            table[1, 2].Paragraphs[0].AppendText('þ'.ToString());
                            table[1, 4].Paragraphs[0].AppendText('¨'.ToString());
                        }
                        else
                        {
                            table[1, 2].Paragraphs[0].AppendText('¨'.ToString());
                            table[1, 4].Paragraphs[0].AppendText('þ'.ToString());
                        }
                        table[1, 2].Paragraphs[0].ApplyStyle(style.Name);
                        table[1, 4].Paragraphs[0].ApplyStyle(style.Name);
                        // Anointed:
                        if (!person.Anointed)
                        {
                            // Cell (2,2) gets 'þ' when the person is not anointed, and (2,4) gets
                            // it when they are.
                            table[2, 2].Paragraphs[0].AppendText('þ'.ToString());
                            table[2, 4].Paragraphs[0].AppendText('¨'.ToString());
                        }
                        else
                        {
                            table[2, 2].Paragraphs[0].AppendText('¨'.ToString());
                            table[2, 4].Paragraphs[0].AppendText('þ'.ToString());
                        }
                        table[2, 2].Paragraphs[0].ApplyStyle(style.Name);
                        table[2, 4].Paragraphs[0].ApplyStyle(style.Name);

                        table = templateDocument.Sections[sectionIndex].Tables[1] as Spire.Doc.Table;

                        // Privilege:
                        if(person.Privilege == Privilege.E)
                        {
                            // An elder ticks the first cell and a ministerial servant the second.
                            // Any other privilege leaves both with '¨'.
                            table[0, 0].Paragraphs[0].AppendText('þ'.ToString());
                            table[0, 2].Paragraphs[0].AppendText('¨'.ToString());
                        }
                        else if (person.Privilege == Privilege.MS)
                        {
                            table[0, 0].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 2].Paragraphs[0].AppendText('þ'.ToString());
                        }
                        else
                        {
                            table[0, 0].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 2].Paragraphs[0].AppendText('¨'.ToString());
                        }
                        table[0, 0].Paragraphs[0].ApplyStyle(style.Name);
                        table[0, 2].Paragraphs[0].ApplyStyle(style.Name);

                        // Pioneer Status:
                        if (person.PioneerStatus == PioneerStatusTypes.RegularPioneer)
                        {
                            // Exactly one of the three cells gets 'þ' for a regular pioneer,
                            // special pioneer or field missionary, and none does for any other
                            // status. The infirm label placeholder for the matching type is filled
                            // when InfirmRP is set.
                            if(person.InfirmRP)
                            {
                                templateDocument.Replace("<INFIRM_RP>", JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer.ToUpper(), true, true);
                            }

                            table[0, 4].Paragraphs[0].AppendText('þ'.ToString());
                            table[0, 6].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 8].Paragraphs[0].AppendText('¨'.ToString());
                        }
                        else if (person.PioneerStatus == PioneerStatusTypes.SpecialPioneer)
                        {
                            if (person.InfirmRP)
                            {
                                templateDocument.Replace("<INFIRM_SP>", JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer.ToUpper(), true, true);
                            }

                            table[0, 4].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 6].Paragraphs[0].AppendText('þ'.ToString());
                            table[0, 8].Paragraphs[0].AppendText('¨'.ToString());
                        }
                        else if (person.PioneerStatus == PioneerStatusTypes.FieldMissionary)
                        {
                            if (person.InfirmRP)
                            {
                                templateDocument.Replace("<INFIRM_FM>", JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer.ToUpper(), true, true);
                            }

                            table[0, 4].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 6].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 8].Paragraphs[0].AppendText('þ'.ToString());
                        }
                        else
                        {
                            table[0, 4].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 6].Paragraphs[0].AppendText('¨'.ToString());
                            table[0, 8].Paragraphs[0].AppendText('¨'.ToString());
                        }
                        table[0, 4].Paragraphs[0].ApplyStyle(style.Name);
                        table[0, 6].Paragraphs[0].ApplyStyle(style.Name);
                        table[0, 8].Paragraphs[0].ApplyStyle(style.Name);
                    }

                    // A local copy, because an inactive person's year is replaced below.
                    int yearNumber = year.Number;

                    // Run for every year so that the labels in a newly appended template copy are
                    // translated as well.
                    AddPublisherCardTitles(templateDocument);

                    // Year N covers September 1 of N-1 through August 1 of N, the first-of-month
                    // dates the reports carry. For year 2024 that is reports dated 2023-09-01 to
                    // 2024-08-01.
                    List<PublisherReport> personPublisherReports = JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date >= new DateTime(yearNumber - 1, 9, 1) && x.Date <= new DateTime(yearNumber, 8, 1)).ToList();

                    // For an inactive person with a stored last record, that record's service year
                    // and reports replace the filtered list, so each year block shows the same
                    // last record.
                    if (!person.Active && person.LastPublisherRecord.Count() > 0)
                    {
                        yearNumber = person.LastPublisherRecordServiceYear;

                        personPublisherReports = person.LastPublisherRecord.ToList();
                    }

                    // Heads the left or right block with the year, for example <YEAR2> gets 2025.
                    templateDocument.Replace("<YEAR" + yearIndex.ToString() + ">", yearNumber.ToString(), true, true);

                    // The first year of a pair goes into the third table and the second year into
                    // the fourth.
                    if (yearIndex == 1)
                    {
                        table = templateDocument.Sections[sectionIndex].Tables[2] as Spire.Doc.Table;
                    }
                    else
                    {
                        table = templateDocument.Sections[sectionIndex].Tables[3] as Spire.Doc.Table;
                    }

                    foreach (var item in personPublisherReports)
                    {
                        int row;
                        if (item.Date.Month >= 9)
                            row = (item.Date.Month - 8); //month9==>1, month10==>2... , month12==>4
                        else
                            row = item.Date.Month + 4; //month1==>5, month2==>6... , month8==>12

                        // A month with a report gets a tick in column 1 for shared in ministry and
                        // in column 3 for auxiliary pioneer. Months without a report keep their
                        // cells empty.
                        if (item.SharedInMinistry)
                            table[row, 1].Paragraphs[0].AppendText('þ'.ToString());
                        else
                            table[row, 1].Paragraphs[0].AppendText('¨'.ToString());

                        table[row, 1].Paragraphs[0].ApplyStyle(style.Name);

                        // Text placeholders are keyed by calendar month and year block, so October
                        // of the second year fills "<M10BS2>" for studies, "<M10H2>" for hours and
                        // "<M10R2>" for remarks.
                        templateDocument.Replace("<M" + item.Date.Month.ToString() + "BS" + yearIndex.ToString() + ">", (item.BibleStudies).ToString(), true, true);

                        if (item.AP)
                            table[row, 3].Paragraphs[0].AppendText('þ'.ToString());
                        else
                            table[row, 3].Paragraphs[0].AppendText('¨'.ToString());

                        table[row, 3].Paragraphs[0].ApplyStyle(style.Name);

                        templateDocument.Replace("<M" + item.Date.Month.ToString() + "H" + yearIndex.ToString() + ">", item.Hours.ToString(), true, true);

                        string remarks = item.Remarks;

                        // A nonzero credit is appended to the remarks. For example, remarks "Sick"
                        // with credit 5 become "Sick Credit: 5", using the translated label.
                        if (item.Credit.HasValue && item.Credit != 0)
                        {
                            remarks += " " + JWSchedulerDataObject.CongregationLanguageUI.Credit + ": " + item.Credit.Value;
                        }

                        if (!String.IsNullOrWhiteSpace(remarks))
                        {
                            templateDocument.Replace("<M" + item.Date.Month.ToString() + "R" + yearIndex.ToString() + ">", remarks.Trim(), true, true);
                        }
                    }

                    //total hours
                    float? totalHours = personPublisherReports.Sum(x => x.Hours);
                    // A null or zero total leaves the placeholder, which the regex then clears.
                    if (totalHours > 0)
                        templateDocument.Replace("<TOTH" + yearIndex.ToString() + ">", totalHours.ToString(), true, true);

                    yearIndex++;

                    // After two years the page set is complete. Clearing its leftover placeholders
                    // before the next copy is appended keeps later Replace calls from filling this
                    // set with the next pair's values.
                    if (yearIndex == 3)
                    {
                        templateDocument.Replace(regex, "");

                        yearIndex = 1;

                        sectionIndex++;
                    }
                }

                // Clears whatever remains, including a second year block left empty when the year
                // count is odd.
                templateDocument.Replace(regex, "");

                // The file is labelled with one year, or "first-last" when the years differ, for
                // example "2024-2025 S-21 - <name>.docx".
                string yearDescription = years.First().Number.ToString();
                if (years.First().Number != years.Last().Number)
                    yearDescription = years.First().Number.ToString() + "-" + years.Last().Number.ToString();


                this.fileName = outputFolder + HelperMethods.CleanFileName(yearDescription + " S-21 - " + personName) + ".docx";

                templateDocument.SaveToFile(this.fileName, FileFormat.Docx_2013);

                templateDocument.Close();

                // The ID is recorded only after a successful save, which makes personsWithParts
                // the list of cards actually written.
                personsWithParts.Add(person.ID);

                return (true, this.fileName);
            }
            catch (Exception ex)
            {
                // On failure no ID is recorded and the empty path tells the callers to skip this
                // card.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, "");
            }
        }

        (bool reportFilled, string fileName) CreateOverviewPage(string groupName, List<Person> persons, NameFormats nameFormat, string templateFilePath, string outputFolder)
        {
            // Builds one overview page listing the given people with privilege, status, pioneer
            // type, birth date with age and baptism date with years. The page is saved as
            // "Overview - <group>.docx", and its path is returned for the caller to merge ahead of
            // the cards.
            try
            {
                Document templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                ParagraphStyle style = new ParagraphStyle(templateDocument)
                {
                    Name = "tickStyle"
                };
                style.CharacterFormat.FontName = "Wingdings";
                style.CharacterFormat.FontSize = 14;

                templateDocument.Styles.Add(style);

                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.S21CongregationPublisherRecords, true, true);
                templateDocument.Replace("<CONGREGATION_NAME>", HelperMethods.CleanFileName( JWSchedulerDataObject.Congregation.Name), true, true);
                // The heading shows the group name and the number of people, for example "Inactive
                // (3)".
                templateDocument.Replace("<GROUP_NAME>", groupName + " (" + persons.Count.ToString() + ")", true, true);

                templateDocument.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                templateDocument.Replace("<STATUS>", JWSchedulerDataObject.CongregationLanguageUI.Status, true, true);
                templateDocument.Replace("<PIONEER>", JWSchedulerDataObject.CongregationLanguageUI.Pioneer, true, true);
                templateDocument.Replace("<DATE_OF_BIRTH>", JWSchedulerDataObject.CongregationLanguageUI.DateOfBirth, true, true);
                templateDocument.Replace("<AGE>", JWSchedulerDataObject.CongregationLanguageUI.Age, true, true);
                templateDocument.Replace("<BAPTISM_DATE>", JWSchedulerDataObject.CongregationLanguageUI.BaptismDate, true, true);
                templateDocument.Replace("<YEARS>", JWSchedulerDataObject.CongregationLanguageUI.Years, true, true);

                // The person list is the second table in the first section. Row 0 holds the column
                // headings and row 1 is the template's first data row.
                Spire.Doc.Table table = templateDocument.Sections[0].Tables[1] as Spire.Doc.Table;

                bool firstFill = true;
                // The first person fills the existing row 1, and each later person is written into
                // a row appended after it, starting at index 2.
                int rowIndex = 2;
                foreach (Person person in persons)
                {
                    string dateOfBirth = person.DOB == null ? "" : person.DOB.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    // Age is the number of elapsed days divided by 365.25, shown with one decimal.
                    // For example, 10000 days gives 27.378, shown as "(27.4)". Years since baptism
                    // are computed the same way.
                    string age = person.DOB == null ? "" : "(" + (DateTime.Now.Subtract((DateTime)person.DOB).Days / 365.25).ToString("0.0") + ")";
                    string baptismDate = person.DateOfBaptism == null ? "" : person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    string years = person.DateOfBaptism == null ? "" : "(" + (DateTime.Now.Subtract((DateTime)person.DateOfBaptism).Days / 365.25).ToString("0.0") + ")";
                    string pioneerStatus = "";
                    if(person.PioneerStatus == PioneerStatusTypes.FieldMissionary)
                    {
                        pioneerStatus = JWSchedulerDataObject.CongregationLanguageUI.FieldMissionary;
                    }
                    else if (person.PioneerStatus == PioneerStatusTypes.SpecialPioneer)
                    {
                        pioneerStatus = JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneer;
                    }
                    else if (person.PioneerStatus == PioneerStatusTypes.RegularPioneer)
                    {
                        pioneerStatus = JWSchedulerDataObject.CongregationLanguageUI.RegularPioneer;
                    }
                    else if (person.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer)
                    {
                        pioneerStatus = JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneer;
                    }

                    // The infirm label is appended to whatever pioneer text was chosen, even when
                    // that text is empty.
                    if(person.InfirmRP)
                    {
                        pioneerStatus = pioneerStatus + " (" + JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer + ")";
                    }

                    string personName = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);

                    // The template row already has paragraphs, so their text is set or appended
                    // directly. The added rows get new, centered paragraphs instead.
                    if(firstFill)
                    {
                        firstFill = false;

                        if (!String.IsNullOrWhiteSpace(personName))
                        {
                            table.Rows[1].Cells[0].Paragraphs[0].Text = personName;
                        }

                        var paragraph = table.Rows[1].Cells[1].Paragraphs[0];
                        
                        // The privilege label is found by using the enum's integer value as an
                        // index into the translated list, so the list has to follow the enum's
                        // order.
                        var run = paragraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.PersonPrivileges[(int)person.Privilege]);
                        run.CharacterFormat.Bold = true;

                        if (person.Gender == Gender.Male)
                        {
                            run.CharacterFormat.TextColor = Color.DarkBlue;
                        }
                        else
                        {
                            run.CharacterFormat.TextColor = Color.DeepPink;
                        }

                        paragraph = table.Rows[1].Cells[2].Paragraphs[0];
                        
                        // Regular people show "Active" in dark green, other active people show
                        // "Irregular" in dark orange, and inactive people show "Inactive" in red.
                        run = paragraph.AppendText(person.Regular ? JWSchedulerDataObject.CongregationLanguageUI.Active : (person.Active ? JWSchedulerDataObject.CongregationLanguageUI.Irregular : JWSchedulerDataObject.CongregationLanguageUI.Inactive));
                        if (person.Regular)
                        {
                            run.CharacterFormat.TextColor = Color.DarkGreen;
                        }
                        else if(person.Active)
                        {
                            run.CharacterFormat.TextColor = Color.DarkOrange;
                        }
                        else
                        {
                            run.CharacterFormat.TextColor = Color.Red;
                        }
                        
                        table.Rows[1].Cells[3].Paragraphs[0].Text = pioneerStatus;
                        // When a date is known, the age or years value goes on a second line under
                        // it.
                        table.Rows[1].Cells[4].Paragraphs[0].Text = age != "" ? dateOfBirth + Environment.NewLine + age : dateOfBirth;
                        table.Rows[1].Cells[5].Paragraphs[0].Text = years != "" ? baptismDate + Environment.NewLine + years : baptismDate;
                    }
                    else
                    {
                        // AddRow appends the new row after the rows already filled, and rowIndex
                        // tracks its position.
                        table.AddRow();

                        var paragraph = table.Rows[rowIndex].Cells[0].AddParagraph();
                        if (!String.IsNullOrWhiteSpace(personName))
                        {
                            paragraph.AppendText(personName);
                        }

                        paragraph = table.Rows[rowIndex].Cells[1].AddParagraph();
                        paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;
                        
                        var run = paragraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.PersonPrivileges[(int)person.Privilege]);
                        run.CharacterFormat.Bold = true;

                        if(person.Gender == Gender.Male)
                        {
                            run.CharacterFormat.TextColor = Color.DarkBlue;
                        }
                        else
                        {
                            run.CharacterFormat.TextColor = Color.DeepPink;
                        }

                        paragraph = table.Rows[rowIndex].Cells[2].AddParagraph();
                        paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                        run = paragraph.AppendText(person.Regular ? JWSchedulerDataObject.CongregationLanguageUI.Active : (person.Active ? JWSchedulerDataObject.CongregationLanguageUI.Irregular : JWSchedulerDataObject.CongregationLanguageUI.Inactive));
                        if (person.Regular)
                        {
                            run.CharacterFormat.TextColor = Color.DarkGreen;
                        }
                        else if (person.Active)
                        {
                            run.CharacterFormat.TextColor = Color.DarkOrange;
                        }
                        else
                        {
                            run.CharacterFormat.TextColor = Color.Red;
                        }

                        paragraph = table.Rows[rowIndex].Cells[3].AddParagraph();
                        paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                        paragraph.AppendText(pioneerStatus);

                        paragraph = table.Rows[rowIndex].Cells[4].AddParagraph();
                        paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                        paragraph.AppendText(age != "" ? dateOfBirth + Environment.NewLine + age : dateOfBirth);

                        paragraph = table.Rows[rowIndex].Cells[5].AddParagraph();
                        paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                        paragraph.AppendText(years != "" ? baptismDate + Environment.NewLine + years : baptismDate);

                        rowIndex++;
                    }
                }
                
                // Removes the placeholders that were not filled.
                templateDocument.Replace(regex, "");

                // The name is built from the group name, so two groups with the same cleaned name
                // would write the same file.
                string wordFileName = outputFolder + HelperMethods.CleanFileName("Overview - " + groupName) + ".docx";

                templateDocument.SaveToFile(wordFileName, FileFormat.Docx_2013);

                templateDocument.Close();

                return (true, wordFileName);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, "");
            }
        }

        /// <summary>
        /// Writes three congregation total cards, one each for pioneers, auxiliary pioneers and
        /// publishers. Each is filled from the submitted congregation field service reports of each
        /// month of the given years. It returns the saved paths, in that order, even on failure, so
        /// the caller can still merge what was written.
        /// </summary>
        public (bool reportFilled, List<string> combinedFilesList) CreateTotalsPublisherCards(List<Year> years, string templateFilePath, string outputFolder)
        {
            List<string> combinedFilesList = new List<string>();

            try
            {
                int monthData, monthBibleStudies, yearBibleStudies, serviceYear, month;
                float monthHours = 0; float yearHours = 0;
                // The same template is loaded for i = 0 (regular and special pioneers and field
                // missionaries), i = 1 (auxiliary pioneers) and i = 2 (publishers).
                for (int i = 0; i < 3; i++)
                {
                    Document templateDocument = new Document();
                    templateDocument.LoadFromFile(templateFilePath);
                    var style = new ParagraphStyle(templateDocument);
                    style.Name = "tickStyle";
                    style.CharacterFormat.FontName = "Wingdings";
                    style.CharacterFormat.FontSize = 11;
                    templateDocument.Styles.Add(style);

                    string title;
                    if (i == 0)
                        title = JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers + ", " + JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneers + ", " + JWSchedulerDataObject.CongregationLanguageUI.FieldMissionaries;
                    else if (i == 1)
                        title = JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneers;
                    else
                        title = JWSchedulerDataObject.CongregationLanguageUI.Publishers;

                    // Years pair up two to a page set as on a person's card, with a template copy
                    // appended for each later pair.
                    int yearIndex = 1;
                    foreach (Year year in years)
                    {
                        if (year != years.First() && yearIndex == 1)
                        {
                            templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx_2013);
                        }

                        // The group title goes into the name placeholder of the card.
                        AddPublisherCardTitles(templateDocument);

                        templateDocument.Replace("<PERSON_NAME>", title, true, true);

                        templateDocument.Replace("<YEAR" + yearIndex.ToString() + ">", year.Number.ToString(), true, true);

                        // Totals are reset for each year, because each year block has its own
                        // totals.
                        yearBibleStudies = 0; yearHours = 0; int monthsCount = 0;
                        for (int j = 1; j <= 12; j++)
                        {
                            // j runs from 1 to 12 through the service year. j = 1 to 4 gives
                            // September to December of the previous year, for example j = 1 gives
                            // month 9 of year-1. j = 5 to 12 gives January to August of the year.
                            if (j + 8 - 12 > 0) //j + 8 - 12 gets month number
                            {
                                month = j + 8 - 12;
                                serviceYear = year.Number;
                            }
                            else
                            {
                                month = j + 8;
                                serviceYear = year.Number - 1;
                            }

                            // A month counts only when a report exists for its first day and is
                            // marked Submitted. Other months stay blank and are cleared later.
                            CongregationFieldServiceReport? cgr = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date == new DateTime(serviceYear, month, 1));
                            if (cgr != null && cgr.Submitted)
                            {
                                monthsCount++;

                                // The pioneer card adds the counts, hours and studies of field
                                // missionaries, special pioneers and regular pioneers together.
                                if (i == 0) //RPs, SPs, & FMs
                                {
                                    monthData = cgr.FieldMissionariesCount + cgr.SpecialPioneersCount + cgr.RegularPioneersCount;
                                    monthHours = cgr.FieldMissionariesHours + cgr.SpecialPioneersHours + cgr.RegularPioneersHours;
                                    monthBibleStudies = cgr.FieldMissionariesBibleStudies + cgr.SpecialPioneersBibleStudies + cgr.RegularPioneersBibleStudies;
                                }
                                else if (i == 1) //APs
                                {
                                    monthData = cgr.AuxiliaryPioneersCount;
                                    monthHours = cgr.AuxiliaryPioneersHours;
                                    monthBibleStudies = cgr.AuxiliaryPioneersBibleStudies;
                                }
                                else //Publishers
                                {
                                    // Publishers contribute only a count and studies. Hours
                                    // placeholders are written below only for the first two cards.
                                    monthData = cgr.PublishersCount;
                                    monthBibleStudies = cgr.PublishersBibleStudies;
                                }

                                if (monthHours > 0)
                                {
                                    if (i == 0 || i == 1) //RPs, SPs, FMs, & APs
                                    {
                                        templateDocument.Replace("<M" + month.ToString() + "H" + yearIndex.ToString() + ">", monthHours.ToString(), true, true);
                                    }
                                }

                                // Studies go in the studies column and the number of people, as
                                // "<Count label>: n", goes in the remarks column.
                                templateDocument.Replace("<M" + month.ToString() + "BS" + yearIndex.ToString() + ">", monthBibleStudies.ToString(), true, true);
                                templateDocument.Replace("<M" + month.ToString() + "R" + yearIndex.ToString() + ">", JWSchedulerDataObject.CongregationLanguageUI.Count + ": " + monthData.ToString(), true, true);


                                // Month values are summed into the year totals shown at the bottom
                                // of the block.
                                yearHours += monthHours;
                                yearBibleStudies += monthBibleStudies;
                            }
                        }

                        if (i == 0 || i == 1) //RPs, SPs, FMs, & APs
                        {
                            // Year hours are written rounded to whole numbers, for example 1234.6
                            // is shown as "1235".
                            templateDocument.Replace("<TOTH" + yearIndex.ToString() + ">", yearHours.ToString("0"), true, true);
                        }
                        // Year studies are the sum of the monthly studies.
                        templateDocument.Replace("<TOTB" + yearIndex.ToString() + ">", yearBibleStudies.ToString(), true, true);

                        yearIndex++;

                        // After two years the leftover placeholders are cleared, so the next
                        // appended copy's placeholders are the only ones left unfilled.
                        if (yearIndex == 3)
                        {
                            templateDocument.Replace(regex, "");

                            yearIndex = 1;
                        }
                    }

                    // Files are numbered (1) to (3) in the order pioneers, auxiliary pioneers,
                    // publishers.
                    string singleWordFileName = outputFolder + HelperMethods.CleanFileName(JWSchedulerDataObject.CongregationLanguageUI.CombinedMonthlyTotals + " (" + (i + 1).ToString() + ") " + title) + ".docx";
                    combinedFilesList.Add(singleWordFileName);

                    templateDocument.SaveToFile(singleWordFileName, FileFormat.Docx_2013);

                    templateDocument.Close();
                }

                // Returns true with all three paths once every card is saved.
                return (true, combinedFilesList);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, combinedFilesList);
            }
        }

        /// <summary>
        /// Replaces the template's label placeholders with text in the congregation language. It
        /// runs again each time a template copy is appended, so every copy gets translated labels.
        /// </summary>
        private void AddPublisherCardTitles(Document templateDocument)
        {
            templateDocument.Replace("<CONGREGATIONS_PUBLISHER_RECORD>", JWSchedulerDataObject.CongregationLanguageUI.S21CongregationsPublisherRecord, true, true);
            templateDocument.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
            templateDocument.Replace("<DATE_OF_BIRTH>", JWSchedulerDataObject.CongregationLanguageUI.DateOfBirth, true, true);
            templateDocument.Replace("<DATE_OF_BAPTISM>", JWSchedulerDataObject.CongregationLanguageUI.DateOfBaptism, true, true);
            templateDocument.Replace("<MALE>", JWSchedulerDataObject.CongregationLanguageUI.Male, true, true);
            templateDocument.Replace("<FEMALE>", JWSchedulerDataObject.CongregationLanguageUI.Female, true, true);
            templateDocument.Replace("<OTHER_SHEEP>", JWSchedulerDataObject.CongregationLanguageUI.OtherSheep, true, true);
            templateDocument.Replace("<ANOINTED>", JWSchedulerDataObject.CongregationLanguageUI.Anointed, true, true);
            templateDocument.Replace("<ELDER>", JWSchedulerDataObject.CongregationLanguageUI.Elder, true, true);
            templateDocument.Replace("<MINISTERIAL_SERVANT>", JWSchedulerDataObject.CongregationLanguageUI.MinisterialServant, true, true);
            templateDocument.Replace("<REGULAR_PIONEER>", JWSchedulerDataObject.CongregationLanguageUI.RegularPioneer, true, true);
            templateDocument.Replace("<SPECIAL_PIONEER>", JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneer, true, true);
            templateDocument.Replace("<FIELD_MISSIONARY>", JWSchedulerDataObject.CongregationLanguageUI.FieldMissionary, true, true);
            templateDocument.Replace("<SERVICE_YEAR>", JWSchedulerDataObject.CongregationLanguageUI.ServiceYear, true, true);
            templateDocument.Replace("<SHARED_IN_MINISTRY>", JWSchedulerDataObject.CongregationLanguageUI.SharedInMinistry, true, true);
            templateDocument.Replace("<BIBLE_STUDIES>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies, true, true);
            templateDocument.Replace("<AUXILIARY_PIONEER>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneer, true, true);
            templateDocument.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
            templateDocument.Replace("<IF_PIONEER_TEXT>", JWSchedulerDataObject.CongregationLanguageUI.S21IfPioneerOrFieldMissionary, true, true);
            templateDocument.Replace("<REMARKS>", JWSchedulerDataObject.CongregationLanguageUI.Remarks, true, true);
            templateDocument.Replace("<TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.Total, true, true);
            templateDocument.Replace("<S21>", JWSchedulerDataObject.CongregationLanguageUI.S21, true, true);

            // <M1> to <M12> get the month names in the congregation culture. The year 2000 only
            // serves to build a valid date for each month.
            for (int i = 1; i <= 12; i++)
            {
                templateDocument.Replace("<M" + i.ToString() + ">", new DateTime(2000, i, 1).ToString("MMMM", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
            }
        }
    }
}
