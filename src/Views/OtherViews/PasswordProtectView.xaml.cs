/*
 * Draggable dialog, closed with DialogResult true by its button, that copies the PasswordBox text
 * into SettingsViewModel.NewPassword as it is typed.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.OtherViews
{
    /// <summary>
    /// Interaction logic for PasswordProtectView.xaml
    /// </summary>
    public partial class PasswordProtectView : Window
    {
        public PasswordProtectView()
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

        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and can't be bound, so each change
            // is copied here; with any other DataContext the typed text is not stored.
            if (DataContext is JW_Scheduler.ViewModels.MeViewModels.SettingsViewModel settingsViewModel)
            {
                settingsViewModel.NewPassword = Password.Password;
            }
        }
    }
}
