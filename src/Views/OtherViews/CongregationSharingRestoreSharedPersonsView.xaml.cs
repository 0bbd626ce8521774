using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for CongregationSharingRestoreSharedPersonsView.xaml
    /// Offers the two ways of restoring the shared persons: from an automatic backup or from a file.
    /// </summary>
    public partial class CongregationSharingRestoreSharedPersonsView : Window
    {
        public CongregationSharingRestoreSharedPersonsView()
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
