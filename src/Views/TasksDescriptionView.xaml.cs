/*
 * A window that a left mouse press no child control handles drags across the screen; its one click
 * handler sets DialogResult to true, which closes it when it is shown as a dialog.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views
{
    /// <summary>
    /// Interaction logic for TasksDescriptionView.xaml
    /// </summary>
    public partial class TasksDescriptionView : Window
    {
        public TasksDescriptionView()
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
