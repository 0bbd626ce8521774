/*
 * Dialog window that closes itself with a true result when its view model raises PropertyChanged
 * for SendSuccess and that property is true. The handler follows the data context: a new view
 * model is subscribed and an old one unsubscribed, and closing the window unsubscribes the current
 * one, so a view model kept afterwards no longer calls into it.
 */
using JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.PublicSpeakerSharingViews
{
    /// <summary>
    /// Interaction logic for PublicSpeakerSharingNewEditRequestView.xaml: a new or edited outgoing request; closes with true once it is sent.
    /// </summary>
    public partial class PublicSpeakerSharingNewEditRequestView : Window
    {
        public PublicSpeakerSharingNewEditRequestView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is PublicSpeakerSharingViewModel viewModel)
                {
                    viewModel.PropertyChanged += ViewModel_PropertyChanged;
                }

                if (e.OldValue is PublicSpeakerSharingViewModel oldViewModel)
                {
                    oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }
            };
            Closed += (sender, e) =>
            {
                if (DataContext is PublicSpeakerSharingViewModel viewModel)
                {
                    viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }
            };
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsVisible is checked because DialogResult can only be set while the dialog is shown,
            // so a SendSuccess change after closing is ignored.
            if (e.PropertyName == "SendSuccess" && ((PublicSpeakerSharingViewModel)sender).SendSuccess && IsVisible)
            {
                DialogResult = true;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
