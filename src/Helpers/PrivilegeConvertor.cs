/*
 * Maps a person's Privilege value to the matching abbreviation text held on the ProgramUI object,
 * for display in a multi-binding. values[0] must be a Privilege and values[1] a ProgramUI;
 * otherwise the result is an empty string.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PrivilegeConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is Privilege && values[1] is ProgramUI)
            {
                Privilege priv = (Privilege)values[0];
                ProgramUI programInterface = (ProgramUI)values[1];

                // E, MS, PUB and UBP each pick their own abbreviation property, checked in that
                // order.
                if (priv == Privilege.E)
                {
                    return programInterface.ElderAbbreviation;
                }
                else if (priv == Privilege.MS)
                {
                    return programInterface.MinisterialServantAbbreviation;
                }
                else if (priv == Privilege.PUB)
                {
                    return programInterface.PublisherAbbreviation;
                }
                else if (priv == Privilege.UBP)
                {
                    return programInterface.UnbaptisedPublisherAbbreviation;
                }
                else
                {
                    // Any Privilege not matched above, including values outside the four listed,
                    // shows the ProgramUI "No" text.
                    return programInterface.No;
                }
            }
            else
            {
                return "";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
