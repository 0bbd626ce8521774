/*
 * Fills a Word template with the activities of one visit and saves it as Word, PDF, XPS or a PNG
 * image of the first page. SaveSchedule writes the activities into a grid table with one column
 * per weekday (Monday first) and one row per time category; SaveScheduleAlternate writes them as a
 * running list of paragraphs under weekday headings. Both select the activities whose date falls
 * between the visit's start and end days, sorted by date, and return false after showing a message
 * when there are none. Both rebuild the shared templateDocument field on each call and raise
 * WaitingProgressPercent on the data object as they go. Angle-bracket placeholders are filled
 * first, and any left over are erased just before saving.
 */
using System;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.CircuitOverseer
{
	/// <summary>
	/// Both save methods take every per-report choice as arguments and read everything else from
	/// the data object given to the constructor.
	/// </summary>
	class COVisitSchedulePrinter
	{
		/// <summary>
		/// Document being built by the current save call; each call replaces it with a fresh
		/// document loaded from the template and closes it after a successful save.
		/// </summary>
		private Spire.Doc.Document templateDocument;
		public COVisitSchedulePrinter(Models.JWSchedulerDataObject jwSchedulerDataObject)
		{
			JWSchedulerDataObject = jwSchedulerDataObject;
		}
		/// <summary>
		/// Source of language strings, settings, people, locations, meeting schedules and visit
		/// activities for both save methods; set once in the constructor.
		/// </summary>
		public Models.JWSchedulerDataObject JWSchedulerDataObject { get; }
		/// <summary>
		/// Returns true only when the output was written. Both nextCOVisit.StartDate and EndDate
		/// must have values, since .Value is read on them. An IOException shows the file-in-use
		/// message; any other exception shows a crash view that includes a line number taken from
		/// the stack trace.
		/// </summary>
		public bool SaveSchedule(Models.CongregationEvent nextCOVisit, bool includeAddresses, UI_Objects.Enums.NameFormats nameFormat, string templateFilePath, string outputFile, UI_Objects.Enums.ReportFileFormats fileFormat)
		{
			try
			{
				templateDocument = new Spire.Doc.Document();
				templateDocument.LoadFromFile(templateFilePath);

				// The two true arguments are Spire.Doc's case-sensitive and whole-word flags, so
				// only exact tags are replaced.
				templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseerVisitSchedule, true, true);
				templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
				templateDocument.Replace("<CO_NAME>", nextCOVisit.COName, true, true);
				// Only the month numbers are compared. Within one month the end shows just the
				// day, e.g. March 3 to 7 gives "March 03-07"; across months both ends show the
				// month, e.g. "March 30-April 03". Month names follow the congregation culture.
				if (nextCOVisit.StartDate.Value.Month == nextCOVisit.EndDate.Value.Month) {
					templateDocument.Replace("<DATE_RANGE>", nextCOVisit.StartDate.Value.ToString(("MMMM dd"), JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + nextCOVisit.EndDate.Value.ToString(("dd")), true, true);
				} else {
					templateDocument.Replace("<DATE_RANGE>", nextCOVisit.StartDate.Value.ToString(("MMMM dd"), JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + nextCOVisit.EndDate.Value.ToString(("MMMM dd"), JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
				}
				// DayNames is indexed by DayOfWeek, with Sunday at 0, which is why the Sunday tag
				// reads index 0 and Tuesday reads index 2.
				templateDocument.Replace("<TUESDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(2), true, true);
				templateDocument.Replace("<WEDNESDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(3), true, true);
				templateDocument.Replace("<THURSDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(4), true, true);
				templateDocument.Replace("<FRIDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(5), true, true);
				templateDocument.Replace("<SATURDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(6), true, true);
				templateDocument.Replace("<SUNDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.DayNames.ElementAtOrDefault(0), true, true);
				templateDocument.Replace("<MORNING>", JWSchedulerDataObject.CongregationLanguageUI.Morning, true, true);
				templateDocument.Replace("<LUNCH>", JWSchedulerDataObject.CongregationLanguageUI.Lunch, true, true);
				templateDocument.Replace("<AFTERNOON>", JWSchedulerDataObject.CongregationLanguageUI.Afternoon, true, true);
				templateDocument.Replace("<DINNER>", JWSchedulerDataObject.CongregationLanguageUI.Dinner, true, true);
				templateDocument.Replace("<EVENING>", JWSchedulerDataObject.CongregationLanguageUI.Evening, true, true);
				// The user's date format setting is applied without a culture argument, so the
				// thread's current culture supplies any month or day names.
				templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

				// The third table of the first section holds the weekly grid that the loop below
				// fills.
				var circuitOverseerTable = templateDocument.Sections[0].Tables[2] as Spire.Doc.Table;
				// Dates are compared without time, so activities at any hour on the first or last
				// day are included; ordering by the full Date sorts activities on the same day by
				// time. The query is lazy, so Count() and First() re-run it over
				// COVisitActivitiesList each time they are called.
				var visitActivities = JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.Date.Date >= nextCOVisit.StartDate.Value.Date && x.Date.Date <= nextCOVisit.EndDate.Value.Date).OrderBy(x => x.Date);
				if (visitActivities.Count() == 0) {
					// Dispatcher.Invoke runs the modal dialog on the UI thread and blocks until it
					// is closed, so this works when the method runs on a worker thread.
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						var csev = new Views.OtherViews.CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.CircuitOverseerVisitNotScheduled, "") { Owner = System.Windows.Application.Current.MainWindow, DataContext = this };
						csev.ShowDialog();
					});
					return false;
				}

				JWSchedulerDataObject.WaitingProgressPercent = 0;
				// Each activity adds an equal share, e.g. 8 activities add 12.5 each and the total
				// reaches 100 after the last one.
				var progressAddition = 100.0 / visitActivities.Count();
				// These track the cell of the previous activity, so the loop can tell whether the
				// current activity starts a new cell or joins the same one.
				DateTime currentDay = visitActivities.First().Date;
				var currentCategory = visitActivities.First().TimeCategory;
				foreach (var activity in visitActivities) {
					JWSchedulerDataObject.WaitingProgressPercent += progressAddition;
					// Shifts DayOfWeek to a Monday-first column: Monday (1) becomes 0, Saturday
					// (6) becomes 5, and Sunday (0) becomes 6. Row 0 is skipped, so time category
					// 0 lands in row 1.
					var col = ((int)activity.Date.DayOfWeek == 0 ? 6 : (int)activity.Date.DayOfWeek - 1);
					var row = (int)activity.TimeCategory + 1;
					// The first activity, or one whose day or time category differs from the
					// previous activity, overwrites the cell's first paragraph, replacing whatever
					// the template had there; a further activity in the same cell gets its own
					// bold paragraph instead.
					if ((activity == visitActivities.First()) || ((currentDay.Date != activity.Date.Date) || (currentCategory != activity.TimeCategory))) {
						string activityText = "";
						// Meal and Other activities show only the time. Meetings add the
						// meeting-type label and other types the activity label, both looked up by
						// enum value; ElementAtOrDefault gives null for an index past the list,
						// which adds nothing to the string.
						if (activity.NoArrangements) {
							activityText = JWSchedulerDataObject.CongregationLanguageUI.NoArrangements;
						} else {
							activityText = activity.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo) + " ";
							if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Meeting)
								activityText += JWSchedulerDataObject.CongregationLanguageUI.COVisitMeetingTypes.ElementAtOrDefault((int)activity.MeetingType);
							else if ((activity.Type != UI_Objects.Enums.COVisitActivityTypes.Meal) && (activity.Type != UI_Objects.Enums.COVisitActivityTypes.Other))
								activityText += JWSchedulerDataObject.CongregationLanguageUI.COVisitActivitiesList.ElementAtOrDefault((int)activity.Type);
						}
						circuitOverseerTable.Rows[row].Cells[col].Paragraphs[0].Text = activityText;
					} else {
						var activityText = "\u000B" + activity.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo) + " ";
						if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Meeting)
							activityText += "\u000B" + JWSchedulerDataObject.CongregationLanguageUI.COVisitMeetingTypes.ElementAtOrDefault((int)activity.MeetingType);
						else if ((activity.Type != UI_Objects.Enums.COVisitActivityTypes.Meal) && (activity.Type != UI_Objects.Enums.COVisitActivityTypes.Other))
							activityText += JWSchedulerDataObject.CongregationLanguageUI.COVisitActivitiesList.ElementAtOrDefault((int)activity.Type);
						var paragraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
						paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
						paragraph.AppendText(activityText).CharacterFormat.Bold = true;
					}

					// Updated after the cell decision, so the next comparison is always against
					// the activity just written.
					currentDay = activity.Date;
					currentCategory = activity.TimeCategory;
					// A no-arrangements activity shows only its label; every detail paragraph
					// below needs arrangements.
					if (!activity.NoArrangements) {
						// A LocationID of 0 means no location. Shepherding never shows a location,
						// even when one is set.
						if ((activity.LocationID != 0) && (activity.Type != UI_Objects.Enums.COVisitActivityTypes.Shepherding)) {
							var paragraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
							paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
							paragraph.Text = JWSchedulerDataObject.GetLocationName(activity.LocationID, includeAddresses);
						}
						// Partner names are joined with ", " and the trailing separator trimmed,
						// e.g. two IDs give "Name1, Name2". TrimEnd also strips any commas or
						// spaces ending the last name itself.
						if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Overseeing) {
							string partnersText = "";
							foreach (var partnerID in activity.COPartnersIDs)
								partnersText += JWSchedulerDataObject.GetPersonName(partnerID, nameFormat, "", false) + ", ";
							partnersText = partnersText.TrimEnd(',', ' ');
							// The underlined heading and the names are written only when at least
							// one partner name is non-blank.
							if (!string.IsNullOrWhiteSpace(partnersText)) {
								var subtitleParagraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
								subtitleParagraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
								subtitleParagraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.COPartner).CharacterFormat.UnderlineStyle = Spire.Doc.Documents.UnderlineStyle.Single;
								var textParagraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
								textParagraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
								textParagraph.Text = partnersText;
							}
							string wifePartnersText = "";
							foreach (var partnerID in activity.COWifePartnersIDs)
								wifePartnersText += JWSchedulerDataObject.GetPersonName(partnerID, nameFormat, "", false) + ", ";
							wifePartnersText = wifePartnersText.TrimEnd(',', ' ');
							if (!string.IsNullOrWhiteSpace(wifePartnersText)) {
								var subtitleParagraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
								subtitleParagraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
								subtitleParagraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.COWifePartner).CharacterFormat.UnderlineStyle = Spire.Doc.Documents.UnderlineStyle.Single;
								var textParagraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
								textParagraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
								textParagraph.Text = wifePartnersText;
							}
						} else if ((activity.Type == UI_Objects.Enums.COVisitActivityTypes.Shepherding) && (activity.COPartnersIDs.Count > 0)) {
							var paragraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
							paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
							paragraph.Text = JWSchedulerDataObject.GetPersonName(activity.COPartnersIDs.FirstOrDefault(), nameFormat, "", false);
						} else if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Meal) {
							// The meal host is looked up by PublisherID; when no person matches,
							// nothing is added to the cell.
							var publisher = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == activity.PublisherID);
							if (publisher != null) {
								var paragraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
								paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
								string activityArrangementText = publisher.DisplayName;
								if (includeAddresses)
									activityArrangementText += "\u000B" + publisher.Address;
								paragraph.AppendText(activityArrangementText);
							}
						} else if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Meeting) {
							var paragraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
							paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
							// The midweek talk comes from the meeting schedule dated on the Monday
							// of the week that contains the visit's start date, not the activity's
							// own date; with no such schedule nothing is appended to the new
							// paragraph.
							if (activity.MeetingType == UI_Objects.Enums.COVisitMeetingTypes.MidweekMeeting) {
								var mondayDate = Helpers.HelperMethods.GetMondayOfWeek(nextCOVisit.StartDate.Value);
								var schedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
								if (schedule != null)
									paragraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.ServiceTalk + ": " + schedule.CBSDescription);
							} else if (activity.MeetingType == UI_Objects.Enums.COVisitMeetingTypes.WeekendMeeting) {
								// The public talk lookup uses the activity date, moved back one
								// day when it falls on a Sunday, e.g. a Sunday the 9th looks up
								// Saturday the 8th while a Saturday stays unchanged.
								DateTime publicTalkMonday = activity.Date;
								if (activity.Date.DayOfWeek == DayOfWeek.Sunday)
									publicTalkMonday = publicTalkMonday.AddDays(-1);
								paragraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.PublicTalk + ": " + JWSchedulerDataObject.GetPublicTalkOutlineText(publicTalkMonday, null, true, false)
									+ "\u000B" + JWSchedulerDataObject.CongregationLanguageUI.ServiceTalk + ": " + nextCOVisit.WeekendServiceTalkTheme + " (" + JWSchedulerDataObject.CongregationLanguageUI.ClosingSong + " " + nextCOVisit.WeekendClosingSong.ToString() + ")");
							}
						} else if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Other) {
							var paragraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
							paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
							paragraph.Text = JWSchedulerDataObject.GetPersonName(activity.PublisherID, nameFormat, "", false);
						}
						// Notes go in an italic paragraph of their own for every type except
						// Shepherding.
						if ((activity.Type != UI_Objects.Enums.COVisitActivityTypes.Shepherding) && (activity.Notes != "")) {
							var paragraph = circuitOverseerTable.Rows[row].Cells[col].AddParagraph();
							paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
							paragraph.AppendText(activity.Notes).CharacterFormat.Italic = true;
						}

					}
				}

				// The lazy pattern matches each tag separately and erases any placeholder still
				// left. Because it runs after the table is filled, it also removes any text
				// between < and > that came from names, notes or locations.
				templateDocument.Replace(new System.Text.RegularExpressions.Regex("<.*?>"), "");
				// A format value matching none of these branches saves nothing, yet the method
				// still returns true.
				if (fileFormat == UI_Objects.Enums.ReportFileFormats.Word) {
					templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
				} else if (fileFormat == UI_Objects.Enums.ReportFileFormats.PDF) {
					templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
				} else if (fileFormat == UI_Objects.Enums.ReportFileFormats.XPS) {
					templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
				} else if (fileFormat == UI_Objects.Enums.ReportFileFormats.Image) {
					// Only page 0 is rendered, as a bitmap that is then written in PNG format.
					templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
				}
				templateDocument.Close();
				return true;

			} catch (System.IO.IOException) {
				// An IOException from loading the template or writing the output lands here.
				System.Windows.Application.Current.Dispatcher.Invoke(() =>
				{
					var csev = new Views.OtherViews.CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose, "") { Owner = System.Windows.Application.Current.MainWindow, DataContext = this };
					csev.ShowDialog();
				});
				return false;
			} catch (Exception ex) {
				// In an exception's stack trace the last frame is the method that caught it, so
				// this is the line in SaveSchedule whose call led to the failure; it reads 0 when
				// no debug symbols are available.
				var st = new System.Diagnostics.StackTrace(ex, true);
				var frame = st.GetFrame(st.FrameCount - 1);
				var line = frame.GetFileLineNumber();
				System.Windows.Application.Current.Dispatcher.Invoke(() =>
				{
					var cecv = new Views.OtherViews.CustomErrorCrashView("SaveSchedule() - Line: " + line + Environment.NewLine + ex.ToString()) { Owner = System.Windows.Application.Current.MainWindow, DataContext = this };
					cecv.ShowDialog();
				});
				return false;
			}
		}
		/// <summary>
		/// Same inputs and result as SaveSchedule, but writes a day-by-day list into the template's
		/// second section. Every exception, IOException included, goes to HandlePrintingException.
		/// </summary>
		public bool SaveScheduleAlternate(Models.CongregationEvent nextCOVisit, bool includeAddresses, UI_Objects.Enums.NameFormats nameFormat, string templateFilePath, string outputFile, UI_Objects.Enums.ReportFileFormats fileFormat)
		{
			try
			{
				templateDocument = new Spire.Doc.Document();
				templateDocument.LoadFromFile(templateFilePath);

				templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseerVisitSchedule, true, true);
				templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
				templateDocument.Replace("<CO_NAME>", nextCOVisit.COName, true, true);
				if (nextCOVisit.StartDate.Value.Month == nextCOVisit.EndDate.Value.Month) {
					templateDocument.Replace("<DATE_RANGE>", nextCOVisit.StartDate.Value.ToString(("MMMM dd"), JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + nextCOVisit.EndDate.Value.ToString(("dd")), true, true);
				} else {
					templateDocument.Replace("<DATE_RANGE>", nextCOVisit.StartDate.Value.ToString(("MMMM dd"), JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + nextCOVisit.EndDate.Value.ToString(("MMMM dd"), JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
				}
				// Only these five tags are filled here; any other tag in the template is erased by
				// the cleanup before saving.
				templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

				// The first weekday heading reuses the section's existing first paragraph; every
				// later activity goes into a new paragraph appended to the section.
				var circuitOverseerSection = templateDocument.Sections[1];
				var paragraph = circuitOverseerSection.Paragraphs[0];
				bool isFirstParagraph = true;
				var visitActivities = JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.Date.Date >= nextCOVisit.StartDate.Value.Date && x.Date.Date <= nextCOVisit.EndDate.Value.Date).OrderBy(x => x.Date);
				if (visitActivities.Count() == 0) {
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						var csev = new Views.OtherViews.CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.CircuitOverseerVisitNotScheduled, "") { Owner = System.Windows.Application.Current.MainWindow, DataContext = this };
						csev.ShowDialog();
					});
					return false;
				}

				JWSchedulerDataObject.WaitingProgressPercent = 0;
				// Integer division: with 8 activities each step adds 12, so the total ends at 96;
				// with more than 100 activities each step adds 0.
				int progressAddition = 100 / visitActivities.Count();
				DateTime currentDay = visitActivities.First().Date;
				foreach (var activity in visitActivities) {
					JWSchedulerDataObject.WaitingProgressPercent += progressAddition;
					// A change of day starts a bold 14-point weekday heading ending in a line
					// break; headings after the first also begin with a line break to leave space.
					// Further activities on the same day each get a fresh paragraph.
					if ((activity == visitActivities.First()) || (currentDay.Date != activity.Date.Date)) {
						if (isFirstParagraph) {
							isFirstParagraph = false;
							paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
							var dayText = paragraph.AppendText(activity.Date.ToString("dddd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "\u000b");
							dayText.CharacterFormat.Bold = true;
							dayText.CharacterFormat.FontSize = 14;
						} else {
							paragraph = circuitOverseerSection.AddParagraph();
							paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
							var dayText = paragraph.AppendText("\u000b" + activity.Date.ToString("dddd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "\u000b");
							dayText.CharacterFormat.Bold = true;
							dayText.CharacterFormat.FontSize = 14;
						}
					} else {
						paragraph = circuitOverseerSection.AddParagraph();
					}

					currentDay = activity.Date;
					string paragraphTime = "";
					string paragraphText = "";

					// The no-arrangements line shows the time-category label bold at 12 points,
					// then " | " and the label regular at 11 points.
					if (activity.NoArrangements) {
						var timeCategoryText = paragraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.COVisitTimeCategories.ElementAtOrDefault((int)activity.TimeCategory));
						timeCategoryText.CharacterFormat.Bold = true;
						timeCategoryText.CharacterFormat.FontSize = 12;
						var noArrangementsText = paragraph.AppendText(" | " + JWSchedulerDataObject.CongregationLanguageUI.NoArrangements);
						noArrangementsText.CharacterFormat.Bold = false;
						noArrangementsText.CharacterFormat.FontSize = 11;
					} else {
						// Unlike the grid layout, Meal activities get their activity label here;
						// only Other shows the time alone.
						paragraphTime = activity.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo) + " ";
						if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Meeting)
							paragraphTime += JWSchedulerDataObject.CongregationLanguageUI.COVisitMeetingTypes.ElementAtOrDefault((int)activity.MeetingType);
						else if (activity.Type != UI_Objects.Enums.COVisitActivityTypes.Other)
							paragraphTime += JWSchedulerDataObject.CongregationLanguageUI.COVisitActivitiesList.ElementAtOrDefault((int)activity.Type);
						var paragraphTimeWithFormating = paragraph.AppendText(paragraphTime);
						paragraphTimeWithFormating.CharacterFormat.Bold = true;
						paragraphTimeWithFormating.CharacterFormat.FontSize = 12;
						// The location is looked up directly in FieldServiceLocationsList, and an
						// unknown ID adds nothing; an included address goes on its own line.
						if ((activity.LocationID != 0) && (activity.Type != UI_Objects.Enums.COVisitActivityTypes.Shepherding)) {
							var location = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == activity.LocationID);
							if (location != null) {
								paragraphText = " | " + location.Name;
								if (includeAddresses)
									paragraphText += "\u000B" + location.Address;
							}
						}
						// Appended even when empty, so the bold time text is always followed by a
						// regular 11-point run.
						var paragraphTextWithFormating = paragraph.AppendText(paragraphText);
						paragraphTextWithFormating.CharacterFormat.Bold = false;
						paragraphTextWithFormating.CharacterFormat.FontSize = 11;

						// Same partner lists as the grid layout, but kept inline: each underlined
						// label starts a new line and the names after it are not underlined.
						if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Overseeing) {
							string partnersText = "";
							foreach (var partnerID in activity.COPartnersIDs)
								partnersText += JWSchedulerDataObject.GetPersonName(partnerID, nameFormat, "", false) + ", ";
							partnersText = partnersText.TrimEnd(',', ' ');
							if (!string.IsNullOrWhiteSpace(partnersText)) {
								paragraph.AppendText("\u000B" + JWSchedulerDataObject.CongregationLanguageUI.COPartner + ":").CharacterFormat.UnderlineStyle = Spire.Doc.Documents.UnderlineStyle.Single;
								paragraph.AppendText(" " + partnersText).CharacterFormat.UnderlineStyle = Spire.Doc.Documents.UnderlineStyle.None;
							}
							string wifePartnersText = "";
							foreach (var partnerID in activity.COWifePartnersIDs)
								wifePartnersText += JWSchedulerDataObject.GetPersonName(partnerID, nameFormat, "", false) + ", ";
							wifePartnersText = wifePartnersText.TrimEnd(',', ' ');
							if (!string.IsNullOrWhiteSpace(wifePartnersText)) {
								paragraph.AppendText("\u000B" + JWSchedulerDataObject.CongregationLanguageUI.COWifePartner + ":").CharacterFormat.UnderlineStyle = Spire.Doc.Documents.UnderlineStyle.Single;
								paragraph.AppendText(" " + wifePartnersText).CharacterFormat.UnderlineStyle = Spire.Doc.Documents.UnderlineStyle.None;
							}
						} else if ((activity.Type == UI_Objects.Enums.COVisitActivityTypes.Shepherding) && (activity.COPartnersIDs.Count > 0)) {
							// Shepherding shows only the first partner, on its own line.
							paragraph.AppendText("\u000B" + JWSchedulerDataObject.GetPersonName(activity.COPartnersIDs.FirstOrDefault(), nameFormat, "", false));
						} else if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Meal) {
							// The meal host is looked up by PublisherID; when no person matches,
							// nothing is appended.
							var publisher = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == activity.PublisherID);
							if (publisher != null) {
								string activityText = publisher.DisplayName;
								if (includeAddresses)
									activityText += "\u000B" + publisher.Address;
								paragraph.AppendText("\u000B" + activityText);
							}
						} else if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Meeting) {
							// As in the grid layout, the midweek talk uses the schedule for the
							// Monday of the visit's start week.
							if (activity.MeetingType == UI_Objects.Enums.COVisitMeetingTypes.MidweekMeeting) {
								var mondayDate = Helpers.HelperMethods.GetMondayOfWeek(nextCOVisit.StartDate.Value);
								var schedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
								if (schedule != null)
									paragraph.AppendText("\u000B" + JWSchedulerDataObject.CongregationLanguageUI.ServiceTalk + ": " + schedule.CBSDescription);
							} else if (activity.MeetingType == UI_Objects.Enums.COVisitMeetingTypes.WeekendMeeting) {
								// A Sunday weekend meeting looks up the public talk by the
								// Saturday before; other days use the activity date.
								DateTime publicTalkMonday = activity.Date;
								if (activity.Date.DayOfWeek == DayOfWeek.Sunday)
									publicTalkMonday = publicTalkMonday.AddDays(-1);
								paragraph.AppendText("\u000B" + JWSchedulerDataObject.CongregationLanguageUI.PublicTalk + ": " + JWSchedulerDataObject.GetPublicTalkOutlineText(publicTalkMonday, null, true, false)
									+ "\u000B" + JWSchedulerDataObject.CongregationLanguageUI.ServiceTalk + ": " + nextCOVisit.WeekendServiceTalkTheme + " (" + JWSchedulerDataObject.CongregationLanguageUI.ClosingSong + " " + nextCOVisit.WeekendClosingSong.ToString() + ")");
							}
						} else if (activity.Type == UI_Objects.Enums.COVisitActivityTypes.Other) {
							paragraph.AppendText("\u000B" + JWSchedulerDataObject.GetPersonName(activity.PublisherID, nameFormat, "", false));
						}
						// Notes follow on a new line in italics for every type except Shepherding.
						if ((activity.Type != UI_Objects.Enums.COVisitActivityTypes.Shepherding) && (activity.Notes != "")) {
							paragraph.AppendText("\u000B" + activity.Notes).CharacterFormat.Italic = true;
						}
					}
				}

				// Erases every tag still left, including any angle-bracketed text that came from
				// names, notes or locations.
				templateDocument.Replace(new System.Text.RegularExpressions.Regex("<.*?>"), "");
				if (fileFormat == UI_Objects.Enums.ReportFileFormats.Word) {
					templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
				} else if (fileFormat == UI_Objects.Enums.ReportFileFormats.PDF) {
					templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
				} else if (fileFormat == UI_Objects.Enums.ReportFileFormats.XPS) {
					templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
				} else if (fileFormat == UI_Objects.Enums.ReportFileFormats.Image) {
					// Only page 0 is rendered, as a bitmap saved in PNG format.
					templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
				}
				templateDocument.Close();
				return true;
			} catch (Exception ex) {
				// All exceptions, IOException included, are handed to HandlePrintingException
				// along with the program's UI strings.
				Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
				return false;
			}
		}
	}
}
