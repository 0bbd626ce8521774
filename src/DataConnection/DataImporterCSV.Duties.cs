/*
 * Reads duty rows from a CSV file into DutyCSV objects, taking date, person, type and type name
 * from columns where present. Failures don't throw; they are reported in the returned message
 * alongside any rows already read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CsvHelper;
using System.IO;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.DataConnection
{
    static partial class DataImporterCSV
	{
		public static (string, List<Models.DutyCSV>) ImportDutiesFromCSV(string fileName, string selectedDateFormat)
		{
			string message = "";
			List<Models.DutyCSV> dutyCSVs = new List<Models.DutyCSV>();
			try
			{
				var records = HelperMethods.GetCSVRecords(fileName, false, false);
				foreach (dynamic duty in records)
				{
					// With no date column, Date keeps the DateTime default (1 January 0001).
					DateTime date = new DateTime();
					if (HelperMethods.HasProperty(duty, "date"))
					{
						// Only the parsed date is kept; the rest of the returned tuple is
						// discarded.
						date = HelperMethods.GetDateFromString(duty.date, selectedDateFormat).Item1;
					}
					string persons = "";
					if (HelperMethods.HasProperty(duty, "person"))
					{
						persons = duty.person;
					}
					string type = "";
					if (HelperMethods.HasProperty(duty, "type"))
					{
						type = duty.type;
					}
					string typeName = "";
					if (HelperMethods.HasProperty(duty, "typename"))
					{
						typeName = duty.typename;
					}
					Models.DutyCSV dutyCSV = new Models.DutyCSV
					{
						Date = date,
						PersonName = persons,
						Type = type,
						TypeName = typeName,
					};
					dutyCSVs.Add(dutyCSV);
				}
			}
			catch (IOException)
			{
				// This handler must precede the Exception catch, which would otherwise absorb it.
				message += Environment.NewLine + $"DataImporterCSV - Import Duties from CSV - IO ERROR" +
					Environment.NewLine + "CSV File already open. Please close before Importing.";
			}
			catch (Exception ex)
			{
				message += $"DataImporterCSV - ImportDutiesFromCSV()" +
					Environment.NewLine + ex.ToString();
			}
			// An empty message means every row was read without error.
			return (message, dutyCSVs);
		}

	}
	
}
