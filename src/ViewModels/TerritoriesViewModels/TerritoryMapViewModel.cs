/*
 * Declares TerritoryMapViewModel as an internal class with no fields, properties or methods;
 * unlike TerritoriesViewModel, it does not derive from ObservableObject.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using LiveCharts.Wpf.Charts.Base;
using MicroMvvm;
using System.Windows;
using System.Runtime.CompilerServices;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    internal class TerritoryMapViewModel
    {

    }
}
