using System.Diagnostics;
using System.Windows;

namespace JW_Scheduler
{
    public partial class MainWindow : Window
    {
        public static Stopwatch StartupStopwatch { get; } = Stopwatch.StartNew();

        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
