/*
 * Produces the status label shown for a territory address. Addresses newly added by a publisher
 * show a fixed label; plain addresses show their status name, plus the not-home attempt count for
 * NotHome. Addresses with apartments summarize them instead: one apartment is shown like a plain
 * address, several are tallied into available, at-home and finished not-home counts using the
 * congregation's not-at-home attempt limit.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class TerritoryAddressStatusConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is TerritoryAddress && values[1] is JWSchedulerDataObject)
            {
                TerritoryAddress territoryAddress = (TerritoryAddress)values[0];
                JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[1];

                // NewFromPublisher wins before any apartment lookup, even for apartment buildings.
                if (territoryAddress.Status == (int)TerritoryAddressStatusTypes.NewFromPublisher)
                {
                    return dataObject.ProgramUI.NewFromPublisher;
                }

                // The status code indexes the name list directly; an index out of range gives
                // null.
                string statusText = dataObject.TerritoryAddressStatusTypes.ElementAtOrDefault(territoryAddress.Status);

                if (territoryAddress.HasApartments)
                {
                    // The query is deferred, so each Count() and First() below re-runs the filter
                    // over TerritoryAddressApartments.
                    IEnumerable<TerritoryAddressApartment> apartments = dataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == territoryAddress.ID);

                    if (apartments.Count() == 0)
                    {
                        // An address flagged with apartments but having no apartment records shows
                        // nothing.
                        return "";
                    }
                    else if (apartments.Count() == 1)
                    {
                        // A single apartment's status replaces the building's own status name.
                        statusText = dataObject.TerritoryAddressStatusTypes.ElementAtOrDefault(apartments.First().Status);

                        if (apartments.First().Status == (int)TerritoryAddressStatusTypes.NotHome)
                        {
                            return statusText + " (" + apartments.First().NotHomeAttempt.ToString() + ")";
                        }
                        else
                        {
                            return statusText;
                        }
                    }
                    else
                    {
                        // Statuses other than Available, Home and NotHome are not counted in any
                        // of the three tallies.
                        int numAvailable = 0;
                        int numAtHome = 0;
                        int numNotHomeComplete = 0;

                        foreach (TerritoryAddressApartment apartment in apartments)
                        {                            
                            if (apartment.Status == (int)TerritoryAddressStatusTypes.Available)
                            {
                                numAvailable++;
                            } 
                            else if (apartment.Status == (int)TerritoryAddressStatusTypes.Home)
                            {
                                numAtHome++;
                            }
                            else if (apartment.Status == (int)TerritoryAddressStatusTypes.NotHome)
                            {
                                // A NotHome apartment still below the attempt limit can be visited
                                // again, so it counts as available. With a limit of 3, attempts 0
                                // to 2 count as available and 3 or more as complete.
                                if (apartment.NotHomeAttempt < dataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts)
                                {
                                    numAvailable++;
                                }
                                else
                                {
                                    numNotHomeComplete++;
                                }                                
                            }
                        }

                        // Any available apartment hides the other counts: for example 2 available
                        // and 4 home shows only the Available text with " (2)".
                        if (numAvailable > 0)
                        {
                            return dataObject.ProgramUI.Available + " (" + numAvailable.ToString() + ")";
                        } else
                        {
                            // With none available, for example 4 home and 1 finished not-home,
                            // this builds the AtHome abbreviation with " (4) " then the NotHome
                            // abbreviation with " (1)"; if nothing was counted the text stays
                            // empty.
                            string returnText = "";
                            if (numAtHome > 0)
                            {
                                returnText += dataObject.ProgramUI.AtHomeAbbreviation + " (" + numAtHome.ToString() + ") ";
                            }
                            if (numNotHomeComplete > 0)
                            {
                                returnText += dataObject.ProgramUI.NotHomeAbbreviation + " (" + numNotHomeComplete.ToString() + ")";
                            }
                            return returnText;
                        }
                    }
                } 
                else
                {
                    if (territoryAddress.Status == (int)TerritoryAddressStatusTypes.NotHome)
                    {
                        return statusText + " (" + territoryAddress.NotHomeAttempt.ToString()  + ")";
                    }
                    else
                    {
                        return statusText;
                    }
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
