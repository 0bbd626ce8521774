/*
 * A dialog window that starts dragging on any left mouse press no child control handles, and whose
 * OK button closes it by setting a dialog result of true.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for TipsView.xaml
    /// </summary>
    public partial class TipsView : Window
    {
        public TipsView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
