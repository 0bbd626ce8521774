/*
 * Holds the shared program data object for the territories list. The constructor receives it once,
 * and the class exposes it read-only for binding.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
	public class TerritoriesListViewModel : ObservableObject
	{
		#region Properties
		public JWSchedulerDataObject JWSchedulerDataObject { get; }
		#endregion

		#region Constructors

		public TerritoriesListViewModel(JWSchedulerDataObject jwSchedulerDataObject)
		{
			JWSchedulerDataObject = jwSchedulerDataObject;
		}


		#endregion

	}
}
