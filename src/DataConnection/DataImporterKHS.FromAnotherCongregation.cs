/*
 * Imports another congregation's exported JSON file into the shared scheduler data object,
 * matching the congregation by name and its speakers by name, then creating or updating them in
 * place. The import method builds a text log as it goes and returns it in every case, including
 * failures. The three Remove helpers each look up a single existing record for a date, delete it
 * through the data object and return a log line, or an empty string when nothing matched.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class DataImporterKHS
    {
        /// <summary>
        /// Returns the accumulated log text instead of throwing; any exception after the header
        /// line is caught and its details are appended to that log.
        /// </summary>
        public static string ImportKHSDataFromAnotherCongregation(JWSchedulerDataObject JWSchedulerDataObject, string dataFile)
        {
            string logEntry = DateTime.Now.ToString("yyyy-MM-dd") + " Import Data from Another Congregation Majestic KHS - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION.ToString() +
            Environment.NewLine;
            logEntry += Environment.NewLine + Environment.NewLine;

            try
            {
                string jsonText = File.ReadAllText(dataFile);
                CongregationKHS congregation = JsonConvert.DeserializeObject<CongregationKHS>(jsonText);
                logEntry += Environment.NewLine + "=== Importing from Congregation: " + congregation.name + " ===" + Environment.NewLine + Environment.NewLine;

                // The congregation is matched by a trimmed, case-insensitive name, so " Northside
                // " in the file finds an existing "northside". If there is no match, a new one is
                // created with the next ID.
                PublicSpeakerCongregation existingPublicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Name.Trim().ToLower() == congregation.name.Trim().ToLower());

                PublicSpeakerCongregation publicSpeakerCongregation;
                if (existingPublicSpeakerCongregation != null)
                {
                    logEntry += Environment.NewLine + "Existing Congregation found! Updating..." + Environment.NewLine + Environment.NewLine;
                    publicSpeakerCongregation = existingPublicSpeakerCongregation;
                }
                else
                {
                    logEntry += Environment.NewLine + "Congregation not found! Creating new Congregation..." + Environment.NewLine + Environment.NewLine;
                    publicSpeakerCongregation = new PublicSpeakerCongregation()
                    {
                        ID = JWSchedulerDataObject.PublicSpeakerCongregationNextID(),
                        Name = congregation.name.Trim()
                    };
                    // The new congregation is registered before its fields are filled in; later
                    // assignments go to this same object.
                    JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(publicSpeakerCongregation);
                }

                publicSpeakerCongregation.KingdomHallAddress = congregation.kh_address;

                DateTime datetime = DateTime.MinValue;
                // A time-only format leaves the date part as the current date, so "19:30" becomes
                // today at 19:30. If parsing fails, datetime stays at MinValue and the stored
                // meeting time is left unchanged.
                DateTime.TryParseExact(congregation.weekend_time, "HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime);
                if (datetime != DateTime.MinValue)
                {

                    publicSpeakerCongregation.WeekendMeetingTime = datetime;
                }

                // Matching against the enum names is exact and case-sensitive, so "Saturday"
                // matches but "saturday" does not. With no match, the stored day is kept.
                foreach (DayOfWeek dayDayOfWeek in Enum.GetValues(typeof(DayOfWeek)))
                {
                    if (dayDayOfWeek.ToString() == congregation.weekend_day)
                    {
                        publicSpeakerCongregation.WeekendMeetingDay = dayDayOfWeek;
                    }
                }

                logEntry += Environment.NewLine + "  Kingdom Hall Address: " + publicSpeakerCongregation.KingdomHallAddress + Environment.NewLine;
                logEntry += Environment.NewLine + "  WeekendMeetingDay: " + publicSpeakerCongregation.WeekendMeetingDay.ToString() + Environment.NewLine;
                logEntry += Environment.NewLine + "  WeekendMeetingTime: " + publicSpeakerCongregation.WeekendMeetingTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;

                logEntry += Environment.NewLine + "=== Importing Public Speakers ===" + Environment.NewLine + Environment.NewLine;


                // Each entry's non-blank PTC and COBE values overwrite the congregation's values,
                // so the last non-blank value in the file wins for each field. For example,
                // ptc_name "A" followed by a blank entry leaves "A".
                foreach (PublicSpeakerCongregationKHS congregationKHS in congregation.neigboring_congregations)
                {
                    if (!string.IsNullOrWhiteSpace(congregationKHS.ptc_name))
                    {
                        publicSpeakerCongregation.PTCFirstName = congregationKHS.ptc_name;
                    }

                    if (!string.IsNullOrWhiteSpace(congregationKHS.ptc_mobile))
                    {
                        publicSpeakerCongregation.PTCPhone = congregationKHS.ptc_mobile;
                    }

                    if (!string.IsNullOrWhiteSpace(congregationKHS.ptc_email))
                    {
                        publicSpeakerCongregation.PTCEmail = congregationKHS.ptc_email;
                    }

                    if (!string.IsNullOrWhiteSpace(congregationKHS.cobe))
                    {
                        publicSpeakerCongregation.COBEFirstName = congregationKHS.cobe;
                    }


                    foreach (PublicSpeakerKHS speakerKHS in congregationKHS.speakers)
                    {
                        Person publicSpeaker;
                        // Speakers are looked up only when the congregation already existed. For a
                        // newly created congregation, every speaker in the file is added as a new
                        // person.
                        if (existingPublicSpeakerCongregation != null)
                        {
                            // The match needs the same congregation ID plus a trimmed,
                            // case-insensitive first and last name, so "john smith" updates an
                            // existing "John Smith".
                            Person existingPublicSpeaker = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.CongregationID == existingPublicSpeakerCongregation.ID && x.FirstName.Trim().ToUpper() == speakerKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == speakerKHS.lastname.Trim().ToUpper());
                            if (existingPublicSpeaker != null)
                            {
                                logEntry += " - Found existing Public Speaker. Updating. Name: " + existingPublicSpeaker.FirstName + " " + existingPublicSpeaker.LastName + Environment.NewLine;
                                publicSpeaker = existingPublicSpeaker;
                            }
                            else
                            {
                                logEntry += " - Importing new Public Speaker. Name: " + speakerKHS.firstname + " " + speakerKHS.lastname + Environment.NewLine;
                                publicSpeaker = new Person()
                                {
                                    CongregationID = publicSpeakerCongregation.ID,
                                    PersonID = JWSchedulerDataObject.PublicSpeakersNextID(),
                                    FirstName = speakerKHS.firstname.Trim(),
                                    LastName = speakerKHS.lastname.Trim()
                                };
                            }
                        }
                        else
                        {
                            logEntry += " - Importing new Public Speaker. Name: " + speakerKHS.firstname + " " + speakerKHS.lastname + Environment.NewLine;
                            publicSpeaker = new Person()
                            {
                                CongregationID = publicSpeakerCongregation.ID,
                                PersonID = JWSchedulerDataObject.PublicSpeakersNextID(),
                                FirstName = speakerKHS.firstname.Trim(),
                                LastName = speakerKHS.lastname.Trim()
                            };
                        }

                        publicSpeaker.PhoneHome = speakerKHS.phone;
                        publicSpeaker.PhoneMobile = speakerKHS.mobile;
                        publicSpeaker.Email = speakerKHS.email;
                        // Every imported speaker gets either elder or ministerial-servant
                        // privilege: is_elder true gives E, and anything else gives MS.
                        publicSpeaker.Privilege = speakerKHS.is_elder ? Privilege.E : Privilege.MS;
                        publicSpeaker.UseForPublicTalksAway = speakerKHS.is_approved_out;
                        publicSpeaker.Notes = speakerKHS.notes;

                        // The outline list is flattened into one comma-separated string, so
                        // outlines 12 and 45 are stored as "12,45".
                        publicSpeaker.PublicTalksCanGive = string.Join(",", speakerKHS.outlines);

                        JWSchedulerDataObject.AddUpdatePublicSpeaker(publicSpeaker);
                    }

                    // This pass runs only for a congregation that already existed. Any stored
                    // speaker of that congregation whose trimmed, case-insensitive name appears in
                    // none of the file's speaker lists is deleted.
                    if (existingPublicSpeakerCongregation != null)
                    {
                        logEntry += Environment.NewLine + "=== Removing any Public Speakers who have moved ===" + Environment.NewLine + Environment.NewLine;
                        foreach (Person publicSpeaker in JWSchedulerDataObject.PublicSpeakersList.Where(x => x.CongregationID == existingPublicSpeakerCongregation.ID))
                        {
                            if (!congregation.neigboring_congregations.Any(c => c.speakers.Any(x => x.firstname.Trim().ToUpper() == publicSpeaker.FirstName.Trim().ToUpper() && x.lastname.Trim().ToUpper() == publicSpeaker.LastName.Trim().ToUpper())))
                            {
                                logEntry += " - Deleting Public Speaker. Not found in Import file. Name: " + publicSpeaker.FirstName + " " + publicSpeaker.LastName + Environment.NewLine;
                                JWSchedulerDataObject.DeletePublicSpeaker(publicSpeaker.ID);
                            }
                        }
                    }


                }


                logEntry += Environment.NewLine + "Importing Data from Another Congregation Completed." + Environment.NewLine + Environment.NewLine;
                return logEntry;
            }
            catch (IOException ex)
            {
                logEntry += "ImportDataFromKHS() Error: " + JWSchedulerDataObject.ProgramUI.CSVFileAlreadyOpen + Environment.NewLine + Environment.NewLine + ex.ToString();
                return logEntry;
            }
            catch (Exception ex)
            {
                logEntry += "ImportDataFromKHS() Error: " + ex.ToString();
                return logEntry;
            }
        }


        /// <summary>
        /// Removes at most one CLM assignment, the first one matching the calendar date (the time
        /// is ignored), part type, school and a LanguageGroupID of -2. School defaults to 1.
        /// </summary>
        static string RemoveExistingCLMAssignment(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, PartTypes partType, int school = 1)
        {
            CLMAssignment existingAssignment = JWSchedulerDataObject.CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.PartType == partType && x.School == school && x.LanguageGroupID == -2);
            if (existingAssignment != null)
            {
                JWSchedulerDataObject.DeleteCLMAssignment(existingAssignment.ID);
                return "   - Found an existing CLM Assignment. Removing existing CLM Assignment and adding new CLM Assignment" + Environment.NewLine;
            }
            return "";
        }

        static string RemoveExistingAssignment(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, AssignmentTypes assignmentType, int personID = -1)
        {
            // For away public talks, the person ID is also matched, so only that speaker's talk on
            // the date is removed. For other types, the first assignment of that type on the date
            // is removed, whatever its person.
            if (assignmentType == AssignmentTypes.AwayPublicTalk)
            {
                Assignment existingAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == assignmentType && x.PersonID == personID && x.LanguageGroupID == -2);
                if (existingAssignment != null)
                {
                    JWSchedulerDataObject.DeleteAssignment(existingAssignment.ID);
                    return "   - Found an existing Assignment. Removing existing Assignment and adding new Assignment" + Environment.NewLine;
                }
            }
            else
            {
                Assignment existingAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == assignmentType && x.LanguageGroupID == -2);                
                if (existingAssignment != null)
                {
                    JWSchedulerDataObject.DeleteAssignment(existingAssignment.ID);
                    return "   - Found an existing Assignment. Removing existing Assignment and adding new Assignment" + Environment.NewLine;
                }
            }

            return "";
        }


        /// <summary>
        /// Unlike the assignment helpers, duties are matched only by calendar date and type, with
        /// no language-group filter.
        /// </summary>
        static string RemoveExistingDuty(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, DutyTypes dutyType)
        {
            Duty existingDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == dutyType);
            if (existingDuty != null)
            {
                JWSchedulerDataObject.DeleteDuty(existingDuty.ID);
                return "   - Found an existing Duty. Removing existing Duty and adding new Duty" + Environment.NewLine;
            }
            return "";
        }
    }
}
