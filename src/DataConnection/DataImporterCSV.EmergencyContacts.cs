/*
 * Reads a CSV file into a list of EmergencyContact objects and returns the list with a text log.
 * Each column is looked up by name on each row, so a missing column falls back to 0 or an empty
 * string instead of failing. Errors are caught and appended to the log rather than thrown, so
 * callers must read the log to spot a failed import.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using System;
using System.Collections.Generic;
using System.IO;

namespace JW_Scheduler.DataConnection
{
	internal static partial class DataImporterCSV
	{
		public static (string results, List<EmergencyContact> emergencycontacts) ImportEmergencyContactsFromCSV(string fileName, JWSchedulerDataObject JWSchedulerDataObject)
		{
			List<EmergencyContact> emergencycontacts = new List<EmergencyContact>();

			// The log opens with the date, program version and build, and any error text is
			// appended after it.
			String log = DateTime.Now.ToString("yyyy-MM-dd") + " Import Emergency Contacts from CSV - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION.ToString() + Environment.NewLine;

			try
			{
				var oldRecords = HelperMethods.GetCSVRecords(fileName, false, false);

				foreach (var r in oldRecords)
				{
					int id = 0;
					// HasProperty is checked before each read, so a file lacking this column still
					// imports with the default.
					if (HelperMethods.HasProperty(r, "id"))
					{
						// int.TryParse leaves id at 0 when the text is not a number, such as "12a"
						// or an empty cell, so bad values import as 0 instead of aborting.
						int.TryParse(r.id, out id);
					}

					int publisherid = 0;
					if (HelperMethods.HasProperty(r, "publisherid"))
					{
						int.TryParse(r.publisherid, out publisherid);
					}

					int congregationpersonid = 0;
					if (HelperMethods.HasProperty(r, "congregationpersonid"))
					{
						int.TryParse(r.congregationpersonid, out congregationpersonid);
					}

					int order = 0;
					if (HelperMethods.HasProperty(r, "order"))
					{
						int.TryParse(r.order, out order);
					}

					string publisherfirstname = "";
					if (HelperMethods.HasProperty(r, "publisherfirstname"))
					{
						publisherfirstname = r.publisherfirstname;
					}

					string publisherlastname = "";
					if (HelperMethods.HasProperty(r, "publisherlastname"))
					{
						publisherlastname = r.publisherlastname;
					}

					string name = "";
					if (HelperMethods.HasProperty(r, "name"))
					{
						name = r.name;
					}


					string email = "";
					if (HelperMethods.HasProperty(r, "email"))
					{
						email = r.email;
					}

					string mobile = "";
					if (HelperMethods.HasProperty(r, "mobile"))
					{
						mobile = r.mobile;
					}

					string phone = "";
					if (HelperMethods.HasProperty(r, "phone"))
					{
						phone = r.phone;
					}

					string relationship = "";
					if (HelperMethods.HasProperty(r, "relationship"))
					{
						relationship = r.relationship;
					}

					string notes = "";
					if (HelperMethods.HasProperty(r, "notes"))
					{
						notes = r.notes;
					}

					EmergencyContact ec = new EmergencyContact()
					{
						ID = id,
						PublisherID = publisherid,
						CongregationPersonID = congregationpersonid,
						Order = order,
						PublisherFirstName = publisherfirstname,
						PublisherLastName = publisherlastname,
						Name = name,
						Email = email,
						Mobile = mobile,
						Phone = phone,
						Relationship = relationship,
						Notes = notes,
					};

					// Rows are added one at a time, so an exception partway returns the contacts
					// read before it, along with the error in the log.
					emergencycontacts.Add(ec);
				}
			}
			catch (IOException e)
			{
				log += Environment.NewLine + "DataImporterCSV - Import EmergencyContacts Speakers from CSV - IOERROR" + Environment.NewLine +
					"CSV File already open. Please close before Importing.";
			}
			catch (Exception e)
			{
				log += "DataImporterCSV - ImportEmergencyContactsFromCSV()" + Environment.NewLine + e.ToString();
			}
			// The same tuple is returned on success and failure; the list is never null but may be
			// empty.
			return (log, emergencycontacts);
		}
	}
}
