/*
 * Declares TerritoryInformationViewModel, an internal class in the territories view-model
 * namespace with no members.
 */
using System.Windows;
using MicroMvvm;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Models;
using System.Runtime.CompilerServices;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    internal class TerritoryInformationViewModel
    {

    }
}
