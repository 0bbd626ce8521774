/*
 * Builds the figures for a congregation overview screen: head counts read live from the person,
 * report and group lists on a shared data object, the change in each since an older submitted
 * congregation field service report, age and family chart series, and lists of recent baptisms,
 * reactivations, removals and reinstatements. SelectedComparisonPeriodTypeIndex becomes 3, 6 or 12
 * months, which picks the comparison report and sets the start date for the AP and recent-activity
 * lookups. Counts, differences and colours are recomputed on every get, so RefreshAllData must run
 * to send change notifications, refill the chart collections and build the activity texts. The
 * constructor does not call it, so until then the four texts are null and both charts are empty.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;
using IO = System.IO;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// Keeps only the comparison index, the four activity strings and the two chart collections as
    /// state; every count goes back to JWSchedulerDataObject each time it is read.
    /// </summary>
    internal class CongregationOverviewViewModel : MicroMvvm.ObservableObject
    {
        #region Public fields
        #endregion Public fields


        #region Public constructors
        /// <summary>
        /// All later reads go through this reference, so edits made to its lists elsewhere appear
        /// after the next RefreshAllData.
        /// </summary>
        public CongregationOverviewViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }
        #endregion Public constructors


        #region Public properties
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// A new value raises notifications for itself and the month count, then calls
        /// RefreshAllData so every figure, chart and text follows the new window. Assigning the
        /// current value does nothing. There is no range check.
        /// </summary>
        public int SelectedComparisonPeriodTypeIndex
        {
            get => _selectedComparisonPeriodTypeIndex;
            set
            {
                if (_selectedComparisonPeriodTypeIndex != value)
                {
                    _selectedComparisonPeriodTypeIndex = value;
                    RaisePropertyChanged(nameof(SelectedComparisonPeriodTypeIndex));
                    RaisePropertyChanged(nameof(_comparisonMonths));
                    RefreshAllData();
                }
            }
        }

        /// <summary>
        /// Maps the index through ComparisonPeriodTypes: ThreeMonths gives 3, SixMonths gives 6,
        /// and any other value, including one outside the enum, gives 12.
        /// </summary>
        public int _comparisonMonths
        {
            get
            {
                if (SelectedComparisonPeriodTypeIndex == (int)ComparisonPeriodTypes.ThreeMonths)
                {
                    return 3;
                }

                if (SelectedComparisonPeriodTypeIndex == (int)ComparisonPeriodTypes.SixMonths)
                {
                    return 6;
                }

                return 12;
            }
        }

        /// <summary>
        /// Sorts all congregation reports newest first, skips as many entries as _comparisonMonths
        /// (a count of reports, not a date span) and takes the first submitted one after them. With
        /// 6 months and eight reports, the 7th newest is used if submitted, otherwise the 8th. With
        /// no submitted report past the skip the result is null, and every difference below shows
        /// empty text in black. Each access runs the query again.
        /// </summary>
        public CongregationFieldServiceReport _comparisonCongregationFieldServiceReport
        {
            get => JWSchedulerDataObject.CongregationFieldServiceReports.OrderByDescending(x => x.Date).Skip(_comparisonMonths).FirstOrDefault(x => x.Submitted);
        }

        // Publishers
        public int ActivePublishersCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.Active && !x.DoesNotReportHere).Count();

        /// <summary>
        /// Counts by privilege alone, so unlike the active, regular and irregular counts it does
        /// not require Active and does not exclude DoesNotReportHere.
        /// </summary>
        public int UnbaptisedPublishersCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.UBP).Count();

        /// <summary>
        /// Regular and irregular split the active count between them: 50 active with 40 regular
        /// leaves 10 irregular.
        /// </summary>
        public int RegularPublishersCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.Active && x.Regular && !x.DoesNotReportHere).Count();

        public int IrregularPublishersCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.Active && !x.Regular && !x.DoesNotReportHere).Count();

        /// <summary>
        /// Requires a privilege other than No and, like the active counts, leaves out
        /// DoesNotReportHere, so it counts inactive persons who still hold some privilege.
        /// </summary>
        public int InactivePublishersCount => JWSchedulerDataObject.PersonsListHere.Where(x => !x.Active && x.Privilege != Privilege.No && !x.DoesNotReportHere).Count();

        /// <summary>
        /// Passes part and whole to the helper, e.g. 40 regular out of 50 active.
        /// </summary>
        public string RegularPublishersText => RegularPublishersCount.ToString() + HelperMethods.GetPercentageString(RegularPublishersCount, ActivePublishersCount);

        public string IrregularPublishersText => IrregularPublishersCount.ToString() + HelperMethods.GetPercentageString(IrregularPublishersCount, ActivePublishersCount);

        /// <summary>
        /// Inactive people fall outside the active count, so the base is active plus inactive: 80
        /// active and 20 inactive passes 20 and 100.
        /// </summary>
        public string InactivePublishersText => InactivePublishersCount.ToString() + HelperMethods.GetPercentageString(InactivePublishersCount, ActivePublishersCount + InactivePublishersCount);

        /// <summary>
        /// Current count minus the report's count. The format "+0;-#" prints +3 for 3, -2 for -2
        /// and +0 for no change.
        /// </summary>
        public string ActivePublishersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                return (ActivePublishersCount - _comparisonCongregationFieldServiceReport.ActivePublishersCount).ToString("+0;-#");
            }
        }

        public string UnbaptisedPublishersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                return (UnbaptisedPublishersCount - _comparisonCongregationFieldServiceReport.UnbaptisedPublishersCount).ToString("+0;-#");
            }
        }

        public string RegularPublishersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                // The current side, active minus irregular, equals RegularPublishersCount because
                // active reporting persons split into regular and irregular. The report side is
                // worked out the same way from its active and irregular counts. Now 50−10 = 40 and
                // then 48−12 = 36 gives "+4".
                return (ActivePublishersCount - IrregularPublishersCount - (_comparisonCongregationFieldServiceReport.ActivePublishersCount - _comparisonCongregationFieldServiceReport.IrregularPublishersCount)).ToString("+0;-#");
            }
        }

        public string IrregularPublishersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                return (IrregularPublishersCount - _comparisonCongregationFieldServiceReport.IrregularPublishersCount).ToString("+0;-#");
            }
        }

        public string InactivePublishersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                return (InactivePublishersCount - _comparisonCongregationFieldServiceReport.InactivePublishersCount).ToString("+0;-#");
            }
        }

        /// <summary>
        /// Through GetTextColour, colours the same number as ActivePublishersDifference: dark green
        /// when up, red when down, and black when unchanged or when there is no report.
        /// </summary>
        public Brush ActivePublishersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(ActivePublishersCount - _comparisonCongregationFieldServiceReport.ActivePublishersCount);
            }
        }

        public Brush UnbaptisedPublishersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(UnbaptisedPublishersCount - _comparisonCongregationFieldServiceReport.UnbaptisedPublishersCount);
            }
        }

        public Brush RegularPublishersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                // Uses the same derived number as RegularPublishersDifference, so text and colour
                // always agree.
                return GetTextColour(ActivePublishersCount - IrregularPublishersCount - (_comparisonCongregationFieldServiceReport.ActivePublishersCount - _comparisonCongregationFieldServiceReport.IrregularPublishersCount));
            }
        }

        public Brush IrregularPublishersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(IrregularPublishersCount - _comparisonCongregationFieldServiceReport.IrregularPublishersCount);
            }
        }

        public Brush InactivePublishersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(InactivePublishersCount - _comparisonCongregationFieldServiceReport.InactivePublishersCount);
            }
        }


        // Positions
        public int EldersCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.E).Count();

        public int MinisterialServantsCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege == Privilege.MS).Count();

        /// <summary>
        /// Field missionaries are counted as special pioneers. The matching difference adds the
        /// report's two counts so that both sides cover the same people.
        /// </summary>
        public int SpecialPioneersCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer || x.PioneerStatus == PioneerStatusTypes.FieldMissionary).Count();

        public int RegularPioneersCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer).Count();

        public int DifferentAPsCount
        {
            get
            {
                // Start of the window: the first of the month _comparisonMonths back, at midnight.
                DateTime dateToCompare = GetDateToCompare();

                // Keeps AP reports dated from the window start up to yesterday; the strict
                // less-than leaves out today's reports. Grouping by PersonID keeps one report per
                // person, so someone with AP reports in three months of the window counts once.
                return JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date >= dateToCompare.Date && x.Date.Date < DateTime.Now.Date ? x.AP : false).GroupBy(p => p.PersonID, (key, grp) => grp.FirstOrDefault()).Count();
            }
        }

        /// <summary>
        /// The base is active publishers minus unbaptised, special pioneers and regular pioneers:
        /// 60 − 5 − 1 − 8 = 46, so 12 different APs passes 12 and 46.
        /// </summary>
        public string DifferentAPsText => DifferentAPsCount.ToString() + HelperMethods.GetPercentageString(DifferentAPsCount, ActivePublishersCount - UnbaptisedPublishersCount - SpecialPioneersCount - RegularPioneersCount);

        public string EldersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                // Compared with the report's Elders field, just as ministerial servants are
                // compared with its MS field below.
                return (EldersCount - _comparisonCongregationFieldServiceReport.Elders).ToString("+0;-#");
            }
        }

        public string MinisterialServantsDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                return (MinisterialServantsCount - _comparisonCongregationFieldServiceReport.MS).ToString("+0;-#");
            }
        }

        public string SpecialPioneersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                // The report keeps special pioneers and field missionaries apart, so they are
                // summed to match SpecialPioneersCount, which holds both.
                return (SpecialPioneersCount - (_comparisonCongregationFieldServiceReport.SpecialPioneersCount + _comparisonCongregationFieldServiceReport.FieldMissionariesCount)).ToString("+0;-#");
            }
        }

        public string RegularPioneersDifference
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return "";
                }

                return (RegularPioneersCount - _comparisonCongregationFieldServiceReport.RegularPioneersCount).ToString("+0;-#");
            }
        }

        public Brush EldersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(EldersCount - _comparisonCongregationFieldServiceReport.Elders);
            }
        }

        public Brush MinisterialServantsDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(MinisterialServantsCount - _comparisonCongregationFieldServiceReport.MS);
            }
        }

        public Brush SpecialPioneersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(SpecialPioneersCount - (_comparisonCongregationFieldServiceReport.SpecialPioneersCount + _comparisonCongregationFieldServiceReport.FieldMissionariesCount));
            }
        }

        public Brush RegularPioneersDifferenceColor
        {
            get
            {
                if (_comparisonCongregationFieldServiceReport == null)
                {
                    return Brushes.Black;
                }

                return GetTextColour(RegularPioneersCount - _comparisonCongregationFieldServiceReport.RegularPioneersCount);
            }
        }

        // Miscellaneous
        public int FieldServiceGroupsCount => JWSchedulerDataObject.FieldServiceGroupsList.Count();

        /// <summary>
        /// Counts everyone in PersonsListHere with the flag, active or not. The text below still
        /// measures it against the active count.
        /// </summary>
        public int CLMStudentsCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.CLMStudent).Count();

        public int ElderlyCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.ElderlyInfirm).Count();

        public int ChildCount => JWSchedulerDataObject.PersonsListHere.Where(x => x.Child).Count();

        /// <summary>
        /// Unlike most counts this reads the full PersonsList rather than PersonsListHere, and it
        /// leaves out anyone flagged Moved.
        /// </summary>
        public int RemovedCount => JWSchedulerDataObject.PersonsList.Where(x => !x.Moved && x.Removed).Count();

        /// <summary>
        /// With 4 groups and 45 active publishers this shows "4" followed by the per-group average
        /// from GetPersonsPerGroupString.
        /// </summary>
        public string FieldServiceGroupsText => FieldServiceGroupsCount.ToString() + GetPersonsPerGroupString(FieldServiceGroupsCount, ActivePublishersCount);

        public string CLMStudentsText => CLMStudentsCount.ToString() + HelperMethods.GetPercentageString(CLMStudentsCount, ActivePublishersCount);

        public string ElderlyText => ElderlyCount.ToString() + HelperMethods.GetPercentageString(ElderlyCount, ActivePublishersCount);

        /// <summary>
        /// The base is everyone in PersonsListHere, not just active publishers.
        /// </summary>
        public string ChildText => ChildCount.ToString() + HelperMethods.GetPercentageString(ChildCount, JWSchedulerDataObject.PersonsListHere.Count());

        /// <summary>
        /// Counts anyone whose DateOfRemoved is on or after now minus _comparisonMonths. It does
        /// not check Removed or Moved, and unlike GetDateToCompare the start is not moved back to
        /// the first of the month. A count cannot go below zero, so the text is always "+N".
        /// </summary>
        public string RemovedDifference => JWSchedulerDataObject.PersonsList.Where(x => x.DateOfRemoved.HasValue ? x.DateOfRemoved.Value.Date >= DateTime.Now.AddMonths(-_comparisonMonths) : false).Count().ToString("+0;-#");

        public Brush RemovedDifferenceColor
        {
            // Recounts the same set as RemovedDifference, so the colour is black for none and dark
            // green otherwise; it is never red.
            get => GetTextColour(JWSchedulerDataObject.PersonsList.Where(x => x.DateOfRemoved.HasValue ? x.DateOfRemoved.Value.Date >= DateTime.Now.AddMonths(-_comparisonMonths) : false).Count());
        }
        
        /// <summary>
        /// The collection comes from the field initializer, and LoadChartData clears and refills it
        /// in place, so a bound chart updates through collection-change events. This setter only
        /// runs if a new collection is assigned.
        /// </summary>
        public ObservableCollection<ChartModel> AgeChartData
        {
            get => _ageChartData;
            set
            {
                if (_ageChartData != value)
                {
                    _ageChartData = value;
                    RaisePropertyChanged(nameof(AgeChartData));
                }
            }
        }

        public ObservableCollection<ChartModel> FamiliesChartData
        {
            get => _familiesChartData;
            set
            {
                if (_familiesChartData != value)
                {
                    _familiesChartData = value;
                    RaisePropertyChanged(nameof(FamiliesChartData));
                }
            }
        }

        /// <summary>
        /// Filled by LoadRecentActivity as one line per entry, or ProgramUI.None when nothing falls
        /// in the window. The other three texts work the same way.
        /// </summary>
        public string RecentlyBaptizedText
        {
            get => _recentlyBaptizedText;
            set
            {
                if (_recentlyBaptizedText != value)
                {
                    _recentlyBaptizedText = value;
                    RaisePropertyChanged(nameof(RecentlyBaptizedText));
                }
            }
        }

        public string RecentlyReactivatedText
        {
            get => _recentlyReactivatedText;
            set
            {
                if (_recentlyReactivatedText != value)
                {
                    _recentlyReactivatedText = value;
                    RaisePropertyChanged(nameof(RecentlyReactivatedText));
                }
            }
        }

        public string RecentlyRemovedText
        {
            get => _recentlyRemovedText;
            set
            {
                if (_recentlyRemovedText != value)
                {
                    _recentlyRemovedText = value;
                    RaisePropertyChanged(nameof(RecentlyRemovedText));
                }
            }
        }

        public string RecentlyReinstatedText
        {
            get => _recentlyReinstatedText;
            set
            {
                if (_recentlyReinstatedText != value)
                {
                    _recentlyReinstatedText = value;
                    RaisePropertyChanged(nameof(RecentlyReinstatedText));
                }
            }
        }
        #endregion Public properties


        #region Private fields
        /// <summary>
        /// Null until LoadRecentActivity first runs.
        /// </summary>
        public string _recentlyBaptizedText;
        public string _recentlyReactivatedText;
        public string _recentlyRemovedText;
        public string _recentlyReinstatedText;

        /// <summary>
        /// The starting value goes straight into the field and does not pass through the setter, so
        /// it triggers no refresh.
        /// </summary>
        public int _selectedComparisonPeriodTypeIndex = 1;

        /// <summary>
        /// Created once here and reused; LoadChartData never replaces these instances.
        /// </summary>
        public ObservableCollection<ChartModel> _ageChartData = new ObservableCollection<ChartModel>();
        public ObservableCollection<ChartModel> _familiesChartData = new ObservableCollection<ChartModel>();
        #endregion Private fields


        #region Private properties
        #endregion Private properties


        #region Private classes
        #endregion Private classes


        #region Private enums
        #endregion Private enums


        #region Private methods
        /// <summary>
        /// Divides persons by groups as doubles, and the "0" format rounds the average: 45 / 4 =
        /// 11.25 gives " (11", then ProgramUI's space character, the Persons label and ")". When
        /// personsCount is zero or less it returns an empty string, so only the bare group count
        /// shows.
        /// </summary>
        private string GetPersonsPerGroupString(int groupsCount, int personsCount)
        {
            double result = (double)personsCount / (double)groupsCount;

            if (personsCount > 0)
            {
                return " (" + result.ToString("0") + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Persons + ")";
            }

            return "";
        }
        #endregion Private methods


        #region Public methods
        /// <summary>
        /// Call after construction and whenever the underlying lists change; the comparison setter
        /// calls it by itself. RefreshPersonData only raises notifications, and the bound getters
        /// recompute. The charts and the activity texts are then rebuilt directly.
        /// </summary>
        public void RefreshAllData()
        {
            RefreshPersonData();
            LoadChartData();
            LoadRecentActivity();
        }

        /// <summary>
        /// Builds the four recent-activity texts from the same window start used for the AP count.
        /// Baptisms, removals and reinstatements come from the full PersonsList, so people outside
        /// PersonsListHere are included.
        /// </summary>
        private void LoadRecentActivity()
        {
            DateTime dateToCompare = GetDateToCompare();

            // Clears all four texts first so that a repeat refresh does not append to old text.
            // Each += below goes through the property setter and raises one notification per
            // appended line.
            RecentlyBaptizedText = RecentlyReactivatedText = RecentlyRemovedText = RecentlyReinstatedText = "";

            // Baptisms on or after the window start, newest first, each shown as "Name (date)" in
            // the short date format from Settings.
            foreach (var person in JWSchedulerDataObject.PersonsList.Where(x => x.DateOfBaptism.HasValue ? x.DateOfBaptism.Value.Date >= dateToCompare.Date : false).OrderByDescending(x => x.DateOfBaptism))
            {
                RecentlyBaptizedText += JWSchedulerDataObject.GetPersonName(person.PersonID, NameFormats.DisplayName) + " (" + person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
            }
            // Removes the newline left after the last entry.
            RecentlyBaptizedText = RecentlyBaptizedText.TrimEnd('\r', '\n');

            // Reactivations are not per person: each submitted report in the window adds its
            // ReactivatedPublishersList text as given. Reports keep their collection order here,
            // as nothing sorts them.
            foreach (var report in JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date >= dateToCompare.Date && x.Submitted))
            {
                if (!string.IsNullOrWhiteSpace(report.ReactivatedPublishersList))
                {
                    RecentlyReactivatedText += report.ReactivatedPublishersList + Environment.NewLine;
                }
            }
            RecentlyReactivatedText = RecentlyReactivatedText.TrimEnd('\r', '\n');

            // The person must still be flagged Removed and have a removal date in the window.
            // Anyone with an old removal date who is no longer Removed is left out here but can
            // show as reinstated below.
            foreach (var person in JWSchedulerDataObject.PersonsList.Where(x => x.Removed ? x.DateOfRemoved.HasValue ? x.DateOfRemoved.Value.Date >= dateToCompare.Date : false : false).OrderByDescending(x => x.DateOfRemoved))
            {
                RecentlyRemovedText += JWSchedulerDataObject.GetPersonName(person.PersonID, NameFormats.DisplayName) + " (" + person.DateOfRemoved.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
            }
            RecentlyRemovedText = RecentlyRemovedText.TrimEnd('\r', '\n');

            // The person must not be flagged Removed and must have DateReinstated in the window,
            // newest first.
            foreach (var person in JWSchedulerDataObject.PersonsList.Where(x => !x.Removed ? x.DateReinstated.HasValue ? x.DateReinstated.Value.Date >= dateToCompare.Date : false : false).OrderByDescending(x => x.DateReinstated))
            {
                RecentlyReinstatedText += JWSchedulerDataObject.GetPersonName(person.PersonID, NameFormats.DisplayName) + " (" + person.DateReinstated.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
            }
            RecentlyReinstatedText = RecentlyReinstatedText.TrimEnd('\r', '\n');

            // When nothing matched, shows ProgramUI.None instead of an empty string. The same
            // applies to each of the other three texts.
            if (string.IsNullOrWhiteSpace(RecentlyBaptizedText))
            {
                RecentlyBaptizedText = JWSchedulerDataObject.ProgramUI.None;
            }

            if (string.IsNullOrWhiteSpace(RecentlyReactivatedText))
            {
                RecentlyReactivatedText = JWSchedulerDataObject.ProgramUI.None;
            }

            if (string.IsNullOrWhiteSpace(RecentlyRemovedText))
            {
                RecentlyRemovedText = JWSchedulerDataObject.ProgramUI.None;
            }

            if (string.IsNullOrWhiteSpace(RecentlyReinstatedText))
            {
                RecentlyReinstatedText = JWSchedulerDataObject.ProgramUI.None;
            }
        }

        /// <summary>
        /// Clears and refills both chart series in place on the existing collections.
        /// </summary>
        private void LoadChartData()
        {
            AgeChartData.Clear();
            // Buckets PersonsListHere by AgeYearsNumber. The 30-49 and 50-69 bands span twenty
            // years each, and a negative age lands in no bucket, so the bucket totals can be lower
            // than the list size.
            AgeChartData.Add(new ChartModel { Name = "0-9", Value = JWSchedulerDataObject.PersonsListHere.Where(x => x.AgeYearsNumber >= 0 && x.AgeYearsNumber <= 9).Count() });
            AgeChartData.Add(new ChartModel { Name = "10-19", Value = JWSchedulerDataObject.PersonsListHere.Where(x => x.AgeYearsNumber >= 10 && x.AgeYearsNumber <= 19).Count() });
            AgeChartData.Add(new ChartModel { Name = "20-29", Value = JWSchedulerDataObject.PersonsListHere.Where(x => x.AgeYearsNumber >= 20 && x.AgeYearsNumber <= 29).Count() });
            AgeChartData.Add(new ChartModel { Name = "30-49", Value = JWSchedulerDataObject.PersonsListHere.Where(x => x.AgeYearsNumber >= 30 && x.AgeYearsNumber <= 49).Count() });
            AgeChartData.Add(new ChartModel { Name = "50-69", Value = JWSchedulerDataObject.PersonsListHere.Where(x => x.AgeYearsNumber >= 50 && x.AgeYearsNumber <= 69).Count() });
            AgeChartData.Add(new ChartModel { Name = "70+", Value = JWSchedulerDataObject.PersonsListHere.Where(x => x.AgeYearsNumber >= 70).Count() });

            FamiliesChartData.Clear();
            // Only families with ID above zero are counted. FamilyType values 0 to 5 map to the
            // six labels below.
            List<Family> families = JWSchedulerDataObject.FamiliesList.Where(x => x.ID > 0).ToList();
            // The Single value adds families of type 0 to the persons in PersonsListHere whose
            // FamilyID is -1.
            int singlePeople = families.Where(x => x.FamilyType == 0).Count() + JWSchedulerDataObject.PersonsListHere.Where(x => x.FamilyID == -1).Count();

            // Checks the unfiltered FamiliesList, so if it holds only entries with ID zero or
            // below, the six series are still added. Their family counts are then zero, and Single
            // counts only the unattached persons. An empty list leaves the series empty.
            if (JWSchedulerDataObject.FamiliesList.Count > 0)
            {
                FamiliesChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.Single, Value = singlePeople });
                FamiliesChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.Couple, Value = families.Where(x => x.FamilyType == 1).Count() });
                FamiliesChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.Family, Value = families.Where(x => x.FamilyType == 2).Count() });
                FamiliesChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.SingleParentFamily, Value = families.Where(x => x.FamilyType == 3).Count() });
                FamiliesChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.UnbelievingSpouse, Value = families.Where(x => x.FamilyType == 4).Count() });
                FamiliesChartData.Add(new ChartModel { Name = JWSchedulerDataObject.ProgramUI.Widow, Value = families.Where(x => x.FamilyType == 5).Count() });
            }
        }

        /// <summary>
        /// Raises a change notification for every computed property, so bound views read them
        /// again. A new computed property shown on screen must be added here, or it will keep its
        /// old value after a refresh.
        /// </summary>
        private void RefreshPersonData()
        {
            RaisePropertyChanged(nameof(_comparisonCongregationFieldServiceReport));
            RaisePropertyChanged(nameof(_comparisonMonths));

            RaisePropertyChanged(nameof(ActivePublishersCount));
            RaisePropertyChanged(nameof(UnbaptisedPublishersCount));
            RaisePropertyChanged(nameof(RegularPublishersCount));
            RaisePropertyChanged(nameof(IrregularPublishersCount));
            RaisePropertyChanged(nameof(InactivePublishersCount));
            RaisePropertyChanged(nameof(RegularPublishersText));
            RaisePropertyChanged(nameof(IrregularPublishersText));
            RaisePropertyChanged(nameof(InactivePublishersText));
            RaisePropertyChanged(nameof(ActivePublishersDifference));
            RaisePropertyChanged(nameof(UnbaptisedPublishersDifference));
            RaisePropertyChanged(nameof(RegularPublishersDifference));
            RaisePropertyChanged(nameof(IrregularPublishersDifference));
            RaisePropertyChanged(nameof(InactivePublishersDifference));
            RaisePropertyChanged(nameof(ActivePublishersDifferenceColor));
            RaisePropertyChanged(nameof(UnbaptisedPublishersDifferenceColor));
            RaisePropertyChanged(nameof(RegularPublishersDifferenceColor));
            RaisePropertyChanged(nameof(IrregularPublishersDifferenceColor));
            RaisePropertyChanged(nameof(InactivePublishersDifferenceColor));

            RaisePropertyChanged(nameof(EldersCount));
            RaisePropertyChanged(nameof(MinisterialServantsCount));
            RaisePropertyChanged(nameof(SpecialPioneersCount));
            RaisePropertyChanged(nameof(RegularPioneersCount));
            RaisePropertyChanged(nameof(DifferentAPsCount));
            RaisePropertyChanged(nameof(DifferentAPsText));
            RaisePropertyChanged(nameof(EldersDifference));
            RaisePropertyChanged(nameof(MinisterialServantsDifference));
            RaisePropertyChanged(nameof(SpecialPioneersDifference));
            RaisePropertyChanged(nameof(RegularPioneersDifference));
            RaisePropertyChanged(nameof(EldersDifferenceColor));
            RaisePropertyChanged(nameof(MinisterialServantsDifferenceColor));
            RaisePropertyChanged(nameof(SpecialPioneersDifferenceColor));
            RaisePropertyChanged(nameof(RegularPioneersDifferenceColor));

            RaisePropertyChanged(nameof(FieldServiceGroupsCount));
            RaisePropertyChanged(nameof(CLMStudentsCount));
            RaisePropertyChanged(nameof(ElderlyCount));
            RaisePropertyChanged(nameof(ChildCount));
            RaisePropertyChanged(nameof(RemovedCount));
            RaisePropertyChanged(nameof(FieldServiceGroupsText));
            RaisePropertyChanged(nameof(CLMStudentsText));
            RaisePropertyChanged(nameof(ElderlyText));
            RaisePropertyChanged(nameof(ChildText));
            RaisePropertyChanged(nameof(RemovedDifference));
            RaisePropertyChanged(nameof(RemovedDifferenceColor));
        }

        /// <summary>
        /// Goes back _comparisonMonths from now, then moves to the first of that month at midnight.
        /// With 6 months on the 31st of month M, AddMonths gives a valid day in month M−6, and the
        /// day is then set to 1. The result is used as an inclusive lower bound.
        /// </summary>
        private DateTime GetDateToCompare()
        {
            DateTime result = DateTime.Now;
            result = result.AddMonths(-_comparisonMonths);
            result = new DateTime(result.Year, result.Month, 1);

            return result;
        }

        /// <summary>
        /// Maps a signed change to a colour: zero gives black, a rise gives dark green, and a fall
        /// gives red.
        /// </summary>
        private Brush GetTextColour(int number)
        {
            if (number == 0)
            {
                return Brushes.Black;
            }

            if (number > 0)
            {
                return Brushes.DarkGreen;
            }

            return Brushes.Red;
        }
        #endregion Public methods
    }
}
