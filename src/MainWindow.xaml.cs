using System.Diagnostics;
using System.Windows;
using JW_Scheduler.ViewModels;

namespace JW_Scheduler
{
    public partial class MainWindow : Window
    {
        public static Stopwatch StartupStopwatch { get; } = Stopwatch.StartNew();

        public MainWindow()
        {
            InitializeComponent();

            // MainViewModel is internal: set from here. Its constructor loads the data, creates the view models
            // and hooks this window's Loaded and Closing events.
            DataContext = new MainViewModel();
        }
    }
}
