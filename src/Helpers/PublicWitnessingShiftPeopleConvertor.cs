/*
 * A multi-binding converter that shows how full a public witnessing shift is on a given date, as
 * reservations over the maximum number of persons.
 */
using JW_Scheduler.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PublicWitnessingShiftPeopleConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is PublicWitnessingShift cartShift && values[1] is DateTime date && values[2] is JWSchedulerDataObject data)
            {
                // Counts the reservations for this shift ID on the same calendar date, ignoring
                // the time of day; three of four places taken gives "3/4".
                int reserved = data.PublicWitnessingReservations.Count(x => x.Date.Date == date.Date && x.ShiftID == cartShift.ID);
                return reserved.ToString() + "/" + cartShift.MaxPersons.ToString();
            }
            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
