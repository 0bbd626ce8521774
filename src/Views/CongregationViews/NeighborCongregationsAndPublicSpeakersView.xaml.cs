/*
 * Code-behind for a user control with two keyboard-input filters: one handler swallows the space
 * key, and the other rejects typed text containing anything except digits and commas.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Views.CongregationViews
{
    /// <summary>
    /// Interaction logic for NeighborCongregationsAndPublicSpeakersView.xaml
    /// </summary>
    public partial class NeighborCongregationsAndPublicSpeakersView : UserControl
    {
        public NeighborCongregationsAndPublicSpeakersView()
        {
            InitializeComponent();
        }

        private void RemoveSpace(object sender, KeyEventArgs e)
        {
            // Marking the event handled stops the space from reaching the control; every other key
            // passes through.
            e.Handled = e.Key == Key.Space;
        }

        private static readonly Regex regex = new Regex("[^0-9,]+"); //regex that matches disallowed text
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // IsMatch is true if any character outside 0-9 and comma appears, so "1,2" is accepted
            // and "1a" is blocked.
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
