/*
 * Builds the encrypted JSON holding a person's own information for the app.
 * CreatePersonInformationObject fills an ExpandoObject with short keys. It always includes the
 * person's privileges, groups, delegated persons and field service reports. Contact information,
 * emergency contacts, the yearly report summary and away periods are added only when the
 * congregation's app settings allow them. The parts are built by other AppObjectCreator methods.
 * The object is serialized with jsonSettings and passed to CompressEncryptData with the person's
 * app key. A failure is logged and gives an empty string, while CreateEmergencyContactsObject logs
 * and returns the contacts it built up to the failure.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// The person's own information for the app ("pI1" of the person's document): the person's privileges and groups, contact
        /// information and emergency contacts, delegated persons, field service reports and away periods, as the congregation's
        /// app settings allow. The JSON is compressed and encrypted with the person's app key.
        /// </summary>
        public static string CreatePersonInformationObject(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            try
            {
                // An ExpandoObject is used so that keys set only under a condition (dRP, sO, cI,
                // eC, pRY, aP) are left out of the JSON when not set.
                dynamic personObject = new ExpandoObject();

                personObject.n = person.DisplayName;
                personObject.pr = (int)person.Privilege;
                personObject.pi = (int)person.PioneerStatus;
                personObject.iRP = person.InfirmRP;
                if (person.DateOfRP.HasValue)
                {
                    personObject.dRP = person.DateOfRP.Value.ToString("yyyy-MM-dd");
                }
                personObject.fID = person.FamilyID;
                // The field service group ID is sent as text, with the group's name beside it.
                personObject.gID = person.FieldServiceGroupID.ToString();
                personObject.gN = JWSchedulerDataObject.GetFieldServiceGroupName(person.FieldServiceGroupID);
                personObject.gR = person.GroupResponsibility;
                personObject.pW = person.UseForPublicWitnessing;
                personObject.pWK = person.UseForPublicWitnessingKeyPerson;

                // mAD lists, as text, the numbers of the UseForDuty flags that are set: a person
                // with Duty2 and Duty5 set gives ["2", "5"], and one with none gives an empty
                // list.
                List<string> assignmentDurationsList = new List<string>();
                if (person.UseForDuty1) { assignmentDurationsList.Add("1"); }
                if (person.UseForDuty2) { assignmentDurationsList.Add("2"); }
                if (person.UseForDuty3) { assignmentDurationsList.Add("3"); }
                if (person.UseForDuty4) { assignmentDurationsList.Add("4"); }
                if (person.UseForDuty5) { assignmentDurationsList.Add("5"); }
                if (person.UseForDuty6) { assignmentDurationsList.Add("6"); }
                if (person.UseForDuty7) { assignmentDurationsList.Add("7"); }
                if (person.UseForDuty8) { assignmentDurationsList.Add("8"); }
                if (person.UseForDuty9) { assignmentDurationsList.Add("9"); }
                personObject.mAD = assignmentDurationsList;

                // sO is written only for the congregation's service overseer, so for everyone else
                // the key is absent rather than false.
                if (JWSchedulerDataObject.Congregation.ServiceOverseerPersonID == person.PersonID)
                {
                    personObject.sO = true;
                }

                // oGID holds, as text, the IDs of the other groups whose PersonsInGroup contains
                // person.ID.
                personObject.oGID = JWSchedulerDataObject.OtherGroupsList.Where(x => x.PersonsInGroup.Contains(person.ID)).Select(x => x.ID.ToString()).ToList();

                if (JWSchedulerDataObject.CongregationApp.AppShowMyContactInformation)
                {
                    personObject.cI = CreateContactInformationObject(JWSchedulerDataObject, person);
                }
                if (JWSchedulerDataObject.CongregationApp.AppShowMyEmergencyContacts)
                {
                    personObject.eC = CreateEmergencyContactsObject(JWSchedulerDataObject, person);
                }

                // Persons who delegated the app to this person (DelegateID): the app shows them and lets this person act for them.
                List<Person> delegatedPersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.DelegateID == person.PersonID).ToList();

                // A delegated person for whom CreateDelegateObject gives null is left out of dP.
                List<ExpandoObject> delegatesList = new List<ExpandoObject>();
                foreach (Person delegatedPerson in delegatedPersons)
                {
                    var delegateObject = CreateDelegateObject(delegatedPerson);
                    if (delegateObject != null)
                    {
                        delegatesList.Add(delegateObject);
                    }
                }
                personObject.dP = delegatesList;

                List<ExpandoObject> publisherReportsList = new List<ExpandoObject>();
                // First day of the previous month: in March it is the first of February, and in
                // January it is the first of December of the year before.
                DateTime lastMonth = new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1);

                // With the history shown, up to 12 of the person's reports are sent, newest first,
                // those dated no later than one month before now.
                if (JWSchedulerDataObject.CongregationApp.AppShowMyFieldServiceHistory)
                {
                    foreach (PublisherReport publisherReport in JWSchedulerDataObject.PublisherReportsList
                        .Where(x => x.PersonID == person.PersonID && x.Date <= DateTime.Now.AddMonths(-1))
                        .OrderByDescending(x => x.Date).Take(12))
                    {
                        var publisherReportObject = CreatePublisherReportObject(publisherReport);
                        if (publisherReportObject != null) { publisherReportsList.Add(publisherReportObject); }
                    }
                }
                else if (JWSchedulerDataObject.CongregationApp.AppAllowSubmitReport)
                {
                    // Without the history but with report submission allowed, only last month's
                    // report is sent, matched when its date part equals the first day of last
                    // month.
                    PublisherReport publisherReport = JWSchedulerDataObject.PublisherReportsList.FirstOrDefault(x => x.PersonID == person.PersonID && x.Date.Date == lastMonth.Date);
                    if (publisherReport != null)
                    {
                        var publisherReportObject = CreatePublisherReportObject(publisherReport);
                        if (publisherReportObject != null) { publisherReportsList.Add(publisherReportObject); }
                    }
                }

                // The delegated persons' last-month reports go into the same pR list after the
                // person's own reports.
                if (JWSchedulerDataObject.CongregationApp.AppAllowSubmitReport)
                {
                    // The last month's reports of the delegated persons, whom this person may report for.
                    foreach (Person delegatedPerson in delegatedPersons)
                    {
                        PublisherReport publisherReport = JWSchedulerDataObject.PublisherReportsList.FirstOrDefault(x => x.PersonID == delegatedPerson.PersonID && x.Date.Date == lastMonth.Date);
                        if (publisherReport != null)
                        {
                            var publisherReportObject = CreatePublisherReportObject(publisherReport);
                            if (publisherReportObject != null) { publisherReportsList.Add(publisherReportObject); }
                        }
                    }
                }
                personObject.pR = publisherReportsList;

                // The yearly summary is sent only with the history shown, and only when
                // CreatePublisherReportYearSummaryObject gives an object.
                if (JWSchedulerDataObject.CongregationApp.AppShowMyFieldServiceHistory)
                {
                    var publisherReportYearSummary = CreatePublisherReportYearSummaryObject(JWSchedulerDataObject, person);
                    if (publisherReportYearSummary != null)
                    {
                        personObject.pRY = publisherReportYearSummary;
                    }
                }

                // Away periods are sent only when the congregation allows them and
                // CreateAwayPeriodsObject gives an object.
                if (JWSchedulerDataObject.CongregationApp.AppAllowAwayPeriods)
                {
                    var awayPeriods = CreateAwayPeriodsObject(JWSchedulerDataObject, person.PersonID);
                    if (awayPeriods != null)
                    {
                        personObject.aP = awayPeriods;
                    }
                }

                var json = JsonConvert.SerializeObject(personObject, jsonSettings);

                // The key is this person's own app key, the same AppPersonDataKey lookup used to
                // decrypt the contact information the app sends back.
                return CompressEncryptData(json, JWSchedulerDataObject.AppPersonDataKey(person.PersonID.ToString()));
            }
            catch (Exception ex)
            {
                // The caller gets "" rather than partial data when any step above throws.
                LogWriter.WriteErrorLog("Error AppConnector() - CreatePersonInformationObject: " + ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// The person's emergency contacts for the app, in their order, with the keys the app sends back when a contact is edited
        /// (AppDataReceivedProcessor.CreateReceivedEmergencyContact). A contact who is a person of the congregation takes the
        /// name, phones and email of that person.
        /// </summary>
        private static List<ExpandoObject> CreateEmergencyContactsObject(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            // The list is created before the try so that the contacts built before a failure are
            // still returned.
            var emergencyContactsList = new List<ExpandoObject>();

            try
            {
                // The contacts are sent sorted by their Order value, which also goes out as "o".
                foreach (EmergencyContact emergencyContact in JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == person.PersonID).OrderBy(x => x.Order))
                {
                    dynamic obj = new ExpandoObject();

                    obj.pID = person.PersonID.ToString();
                    obj.ID = emergencyContact.ID.ToString();
                    obj.o = emergencyContact.Order;
                    obj.cP = emergencyContact.CongregationPerson;

                    string name = emergencyContact.Name;
                    string phone = emergencyContact.Phone;
                    string mobile = emergencyContact.Mobile;
                    string email = emergencyContact.Email;

                    // For a congregation person, the name, phone, mobile and email come from that
                    // person's record; if no person has that ID, the stored contact values are
                    // kept.
                    if (emergencyContact.CongregationPerson)
                    {
                        Person congregationPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == emergencyContact.CongregationPersonID);
                        if (congregationPerson != null)
                        {
                            name = congregationPerson.DisplayName;
                            phone = congregationPerson.PhoneHome;
                            mobile = congregationPerson.PhoneMobile;
                            email = congregationPerson.Email;
                        }
                    }

                    // Blank values are left out and the others trimmed, so the app receives only
                    // the fields that have content.
                    if (!string.IsNullOrWhiteSpace(name)) { obj.n = name.Trim(); }
                    if (!string.IsNullOrWhiteSpace(phone)) { obj.p = phone.Trim(); }
                    if (!string.IsNullOrWhiteSpace(mobile)) { obj.m = mobile.Trim(); }
                    if (!string.IsNullOrWhiteSpace(email)) { obj.e = email.Trim(); }
                    if (!string.IsNullOrWhiteSpace(emergencyContact.Relationship)) { obj.r = emergencyContact.Relationship.Trim(); }
                    if (!string.IsNullOrWhiteSpace(emergencyContact.Notes)) { obj.no = emergencyContact.Notes.Trim(); }
                    // The informed flag is written for every contact, even when it is false.
                    obj.i = emergencyContact.PublisherInformedEmergencyContact;

                    emergencyContactsList.Add(obj);
                }
            }
            catch (Exception ex)
            {
                // After logging, the contacts added before the error are returned.
                LogWriter.WriteErrorLog("Error AppConnector() - CreateEmergencyContactsObject: " + ex.ToString());
            }

            return emergencyContactsList;
        }
    }
}
