using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TerritoriesPhoneNumberAddEditView.xaml
    /// Edits the phone number, name and notes of SelectedTerritoryAddress (phone witnessing territories); the caller keeps a new entry only when it has a phone number.
    /// </summary>
    public partial class TerritoriesPhoneNumberAddEditView : Window
    {
        public TerritoriesPhoneNumberAddEditView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
