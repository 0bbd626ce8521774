using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for BackupRestoreSelectAutomaticBackupView.xaml
    /// Picks one of the automatic backups (SelectedAutomaticBackupIndex); the caller restores it when ShowDialog() returns true.
    /// </summary>
    public partial class BackupRestoreSelectAutomaticBackupView : Window
    {
        public BackupRestoreSelectAutomaticBackupView()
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
