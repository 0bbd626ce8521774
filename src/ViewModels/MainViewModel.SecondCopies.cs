using System;
using System.Windows.Input;
using MicroMvvm;

namespace JW_Scheduler.ViewModels
{
    // Second copy: DeleteCongregation is declared in full in src/JW_Scheduler/ViewModels/MainViewModel.2.cs.
    partial class MainViewModel : ObservableObject
    {
        public ICommand DeleteCongregation
        {
            get
            {
                return new RelayCommand(new Action(DeleteCongregationExecute), new Func<bool>(CanDeleteCongregationExecute));
            }
        }
    }
}
