using JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels;
using System.Windows;
using System.Windows.Controls;

namespace JW_Scheduler.Views.PublicSpeakerSharingViews
{
    /// <summary>
    /// Interaction logic for PublicSpeakerSharingView.xaml: Open opens the selected request, an outgoing or an incoming one as
    /// OutgoingRequestsSelected says.
    /// </summary>
    public partial class PublicSpeakerSharingView : UserControl
    {
        public PublicSpeakerSharingView()
        {
            InitializeComponent();
        }

        private void OpenRequest_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is PublicSpeakerSharingViewModel viewModel)
            {
                if (viewModel.OutgoingRequestsSelected)
                {
                    viewModel.ProcessOutgoingOpenRequest();
                }
                else
                {
                    viewModel.ProcessOpenIncomingRequest();
                }
            }
        }
    }
}
