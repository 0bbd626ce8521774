/*
 * Builds public-speaker Person objects from a CSV file, reading each record's columns as dynamic
 * members. If a congregation is passed in, every speaker is assigned to it. Otherwise each row's
 * congregation column is matched against existing congregations by trimmed, case-insensitive name,
 * and a new congregation is created when none matches. The speakers are returned with a message
 * string that collects problems instead of throwing them; this method does not add the speakers to
 * the data object.
 */
using CsvHelper;
using CsvHelper.Configuration;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    static partial class DataImporterCSV
    {
        public static (string, List<Person>) ImportPublicSpeakersFromCSV(JWSchedulerDataObject JWSchedulerDataObject, PublicSpeakerCongregation selectedPublicSpeakerCongregation, string fileName)
        {
            string message = "";
            // Starts as the caller's congregation and stays that way for every row whenever that
            // argument is non-null.
            PublicSpeakerCongregation selectedCongregation = selectedPublicSpeakerCongregation;
            var newSpeakers = new List<Person>();
            try
            {
                var records = HelperMethods.GetCSVRecords(fileName);

                foreach (var record in records)
                {
                    string congregation = "";

                    // Each column is read only after HasProperty confirms it exists, so columns
                    // missing from the file leave the Person default.
                    if (HelperMethods.HasProperty(record, "congregation"))
                        congregation = record.congregation;

                    if (selectedPublicSpeakerCongregation == null)
                    {
                        // Reset for each row so that a congregation found or created for an
                        // earlier row never carries over to this one.
                        selectedCongregation = null;

                        if (congregation != "")
                        {
                            selectedCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Name.Trim().ToUpper() == congregation.Trim().ToUpper());
                        }
                        else
                        {
                            message += " - Neighbor Congregation not selected, and no Congregation name found in CSV file. Cannot add Public Speaker." + Environment.NewLine;
                            // Only this row is skipped and the loop moves on, so the message gets
                            // one such line per skipped row.
                            continue;
                        }

                        if (selectedCongregation == null)
                        {
                            message += " + Neighbor Congregation not found. Creating new Public Speaker Congregation: " + congregation + Environment.NewLine;
                            selectedCongregation = new PublicSpeakerCongregation()
                            {
                                ID = JWSchedulerDataObject.PublicSpeakerCongregationNextID(),
                                Name = congregation
                            };

                            // Created with a fresh ID from the data object, then passed to
                            // AddUpdatePublicSpeakerCongregation before the speaker refers to its
                            // ID.
                            JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(selectedCongregation, false);
                        }
                    }

                    // Defaults: available for talks away, with Privilege.E unless the privilege
                    // column changes it below.
                    var personItem = new Person()
                    {
                        CongregationID = selectedCongregation.ID,
                        PersonID = JWSchedulerDataObject.PublicSpeakersNextID(),
                        UseForPublicTalksAway = true,
                        Privilege = Privilege.E
                    };

                    if (HelperMethods.HasProperty(record, "firstname"))
                        personItem.FirstName = record.firstname;

                    if (HelperMethods.HasProperty(record, "lastname"))
                        personItem.LastName = record.lastname;

                    if (HelperMethods.HasProperty(record, "phonehome"))
                        personItem.PhoneHome = record.phonehome;

                    // The phonecell column is read only when there is no phonemobile column.
                    if (HelperMethods.HasProperty(record, "phonemobile"))
                        personItem.PhoneMobile = record.phonemobile;
                    else if (HelperMethods.HasProperty(record, "phonecell"))
                        personItem.PhoneMobile = record.phonecell;

                    if (HelperMethods.HasProperty(record, "email"))
                        personItem.Email = record.email;

                    if (HelperMethods.HasProperty(record, "publictalkscangive"))
                        personItem.PublicTalksCanGive = record.publictalkscangive;

                    if (HelperMethods.HasProperty(record, "publicnotes"))
                        personItem.PublicNotes = record.publicnotes;

                    if (HelperMethods.HasProperty(record, "localnotes"))
                        personItem.Notes = record.localnotes;

                    // Only the first character counts, so "ms" or "Ministerial" gives MS. An empty
                    // value yields '\0' from FirstOrDefault and leaves E.
                    if (HelperMethods.HasProperty(record, "privilege") && ((string)record.privilege.ToUpper()).FirstOrDefault() == 'M')
                        personItem.Privilege = Privilege.MS;

                    int awayFrequencyPeriod = 0;
                    if (HelperMethods.HasProperty(record, "awayfrequencyperiod"))
                    {
                        // A failed parse sets the value to 0, so "abc" is stored as 0.
                        Int32.TryParse(record.awayfrequencyperiod, out awayFrequencyPeriod);
                        personItem.AwayFrequencyPeriod = awayFrequencyPeriod;
                    }


                    newSpeakers.Add(personItem);
                }
            }
            catch (IOException)
            {
                // newSpeakers keeps any rows completed before the error, so callers may get a
                // partial list along with the message.
                message += Environment.NewLine + "DataImporterCSV - Import Public Speakers from CSV - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                message += "DataImporterCSV - ImportPublicSpeakersFromCSV()" + Environment.NewLine + ex.ToString();
            }

            // The message is empty when every row imported without problems.
            return (message, newSpeakers);
        }
    }
}
