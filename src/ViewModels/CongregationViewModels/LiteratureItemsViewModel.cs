/*
 * Declares LiteratureItemsViewModel, an internal class whose only member is an empty constructor,
 * so it holds no state and exposes no commands.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System.Windows;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    internal class LiteratureItemsViewModel
    {
        public LiteratureItemsViewModel()
        {
            
        }
    }
}
