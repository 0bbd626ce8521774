/*
 * Declares TerritoryThinkGeoMapViewModel, an internal class with no members.
 */
using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    internal class TerritoryThinkGeoMapViewModel
    {

    }
}
