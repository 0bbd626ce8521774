/*
 * Turns a "yyyyMM" month string into a boolean that is true only when that month lies between the
 * current month and two months later, inclusive; converting back always throws.
 */
using JW_Scheduler.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class CLMExpandedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast straight to string, so null or text not matching the six-digit
            // year-month pattern makes ParseExact throw.
            DateTime monthDate = DateTime.ParseExact((string)value, "yyyyMM", culture);
            DateTime monthDateFull = new DateTime(monthDate.Year, monthDate.Month, 1);
            // Both sides are first-of-month dates and the upper bound uses <=, so exactly three
            // months pass: with the current month as month M, months M, M+1 and M+2 return true
            // and M+3 returns false.
            return (monthDateFull >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1) && monthDateFull <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(2));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
