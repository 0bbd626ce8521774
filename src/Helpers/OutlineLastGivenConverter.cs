/*
 * Shades a talk outline's background by how recently it was last given, from the deepest red for
 * the newest date to white for none or for more than four years ago. The ten brushes run from
 * nearly white up to the strongest red. Convert tests ever wider month windows in order and
 * returns the brush of the first window the date still falls inside.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace JW_Scheduler.Helpers
{
    public class OutlineLastGivenConverter : IValueConverter
    {
        /// <summary>
        /// The brushes are built once per converter instance from hex strings, so each Convert call
        /// returns one of these shared objects instead of making a new one.
        /// </summary>
        private readonly Brush red1 = (Brush)new BrushConverter().ConvertFrom("#FCFCFF");
        private readonly Brush red2 = (Brush)new BrushConverter().ConvertFrom("#FCECEF");
        private readonly Brush red3 = (Brush)new BrushConverter().ConvertFrom("#FCDCDF");
        private readonly Brush red4 = (Brush)new BrushConverter().ConvertFrom("#FBCBCE");
        private readonly Brush red5 = (Brush)new BrushConverter().ConvertFrom("#FBBBBE");
        private readonly Brush red6 = (Brush)new BrushConverter().ConvertFrom("#FAABAD");
        private readonly Brush red7 = (Brush)new BrushConverter().ConvertFrom("#FA9A9D");
        private readonly Brush red8 = (Brush)new BrushConverter().ConvertFrom("#F98A8C");
        private readonly Brush red9 = (Brush)new BrushConverter().ConvertFrom("#F97A7C");
        private readonly Brush red10 = (Brush)new BrushConverter().ConvertFrom("#F8696B");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is neither null nor a DateTime.
            DateTime? lastGiven = (DateTime?)value;
            if (lastGiven == null)
            {
                return Brushes.White;
            }

            // A date later than now, such as a talk already scheduled, gets the strongest shade.
            if ((DateTime)lastGiven > DateTime.Now)
            {
                return red10;
            }
            else if (((DateTime)lastGiven).AddMonths(3) > DateTime.Now)
            {
                return red9;
            }
            else if (((DateTime)lastGiven).AddMonths(6) > DateTime.Now)
            {
                return red8;
            }
            else if (((DateTime)lastGiven).AddMonths(12) > DateTime.Now)
            {
                // Reached when the talk was last given between 6 and 12 months ago: a date eight
                // months back fails the 3 and 6 month tests but passes this one. Each later branch
                // likewise covers the next band.
                return red7;
            }
            else if (((DateTime)lastGiven).AddMonths(18) > DateTime.Now)
            {
                return red6;
            }
            else if (((DateTime)lastGiven).AddMonths(24) > DateTime.Now)
            {
                return red5;
            }
            else if (((DateTime)lastGiven).AddMonths(30) > DateTime.Now)
            {
                return red4;
            }
            else if (((DateTime)lastGiven).AddMonths(36) > DateTime.Now)
            {
                return red3;
            }
            else if (((DateTime)lastGiven).AddMonths(42) > DateTime.Now)
            {
                return red2;
            }
            else if (((DateTime)lastGiven).AddMonths(48) > DateTime.Now)
            {
                return red1;
            }
            else
            {
                // Four years or more since it was last given is shown the same as never given.
                return Brushes.White;
            }
        }

        /// <summary>
        /// The converter is one-way, so any attempt to write back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
