/*
 * Window whose code-behind only lets the user drag it by pressing the left mouse button; it never
 * sets DialogResult.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for ClosingView.xaml
    /// </summary>
    public partial class ClosingView : Window
    {
        public ClosingView()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }
    }
}
