using JW_Scheduler.Models;
using JW_Scheduler.ViewModels.CongregationViewModels;
using MicroMvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    /// <summary>
    /// The Printing start page, with a chart of the publisher reports received in each of the last 12 months.
    /// </summary>
    internal class PrintingViewModel : ObservableObject
    {
        public PrintingViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public ObservableCollection<ChartModel> PublisherReportsChartData { get; } = new ObservableCollection<ChartModel>();

        /// <summary>
        /// Counts the publisher reports of each of the last 12 months (oldest first).
        /// </summary>
        public void LoadChartData()
        {
            PublisherReportsChartData.Clear();
            DateTime thisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            for (int i = 12; i >= 1; i--)
            {
                DateTime month = thisMonth.AddMonths(-i);
                PublisherReportsChartData.Add(new ChartModel
                {
                    Name = month.ToString("MMM yy"),
                    Value = JWSchedulerDataObject.PublisherReportsList.Count(x => x.Date.Year == month.Year && x.Date.Month == month.Month)
                });
            }

            RaisePropertyChanged("PublisherReportsChartData");
        }
    }
}
