using System.Collections.ObjectModel;
using System.Windows.Controls;
using JW_Scheduler.ViewModels.PrintingViewModels;

namespace JW_Scheduler.Views.PrintingViews
{
    /// <summary>
    /// Interaction logic for SaveAndPrintView.xaml: the persons and territories chosen in the lists are the view model's
    /// SelectedPersonObjects and SelectedTerritoryObjects (a ListBox's SelectedItems can't be bound), and the view model is told
    /// of each change (SelectedPersonsChanged, SelectedTerritorysChanged).
    /// </summary>
    public partial class SaveAndPrintView : UserControl
    {
        public SaveAndPrintView()
        {
            InitializeComponent();
        }

        private static void Update(ObservableCollection<object> selected, SelectionChangedEventArgs e)
        {
            foreach (object item in e.RemovedItems)
            {
                selected.Remove(item);
            }
            foreach (object item in e.AddedItems)
            {
                selected.Add(item);
            }
        }

        private void Persons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is SaveAndPrintViewModel saveAndPrintViewModel)
            {
                Update(saveAndPrintViewModel.SelectedPersonObjects, e);
                saveAndPrintViewModel.SelectedPersonsChanged();
            }
        }

        private void Territories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is SaveAndPrintViewModel saveAndPrintViewModel)
            {
                Update(saveAndPrintViewModel.SelectedTerritoryObjects, e);
                saveAndPrintViewModel.SelectedTerritorysChanged();
            }
        }
    }
}
