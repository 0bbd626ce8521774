/*
 * Builds compact dynamic objects with short property keys from a Person and from the scheduler's
 * unavailable periods. Each builder fills an ExpandoObject field by field and writes dates as
 * yyyy-MM-dd strings. Optional values that are unset are left out, so a missing key means there is
 * no value. Errors go to the error log; the spiritual builder then returns whatever it had filled
 * so far, while the delegate and away-period builders return null.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System.Collections.Generic;
using System.Dynamic;
using System;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        private static ExpandoObject CreateSpiritualInformationObject(Person person)
        {
            dynamic obj = new ExpandoObject();

            try
            {
                //Spiritual information

                obj.pID = $"{person.PersonID}";

                if (person.DOB.HasValue)
                    obj.dB = $"{person.DOB.Value.ToString("yyyy-MM-dd")}";

                if (person.DateOfBaptism.HasValue)
                    obj.dBa = $"{person.DateOfBaptism.Value.ToString("yyyy-MM-dd")}";

                // Privilege and pioneer status are sent as their integer enum values.
                obj.pr = (int)person.Privilege;

                if (person.DateOfPrivilege.HasValue)
                    obj.dPr = $"{person.DateOfPrivilege.Value.ToString("yyyy-MM-dd")}";

                obj.ps = (int)person.PioneerStatus;

                if (person.DateOfRP.HasValue)
                    obj.dRP = $"{person.DateOfRP.Value.ToString("yyyy-MM-dd")}";

                if (person.DateOfPioneerSchool.HasValue)
                    obj.dPS = $"{person.DateOfPioneerSchool.Value.ToString("yyyy-MM-dd")}";

                if (person.DateLastVisited.HasValue)
                    obj.dLV = $"{person.DateLastVisited.Value.ToString("yyyy-MM-dd")}";

                // Only PINs above 10000 (five or more digits) are sent, with a hyphen after the
                // fourth digit, so 123456 becomes "1234-56".
                if (person.AppPIN > 10000)
                    obj.aP = $"{person.AppPIN.ToString().Insert(4, "-")}";

                // Notes that are null or whitespace are left out; other notes are sent trimmed.
                if (!String.IsNullOrWhiteSpace(person.NotesSpiritual))
                    obj.n = $"{person.NotesSpiritual.Trim()}";

                return obj;
            }

            catch (Exception ex)
            {
                LogWriter.WriteErrorLog($"Error AppConnector() - CreateSpiritualInformationObject: {ex.ToString()}");
                return obj;
            }
        }


        private static ExpandoObject CreateDelegateObject(Person person)
        {
            try
            {
                //Basic information
                dynamic obj = new ExpandoObject();
                obj.ID = $"{person.PersonID}";
                obj.gID = $"{person.FieldServiceGroupID}";
                obj.n = $"{person.DisplayName}";
                // Privilege is assigned here as the enum value itself, not cast to int as in the
                // spiritual object.
                obj.pr = person.Privilege;

                return obj;
            }

            catch (Exception ex)
            {
                LogWriter.WriteErrorLog($"Error AppConnector() - CreateDelegateObject: {ex.ToString()}");
                return null;
            }
        }

        private static List<ExpandoObject> CreateAwayPeriodsObject(JWSchedulerDataObject JWSchedulerDataObject, int personID)
        {
            try
            {
                // When no period matches, an empty list is returned rather than null.
                var awayPeriodslist = new List<ExpandoObject>();
                // A period's PersonID is the congregation ID and person ID joined by a hyphen, so
                // congregation 7 and person 42 give "7-42". Only periods ending today or later are
                // kept, which drops past absences.
                foreach (var item in JWSchedulerDataObject.UnavailablePeriodsList.Where(x => x.PersonID == $"{JWSchedulerDataObject.Congregation.ID}-{personID}" && x.ToDate.Date >= DateTime.Now.Date))
                {
                    dynamic obj = new ExpandoObject();
                    obj.ID = item.ID;
                    obj.fD = $"{item.FromDate.ToString("yyyy-MM-dd")}";
                    obj.tD = $"{item.ToDate.ToString("yyyy-MM-dd")}";
                    awayPeriodslist.Add(obj);
                }
                return awayPeriodslist;
            }

            catch (Exception ex)
            {
                LogWriter.WriteErrorLog($"Error AppConnector() - CreateAwayPeriodsObject: {ex.ToString()}");
                return null;
            }
        }
    }
}
