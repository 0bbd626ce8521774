/*
 * Three converters link one entry of a request-to-offer help dictionary to a bound control. Each
 * reads the enum key from the binding parameter and reports whether that key's stored offer level
 * equals its own fixed level. The three differ only in that level (No, Confident, Expert), so
 * three controls sharing one parameter show which level is stored. Converting back hands over the
 * parameter key, not a level, and only when the control turns true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    /// <summary>
    /// Matches the No level; the other two converters repeat this logic with Confident and Expert.
    /// </summary>
    public class HelpOfferedNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Direct casts: a null value or parameter, or one of another type, throws instead of
            // returning false.
            var typesDict = (Dictionary<UI_Objects.Enums.RequestHelpTypes, UI_Objects.Enums.OfferHelpTypes>)value;
            var types = (UI_Objects.Enums.RequestHelpTypes)parameter;
            
            if (typesDict.TryGetValue(types, out var result))
            {
                return result == UI_Objects.Enums.OfferHelpTypes.No;
            }
            // A key missing from the dictionary counts as not matching, so all three converters
            // return false for it.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Equals(true) holds only for a boxed true, so false and null both skip the update
            // through Binding.DoNothing and the source is left unchanged.
            if (!value.Equals(true))
                return Binding.DoNothing;

            // What the source receives is the request key from the parameter; the offer level this
            // converter stands for is not passed.
            return parameter;
        }
    }

    /// <summary>
    /// Returns true only when the parameter's key is stored as Confident.
    /// </summary>
    public class HelpOfferedConfidentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var typesDict = (Dictionary<UI_Objects.Enums.RequestHelpTypes, UI_Objects.Enums.OfferHelpTypes>)value;
            var types = (UI_Objects.Enums.RequestHelpTypes)parameter;

            if (typesDict.TryGetValue(types, out var result))
            {
                return result == UI_Objects.Enums.OfferHelpTypes.Confident;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.Equals(true))
                return Binding.DoNothing;

            return parameter;
        }

    }

    /// <summary>
    /// Returns true only when the parameter's key is stored as Expert.
    /// </summary>
    public class HelpOfferedExpertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var typesDict = (Dictionary<UI_Objects.Enums.RequestHelpTypes, UI_Objects.Enums.OfferHelpTypes>)value;
            var types = (UI_Objects.Enums.RequestHelpTypes)parameter;

            if (typesDict.TryGetValue(types, out var result))
            {
                return result == UI_Objects.Enums.OfferHelpTypes.Expert;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.Equals(true))
                return Binding.DoNothing;

            return parameter;
        }

    }

}
