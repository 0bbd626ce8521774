/*
 * Answers whether a territory address, or for apartment buildings any of its apartments, carries
 * notes from a publisher, returning a boolean for the binding. The address and the data object are
 * the two bound values.
 */
using JW_Scheduler.Models;
using System;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class TerritoryAddressHasPublisherNotesConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is TerritoryAddress && values[1] is JWSchedulerDataObject)
            {
                TerritoryAddress territoryAddress = (TerritoryAddress)values[0];
                JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[1];

                // The address's own flag short-circuits the apartment scan.
                if (territoryAddress.HasNotesFromPublisher)
                {
                    return true;
                }

                // Only apartment-type addresses scan the apartment list, matching each apartment's
                // TerritoryAddressID to this address's ID.
                if (territoryAddress.AddressType == (int)UI_Objects.Enums.TerritoryAddressTypes.Apartment) //apartment building
                {
                    foreach (TerritoryAddressApartment apartment in dataObject.TerritoryAddressApartmentsList.Where(x => x.TerritoryAddressID == territoryAddress.ID))
                    {
                        if (apartment.HasNotesFromPublisher)
                        {
                            return true;
                        }
                    }
                }
            }

            // Wrong input types also give false rather than an empty string.
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
