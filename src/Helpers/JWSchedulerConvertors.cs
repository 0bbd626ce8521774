/*
 * Supplies WPF converters that turn territory addresses, apartments, shared peers, app devices,
 * log selections and weekly events into brushes, text or booleans for bound views. Most are
 * multi-value converters that expect the item in values[0] and a JWSchedulerDataObject, ProgramUI
 * or collection in a later slot. When the types don't match, such as while bindings are still
 * unresolved, they fall back to a neutral result. The address and apartment colour converters
 * share one status-to-brush mapping and one not-home attempt threshold from the congregation
 * territory settings, and the address converter rolls its apartments' statuses up into one colour.
 * The two device converters share the same three-character version test.
 */
using FontAwesome6;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace JW_Scheduler.Helpers
{
    /// <summary>
    /// Colours an address row by its status; an apartment building instead takes a colour
    /// summarised from all of its apartments.
    /// </summary>
    public class TerritoryAddressStatusColorConvertor : IMultiValueConverter
    {
        /// <summary>
        /// values[0] must be the TerritoryAddress and values[1] the JWSchedulerDataObject that
        /// holds the congregation settings and the apartment list; any other input yields the
        /// default white brush at the end.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values[0] is TerritoryAddress) && (values[1] is JWSchedulerDataObject))
            {
                var so = (JWSchedulerDataObject)values[1];
                var address = (TerritoryAddress)values[0];
                var status = (TerritoryAddressStatusTypes)address.Status;

                // NewFromPublisher is checked before the address type, so a building with this
                // status gets this brush without its apartments being read.
                if (status == TerritoryAddressStatusTypes.NewFromPublisher) { return new BrushConverter().ConvertFrom("#ebf4f9"); }

                if (address.AddressType != (int)TerritoryAddressTypes.Apartment)
                {
                    // A NotHome address stays white until its attempts reach the congregation's
                    // TerritoriesNotAtHomeAttempts. With a threshold of 3, attempt 2 is white and
                    // attempt 3 takes the not-home brush below.
                    int notHomeAttempt = address.NotHomeAttempt;

                    if ((int)(status) == (int)(TerritoryAddressStatusTypes.Available) ||
                        (status == TerritoryAddressStatusTypes.NotHome && notHomeAttempt < so.CongregationTerritory.TerritoriesNotAtHomeAttempts))
                    {
                        return Brushes.White;
                    }
                    else if (status == TerritoryAddressStatusTypes.NotHome)
                    {
                        return new BrushConverter().ConvertFrom("#ffe5b8");
                    }
                    else if (status == TerritoryAddressStatusTypes.Home)
                    {
                        return new BrushConverter().ConvertFrom("#d7ffcd");
                    }
                    else if (status == TerritoryAddressStatusTypes.DoNotCall)
                    {
                        return new BrushConverter().ConvertFrom("#66e62300");
                    }
                    else if (status == TerritoryAddressStatusTypes.Custom1)
                    {
                        // The custom statuses reuse the button colour configured for the app,
                        // shown at 30% opacity.
                        Brush color = so.CongregationApp.AppTerritoryMapCustom1ButtonColor;
                        color.Opacity = 0.3;
                        return color;
                    }
                    else if (status == TerritoryAddressStatusTypes.Custom2)
                    {
                        Brush color = so.CongregationApp.AppTerritoryMapCustom2ButtonColor;
                        color.Opacity = 0.3;
                        return color;
                    }
                    else if (status == TerritoryAddressStatusTypes.Custom3)
                    {
                        Brush color = so.CongregationApp.AppTerritoryMapCustom3ButtonColor;
                        color.Opacity = 0.3;
                        return color;
                    }
                }
                else
                {
                    // Apartments are matched to the building by TerritoryAddressID; a building
                    // with none gets light gray.
                    var apartments = so.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == address.ID);

                    if (apartments.Count() == 0)
                    { return Brushes.LightGray; }

                    // Each apartment increments at most one counter. NotHome apartments below the
                    // attempt threshold count as available, NewFromPublisher apartments go into
                    // doNoCallCount, and a status not listed below increments nothing.
                    int doNoCallCount = 0;
                    int custom3Count = 0;
                    int custom2Count = 0;
                    int custom1Count = 0;
                    int notHomeCount = 0;
                    int homeCount = 0;
                    int availableCount = 0;
                    foreach (var item in apartments)
                    {
                        if (item.Status == (int)TerritoryAddressStatusTypes.Available)
                        { availableCount++; }
                        else if (item.Status == (int)TerritoryAddressStatusTypes.Home)
                        { homeCount++; }
                        else if (item.Status == (int)TerritoryAddressStatusTypes.NotHome)
                        {
                            if (item.NotHomeAttempt < so.CongregationTerritory.TerritoriesNotAtHomeAttempts)
                            { availableCount++; }
                            else { notHomeCount++; }
                        }
                        else if (item.Status == (int)TerritoryAddressStatusTypes.NewFromPublisher)
                        { doNoCallCount++; }
                        else if (item.Status == (int)TerritoryAddressStatusTypes.Custom1)
                        { custom1Count++; }
                        else if (item.Status == (int)TerritoryAddressStatusTypes.Custom2)
                        { custom2Count++; }
                        else if (item.Status == (int)TerritoryAddressStatusTypes.Custom3)
                        { custom3Count++; }
                    }

                    // Counters are checked in a fixed precedence: doNoCallCount, Custom1, Custom2,
                    // Custom3, then available, home and finally not-home. Example: one Home
                    // apartment plus one NotHome apartment on attempt 1 of 3 gives availableCount
                    // 1, so the building is white. Two Home apartments give homeCount 2 and the
                    // home brush.
                    if (doNoCallCount > 0)
                    {
                        return new BrushConverter().ConvertFrom("#ebf4f9");
                    }
                    else if (custom1Count > 0)
                    {
                        Brush color = so.CongregationApp.AppTerritoryMapCustom1ButtonColor;
                        color.Opacity = 0.3;
                        return color;
                    }
                    else if (custom2Count > 0)
                    {
                        Brush color = so.CongregationApp.AppTerritoryMapCustom2ButtonColor;
                        color.Opacity = 0.3;
                        return color;
                    }
                    else if (custom3Count > 0)
                    {
                        Brush color = so.CongregationApp.AppTerritoryMapCustom3ButtonColor;
                        color.Opacity = 0.3;
                        return color;
                    }
                    else if (availableCount > 0)   // Partially Available
                    {
                        return Brushes.White;
                    }
                    else if (homeCount > 0)       // Partially Home
                    {
                        return new BrushConverter().ConvertFrom("#d7ffcd");
                    }
                    else                          // Not Home
                    {
                        return new BrushConverter().ConvertFrom("#ffe5b8");
                    }
                }
            }

            // Also reached by a non-apartment address whose status matches none of the branches
            // above.
            return Brushes.White;
        }

        /// <summary>
        /// Conversion runs one way only; binding this converter two-way would throw when the target
        /// changes.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Applies the same status-to-brush mapping as the non-apartment branch of
    /// TerritoryAddressStatusColorConvertor to a single apartment, so both views colour a status
    /// the same way.
    /// </summary>
    public class TerritoryApartmentStatusColorConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values[0] is TerritoryAddressApartment) && (values[1] is JWSchedulerDataObject))
            {
                var so = (JWSchedulerDataObject)values[1];
                var apartment = (TerritoryAddressApartment)values[0];
                var status = (TerritoryAddressStatusTypes)apartment.Status;
                int notHomeAttempt = apartment.NotHomeAttempt;

                if (status == TerritoryAddressStatusTypes.NewFromPublisher) { return new BrushConverter().ConvertFrom("#ebf4f9"); }

                // Same NotHome threshold rule as for addresses: below TerritoriesNotAtHomeAttempts
                // the apartment still shows white.
                if ((int)(status) == (int)(TerritoryAddressStatusTypes.Available) ||
                    (status == TerritoryAddressStatusTypes.NotHome && notHomeAttempt < so.CongregationTerritory.TerritoriesNotAtHomeAttempts))
                {
                    return Brushes.White;
                }
                else if (status == TerritoryAddressStatusTypes.NotHome)
                {
                    return new BrushConverter().ConvertFrom("#ffe5b8");
                }
                else if (status == TerritoryAddressStatusTypes.Home)
                {
                    return new BrushConverter().ConvertFrom("#d7ffcd");
                }
                else if (status == TerritoryAddressStatusTypes.DoNotCall)
                {
                    return new BrushConverter().ConvertFrom("#66e62300");
                }
                else if (status == TerritoryAddressStatusTypes.Custom1)
                {
                    Brush color = so.CongregationApp.AppTerritoryMapCustom1ButtonColor;
                    color.Opacity = 0.3;
                    return color;
                }
                else if (status == TerritoryAddressStatusTypes.Custom2)
                {
                    Brush color = so.CongregationApp.AppTerritoryMapCustom2ButtonColor;
                    color.Opacity = 0.3;
                    return color;
                }
                else if (status == TerritoryAddressStatusTypes.Custom3)
                {
                    Brush color = so.CongregationApp.AppTerritoryMapCustom3ButtonColor;
                    color.Opacity = 0.3;
                    return color;
                }
            }

            // Returned for mismatched inputs and for statuses that match no branch.
            return Brushes.White;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds the date text for an address or apartment. Not-home dates are joined with '|', other
    /// statuses show only Date1 in the short date format, and a building with dated apartments
    /// shows the Multiple label.
    /// </summary>
    public class TerritoryDateConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string value = "";

            TerritoryAddress address = null;
            JWSchedulerDataObject so = null;
            // These defaults make an unrecognised values[0] behave like an Available item with no
            // dates, which yields an empty string once the data object is present.
            TerritoryAddressStatusTypes status = TerritoryAddressStatusTypes.Available;
            DateTime date1 = DateTime.MinValue, date2 = DateTime.MinValue, date3 = DateTime.MinValue;

            if (values[0] is TerritoryAddress)
            {
                address = (TerritoryAddress)values[0];
                status = (TerritoryAddressStatusTypes)address.Status;
                date1 = address.Date1;
                date2 = address.Date2;
                date3 = address.Date3;
            }
            else if (values[0] is TerritoryAddressApartment)
            {
                var apartment = (TerritoryAddressApartment)values[0];
                status = (TerritoryAddressStatusTypes)apartment.Status;
                date1 = apartment.Date1;
                date2 = apartment.Date2;
                date3 = apartment.Date3;
            }

            // Without the data object there are no formats to apply, so the empty string is
            // returned.
            if (values[1] is JWSchedulerDataObject)
            {
                so = (JWSchedulerDataObject)values[1];
            }
            else
            {
                return value;
            }

            // Only an address can reach this, because address stays null for an apartment. If any
            // of its apartments has a Date1 set, the building's own dates are ignored in favour of
            // the Multiple label.
            if (address != null && address.HasApartments &&
                so.TerritoryAddressApartments.Any(x => x.TerritoryAddressID == address.ID && x.Date1 != DateTime.MinValue))
            {
                return so.ProgramUI.Multiple;
            }

            // Each not-home visit date is formatted with the congregation's not-home date and time
            // formats and appended in Date1, Date2, Date3 order, so with all three set the result
            // is 'd1|d2|d3'. DateTime.MinValue marks an unused slot.
            if (status == TerritoryAddressStatusTypes.NotHome)
            {
                if (date1 != DateTime.MinValue)
                {
                    value = HelperMethods.GetTerritoryNotHomeDateString(so, date1, so.CongregationTerritory.TerritoriesNotHomeDateFormat, so.CongregationTerritory.TerritoriesNotHomeTimeFormat);
                }

                if (date2 != DateTime.MinValue)
                {
                    value = value + "|" + HelperMethods.GetTerritoryNotHomeDateString(so, date2, so.CongregationTerritory.TerritoriesNotHomeDateFormat, so.CongregationTerritory.TerritoriesNotHomeTimeFormat);
                }

                if (date3 != DateTime.MinValue)
                {
                    value = value + "|" + HelperMethods.GetTerritoryNotHomeDateString(so, date3, so.CongregationTerritory.TerritoriesNotHomeDateFormat, so.CongregationTerritory.TerritoriesNotHomeTimeFormat);
                }
            }
            else if (date1 != DateTime.MinValue)
            {
                // For any other status only the first date is shown; Date2 and Date3 are ignored.
                value = date1.ToString(so.Settings.ShortDateFormat);
            }

            return value;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }    

    /// <summary>
    /// Describes a shared peer's connection state as localized text taken from ProgramUI.
    /// </summary>
    public class SharedPersonStatusConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values[0] is SharedPerson) && (values[1] is ProgramUI))
            {
                var peer = (SharedPerson)values[0];
                var ui = (ProgramUI)values[1];

                // A remote delete request takes precedence over any connection time.
                if (peer.RemotelyDeleteData)
                {
                    return ui.DataRemotelyDeleted;

                }

                // A peer last connected more than six months ago is shown as not connected rather
                // than with an age.
                if (peer.LastConnected < DateTime.Now.AddMonths(-6))
                {
                    return ui.NotConnected;
                }

                // The age is bucketed. Up to 1 minute reads 0 minutes, up to 120 minutes shows
                // whole minutes, up to 48 hours shows whole hours, and beyond that shows whole
                // days, each truncated by the int cast. Example: 90 minutes gives 90 minutes, 2000
                // minutes gives 33 hours, and 4000 minutes gives 2 days.
                var timeSpan = DateTime.UtcNow - peer.LastConnected;
                double minutesAgo = timeSpan.TotalMinutes;

                if (minutesAgo <= 1)
                {
                    return ui.Connected + ui.SPACECHAR + "0" + ui.SPACECHAR + ui.MinutesAgo;
                }
                else if (minutesAgo <= 60 * 2)
                {
                    return ui.Connected + ui.SPACECHAR + ((int)minutesAgo).ToString() + ui.SPACECHAR + ui.MinutesAgo;
                }
                else if (minutesAgo <= 60 * 48)
                {
                    return ui.Connected + ui.SPACECHAR + ((int)(minutesAgo / 60)).ToString() + ui.SPACECHAR + ui.HoursAgo;
                }
                else
                {
                    return ui.Connected + ui.SPACECHAR + ((int)(minutesAgo / 60 / 24)).ToString() + ui.SPACECHAR + ui.DaysAgo;
                }
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Highlights the log control whose data type matches the converter parameter.
    /// </summary>
    public class SelectedSharingLogDataTypeToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SharedDataTypes)
            {
                // parameter must be the name of a SharedDataTypes member, because Enum.Parse
                // throws on any other text. The matching type gets red and every other type gets
                // the default brush.
                var dataType = (SharedDataTypes)Enum.Parse(typeof(SharedDataTypes), parameter.ToString());

                if (!((SharedDataTypes)value).Equals(dataType))
                {
                    return new BrushConverter().ConvertFrom("#328FC4");
                }
                else
                {
                    return new SolidColorBrush(Colors.Red);
                }
            }
            else
            {
                return new BrushConverter().ConvertFrom("#328FC4");
            }
        }

        /// <summary>
        /// When the control reports true, the parameter is sent back as the new selection; any
        /// other value leaves the source untouched through Binding.DoNothing.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (!value.Equals(true)) ? Binding.DoNothing : parameter;
        }
    }

    /// <summary>
    /// Same selection highlighting and write-back as the sharing log converter, but keyed on
    /// AppDataToSendTypes.
    /// </summary>
    public class SelectedAppLogDataTypeToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is AppDataToSendTypes)
            {
                var dataType = (AppDataToSendTypes)Enum.Parse(typeof(AppDataToSendTypes), parameter.ToString());

                if (!((AppDataToSendTypes)value).Equals(dataType))
                {
                    return new BrushConverter().ConvertFrom("#328FC4");
                }
                else
                {
                    return new SolidColorBrush(Colors.Red);
                }
            }
            else
            {
                return new BrushConverter().ConvertFrom("#328FC4");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (!value.Equals(true)) ? Binding.DoNothing : parameter;
        }
    }

    /// <summary>
    /// Summarises a person's connected app devices as 'count (version)', or shows a label when the
    /// person is delegated or has no devices.
    /// </summary>
    public class AppConnectedDevicesConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values[0] is Person) && (values[1] is JWSchedulerDataObject))
            {
                var person = (Person)values[0];
                var so = (JWSchedulerDataObject)values[1];

                // A person whose ID is exactly 1000000 gets an empty cell before delegation or
                // devices are checked.
                if (person.PersonID == 1000000)
                {
                    return "";
                }

                int count = 0;
                bool versionTest = true;

                // A delegated person gets the Delegated label without their own devices being
                // counted.
                if (person.DelegateID > 0)
                {
                    return so.ProgramUI.Delegated;
                }

                // A null or empty device list leaves count at 0, which leads to the NotConnected
                // label.
                if (so.Devices != null && so.Devices.Count() > 0)
                {
                    foreach (var device in so.Devices.Where(x => x.PersonID == person.PersonID))
                    {
                        count++;

                        // Only the first three characters of a version are compared, so '5.2.1'
                        // and '5.2.7' match while '5.3.0' does not. An empty, blank or shorter
                        // version fails, and one failing device makes the whole person fail.
                        if (string.IsNullOrWhiteSpace(device.Version) || device.Version.Length < 3 || device.Version.Substring(0, 3) != so.Settings.LatestAppVersion.Substring(0, 3))
                        {
                            versionTest = false;
                        }
                    }
                }

                // Example: two devices that both pass show '2 (' plus the latest version plus ')'.
                // If either device fails, the OldAppVersion label replaces the version.
                if (count > 0)
                {
                    if (versionTest)
                    {
                        return count.ToString() + " (" + so.Settings.LatestAppVersion + ")";
                    }
                    else
                    {
                        return count.ToString() + " (" + so.ProgramUI.OldAppVersion + ")";
                    }
                }
                else
                {
                    return so.ProgramUI.NotConnected;
                }
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Boolean form of the device version check in AppConnectedDevicesConvertor, without the
    /// special case for ID 1000000.
    /// </summary>
    public class AppPersonHasLatestVersionConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values[0] is Person) && (values[1] is JWSchedulerDataObject))
            {
                var person = (Person)values[0];
                var so = (JWSchedulerDataObject)values[1];
                int count = 0;
                bool versionTest = true;

                // A delegated person counts as up to date.
                if (person.DelegateID > 0)
                {
                    return true;
                }

                if (so.Devices != null && so.Devices.Count() > 0)
                {
                    foreach (var device in so.Devices.Where(x => x.PersonID == person.PersonID))
                    {
                        count++;
                        if (string.IsNullOrWhiteSpace(device.Version) || device.Version.Length < 3 || device.Version.Substring(0, 3) != so.Settings.LatestAppVersion.Substring(0, 3))
                        {
                            versionTest = false;
                        }
                    }
                }

                // A person with no devices gives false: count stays 0 even though versionTest
                // remains true.
                return count > 0 && versionTest;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Counts the received items of the type in values[0] and returns the number as text, so four
    /// matching items give '4'.
    /// </summary>
    public class AppDataToReceiveCountConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values[0] is AppDataToReceiveTypes) && (values[1] is System.Collections.ObjectModel.ObservableCollection<AppDataToReceive>))
            {
                var appDataToReceiveType = (AppDataToReceiveTypes)values[0];
                return ((System.Collections.ObjectModel.ObservableCollection<AppDataToReceive>)values[1]).Where(x => x.Type == appDataToReceiveType).Count().ToString();
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Tells whether the week around a given day has any congregation event whose type is not None,
    /// Other or ServiceOverseerVisit.
    /// </summary>
    public class HasCongregationEventConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is the day and values[1] a week offset; both are passed unchanged to
            // GetCongregationEventsThisWeek.
            if ((values[0] is DateTime) && (values[1] is int) && (values[2] is JWSchedulerDataObject))
            {
                var weekDay = (DateTime)values[0];
                var weekOffset = (int)values[1];
                var so = (JWSchedulerDataObject)values[2];

                // If the week holds only None, Other or ServiceOverseerVisit events, or no events
                // at all, the result is false.
                return so.GetCongregationEventsThisWeek(weekDay, weekOffset).Any(x => x.Type != EventTypes.None && x.Type != EventTypes.Other && x.Type != EventTypes.ServiceOverseerVisit);
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
