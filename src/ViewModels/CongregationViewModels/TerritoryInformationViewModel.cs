/*
 * Declares a public view model class whose only member is an empty parameterless constructor, so
 * creating it sets up no state and has no side effects.
 */
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using System.Windows;
using Google.Api.Gax;
using System.Windows.Controls;
using JW_Scheduler.Views.OtherViews;
using Google.Cloud.Firestore;
using MicroMvvm;
using System.Windows.Threading;
using JW_Scheduler.Views.CongregationViews;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public class TerritoryInformationViewModel
    {
        public TerritoryInformationViewModel()
        {
        }
    }
}
