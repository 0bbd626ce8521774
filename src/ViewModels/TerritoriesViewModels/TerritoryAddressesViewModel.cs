/*
 * Declares TerritoryAddressesViewModel, an internal class in the territories view-model namespace
 * with no members.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System.Windows;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    internal class TerritoryAddressesViewModel
    {

    }
}
