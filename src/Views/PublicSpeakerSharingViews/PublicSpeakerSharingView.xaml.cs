using System.Windows.Controls;

namespace JW_Scheduler.Views.PublicSpeakerSharingViews
{
    /// <summary>
    /// Interaction logic for PublicSpeakerSharingView.xaml
    /// </summary>
    public partial class PublicSpeakerSharingView : UserControl
    {
        public PublicSpeakerSharingView()
        {
            InitializeComponent();
        }
    }
}
