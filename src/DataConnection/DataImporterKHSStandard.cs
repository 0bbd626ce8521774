/*
 * Reads a comma-separated export whose first line holds column names, and turns its rows into
 * unsaved field service groups and persons. The import runs in two passes over the same lines. The
 * first pass collects distinct group names and gives them IDs starting at 10002. The second builds
 * one person per row, with IDs starting at 1, and links each person to a group by name. Per-row
 * failures are logged and skipped, and the caller receives the log together with both lists.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JW_Scheduler.DataConnection
{
    class DataImporterKHSStandard
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// This log is kept on the instance and is never cleared, so a second import on the same
        /// object returns the earlier import's errors too.
        /// </summary>
        private string errorLog = "";

        public DataImporterKHSStandard(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public (string, List<FieldServiceGroup>, List<Person>) ImportDataFromKHS(string fileName)
        {
            List<Person> importPersonList = new List<Person>();
            List<FieldServiceGroup> importFieldServiceGroupsList = new List<FieldServiceGroup>();

            // Reading the file happens outside any try block, so a missing or locked file throws
            // to the caller.
            string[] lines = File.ReadAllLines(fileName);

            // Zero means "column not found". For that reason the optional fields below are read
            // only when their index is non-zero, so a column that really sits at position 0 is
            // ignored for them. The name index is the exception: it is used even when zero, so a
            // file without a firstlast column takes names from the first column.
            int indexNameFirstLast = 0;
            int indexAddress = 0;
            int indexPhoneHome = 0;
            int indexPhoneMobile = 0;
            int indexEmail = 0;
            int indexElder = 0;
            int indexMS = 0;
            int indexYearsBaptized = 0;
            int indexGroup = 0;

            if (lines.Length > 0 && lines[0] != null)
            {
                // Header names are matched exactly and case-sensitively. If a name appears twice,
                // the later column wins.
                string[] fields = SplitCSV(lines[0]);
                for (int j = 0; j < fields.Length; j++)
                {
                    if (fields[j] == "firstlast")
                    {
                        indexNameFirstLast = j;
                    }
                    else if (fields[j] == "address")
                    {
                        indexAddress = j;
                    }
                    else if (fields[j] == "home_phone")
                    {
                        indexPhoneHome = j;
                    }
                    else if (fields[j] == "mobile_phone")
                    {
                        indexPhoneMobile = j;
                    }
                    else if (fields[j] == "e_mail")
                    {
                        indexEmail = j;
                    }
                    else if (fields[j] == "e")
                    {
                        indexElder = j;
                    }
                    else if (fields[j] == "ms")
                    {
                        indexMS = j;
                    }
                    else if (fields[j] == "yrs_baptized")
                    {
                        indexYearsBaptized = j;
                    }
                    else if (fields[j] == "group_overseer")
                    {
                        indexGroup = j;
                    }
                }
            }

            // Group names are taken trimmed and deduplicated by exact name, so "North" and "North
            // " become one group, while "north" becomes a separate one.
            int fieldServiceGroupIDCounter = 10002;
            foreach (string line in lines.Skip(1))
            {
                try
                {
                    string fieldName;

                    string[] data = SplitCSV(line);

                    if (indexGroup != 0 && indexGroup < data.Length)
                    {
                        fieldName = data[indexGroup].Trim();
                        if (fieldName != "")
                        {
                            if (!importFieldServiceGroupsList.Any(x => x.Name == fieldName))
                            {
                                importFieldServiceGroupsList.Add(new FieldServiceGroup() { ID = fieldServiceGroupIDCounter, Name = fieldName });
                                fieldServiceGroupIDCounter++;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorLog += "*** Get Persons ***" + Environment.NewLine + ex.Message;
                }
            }


            int personIDCounter = 1;
            foreach (string line in lines.Skip(1))
            {
                try
                {
                    // The person ID advances only after a row is added, so a row that throws does
                    // not use up an ID.
                    Person person = new Person() { CongregationID = JWSchedulerDataObject.Congregation.ID, PersonID = personIDCounter };

                    string[] data = SplitCSV(line);

                    string fieldName = "";
                    if (indexNameFirstLast < data.Length)
                    {
                        fieldName = data[indexNameFirstLast].Trim();
                    }
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        // The first word becomes the first name and the last word the last name,
                        // and any middle words are dropped. "Mary Ann Lee" gives first name Mary
                        // and last name Lee. A single word such as "Lee" sets only the last name.
                        string[] names = fieldName.Split(' ');
                        if (names.Length > 1)
                        {
                            person.FirstName = names[0];
                        }
                        person.LastName = names[names.Length - 1];
                    }

                    if (indexAddress != 0)
                    {
                        if(indexAddress < data.Length)
                        {
                            person.Address = data[indexAddress].Trim();
                        }                        
                    }

                    if (indexEmail != 0)
                    {
                        if (indexEmail < data.Length)
                        {
                            person.Email = data[indexEmail].Trim();
                        }                        
                    }

                    if (indexPhoneMobile != 0)
                    {
                        if(indexPhoneMobile < data.Length)
                        {
                            person.PhoneMobile = data[indexPhoneMobile].Trim();
                        }                        
                    }

                    if(indexPhoneHome != 0)
                    {
                        if (indexPhoneHome < data.Length)
                        {
                            person.PhoneHome = data[indexPhoneHome].Trim();
                        }                        
                    }

                    // Rules are checked in order. A non-blank elder column gives Male/E, and
                    // otherwise a non-blank MS column gives Male/MS. Otherwise a yrs_baptized
                    // value of exactly "0" gives Female/No, and every remaining row gives
                    // Female/PUB.
                    if (indexElder != 0 && indexElder < data.Length && data[indexElder].Trim() != "")
                    {
                        person.Gender = Gender.Male;
                        person.Privilege = Privilege.E;
                    }
                    else if (indexMS != 0 && indexMS < data.Length && data[indexMS].Trim() != "")
                    {
                        person.Gender = Gender.Male;
                        person.Privilege = Privilege.MS;
                    }
                    else if (indexYearsBaptized != 0 && indexYearsBaptized < data.Length && data[indexYearsBaptized].Trim() == "0")
                    {
                        person.Gender = Gender.Female;
                        person.Privilege = Privilege.No;
                    }
                    else
                    {
                        person.Gender = Gender.Female;
                        person.Privilege = Privilege.PUB;
                    }

                    if (indexGroup != 0 && indexGroup < data.Length)
                    {
                        // The lookup uses the same trimmed text as the first pass, so every
                        // non-blank group value finds the group created for it. A blank value
                        // finds nothing, and the person is left without a group.
                        FieldServiceGroup fieldServiceGroup = importFieldServiceGroupsList.FirstOrDefault(x => x.Name == data[indexGroup].Trim());
                        if(fieldServiceGroup != null)
                        {
                            person.FieldServiceGroupID = fieldServiceGroup.ID;
                        }
                    }

                    importPersonList.Add(person);
                    personIDCounter++;
                }
                catch (Exception ex)
                {
                    errorLog += "*** Get Persons ***" + Environment.NewLine + ex.Message;
                }
            }
            return (errorLog, importFieldServiceGroupsList, importPersonList);
        }

        /// <summary>
        /// Splits on commas that are outside double quotes. Quote characters themselves are
        /// dropped, so "\"x, y\",z" gives ["x, y", "z"]. A doubled quote toggles twice and adds
        /// nothing.
        /// </summary>
        string[] SplitCSV(string line)
        {
            List<string> list = new List<string>();
            StringBuilder currentField = new StringBuilder("");
            bool insideQuotations = false;

            for (var i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                {
                    insideQuotations = !insideQuotations;
                }
                else if (line[i] == ',')
                {
                    if (!insideQuotations)
                    {
                        list.Add(currentField.ToString());
                        currentField.Clear();
                    }
                    else
                    {
                        currentField.Append(line[i]);
                    }
                }
                else
                {
                    currentField.Append(line[i]);
                }
            }
            // The last field is always added, so an empty line gives one empty field, and "a,,b"
            // gives ["a", "", "b"].
            list.Add(currentField.ToString());
            return list.ToArray();
        }
    }
}
