/*
 * Code-behind that only builds the control's content from its XAML; whatever it shows and does is
 * declared in the markup.
 */
using System.Windows.Controls;

namespace JW_Scheduler.Views.PublicSpeakerSharingViews
{
    /// <summary>
    /// Interaction logic for PublicSpeakerSharingCongregationsView.xaml
    /// </summary>
    public partial class PublicSpeakerSharingCongregationsView : UserControl
    {
        public PublicSpeakerSharingCongregationsView()
        {
            InitializeComponent();
        }
    }
}
