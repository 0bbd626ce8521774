/*
 * Builds the publisher data package for the congregation app from a JWSchedulerDataObject. People,
 * their upcoming away periods, field service groups and, depending on the app's settings, contact,
 * spiritual, emergency contact and report data are gathered into dynamic ExpandoObject records.
 * Each section is serialized to its own JSON string and stored under a short key on one parent
 * object, so a reader must parse the parent and then each section string. The parent is serialized
 * last and passed to CompressEncryptData with the congregation's app data key.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {

        /// <summary>
        /// Returns the output of CompressEncryptData rather than plain JSON. Which keys exist on
        /// the parent depends on the HelperMethods setting checks made against CongregationApp.
        /// </summary>
        public static string CreatePublishersObject(JWSchedulerDataObject JWSchedulerDataObject)
        {
            dynamic parent = new ExpandoObject();

            dynamic records = new List<ExpandoObject>();
            dynamic recordsYearSummary = new List<ExpandoObject>();

            // Only people whose Privilege is not No and who are not marked
            // RemovePersonalInformationFromApp go into the p list and get away periods. The
            // contact, spiritual, emergency and report sections below loop over the full
            // PersonsListHere without this filter.
            foreach (Person person in JWSchedulerDataObject.PersonsListHere.Where(x =>
                x.Privilege != Privilege.No && !x.RemovePersonalInformationFromApp))
            {
                dynamic record = new ExpandoObject();


                // The record is keyed by PersonID, while away periods are matched on person.ID, so
                // the two identifiers are not interchangeable here.
                record.pID = person.PersonID.ToString();
                record.n = person.DisplayName;
                record.lN = person.LastName;
                record.gID = person.FieldServiceGroupID.ToString();
                record.gr = person.GroupResponsibility;
                record.a = person.Active;

                records.Add(record);

                if (HelperMethods.AppShowPublisherInformationAwayPeriods(JWSchedulerDataObject.CongregationApp))
                {
                    // Only periods with a ToDate at or after the current moment are kept. Because
                    // DateTime.Now includes the time of day, a period whose ToDate holds today's
                    // midnight is already excluded once the day has started.
                    foreach (UnavailablePeriod unavailablePeriod in JWSchedulerDataObject.UnavailablePeriodsList.Where(x => x.PersonID == person.ID && x.ToDate >= DateTime.Now))
                    {
                        dynamic recordYS = new ExpandoObject();

                        recordYS.pID = person.PersonID.ToString();
                        // Dates are sent as yyyy-MM-dd, so any time part is dropped.
                        recordYS.fD = unavailablePeriod.FromDate.ToString("yyyy-MM-dd");
                        recordYS.tD = unavailablePeriod.ToDate.ToString("yyyy-MM-dd");

                        recordsYearSummary.Add(recordYS);
                    }
                }
            }
            
            // p is always set; with no matching people it serializes to an empty JSON array.
            parent.p = JsonConvert.SerializeObject(records, jsonSettings);

            // Repeats the check from inside the loop, so aP is added only when away periods could
            // have been collected.
            if (HelperMethods.AppShowPublisherInformationAwayPeriods(JWSchedulerDataObject.CongregationApp))
            {
                parent.aP = JsonConvert.SerializeObject(recordsYearSummary, jsonSettings);
            }


            dynamic fsrecords = new List<ExpandoObject>();

            // Each group becomes a record with a string ID and its name.
            foreach (FieldServiceGroup fieldServiceGroup in JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned)
            {
                dynamic fsrecord = new ExpandoObject();


                fsrecord.ID = fieldServiceGroup.ID.ToString();
                fsrecord.n = fieldServiceGroup.Name;

                fsrecords.Add(fsrecord);
            }

            parent.g = JsonConvert.SerializeObject(fsrecords, jsonSettings);
            
            // cI holds one record per person, built by CreateContactInformationObject.
            if (HelperMethods.AppShowPublisherInformationContactInformation(JWSchedulerDataObject.CongregationApp))
            {
                dynamic records2 = new List<ExpandoObject>();

                foreach (Person person in JWSchedulerDataObject.PersonsListHere)
                {
                    dynamic record2 = CreateContactInformationObject(JWSchedulerDataObject, person);


                    records2.Add(record2);
                }
                
                parent.cI = JsonConvert.SerializeObject(records2, jsonSettings);
            }



            if (HelperMethods.AppShowPublisherInformationSpiritualInformation(JWSchedulerDataObject.CongregationApp))
            {
                dynamic records2 = new List<ExpandoObject>();

                foreach (Person person in JWSchedulerDataObject.PersonsListHere)
                {
                    dynamic record2 = CreateSpiritualInformationObject(person);


                    records2.Add(record2);
                }
                
                parent.sI = JsonConvert.SerializeObject(records2, jsonSettings);
            }
            
            
            
            if (HelperMethods.AppShowPublisherInformationEmergencyContactInformation(JWSchedulerDataObject.CongregationApp))
            {
                dynamic eCs = new List<ExpandoObject>();

                foreach (Person person in JWSchedulerDataObject.PersonsListHere)
                {
                    dynamic eCsPerson = CreateEmergencyContactsObject(JWSchedulerDataObject, person);

                    // AddRange flattens each person's collection into one list, so a person with
                    // no emergency contacts adds nothing.
                    eCs.AddRange(eCsPerson);
                }
                
                parent.eC = JsonConvert.SerializeObject(eCs, jsonSettings);
            }




            // Runs when either setting is on. If both are on, the view branch below wins, because
            // it is tested first in the if/else.
            if (HelperMethods.AppShowPublisherInformationViewReports(JWSchedulerDataObject.CongregationApp) || HelperMethods.AppShowPublisherInformationSubmitReports(JWSchedulerDataObject.CongregationApp))
            {
                List<ExpandoObject> pubReports = new List<ExpandoObject>();
                List<ExpandoObject> pubReportsYearSummary = new List<ExpandoObject>();
                
                foreach (Person person in JWSchedulerDataObject.PersonsListHere)
                {
                    List<PublisherReport> prs = new List<PublisherReport>();

                    if (HelperMethods.AppShowPublisherInformationViewReports(JWSchedulerDataObject.CongregationApp))
                    {
                        // View mode keeps up to 12 reports dated at least one month before now,
                        // newest first. For example, on the 15th, reports dated up to the 15th of
                        // the previous month qualify.
                        prs = JWSchedulerDataObject.PublisherReportsList
                            .Where(x => x.PersonID == person.PersonID && x.Date <= DateTime.Now.AddMonths(-1))
                            .OrderByDescending(x => x.Date).Take(12).ToList();
                    }
                    else if (HelperMethods.AppShowPublisherInformationSubmitReports(JWSchedulerDataObject.CongregationApp))
                    {
                        // First day of the previous month; in March this is 1 February.
                        DateTime lastMonth = new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1);
                        
                        // Submit mode keeps only the report dated exactly that first day, and only
                        // if it records ministry or has non-blank remarks.
                        prs = JWSchedulerDataObject.PublisherReportsList
                            .Where(x => x.PersonID == person.PersonID && x.Date.Date == lastMonth.Date && (x.SharedInMinistry || !string.IsNullOrWhiteSpace(x.Remarks))).ToList();
                    }
                    
                    foreach (PublisherReport pr in prs)
                    {
                        pubReports.Add(CreatePublisherReportObject(pr));
                    }


                    // In view mode each person in PersonsListHere gets a year summary, whether or
                    // not they have reports.
                    if (HelperMethods.AppShowPublisherInformationViewReports(JWSchedulerDataObject.CongregationApp))
                    {
                        pubReportsYearSummary.Add(CreatePublisherReportYearSummaryObject(JWSchedulerDataObject, person));
                    }
                }

                // Unlike p and g, pR and pRYS are left out entirely when empty.
                if (pubReports.Count() > 0)
                {
                    parent.pR = JsonConvert.SerializeObject(pubReports, jsonSettings);
                }
                
                if (pubReportsYearSummary.Count() > 0)
                {
                    parent.pRYS = JsonConvert.SerializeObject(pubReportsYearSummary, jsonSettings);
                }
            }
            
            

            // The section values are already strings, so this nests JSON text inside JSON.
            var json = JsonConvert.SerializeObject(parent, jsonSettings);


            return AppObjectCreator.CompressEncryptData(json, JWSchedulerDataObject.AppCongregationDataKey);
        }
    }
}
