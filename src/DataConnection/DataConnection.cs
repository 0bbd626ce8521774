/*
 * Builds a compact dynamic record of one person's contact details, using short member names for
 * each field. Only values that are present are added, each trimmed of surrounding spaces. A linked
 * family member's address comes from their family head instead of from their own record. If
 * anything throws, the error is logged and the partly filled object is returned.
 */
using Google.Api.Gax;
using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Dynamic;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// If person is null, the first member access throws and the catch returns an empty object,
        /// so callers cannot rely on pID being present.
        /// </summary>
        private static ExpandoObject CreateContactInformationObject(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            // Declared outside the try block so the catch can still return whatever members were
            // set before a failure.
            dynamic contactInformation = new ExpandoObject();
            try
            {


                contactInformation.pID = person.PersonID.ToString();

                if (!string.IsNullOrEmpty(person.FirstName))
                    contactInformation.fN = person.FirstName.Trim();

                if (!string.IsNullOrEmpty(person.MiddleName))
                {
                    contactInformation.mN = person.MiddleName.Trim();
                }

                if (!string.IsNullOrEmpty(person.LastName))
                {
                    contactInformation.lN = person.LastName.Trim();
                }

                if (!string.IsNullOrEmpty(person.Suffix))
                {
                    contactInformation.s = person.Suffix.Trim();
                }
                string address = "";
                // A linked member who is not the head takes the head's address only. If no head is
                // found, or the head has no address, address stays empty even when the person has
                // one of their own.
                if (person.LinkAddressToFamily && !person.FamilyHead)
                {
                    var familyHead = JWSchedulerDataObject.GetFamilyHead(person);
                    if (familyHead != null)
                    {
                        if (!string.IsNullOrEmpty(familyHead.Address))
                        {
                            address = familyHead.Address.Trim();
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(person.Address))
                {
                    address = person.Address.Trim();
                }

                // Filters out the empty default, so no a member is added when no address was
                // found.
                if (!string.IsNullOrWhiteSpace(address))
                {
                    contactInformation.a = address;
                }
                if (!string.IsNullOrWhiteSpace(person.PhoneHome))
                {
                    contactInformation.h = person.PhoneHome.Trim();
                }
                if (!string.IsNullOrWhiteSpace(person.PhoneMobile))
                {
                    contactInformation.m = person.PhoneMobile.Trim();
                }
                if (!string.IsNullOrWhiteSpace(person.PhoneWork))
                {
                    contactInformation.w = person.PhoneWork.Trim();
                }
                if (!string.IsNullOrWhiteSpace(person.Email))
                {
                    contactInformation.e = person.Email.Trim();
                }
                // fH is added only when true, so its absence means the person is not a family
                // head.
                if (person.FamilyHead)
                    contactInformation.fH = person.FamilyHead;

                if (!string.IsNullOrEmpty(person.FamilyName))
                {
                    contactInformation.faN = person.FamilyName.Trim();
                }
                return contactInformation;
            }
            catch (Exception e)
            {
                LogWriter.WriteErrorLog("Error AppConnector() - CreateContactInformationObject: " + e.ToString());
                // Returns the partial object rather than null.
                return contactInformation;
            }
        }
    }
}
