/*
 * Builds attendance, field service and territory charts as PNG images from the records held in a
 * shared JWSchedulerDataObject. Each public Create method walks or filters records month by month,
 * fills LiveCharts value collections and a label list in the same loop so that values and labels
 * line up one to one, and then configures a CartesianChart with a fixed size and styling. The
 * chart is never shown on screen, so each method hosts it in a Viewbox, forces a layout pass and a
 * redraw, and then hands it to SaveToBytesArray. SaveToBytesArray renders the chart to a bitmap
 * and encodes it as PNG bytes. The methods only read from the data object and keep nothing between
 * calls.
 */
using JW_Scheduler.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using LiveCharts;
using LiveCharts.Wpf;
using System.Windows.Media;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Apart from the data object reference, no state survives a call, so the chart methods can be
    /// called in any order and more than once.
    /// </summary>
    public class ChartGenerator
    {
        /// <summary>
        /// Supplies the attendance, field service and territory records, the localized UI strings
        /// and the culture used for month labels. It is set once by the constructor and read by
        /// every chart method.
        /// </summary>
        readonly private JWSchedulerDataObject JWSchedulerDataObject;

        public ChartGenerator(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Draws two column series per month, midweek and weekend, each showing in-person plus
        /// online attendance for one language group.
        /// </summary>
        public byte[] CreateMeetingAttendanceChart(OtherGroup selectedLanguageGroup)
        {
            ChartValues<double> midweekMeetingValues = new ChartValues<double>();
            ChartValues<double> weekendMeetingValues = new ChartValues<double>();
            List<string> labels = new List<string>();

            // Keeps records from about thirteen months back up to before the date one month ago,
            // and only those of the chosen language group. A null group selects the records whose
            // LanguageGroupID is -2. Sorting by date makes the columns run from oldest to newest.
            foreach (var record in JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date >= DateTime.Now.AddMonths(-13) && x.Date.Date < DateTime.Now.AddMonths(-1).Date && x.LanguageGroupID == (selectedLanguageGroup?.ID ?? -2)).OrderBy(x => x.Date.Date))
            {
                // A missing average counts as 0. Math.Round uses banker's rounding by default, so
                // 84.2 plus 12.3 gives 96.5, which rounds to 96, while 96.7 would round to 97.
                weekendMeetingValues.Add(Math.Round(record.AverageWeekend.GetValueOrDefault(0) + record.AverageWeekendOnline.GetValueOrDefault(0)));
                midweekMeetingValues.Add(Math.Round(record.AverageMidweek.GetValueOrDefault(0) + record.AverageMidweekOnline.GetValueOrDefault(0)));
                // The MMM-yy pattern in the congregation's culture gives an abbreviated month name
                // in that language plus a two-digit year. One label is added per record, which
                // keeps the labels matched to the columns.
                labels.Add(record.Date.ToString("MMM-yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }

            SeriesCollection seriesCollectionAttendance = new SeriesCollection();

            // The order in which series are added sets both the legend order and the order of the
            // columns inside each month: midweek first, then weekend.
            seriesCollectionAttendance.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.ProgramUI.MidweekMeeting,
                Values = midweekMeetingValues,
                Fill = (Brush)new BrushConverter().ConvertFrom("#0070c0")
            });

            seriesCollectionAttendance.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.ProgramUI.WeekendMeeting,
                Values = weekendMeetingValues,
                Fill = (Brush)new BrushConverter().ConvertFrom("#ed7d31")
            });

            // Animations are off and the size is fixed, so the chart is fully drawn at the moment
            // it is captured and the image always has the same pixel size.
            var chartAttendance = new CartesianChart
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Width = 740,
                Height = 320,
                Series = seriesCollectionAttendance,
                LegendLocation = LegendLocation.Bottom,
                AxisX =
                {
                    new Axis
                        {
                        // Step = 1 puts a label under every month instead of letting the axis skip
                        // some. StrokeThickness 0 hides the vertical separator lines.
                        LabelsRotation = 20,
                        Labels = labels,
                        Position = AxisPosition.LeftBottom,
                        Foreground = (Brush)new BrushConverter().ConvertFrom("#666666"),
                        FontSize = 12,
                        Separator = new LiveCharts.Wpf.Separator{StrokeThickness = 0,Step=1 }
                    }
                },
                AxisY =
                {
                    new Axis
                        {
                            Foreground = (Brush)new BrushConverter().ConvertFrom("#666666"),
                            FontSize = 14,
                         }
                }
            };

            // The chart has no window, so it is placed in a Viewbox and measured, arranged,
            // redrawn and laid out off-screen. This gives it a laid-out size and drawn series
            // before SaveToBytesArray reads ActualWidth and ActualHeight.
            var viewboxToRender = new Viewbox { Child = chartAttendance };
            viewboxToRender.Measure(chartAttendance.RenderSize);
            viewboxToRender.Arrange(new Rect(new Point(0, 0), chartAttendance.RenderSize));
            chartAttendance.Update(true, true); //force chart redraw
            viewboxToRender.UpdateLayout();

            // The result is the PNG encoding of the chart as it was just laid out.
            return SaveToBytesArray(chartAttendance);
        }

        /// <summary>
        /// Plots one midweek series for one language group over two service years. The attendance
        /// type decides whether the in-person average, the online average or their sum is shown.
        /// </summary>
        public byte[] CreateMidweekMeetingAttendanceChart(MeetingAttendanceTypesWithCombined selectedMeetingAttendanceType, OtherGroup selectedLanguageGroup, int year)
        {
            // These are the canvas size and label tilt for this chart. The weekend chart below
            // uses the same three values.
            double width = 730;
            double height = 480;
            double xRotation = 20;

            ChartValues<double> midweekMeetingValues = new ChartValues<double>();
            List<string> labels = new List<string>();

            // For a year Y, this keeps records from September 1 of Y-2 up to the end of August of
            // Y, which is at most 24 monthly columns sorted by date.
            foreach (var record in JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date >= new DateTime(year - 2, 9, 1) && x.Date.Date < new DateTime(year, 9, 1) && x.LanguageGroupID == (selectedLanguageGroup?.ID ?? -2)).OrderBy(x => x.Date.Date))
            {
                // Combined adds both averages, treating a missing value as 0. Any type other than
                // Combined or InPerson falls through to the online-only branch.
                if (selectedMeetingAttendanceType == MeetingAttendanceTypesWithCombined.Combined)
                {
                    midweekMeetingValues.Add(Math.Round(record.AverageMidweek.GetValueOrDefault(0) + record.AverageMidweekOnline.GetValueOrDefault(0)));
                }
                else if (selectedMeetingAttendanceType == MeetingAttendanceTypesWithCombined.InPerson)
                {
                    midweekMeetingValues.Add(Math.Round(record.AverageMidweek.GetValueOrDefault(0)));
                }
                else
                {
                    midweekMeetingValues.Add(Math.Round(record.AverageMidweekOnline.GetValueOrDefault(0)));
                }
                // One label is added per record, whichever branch ran, so the label and value
                // counts stay equal.
                labels.Add(record.Date.ToString("MMM-yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }

            SeriesCollection seriesCollectionAttendance = new SeriesCollection();

            seriesCollectionAttendance.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.ProgramUI.MidweekMeeting,
                Values = midweekMeetingValues,
                Fill = (Brush)new BrushConverter().ConvertFrom("#0070c0")
            });

            // The legend is hidden because there is a single series. This chart sets no Y axis
            // options of its own.
            var chartAttendance = new CartesianChart
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Width = width,
                Height = height,
                Series = seriesCollectionAttendance,
                LegendLocation = LegendLocation.None,
                AxisX =
                {
                    new Axis
                        {
                        LabelsRotation = xRotation,
                        Labels = labels,
                        Position = AxisPosition.LeftBottom,
                        Separator = new LiveCharts.Wpf.Separator{Step=1 }
                    }
                }
            };

            // The same off-screen layout and redraw steps as the other charts are needed before
            // the chart is captured.
            var viewboxToRender = new Viewbox { Child = chartAttendance };
            viewboxToRender.Measure(chartAttendance.RenderSize);
            viewboxToRender.Arrange(new Rect(new Point(0, 0), chartAttendance.RenderSize));
            chartAttendance.Update(true, true); //force chart redraw
            viewboxToRender.UpdateLayout();

            // Returns the PNG bytes of the midweek chart.
            return SaveToBytesArray(chartAttendance);
        }

        /// <summary>
        /// Mirrors the midweek method for the weekend figures, using the same two-year window, the
        /// same three-way choice of attendance type and the same canvas.
        /// </summary>
        public byte[] CreateWeekendMeetingAttendanceChart(MeetingAttendanceTypesWithCombined selectedMeetingAttendanceType, OtherGroup selectedLanguageGroup, int year)
        {
            double width = 730;
            double height = 480;
            double xRotation = 20;

            ChartValues<double> weekendMeetingValues = new ChartValues<double>();
            List<string> labels = new List<string>();

            // Uses the same window as the midweek chart: September 1 of year-2 up to before
            // September 1 of year, for the chosen language group only.
            foreach (var record in JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date >= new DateTime(year - 2, 9, 1) && x.Date.Date < new DateTime(year, 9, 1) && x.LanguageGroupID == (selectedLanguageGroup?.ID ?? -2)).OrderBy(x => x.Date.Date))
            {
                // Combined adds in-person and online attendance. Every type other than Combined or
                // InPerson plots the online figure only.
                if (selectedMeetingAttendanceType == MeetingAttendanceTypesWithCombined.Combined)
                {
                    weekendMeetingValues.Add(Math.Round(record.AverageWeekend.GetValueOrDefault(0) + record.AverageWeekendOnline.GetValueOrDefault(0)));
                }
                else if (selectedMeetingAttendanceType == MeetingAttendanceTypesWithCombined.InPerson)
                {
                    weekendMeetingValues.Add(Math.Round(record.AverageWeekend.GetValueOrDefault(0)));
                }
                else
                {
                    weekendMeetingValues.Add(Math.Round(record.AverageWeekendOnline.GetValueOrDefault(0)));
                }
                // The label is added in step with the value, so each column has exactly one month
                // label.
                labels.Add(record.Date.ToString("MMM-yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }

            SeriesCollection seriesCollectionAttendance = new SeriesCollection();

            seriesCollectionAttendance.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.ProgramUI.WeekendMeeting,
                Values = weekendMeetingValues,
                Fill = (Brush)new BrushConverter().ConvertFrom("#ed7d31")
            });

            var chartAttendance = new CartesianChart
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Width = width,
                Height = height,
                Series = seriesCollectionAttendance,
                LegendLocation = LegendLocation.None,
                AxisX =
                {
                    new Axis
                    {
                        LabelsRotation = xRotation,
                        Labels = labels,
                        Position = AxisPosition.LeftBottom,
                        Separator = new LiveCharts.Wpf.Separator{Step=1 }
                    }
                }
            };

            // Lays out the chart off-screen so it has a size and drawn columns before it is
            // rendered.
            var viewboxToRender = new Viewbox { Child = chartAttendance };
            viewboxToRender.Measure(chartAttendance.RenderSize);
            viewboxToRender.Arrange(new Rect(new Point(0, 0), chartAttendance.RenderSize));
            chartAttendance.Update(true, true); //force chart redraw
            viewboxToRender.UpdateLayout();

            return SaveToBytesArray(chartAttendance);
        }

        /// <summary>
        /// Compares Bible studies by three groups over thirteen months ending at the latest
        /// submitted month: publishers plus auxiliary pioneers, all other pioneer kinds, and the
        /// stored total.
        /// </summary>
        public byte[] CreateFieldServiceBibleStudiesChart(DateTime endDate)
        {
            // DateTime.MinValue is treated as no date given. Callers then get a zero-length array
            // instead of an image and must handle that case.
            if (endDate == DateTime.MinValue) return new byte[0];

            ChartValues<double> lineValues = new ChartValues<double>();
            ChartValues<double> lineValues2 = new ChartValues<double>();
            ChartValues<double> lineValues3 = new ChartValues<double>();

            List<string> labels = new List<string>();

            // If no submitted report is dated on the first day of endDate's month, the chart ends
            // one month earlier. This makes the last column the most recent month that has a
            // submitted report.
            if (JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date == new DateTime(endDate.Year, endDate.Month, 1) && x.Submitted) == false)
            {
                endDate = endDate.AddMonths(-1);
            }

            // Going from endDate minus 12 months up to endDate inclusive gives 13 points. The loop
            // variable keeps endDate's day of the month, and the lookup below compares whole dates
            // against it.
            for (var month = endDate.AddMonths(-12); month <= endDate; month = month.AddMonths(1))
            {
                // Only submitted reports count. If several submitted reports share a date,
                // FirstOrDefault takes the first one.
                var report = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == month.Date && x.Submitted);

                if (report != null)
                {
                    // This groups publishers with auxiliary pioneers. For example, 10 publisher
                    // studies plus 3 auxiliary pioneer studies gives a column of 13.
                    lineValues.Add(report.PublishersBibleStudies + report.AuxiliaryPioneersBibleStudies);
                    // This column sums the three remaining categories: regular pioneers, special
                    // pioneers and field missionaries.
                    lineValues2.Add(report.RegularPioneersBibleStudies + report.SpecialPioneersBibleStudies + report.FieldMissionariesBibleStudies);
                    // The total is read as stored on the report rather than summed from the two
                    // columns above.
                    lineValues3.Add(report.TotalBibleStudies);
                }
                else
                {
                    // NaN placeholders keep all three series as long as the label list. A month
                    // without a report therefore stays in its slot instead of shifting later
                    // values left.
                    lineValues.Add(double.NaN);
                    lineValues2.Add(double.NaN);
                    lineValues3.Add(double.NaN);
                }

                // A label is added for every month, including months filled with NaN.
                labels.Add(month.Date.ToString("MMM-yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }

            SeriesCollection seriesCollection = new SeriesCollection();

            // The title is built from localized strings as "BibleStudies (Publishers)". The other
            // two series follow the same pattern.
            seriesCollection.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.CongregationLanguageUI.BibleStudies + " (" + JWSchedulerDataObject.CongregationLanguageUI.Publishers + ")",
                Values = lineValues,
                Fill = (Brush)new BrushConverter().ConvertFrom("#ed7d31")
            });

            seriesCollection.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.CongregationLanguageUI.BibleStudies + " (" + JWSchedulerDataObject.CongregationLanguageUI.AllPioneers + ")",
                Values = lineValues2,
                Fill = (Brush)new BrushConverter().ConvertFrom("#C00000")
            });

            seriesCollection.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.CongregationLanguageUI.BibleStudies + " (" + JWSchedulerDataObject.CongregationLanguageUI.Total + ")",
                Values = lineValues3,
                Fill = Brushes.Black
            });


            // The legend at the bottom names the three series, because their titles are the only
            // thing that tells them apart.
            var chart = new CartesianChart
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Width = 740,
                Height = 320,
                Series = seriesCollection,
                LegendLocation = LegendLocation.Bottom,
                AxisX =
                {
                    new Axis
                        {
                        // This axis sets no Position, unlike the attendance charts. Step = 1 still
                        // forces a label under every month.
                        LabelsRotation = 20,
                        Labels = labels,
                        FontSize = 12,
                        Separator = new LiveCharts.Wpf.Separator{StrokeThickness = 0,Step=1 }
                    }
                },
                AxisY =
                {
                    new Axis
                        {
                           FontSize = 14,
                        }
                }
            };

            // These are the off-screen layout steps that must run before the chart is rendered to
            // PNG.
            var viewboxToRender = new Viewbox { Child = chart };
            viewboxToRender.Measure(chart.RenderSize);
            viewboxToRender.Arrange(new Rect(new Point(0, 0), chart.RenderSize));
            chart.Update(true, true); //force chart redraw
            viewboxToRender.UpdateLayout();

            return SaveToBytesArray(chart);
        }

        /// <summary>
        /// Shows average hours per auxiliary pioneer as outlined columns on the left axis and their
        /// Bible studies as a line on the right axis, over thirteen months.
        /// </summary>
        public byte[] CreateFieldServiceAuxiliaryPioneersChart(DateTime endDate, bool largeSize = false)
        {
            // With no date given, the method returns an empty array and no chart is built.
            if (endDate == DateTime.MinValue) return new byte[0];

            double width = 740;
            double height = 340;
            double xRotation = 20;

            // When largeSize is true, the canvas becomes 650 by 280 instead of 740 by 340, and the
            // labels are laid flat instead of tilted 20 degrees.
            if (largeSize)
            {
                width = 650;
                height = 280;
                xRotation = 0;
            }

            ChartValues<double> lineValues = new ChartValues<double>();
            ChartValues<double> lineValues2 = new ChartValues<double>();

            List<string> labels = new List<string>();

            // If endDate's month has no submitted report dated on its first day, the window moves
            // back one month, as in the Bible studies chart.
            if (JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date == new DateTime(endDate.Year, endDate.Month, 1) && x.Submitted) == false)
            {
                endDate = endDate.AddMonths(-1);
            }

            for (var month = endDate.AddMonths(-12); month <= endDate; month = month.AddMonths(1))
            {
                var report = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == month.Date && x.Submitted);
                // The count guard prevents a division by zero. A month with no report, or with no
                // auxiliary pioneers, shows as a gap.
                if (report != null && report.AuxiliaryPioneersCount > 0)
                {
                    // The cast makes this a floating-point division, so 45 hours shared by 2
                    // pioneers gives 22.5 rather than 22.
                    lineValues.Add((double)report.AuxiliaryPioneersHours / report.AuxiliaryPioneersCount);
                    // This is the total number of studies for auxiliary pioneers that month, not a
                    // per-person average.
                    lineValues2.Add(report.AuxiliaryPioneersBibleStudies);
                }
                else
                {
                    lineValues.Add(double.NaN);
                    lineValues2.Add(double.NaN);
                }


                // There is one label for each of the 13 months, whether or not the month had data.
                labels.Add(month.Date.ToString("MMM-yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }

            // Both Y axes take their maximum from this value: 20.0 × 1.30 = 26.
            double middleLineValue = 20.0;

            SeriesCollection seriesCollection = new SeriesCollection();
            // A transparent fill with a 3-pixel stroke draws hollow columns. ScalesYAt = 0 binds
            // them to the first axis, which is the hours axis.
            seriesCollection.Add(new ColumnSeries
            {
                Values = lineValues,
                ScalesYAt = 0,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                StrokeThickness = 3,
                Stroke = (Brush)new BrushConverter().ConvertFrom("#0070c0"),
            });
            // ScalesYAt = 1 binds the study line to the second, right-hand axis. LineSmoothness 0
            // draws straight segments between months.
            seriesCollection.Add(new LineSeries
            {
                Values = lineValues2,
                ScalesYAt = 1,
                LineSmoothness = 0,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                StrokeThickness = 3,
                Stroke = (Brush)new BrushConverter().ConvertFrom("#ed7d31"),
            });

            // There is no legend, so the axis titles and their matching colours identify the two
            // series.
            var chart = new CartesianChart
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Width = width,
                Height = height,
                Series = seriesCollection,
                LegendLocation = LegendLocation.None,
                AxisX =
                {
                    new Axis
                    {
                        LabelsRotation = xRotation,
                        Labels = labels,
                        FontSize = 12,
                        Separator = new LiveCharts.Wpf.Separator{StrokeThickness = 0,Step=1 }
                    }
                },
                AxisY =
                {
                    new Axis
                    {
                        // This is axis index 0, used by the hours columns. Its range runs from 0
                        // to 26.
                        Title = JWSchedulerDataObject.CongregationLanguageUI.Hours,
                        MaxValue = middleLineValue * 1.30,
                        Foreground = (Brush)new BrushConverter().ConvertFrom("#000099"),
                        FontSize = 14,
                        MinValue = 0, // Hours axis starts at zero.
                        Separator = new LiveCharts.Wpf.Separator {StrokeThickness = 0}
                    },
                    new Axis
                    {
                        Title =  JWSchedulerDataObject.CongregationLanguageUI.BibleStudies + " (" +  JWSchedulerDataObject.CongregationLanguageUI.Total + ")",
                        MaxValue = middleLineValue * 1.30,
                        Position = AxisPosition.RightTop,
                        Foreground = (Brush)new BrushConverter().ConvertFrom("#ed7d31"),
                        FontSize = 14,
                    },
                }
            };

            // Lays out the chart off-screen so it has a size and drawn series before capture.
            var viewboxToRender = new Viewbox { Child = chart };
            viewboxToRender.Measure(chart.RenderSize);
            viewboxToRender.Arrange(new Rect(new Point(0, 0), chart.RenderSize));
            chart.Update(true, true); //force chart redraw
            viewboxToRender.UpdateLayout();

            return SaveToBytesArray(chart);
        }

        /// <summary>
        /// Shows average hours per regular pioneer and their Bible studies as two smoothed lines on
        /// separate left and right axes, over thirteen months.
        /// </summary>
        public byte[] CreateFieldServiceRegularPioneersChart(DateTime endDate, bool largeSize = false)
        {
            if (endDate == DateTime.MinValue) return new byte[0];

            double width = 740;
            double height = 340;
            double xRotation = 20;
            // The value 0.5 curves both lines. The auxiliary chart, by contrast, uses straight
            // segments.
            double lineSmoothness = 0.5;

            if (largeSize)
            {
                width = 650;
                height = 280;
                xRotation = 0;
            }

            ChartValues<double> lineValues = new ChartValues<double>();
            ChartValues<double> lineValues2 = new ChartValues<double>();

            List<string> labels = new List<string>();

            // Ends the window one month earlier when no submitted report is dated on the first day
            // of endDate's month.
            if (JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date == new DateTime(endDate.Year, endDate.Month, 1) && x.Submitted) == false)
            {
                endDate = endDate.AddMonths(-1);
            }

            for (var month = endDate.AddMonths(-12); month <= endDate; month = month.AddMonths(1))
            {
                var report = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == month.Date && x.Submitted);
                // Months with no submitted report, or with no regular pioneers, become NaN gaps.
                // This also avoids dividing by zero.
                if (report != null && report.RegularPioneersCount > 0)
                {
                    // Average hours per regular pioneer. For example, 600 hours across 8 pioneers
                    // gives 75.
                    lineValues.Add((double)report.RegularPioneersHours / report.RegularPioneersCount);
                    lineValues2.Add(report.RegularPioneersBibleStudies);
                }
                else
                {
                    lineValues.Add(double.NaN);
                    lineValues2.Add(double.NaN);
                }


                labels.Add(month.Date.ToString("MMM-yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }


            SeriesCollection seriesCollection = new SeriesCollection();
            // Hours line on axis 0, the left axis.
            seriesCollection.Add(new LineSeries
            {
                Values = lineValues,
                ScalesYAt = 0,
                LineSmoothness = lineSmoothness,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                StrokeThickness = 3,
                Stroke = (Brush)new BrushConverter().ConvertFrom("#0070c0"),
            });
            // Study count line on axis 1, the right axis. It uses a different stroke colour so it
            // can be told apart from the hours line.
            seriesCollection.Add(new LineSeries
            {
                Values = lineValues2,
                ScalesYAt = 1,
                LineSmoothness = lineSmoothness,
                PointGeometry = null,
                Fill = Brushes.Transparent,
                StrokeThickness = 3,
                Stroke = (Brush)new BrushConverter().ConvertFrom("#002060"),
            });

            // The legend is hidden, so the axis titles and colours identify the two lines.
            var chart = new CartesianChart
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Width = width,
                Height = height,
                Series = seriesCollection,
                LegendLocation = LegendLocation.None,
                AxisX =
                {
                    new Axis
                    {
                        LabelsRotation = xRotation,
                        Labels = labels,
                        Foreground = (Brush)new BrushConverter().ConvertFrom("#666666"),
                        FontSize = 12,
                        Separator = new LiveCharts.Wpf.Separator{StrokeThickness = 0,Step=1 }
                    }
                },
                AxisY =
                {
                    new Axis
                        {
                            // No MinValue or MaxValue is set on either axis, so both scale to the
                            // data, unlike the fixed maximum of 26 in the auxiliary chart.
                            Title = JWSchedulerDataObject.CongregationLanguageUI.Hours,
                            Foreground = (Brush)new BrushConverter().ConvertFrom("#666666"),
                            FontSize = 14,
                        },
                    new Axis
                        {
                             Title = JWSchedulerDataObject.CongregationLanguageUI.BibleStudies + " (" + JWSchedulerDataObject.CongregationLanguageUI.Total + ")",
                            Foreground = (Brush)new BrushConverter().ConvertFrom("#000099"),
                            FontSize = 14,
                            Position = AxisPosition.RightTop,
                            Separator = new LiveCharts.Wpf.Separator{StrokeThickness = 0}
                        },
                }
            };

            // This chart needs the same off-screen layout and redraw before rendering as the
            // others.
            var viewboxToRender = new Viewbox { Child = chart };
            viewboxToRender.Measure(chart.RenderSize);
            viewboxToRender.Arrange(new Rect(new Point(0, 0), chart.RenderSize));
            chart.Update(true, true);
            viewboxToRender.UpdateLayout();

            return SaveToBytesArray(chart);
        }

        /// <summary>
        /// Shows, for each month of roughly the last year, how many territory assignments were
        /// completed (columns) and what share of all territories has been completed at least once
        /// since the window began (line).
        /// </summary>
        public byte[] CreateTerritoryCoverageChart()
        {
            double width = 730;
            double height = 480;
            double xRotation = 20;

            ChartValues<double> barValues = new ChartValues<double>();
            ChartValues<double> lineValues = new ChartValues<double>();
            List<string> labels = new List<string>();

            // The loop starts on the first day of the month one year ago and runs through the
            // current month, which normally gives 13 points.
            DateTime startTime = DateTime.Now.AddYears(-1);
            // This list is never cleared inside the loop, so it accumulates the distinct
            // territories completed across all months seen so far.
            List<int> countedTerrs = new List<int>();

            for (var date = new DateTime(startTime.Year, startTime.Month, 1); date <= DateTime.Now; date = date.AddMonths(1))
            {
                // An assignment belongs to this month when its completion date falls on or after
                // the first of the month and before the first of the next month. Open assignments
                // are skipped.
                foreach (var assignment in JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateCompleted.HasValue && x.DateCompleted.Value.Date >= date.Date && x.DateCompleted.Value.Date < date.AddMonths(1).Date))
                {
                    // The Contains check keeps each territory only once, however many times it was
                    // completed.
                    if (!countedTerrs.Contains(assignment.TerritoryID))
                    {
                        countedTerrs.Add(assignment.TerritoryID);
                    }
                }

                // Cumulative coverage: 30 distinct territories out of 60 gives 50. Because the
                // list only grows, the line never goes down from one month to the next.
                lineValues.Add((double)countedTerrs.Count / JWSchedulerDataObject.TerritoriesList.Count * 100);
                // Unlike the line, the columns count every completion in the month, so a territory
                // finished twice adds 2.
                barValues.Add((double)JWSchedulerDataObject.TerritoryAssignmentsList.Count(x => x.DateCompleted.HasValue && x.DateCompleted.Value.Date >= date.Date && x.DateCompleted.Value.Date < date.AddMonths(1).Date));

                labels.Add(date.Date.ToString("MMM-yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }

            SeriesCollection seriesCollectionAttendance = new SeriesCollection();

            // Columns use axis 0, the left axis, which shows the completion count.
            seriesCollectionAttendance.Add(new ColumnSeries
            {
                Title = JWSchedulerDataObject.ProgramUI.TerritoriesCompleted,
                Values = barValues,
                ScalesYAt = 0,
                Fill = (Brush)new BrushConverter().ConvertFrom("#0070c0")
            });

            // The percentage line uses axis 1, the right axis, and straight segments between
            // months.
            seriesCollectionAttendance.Add(new LineSeries
            {
                Title = JWSchedulerDataObject.ProgramUI.PercentageCompleted,
                Values = lineValues,
                ScalesYAt = 1,
                LineSmoothness = 0,
                Fill = Brushes.Transparent,
                StrokeThickness = 3,
                Stroke = (Brush)new BrushConverter().ConvertFrom("#ed7d31"),
            });

            var chart = new CartesianChart
            {
                DisableAnimations = true,
                Background = Brushes.White,
                Width = width,
                Height = height,
                Series = seriesCollectionAttendance,
                LegendLocation = LegendLocation.Bottom,
                AxisX =
                {
                    new Axis
                    {
                        LabelsRotation = xRotation,
                        Labels = labels,
                        Position = AxisPosition.LeftBottom,
                        Separator = new LiveCharts.Wpf.Separator{Step=1 }
                    }
                },
                AxisY =
                {
                    new Axis
                        {
                            // The count axis starts at zero. The right-hand percentage axis is
                            // fixed from 0 to 105 and has a stroked section at 100, so full
                            // coverage meets that line with a little room above it.
                            MinValue = 0,
                            Title = JWSchedulerDataObject.ProgramUI.TerritoriesCompleted,
                            Foreground = (Brush)new BrushConverter().ConvertFrom("#0070c0"),
                            Separator = new LiveCharts.Wpf.Separator{StrokeThickness = 0 }
                        },
                    new Axis
                        {
                            MinValue = 0,
                            MaxValue = 105,
                            Sections = new SectionsCollection()
                            {
                                new AxisSection() { Value = 100, Fill = Brushes.Transparent, StrokeThickness = 3, Stroke = (Brush)new BrushConverter().ConvertFrom("#ed7d31")}
                            },
                            Title = "%",
                            Foreground = (Brush)new BrushConverter().ConvertFrom("#ed7d31"),
                            Position = AxisPosition.RightTop,
                        },
                }
            };

            // Lays out the chart off-screen so it has a size and drawn series before
            // SaveToBytesArray captures it.
            var viewboxToRender = new Viewbox { Child = chart };
            viewboxToRender.Measure(chart.RenderSize);
            viewboxToRender.Arrange(new Rect(new Point(0, 0), chart.RenderSize));
            chart.Update(true, true); //force chart redraw
            viewboxToRender.UpdateLayout();

            return SaveToBytesArray(chart);
        }

        /// <summary>
        /// Renders any laid-out element to a PNG and returns the encoded bytes. It relies on the
        /// element already having a non-zero ActualWidth and ActualHeight.
        /// </summary>
        public byte[] SaveToBytesArray(FrameworkElement visual)
        {
            var encoder = new PngBitmapEncoder();
            // At 96 DPI one device-independent unit equals one pixel. The sizes are truncated to
            // int, so a width of 740.6 becomes 740 pixels.
            var bitmap = new RenderTargetBitmap((int)visual.ActualWidth, (int)visual.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            // The encoder writes into an in-memory stream, and ToArray returns its contents before
            // the using block disposes the stream.
            using (var memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
