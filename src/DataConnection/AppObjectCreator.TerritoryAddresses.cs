/*
 * Builds one dictionary of compact records for a territory, keyed by record ID as a string. The
 * territory's addresses are added first, then its apartment rows, each as an ExpandoObject with
 * short property names. Optional fields are added only when they hold a usable value, so a missing
 * key means no value. Both loops add into the same dictionary, so a repeated key throws on Add and
 * the method returns null.
 */
using JW_Scheduler.Models;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// Returns null when the territory ID matches no territory, and also when any exception is
        /// thrown, so callers cannot tell the two cases apart.
        /// </summary>
        public static IDictionary<string, object> CreateTerritoryAddressesObject(JWSchedulerDataObject JWSchedulerDataObject, int territoryID)
        {
            try
            {
                // FirstOrDefault yields null for an unknown ID, which leads to the null return at
                // the end.
                var territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);

                if (territory != null)
                {
                    // Addresses with the DeadOrGone status are dropped here and never reach the
                    // result.
                    var teroryAddressses = JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID && x.Status != (int)JW_Scheduler.UI_Objects.Enums.TerritoryAddressStatuses.DeadOrGone).ToList();
                    // The result is used through IDictionary rather than as dynamic so that keys
                    // can be numeric strings such as "57", which are not valid member names.
                    IDictionary<string, object> aObj = new ExpandoObject();
                    foreach (var tAddress in teroryAddressses)
                    {
                        // A fresh ExpandoObject per record lets each one carry only the keys that
                        // were set below.
                        dynamic td = new ExpandoObject();

                        td.tp = tAddress.AddressType;
                        td.s = tAddress.Status;
                        td.lID = tAddress.LanguageID;

                        if (tAddress.Status == (int)JW_Scheduler.UI_Objects.Enums.TerritoryAddressStatusTypes.NotHome)
                        {
                            // The not-home attempt count is written only while the status is
                            // NotHome, so it is absent for every other status.
                            td.nH = tAddress.NotHomeAttempt;
                        }

                        // For phone territories, n and st carry the phone and name instead of
                        // house number and street. Name and Phone are still written again below as
                        // na and ph, so each can appear under two keys.
                        if (territory.Type == JW_Scheduler.UI_Objects.Enums.TerritoryTypes.Phone)
                        {
                            if (!String.IsNullOrWhiteSpace(tAddress.Phone))
                            {
                                td.n = tAddress.Phone;
                            }

                            if (!String.IsNullOrWhiteSpace(tAddress.Name))
                            {
                                td.st = tAddress.Name;
                            }
                        }
                        else
                        {
                            if (!String.IsNullOrWhiteSpace(tAddress.Number))
                            {
                                td.n = tAddress.Number;
                            }

                            if (!String.IsNullOrWhiteSpace(tAddress.Street))
                            {
                                td.st = tAddress.Street;
                            }
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.Suburb))
                        {
                            td.su = tAddress.Suburb;
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.PostalCode))
                        {
                            td.pc = tAddress.PostalCode;
                        }

                        // A latitude of 0.0 counts as unset, the same as null, so a record never
                        // carries lt = 0.
                        if (tAddress.Latitude.HasValue && tAddress.Latitude.Value != 0.0)
                        {
                            td.lt = tAddress.Latitude;
                        }

                        if (tAddress.Longitude.HasValue && tAddress.Longitude.Value != 0.0)
                        {
                            td.ln = tAddress.Longitude;
                        }

                        // Only dates after 2020-01-01 00:00 are sent, which leaves out default
                        // DateTime values. The quoted colons force ':' whatever the culture's time
                        // separator is. For example, 5 March 2021 14:07 gives "2021-03-05
                        // 14:07:00".
                        if (tAddress.Date1 > new DateTime(2020, 1, 1))
                        {
                            td.d1 = tAddress.Date1.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date2 > new DateTime(2020, 1, 1))
                        {
                            td.d2 = tAddress.Date2.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date3 > new DateTime(2020, 1, 1))
                        {
                            td.d3 = tAddress.Date3.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date4 > new DateTime(2020, 1, 1))
                        {
                            td.d4 = tAddress.Date4.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date5 > new DateTime(2020, 1, 1))
                        {
                            td.d5 = tAddress.Date5.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.Name))
                        {
                            td.na = tAddress.Name;
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.Phone))
                        {
                            td.ph = tAddress.Phone;
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.Notes))
                        {
                            // Notes are trimmed, and notes made only of whitespace are left out
                            // completely.
                            td.no = tAddress.Notes.Trim();
                        }

                        // The key is the address ID, and the apartment entries below point back to
                        // it through tAID.
                        aObj.Add(tAddress.ID.ToString(), td);
                    }

                    // Every apartment row of the territory is taken, with no status filter.
                    var aAs = JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryID == territory.ID).ToList();
                    foreach (var tAddress in aAs)
                    {
                        dynamic td = new ExpandoObject();

                        // The parent address ID is stored as a string so it can be matched
                        // directly against the dictionary keys of the address entries.
                        td.tAID = tAddress.TerritoryAddressID.ToString();
                        td.s = tAddress.Status;
                        td.lID = tAddress.LanguageID;

                        if (tAddress.Status == (int)JW_Scheduler.UI_Objects.Enums.TerritoryAddressStatusTypes.NotHome)
                        {
                            td.nH = tAddress.NotHomeAttempt;
                        }

                        // Apartment rows have no street, suburb, postal code or coordinates, and
                        // they carry only their own number.
                        if (!String.IsNullOrWhiteSpace(tAddress.Number))
                        {
                            td.n = tAddress.Number;
                        }

                        if (tAddress.Date1 > new DateTime(2020, 1, 1))
                        {
                            td.d1 = tAddress.Date1.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date2 > new DateTime(2020, 1, 1))
                        {
                            td.d2 = tAddress.Date2.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date3 > new DateTime(2020, 1, 1))
                        {
                            td.d3 = tAddress.Date3.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date4 > new DateTime(2020, 1, 1))
                        {
                            td.d4 = tAddress.Date4.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (tAddress.Date5 > new DateTime(2020, 1, 1))
                        {
                            td.d5 = tAddress.Date5.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.Name))
                        {
                            td.na = tAddress.Name;
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.Phone))
                        {
                            td.ph = tAddress.Phone;
                        }

                        if (!String.IsNullOrWhiteSpace(tAddress.Notes))
                        {
                            td.no = tAddress.Notes.Trim();
                        }

                        // Apartment IDs share one key space with address IDs. A clash makes Add
                        // throw, which ends in the catch block below.
                        aObj.Add(tAddress.ID.ToString(), td);
                    }

                    return aObj;
                }

                return null;
            }
            catch (Exception ex)
            {
                // The full exception text is logged, and the caller gets only null.
                LogWriter.WriteErrorLog("Error AppConnector() - CreateTerritoryAddressesObject: " + ex.ToString());
                return null;
            }
        }
    }
}
