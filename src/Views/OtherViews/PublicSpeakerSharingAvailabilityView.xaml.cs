using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for PublicSpeakerSharingAvailabilityView.xaml
    /// Shows the availability of the selected public speaker (SelectedPublicSpeakerAvailabilityText).
    /// </summary>
    public partial class PublicSpeakerSharingAvailabilityView : Window
    {
        public PublicSpeakerSharingAvailabilityView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
