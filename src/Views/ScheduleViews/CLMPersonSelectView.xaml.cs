/*
 * Shows a window around the SelectCLMPersonDataGrid grid, scrolls the grid to each newly selected
 * row, and closes with a true DialogResult when the OK handler runs. The user can also drag the
 * window with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.ScheduleViews
{
    /// <summary>
    /// Interaction logic for CLMSelectPersonView.xaml
    /// </summary>
    public partial class CLMPersonSelectView : Window
    {
        // ─────────────────────────────────────────────────────────────────────
        // Constructor
        // ─────────────────────────────────────────────────────────────────────

        public CLMPersonSelectView()
        {
            // InitializeComponent creates the named elements, including SelectCLMPersonDataGrid,
            // so it must run before any handler uses them.
            InitializeComponent();
        }

        // ─────────────────────────────────────────────────────────────────────
        // Event Handlers
        // ─────────────────────────────────────────────────────────────────────

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void SelectCLMPersonDataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedItem is null once the selection is cleared, and then there is no row to
            // scroll to.
            if (SelectCLMPersonDataGrid.SelectedItem != null)
            {
                SelectCLMPersonDataGrid.ScrollIntoView(SelectCLMPersonDataGrid.SelectedItem);
            }
        }

        private void Button_ClickOK(object sender, RoutedEventArgs e)
        {
            // When the window was opened with ShowDialog, the caller sees true and can then read
            // the selected person.
            DialogResult = true;
        }
    }
}
