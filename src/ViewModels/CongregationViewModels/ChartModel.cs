/*
 * Holds a name, an integer value and a WPF brush as one settable record.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public class ChartModel
    {
        public string Name { get; set; }
        public int Value { get; set; }
        public Brush Color { get; set; }

    }
}
