/*
 * Keeps the ListBox's selection and the view model's SelectedLanguages in step both ways: loading
 * copies the collection into the selection, and each later change removes deselected and adds
 * newly selected languages. Both handlers act only when DataContext is a
 * HelpOfferPersonalViewModel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JW_Scheduler.Models;
using JW_Scheduler.ViewModels.HelpViewModels;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for HelpOfferPersonalView.xaml: the program's languages are offered, and the ones chosen in the list are
    /// the view model's SelectedLanguages (a ListBox's SelectedItems can't be bound).
    /// </summary>
    public partial class HelpOfferPersonalView : UserControl
    {
        public HelpOfferPersonalView()
        {
            InitializeComponent();
        }

        private void Languages_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is HelpOfferPersonalViewModel helpOfferPersonalViewModel)
            {
                // Iterates a snapshot, since each Add raises SelectionChanged, which runs the
                // handler below against the same collection.
                foreach (Language language in helpOfferPersonalViewModel.SelectedLanguages.ToList())
                {
                    LanguagesListBox.SelectedItems.Add(language);
                }
            }
        }

        private void Languages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is HelpOfferPersonalViewModel helpOfferPersonalViewModel)
            {
                foreach (Language language in e.RemovedItems)
                {
                    helpOfferPersonalViewModel.SelectedLanguages.Remove(language);
                }
                // The Contains filter prevents duplicates: when loading selects A from a
                // collection {A}, the event reports A as added and the collection stays {A}.
                foreach (Language language in e.AddedItems.Cast<Language>().Where(x => !helpOfferPersonalViewModel.SelectedLanguages.Contains(x)))
                {
                    helpOfferPersonalViewModel.SelectedLanguages.Add(language);
                }
            }
        }
    }
}
