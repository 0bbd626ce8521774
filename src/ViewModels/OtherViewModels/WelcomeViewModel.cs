/*
 * Has no members and only inherits ObservableObject, so it holds no state or commands.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System.Windows.Controls;

namespace JW_Scheduler.ViewModels.OtherViewModels
{
    public class WelcomeViewModel : ObservableObject
    {
    }
}
