/*
 * Window for a person's emergency contacts; its only code lets the user drag the window by
 * pressing the left mouse button on it.
 */
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.Views.PersonsViews
{
    /// <summary>
    /// Interaction logic for PersonEmergencyContactsView.xaml
    /// </summary>
    public partial class PersonEmergencyContactsView : Window
    {
        public PersonEmergencyContactsView()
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
