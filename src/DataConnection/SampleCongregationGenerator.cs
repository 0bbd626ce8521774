/*
 * Fills a JWSchedulerDataObject with a complete, randomly generated congregation so that every
 * part of the scheduler has data to show. The public method works through ordered stages on that
 * one object: congregation settings and events, field service groups, circuits and visiting
 * speakers, attendance figures, members with roles, families and reports, talk assignments, field
 * service meetings, public witnessing, territories, maintenance and a circuit overseer visit. Each
 * stage reads what earlier stages stored. Families must exist before members join them, talk flags
 * must be set before the speaker lists are built, and the circuit overseer event must exist before
 * its visit activities. Random values come from the data object's Random, and two private helpers
 * pick a random person or field service location ID, returning 0 when the list is empty.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using RandomNameGeneratorLibrary;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Holds no state apart from four read-only sizing constants at the bottom. The member loop's
    /// index bands are written as literals (16, 40, 92, 96) that fit MEMBERS_COUNT = 100 and
    /// GROUPS_COUNT = 8, so changing only a constant changes how many people land in each role.
    /// </summary>
    public static class SampleCongregationGenerator
    {
        /// <summary>
        /// Changes the passed object in place and returns true once it reaches the end. There is no
        /// false path, so any failure surfaces as an exception. Nothing here clears existing
        /// records first. The attendance and publisher-report steps only edit records already
        /// present in the object's lists and create none. Every random choice draws on the one
        /// Random the object holds, so adding, removing or reordering a call shifts every value
        /// drawn after it.
        /// </summary>
        public static bool GenerateSampleData(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Both generators are created without the data object's Random, so names, place names
            // and email prefixes do not follow its sequence. They supply every person name, group
            // name, area name and street name in this method.
            PersonNameGenerator personNameGenerator = new PersonNameGenerator();
            PlaceNameGenerator placeNameGenerator = new PlaceNameGenerator();

            // Progress restarts at zero here. The increments below add 10, then 0.25 per member
            // (25 for 100 members), then 10, 10, 10, 5, 3 and 3. That makes 76 points in total
            // across this method.
            JWSchedulerDataObject.WaitingProgressPercent = 0.0;
            JWSchedulerDataObject.Congregation.Name = placeNameGenerator.GenerateRandomPlaceName();
            // Sets the midweek meeting at 19:30 and the weekend meeting at 9:30. The year, month
            // and day passed in are fixed and do not follow the current date, so only the time of
            // day carries meaning.
            JWSchedulerDataObject.Congregation.MidweekMeetingTime = new DateTime(2020, 1, 1, 19, 30, 00);
            JWSchedulerDataObject.Congregation.WeekendMeetingTime = new DateTime(2020, 1, 1, 9, 30, 00);
            JWSchedulerDataObject.Congregation.CircuitOverseerName = personNameGenerator.GenerateRandomMaleFirstAndLastName();
            JWSchedulerDataObject.Congregation.CircuitOverseerName = personNameGenerator.GenerateRandomFemaleFirstName();
            JWSchedulerDataObject.Congregation.CircuitOverseerEmail = personNameGenerator.GenerateRandomMaleFirstName() + "314@gmail.com";
            // Phone numbers throughout are "555-" followed by Random.Next(0, 9999), a value from 0
            // to 9998 with no zero padding. A draw of 42 gives "555-42", and the same pattern
            // recurs for every phone below.
            JWSchedulerDataObject.Congregation.CircuitOverseerPhone = "555-" + JWSchedulerDataObject.Random.Next(0,9999).ToString();
            JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod = 1;

            // The circuit overseer visit starts on the Tuesday that GetNextWeekday returns for the
            // date one month from today (UTC). It ends on the Sunday that GetNextWeekday returns
            // starting from that Tuesday. The visit activities at the end of the method are laid
            // out as day offsets from this start date.
            DateTime nextMonth = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(1), DayOfWeek.Tuesday);
            DateTime last = HelperMethods.GetNextWeekday(nextMonth, DayOfWeek.Sunday);
            // Takes the event name from the ProgramUI label instead of a literal. FirstOrDefault
            // near the end finds this event again by its CircuitOverseer type, so at least one
            // such event must exist by then.
            JWSchedulerDataObject.AddUpdateCongregationEvent(new CongregationEvent() { ID = JWSchedulerDataObject.CongregationEventsNextID(), Type = EventTypes.CircuitOverseer, StartDate = nextMonth, EndDate = last, Name = JWSchedulerDataObject.ProgramUI.CircuitOverseer });
            // Adds a one-day assembly on the Sunday that GetNextWeekday gives for two months
            // ahead, with no EndDate set. Its name joins the current local year, a space, the
            // CircuitAssembly label and the overseer abbreviation in parentheses.
            JWSchedulerDataObject.AddUpdateCongregationEvent(new CongregationEvent()
            {
                ID = JWSchedulerDataObject.CongregationEventsNextID(),
                Type = EventTypes.Assembly,
                StartDate = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(2), DayOfWeek.Sunday),
                Name = DateTime.Now.Year.ToString() + " " + JWSchedulerDataObject.ProgramUI.CircuitAssembly + " (" + JWSchedulerDataObject.ProgramUI.CircuitOverseerAbbreviation + ")"
            });

            // Adds two announcements that expire 14 and 30 days from now, so both are still
            // current when the generated data is first opened. Each takes a fresh ID from
            // CongregationAnnouncementsNextID.
            JWSchedulerDataObject.AddUpdateCongregationAnnouncement(new CongregationAnnouncement()
            {
                ID = JWSchedulerDataObject.CongregationAnnouncementsNextID(),
                ExpiryDate = DateTime.Now.AddDays(14),
                Title = "This is a sample Announcement 1",
                Announcement = "This is the sample announcement 1 text",
                Link = "www.jw.org"
            });

            // Has the same shape as the first announcement; only the texts and the 30-day expiry
            // differ.
            JWSchedulerDataObject.AddUpdateCongregationAnnouncement(new CongregationAnnouncement()
            {
                ID = JWSchedulerDataObject.CongregationAnnouncementsNextID(),
                ExpiryDate = DateTime.Now.AddDays(30),
                Title = "This is a sample Announcement 2",
                Announcement = "This is the sample announcement 2 text",
                Link = "www.jw.org"
            });

            // Runs for j = 0 through GROUPS_COUNT inclusive, so it creates 9 groups. The member
            // loop later reads FieldServiceGroups at indexes 0 to 8 for group overseers and 1 to 8
            // for assistants, and both ranges depend on this count.
            for (int j = 0; j <= GROUPS_COUNT; j++)
            {
                // Gives each group a random place name and a fresh ID from
                // FieldServiceGroupsNextID.
                JWSchedulerDataObject.AddUpdateFieldServiceGroup(new FieldServiceGroup()
                {
                    ID = JWSchedulerDataObject.FieldServiceGroupsNextID(),
                    Name = placeNameGenerator.GenerateRandomPlaceName()
                });
            }

            JWSchedulerDataObject.WaitingProgressPercent += 10;

            // Fetches both circuit IDs before either circuit is added. The home congregation's
            // schedule is tied to the first circuit, "A-1".
            string circuitId1 = JWSchedulerDataObject.CircuitNextID();
            string circuitId2 = JWSchedulerDataObject.CircuitNextID();
            JWSchedulerDataObject.AddUpdateCircuit(new Circuit() { ID = circuitId1, Name = "A-1" });
            JWSchedulerDataObject.AddUpdateCircuit(new Circuit() { ID = circuitId2, Name = "A-2" });
            JWSchedulerDataObject.CongregationSchedule.CircuitID = circuitId1;

            // Creates PUBLIC_SPEAKER_CONGREGATIONS (16) visiting congregations. Loop values l = 1
            // to 11 go into the first circuit and l = 12 to 16 into the second, so the split is 11
            // and 5. Each congregation gets a random name, a Sunday meeting and random COBE and
            // PTC contact details.
            for (int l = 1; l <= PUBLIC_SPEAKER_CONGREGATIONS; l++)
            {
                string congregationId = JWSchedulerDataObject.PublicSpeakerCongregationNextID();
                JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(new PublicSpeakerCongregation()
                {
                    ID = congregationId,
                    CircuitID = (l < 12 ? circuitId1 : circuitId2),
                    Name = placeNameGenerator.GenerateRandomPlaceName(),
                    WeekendMeetingDay = DayOfWeek.Sunday,
                    WeekendMeetingTime = Convert.ToDateTime("09:30:00"),
                    COBEFirstName = personNameGenerator.GenerateRandomMaleFirstName(),
                    COBELastName = personNameGenerator.GenerateRandomLastName(),
                    COBEPhone = "555-" + JWSchedulerDataObject.Random.Next(0, 9999),
                    COBEEmail = personNameGenerator.GenerateRandomMaleFirstName() + "@gmail.com",
                    PTCFirstName = personNameGenerator.GenerateRandomMaleFirstName(),
                    PTCLastName = personNameGenerator.GenerateRandomLastName(),
                    PTCPhone = "555-" + JWSchedulerDataObject.Random.Next(0, 9999),
                    PTCEmail = personNameGenerator.GenerateRandomMaleFirstName() + "@gmail.com"
                });

                // Adds PUBLIC_SPEAKERS_PER_CONGREGATION (8) speakers to each visiting
                // congregation, 128 in all. They are linked by CongregationID and stored through
                // AddUpdatePublicSpeaker, not AddUpdatePerson. The local talk schedule later draws
                // its visiting speakers from this PublicSpeakers collection.
                for (int m = 1; m <= PUBLIC_SPEAKERS_PER_CONGREGATION; m++)
                {
                    Person speaker = new Person();
                    speaker.PersonID = JWSchedulerDataObject.PublicSpeakersNextID();
                    speaker.CongregationID = congregationId;
                    speaker.FirstName = personNameGenerator.GenerateRandomMaleFirstName();
                    speaker.LastName = personNameGenerator.GenerateRandomLastName();
                    speaker.PhoneHome = "555-" + JWSchedulerDataObject.Random.Next(0, 9999).ToString();
                    speaker.PhoneMobile = "555-" + JWSchedulerDataObject.Random.Next(0, 9999).ToString();
                    speaker.Email = personNameGenerator.GenerateRandomLastName() + JWSchedulerDataObject.Random.Next(100, 999).ToString() + "@gmail.com";
                    // Random.Next upper bounds are exclusive, so the four numbers come from 1–49,
                    // 51–89, 91–139 and 141–189. A result looks like "12,77,103,160", and the same
                    // format is used for the group overseers inside the member loop.
                    speaker.PublicTalksCanGive = JWSchedulerDataObject.Random.Next(1, 50).ToString() + "," + JWSchedulerDataObject.Random.Next(51, 90).ToString() + "," + JWSchedulerDataObject.Random.Next(91, 140).ToString() + "," + JWSchedulerDataObject.Random.Next(141, 190).ToString();

                    Person person = speaker;
                    // Random.Next(2) returns 0 or 1, so each visiting speaker gets Privilege.MS or
                    // Privilege.E with roughly even odds.
                    if (JWSchedulerDataObject.Random.Next(2) == 1)
                    {
                        person.Privilege = Privilege.MS;
                    }
                    else
                    {
                        person.Privilege = Privilege.E;
                    }

                    JWSchedulerDataObject.AddUpdatePublicSpeaker(person);
                }
            }

            // Only fills attendance records that already exist and are dated within the last 37
            // months; none are created here. Midweek counts are drawn from 80 to 99 and weekend
            // counts from 90 to 119, for each of the five week slots of a record.
            foreach (MeetingAttendanceRecord item in JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date < DateTime.Now && x.Date >= DateTime.Now.AddMonths(-37)))
            {
                item.Week1Midweek = JWSchedulerDataObject.Random.Next(80, 100);
                item.Week1Weekend = JWSchedulerDataObject.Random.Next(90, 120);
                item.Week2Midweek = JWSchedulerDataObject.Random.Next(80, 100);
                item.Week2Weekend = JWSchedulerDataObject.Random.Next(90, 120);
                item.Week3Midweek = JWSchedulerDataObject.Random.Next(80, 100);
                item.Week3Weekend = JWSchedulerDataObject.Random.Next(90, 120);
                item.Week4Midweek = JWSchedulerDataObject.Random.Next(80, 100);
                item.Week4Weekend = JWSchedulerDataObject.Random.Next(90, 120);
                item.Week5Midweek = JWSchedulerDataObject.Random.Next(80, 100);
                item.Week5Weekend = JWSchedulerDataObject.Random.Next(90, 120);
            }

            // Builds MEMBERS_COUNT members whose role depends on the loop index. Indexes 0–8 are
            // Privilege.E group overseers and 9–16 are Privilege.MS assistants. Indexes 17–40 are
            // males with PUB or UBP, 41–92 are females with PUB or UBP, 93–96 are males with
            // Privilege.No and 97–99 are females with Privilege.No. Every sixth index (0, 6, 12 …
            // 96) is also made a regular pioneer before its band is applied.
            for (int i = 0; i < MEMBERS_COUNT; i++)
            {
                // Adds MEMBERS_COUNT / 400.0 on each pass, which is 0.25 for 100 members and 25
                // points over the whole loop. With 200 members it would be 0.5 per pass and 100
                // points in all.
                JWSchedulerDataObject.WaitingProgressPercent += MEMBERS_COUNT / 400.0;
                Person person = new Person();
                // Every member belongs to the home congregation, unlike the public speakers, who
                // carry a visiting congregation's ID.
                person.CongregationID = JWSchedulerDataObject.Congregation.ID;
                person.PersonID = JWSchedulerDataObject.PersonsNextID();
                person.LastName = personNameGenerator.GenerateRandomLastName();
                person.PhoneHome = "555-" + JWSchedulerDataObject.Random.Next(0, 9999).ToString();
                person.PhoneMobile = "555-" + JWSchedulerDataObject.Random.Next(0, 9999).ToString();
                person.PhoneWork = "555-" + JWSchedulerDataObject.Random.Next(0, 9999).ToString();
                // HelperMethods.GenerateAppPersonPIN supplies the PIN; it takes no input from this
                // method.
                person.AppPIN = HelperMethods.GenerateAppPersonPIN();
                // Builds addresses shaped "<1–998> <place> Street, <place> <10000–99999>". The
                // field service home locations further down use the same pattern.
                person.Address = JWSchedulerDataObject.Random.Next(1, 999) + " " + placeNameGenerator.GenerateRandomPlaceName() + " Street, " + placeNameGenerator.GenerateRandomPlaceName() + " " + JWSchedulerDataObject.Random.Next(10000, 99999).ToString();
                // Uses DisplayName as it stands at this point, with spaces removed and
                // lower-cased. FirstName is only assigned later, inside the role bands.
                person.Email = person.DisplayName.Replace(" ", "").ToLower() + "@gmail.com";
                // Gives an age of 25 to 69 by calendar year, with month 1 to 11 and day 1 to 27.
                // Capping the day at 27 means the date is valid for every month that can be drawn.
                person.DOB = new DateTime(DateTime.Now.Year - JWSchedulerDataObject.Random.Next(25, 70), JWSchedulerDataObject.Random.Next(1, 12), JWSchedulerDataObject.Random.Next(1, 28));
                // Sets baptism 18 to 29 years, 1 to 11 months and 1 to 29 days after birth. A
                // person born in May who draws 20, 3 and 15 is baptized 20 years later in August,
                // on the birth day plus 15. DOB.Value is safe here because DOB was set on the line
                // above.
                person.DateOfBaptism = person.DOB.Value.AddYears(JWSchedulerDataObject.Random.Next(18, 30)).AddMonths(JWSchedulerDataObject.Random.Next(1, 12)).AddDays(JWSchedulerDataObject.Random.Next(1, 30));
                // Copies the first month from the baptism date. Bands that clear DateOfBaptism
                // later either keep this copy (UBP) or clear it too (Privilege.No).
                person.DateOfFirstMonth = person.DateOfBaptism;

                // Registers the person as soon as its ID, contact and date fields are set. The
                // steps below look up PublisherReportsList entries by this PersonID and keep
                // filling fields on the same person variable.
                JWSchedulerDataObject.AddUpdatePerson(person);

                // Indexes 0, 6, 12 … 96 become regular pioneers, 17 people in all. The band code
                // below checks PioneerStatus so these reports are not rewritten a second time.
                if (i % 6 == 0)
                {
                    person.PioneerStatus = PioneerStatusTypes.RegularPioneer;
                    person.UseForPublicWitnessing = true;
                    // Sets the pioneer start date 1 to 4 years and 1 to 11 months after baptism.
                    person.DateOfRP = person.DateOfBaptism.Value.AddYears(JWSchedulerDataObject.Random.Next(1, 5)).AddMonths(JWSchedulerDataObject.Random.Next(1, 12));
                    // Only touches reports dated at least one month back. Each becomes 50 to 89
                    // hours with 2 to 5 studies. Random.Next(3) == 1 holds about one time in
                    // three, and those reports also get 10 to 19 credit hours with a remark.
                    foreach (PublisherReport report in JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date <= DateTime.Now.AddMonths(-1)))
                    {
                        report.SharedInMinistry = true;
                        report.Hours = (float)JWSchedulerDataObject.Random.Next(50, 90);
                        report.BibleStudies = JWSchedulerDataObject.Random.Next(2, 6);
                        if (JWSchedulerDataObject.Random.Next(3) == 1)
                        {
                            report.Credit = JWSchedulerDataObject.Random.Next(10, 20);
                            report.Remarks = "Bethel Remote Work";
                        }
                    }
                }

                // Sets CustomInformation1 for every member, whatever the band.
                person.CustomInformation1 = true;
                // Indexes 0 to GROUPS_COUNT (0–8): one Privilege.E overseer per group, with index
                // i going to group i.
                if (i <= GROUPS_COUNT)
                {
                    person.FirstName = personNameGenerator.GenerateRandomMaleFirstName();
                    person.Gender = Gender.Male;
                    person.Privilege = Privilege.E;
                    person.FieldServiceGroupID = JWSchedulerDataObject.FieldServiceGroups[i].ID;
                    person.GroupResponsibility = GroupResponsibilities.Overseer;
                    // Each person in this band and the next heads a new family named "LastName
                    // (FirstName)". These 17 families are what later members join at random, so
                    // the families must exist before index 17 is reached.
                    person.FamilyHead = true;
                    Family family = new Family()
                    {
                        ID = JWSchedulerDataObject.FamiliesNextID(),
                        FamilyHeadID = person.PersonID,
                        Name = person.LastName + " (" + person.FirstName + ")"
                    };

                    JWSchedulerDataObject.AddUpdateFamily(family);
                    person.FamilyID = family.ID;
                    person.FamilyName = family.Name;
                    // The assignments chain right to left. UseForChairman is set to true and each
                    // enclosing assignment passes that true outward, ending at KingdomHallKey.
                    // UseForPublicTalksLocal and UseForPublicTalksAway put this band into the talk
                    // speaker lists built after the loop. UseForConductFSGroups puts it into the
                    // conductor list.
                    person.KingdomHallKey = (person.UseForDuty1 = (person.UseForConductFSGroups = (person.UseForPublicWitnessing = (person.UseForHospitality = (person.UseForPublicTalksAway = (person.UseForPublicTalksLocal = (person.UseForWatchtowerReader = (person.UseForWeekendChairman = (person.UseForCBS = (person.UseForLivingParts = (person.UseForTreasuresTalk = (person.UseForPrayers = (person.UseForAuxiliaryCounselor = (person.UseForChairman = true))))))))))))));

                    // Gives each overseer four talk numbers in the same four ranges as the
                    // visiting speakers. The away-talk step draws outlines from these numbers.
                    person.PublicTalksCanGive = JWSchedulerDataObject.Random.Next(1, 50).ToString() + "," + JWSchedulerDataObject.Random.Next(51, 90).ToString() + "," + JWSchedulerDataObject.Random.Next(91, 140).ToString() + "," + JWSchedulerDataObject.Random.Next(141, 190).ToString();
                    // Skipped for indexes 0 and 6, which were filled as pioneers above, so their
                    // pioneer hours stay in place.
                    if (person.PioneerStatus != PioneerStatusTypes.RegularPioneer)
                    {
                        // Marks every report at least a month old as SharedInMinistry.
                        // Random.Next(1, 10) yields 1 to 9, so about one report in nine becomes AP
                        // with 50 to 59 hours. Studies run from 0 to 2, and about one report in
                        // ten gets the remark "Construction".
                        foreach (PublisherReport report in JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date <= DateTime.Now.AddMonths(-1)))
                        {
                            report.SharedInMinistry = true;
                            if (JWSchedulerDataObject.Random.Next(1, 10) == 5)
                            {
                                report.AP = true;
                                report.Hours = (float)JWSchedulerDataObject.Random.Next(50, 60);
                            }

                            report.BibleStudies = JWSchedulerDataObject.Random.Next(0, 3);
                            if (JWSchedulerDataObject.Random.Next(10) == 1)
                            {
                                report.Remarks = "Construction";
                            }
                        }
                    }
                }
                else if (i <= 16)
                {
                    // Indexes 9 to 16 are Privilege.MS assistants placed in group i −
                    // GROUPS_COUNT. Index 9 goes to group 1 and index 16 to group 8, so group 0
                    // gets no assistant.
                    person.FirstName = personNameGenerator.GenerateRandomMaleFirstName();
                    person.Gender = Gender.Male;
                    person.Privilege = Privilege.MS;
                    person.FieldServiceGroupID = JWSchedulerDataObject.FieldServiceGroups[i - GROUPS_COUNT].ID;
                    person.GroupResponsibility = GroupResponsibilities.Assistant;
                    // Uses the same right-to-left chain as for the overseers, starting from
                    // KingdomHallKey. No public talk flags are set, so this band never enters the
                    // local or away speaker lists. UseForConductFSGroups does add it to the
                    // conductor pool.
                    person.UseForWeekendChairman = (person.UseForWatchtowerReader = (person.UseForDuty7 = (person.UseForDuty6 = (person.UseForDuty5 = (person.UseForDuty3 = (person.UseForDuty2 = (person.UseForDuty1 = (person.UseForConductFSGroups = (person.UseForPublicWitnessing = (person.UseForHospitality = (person.UseForPrayers = (person.UseForLivingParts = (person.UseForCBSReader = (person.UseForTreasuresGems = (person.KingdomHallKey = true)))))))))))))));

                    // Like the overseers, every assistant heads a new family, which adds to the
                    // pool that indexes 17 and up join.
                    person.FamilyHead = true;
                    Family family = new Family()
                    {
                        ID = JWSchedulerDataObject.FamiliesNextID(),
                        FamilyHeadID = person.PersonID,
                        Name = person.LastName + " (" + person.FirstName + ")"
                    };
                    JWSchedulerDataObject.AddUpdateFamily(family);
                    person.FamilyID = family.ID;
                    person.FamilyName = family.Name;

                    // Index 12 is the only pioneer in this band, so its reports are left as the
                    // pioneer block set them.
                    if (person.PioneerStatus != PioneerStatusTypes.RegularPioneer)
                    {
                        foreach (PublisherReport report in JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date <= DateTime.Now.AddMonths(-1)))
                        {
                            report.SharedInMinistry = true;
                            if (JWSchedulerDataObject.Random.Next(1, 10) == 5)
                            {
                                report.AP = true;
                                report.Hours = (float)JWSchedulerDataObject.Random.Next(50, 60);
                            }

                            report.BibleStudies = JWSchedulerDataObject.Random.Next(0, 3);
                            if (JWSchedulerDataObject.Random.Next(10) == 1)
                            {
                                report.Remarks = "Construction";
                            }
                        }
                    }
                }
                else if (i <= 40)
                {
                    // Indexes 17 to 40 are males with no group responsibility, each placed in a
                    // random group.
                    person.FirstName = personNameGenerator.GenerateRandomMaleFirstName();
                    person.Gender = Gender.Male;
                    // Indexes 37 to 40 get Privilege.UBP and lose their baptism date, while
                    // DateOfFirstMonth keeps its copy. Indexes 17 to 36 get Privilege.PUB and the
                    // duty flags below.
                    if (i > 36)
                    {
                        person.Privilege = Privilege.UBP;
                        person.DateOfBaptism = null;
                    }
                    else
                    {
                        person.Privilege = Privilege.PUB;
                        // Every PUB male in this band gets UseForDuty8. Random.Next(2) == 1 gives
                        // about half of them duties 1, 2, 3, 5 and 6 as well.
                        person.UseForDuty8 = true;
                        if (JWSchedulerDataObject.Random.Next(2) == 1)
                        {
                            person.UseForDuty3 = (person.UseForDuty2 = (person.UseForDuty1 = (person.UseForDuty5 = (person.UseForDuty6 = true))));
                        }
                    }

                    // Random.Next(count) returns 0 to count − 1, so any of the 9 groups can be
                    // chosen, including group 0.
                    person.FieldServiceGroupID = JWSchedulerDataObject.FieldServiceGroups[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.FieldServiceGroupsList.Count())].ID;
                    // Random.Next(1, 6) yields 1 to 5, and four of those values are above 1. About
                    // four in five become CLM students.
                    if (JWSchedulerDataObject.Random.Next(1, 6) > 1)
                    {
                        person.CLMStudent = true;
                    }
                    else
                    {
                        person.CLMStudent = false;
                    }

                    if (person.CLMStudent)
                    {
                        // Male students get every apply-type part plus UseForApplyStudentTalk and
                        // UseForTreasuresBR, with UseForHospitality at the outer end of the chain.
                        person.UseForHospitality=(person.UseForApplyAssistant = (person.UseForApplyBS = (person.UseForApplyRV = (person.UseForApplyIC = (person.UseForApplyStudentTalk = (person.UseForTreasuresBR =  true))))));

                        // Random.Next(1, 4) yields 1, 2 or 3. A 3 limits the student to hall 1,
                        // and otherwise AllowedHall is left as it was.
                        int hallChoice = JWSchedulerDataObject.Random.Next(1, 4);
                        if (hallChoice == 3)
                        {
                            person.AllowedHall = 1;
                        }
                        else if (hallChoice == 4)
                        {
                            person.AllowedHall = 2;
                        }
                    }

                    // About half of these members start a new family named "LastName (FirstName)".
                    // The rest join a random existing family, which always exists because indexes
                    // 0 to 16 each created one.
                    if (JWSchedulerDataObject.Random.Next(2) == 1)
                    {
                        person.FamilyHead = true;
                        Family family = new Family()
                        {
                            ID = JWSchedulerDataObject.FamiliesNextID(),
                            FamilyHeadID = person.PersonID,
                            Name = person.LastName + " (" + person.FirstName + ")"
                        };
                        JWSchedulerDataObject.AddUpdateFamily(family);
                        person.FamilyID = family.ID;
                        person.FamilyName = family.Name;
                    }
                    else
                    {
                        // Random.Next(0, Count) can pick any family created so far, including one
                        // started earlier in this same band.
                        Family family = JWSchedulerDataObject.FamiliesList[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.FamiliesList.Count())];
                        person.FamilyID = family.ID;
                        person.FamilyName = family.Name;
                    }

                    // Indexes 18, 24, 30 and 36 are pioneers and are skipped here. The other
                    // reports follow the same AP, study and remark odds as the overseers' reports.
                    if (person.PioneerStatus != PioneerStatusTypes.RegularPioneer)
                    {
                        foreach (PublisherReport report in JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date <= DateTime.Now.AddMonths(-1)))
                        {
                            report.SharedInMinistry = true;
                            if (JWSchedulerDataObject.Random.Next(1, 10) == 5)
                            {
                                report.AP = true;
                                report.Hours = (float)JWSchedulerDataObject.Random.Next(50, 60);
                            }

                            report.BibleStudies = JWSchedulerDataObject.Random.Next(0, 3);
                            if (JWSchedulerDataObject.Random.Next(10) == 1)
                            {
                                report.Remarks = "Construction";
                            }
                        }
                    }
                }
                else if (i <= 92)
                {
                    // Indexes 41 to 92 are females. Indexes 89 to 92 get Privilege.UBP without a
                    // baptism date, and the rest get Privilege.PUB.
                    person.FirstName = personNameGenerator.GenerateRandomFemaleFirstName();
                    person.Gender = Gender.Female;
                    if (i > 88)
                    {
                        person.Privilege = Privilege.UBP;
                        person.DateOfBaptism = null;
                    }
                    else
                    {
                        person.Privilege = Privilege.PUB;
                    }

                    // Places each member in a random group; the CLM student odds are four in five,
                    // as for the males.
                    person.FieldServiceGroupID = JWSchedulerDataObject.FieldServiceGroups[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.FieldServiceGroupsList.Count())].ID;
                    if (JWSchedulerDataObject.Random.Next(1, 6) > 1)
                    {
                        person.CLMStudent = true;
                    }
                    else
                    {
                        person.CLMStudent = false;
                    }

                    if (person.CLMStudent)
                    {
                        // Female students get UseForApplyIC, RV, BS and Assistant plus
                        // UseForHospitality. They get neither UseForApplyStudentTalk nor
                        // UseForTreasuresBR.
                        person.UseForHospitality =(person.UseForApplyAssistant = (person.UseForApplyBS = (person.UseForApplyRV = (person.UseForApplyIC = true)))) ;

                        int hallChoice = JWSchedulerDataObject.Random.Next(1, 4);
                        if (hallChoice == 3)
                        {
                            person.AllowedHall = 1;
                        }
                        else if (hallChoice == 4)
                        {
                            person.AllowedHall = 2;
                        }
                    }

                    // Every member in this band joins an existing family chosen at random; none
                    // starts a new one.
                    Family family = JWSchedulerDataObject.FamiliesList[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.FamiliesList.Count())];
                    person.FamilyID = family.ID;
                    person.FamilyName = family.Name;

                    // Skips the pioneers in this band, indexes 42, 48 … 90; the other reports use
                    // the same odds as above.
                    if (person.PioneerStatus != PioneerStatusTypes.RegularPioneer)
                    {
                        foreach (PublisherReport report in JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date <= DateTime.Now.AddMonths(-1)))
                        {
                            report.SharedInMinistry = true;
                            if (JWSchedulerDataObject.Random.Next(1, 10) == 5)
                            {
                                report.AP = true;
                                report.Hours = (float)JWSchedulerDataObject.Random.Next(50, 60);
                            }

                            report.BibleStudies = JWSchedulerDataObject.Random.Next(0, 3);
                            if (JWSchedulerDataObject.Random.Next(10) == 1)
                            {
                                report.Remarks = "Construction";
                            }
                        }
                    }
                }
                else if (i <= 96)
                {
                    // Indexes 93 to 96 are males with Privilege.No. Both DateOfBaptism and
                    // DateOfFirstMonth are cleared through a chained assignment.
                    person.FirstName = personNameGenerator.GenerateRandomMaleFirstName();
                    person.Gender = Gender.Male;
                    person.Privilege = Privilege.No;
                    person.DateOfBaptism = (person.DateOfFirstMonth = null);
                    person.FieldServiceGroupID = JWSchedulerDataObject.FieldServiceGroups[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.FieldServiceGroupsList.Count())].ID;
                    // Random.Next(2) == 1 marks about half of them as Child.
                    if (JWSchedulerDataObject.Random.Next(2) == 1)
                    {
                        person.Child = true;
                    }
                    else
                    {
                        person.Child = false;
                    }

                    // Joins a random existing family, as in the female band.
                    Family family = JWSchedulerDataObject.FamiliesList[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.FamiliesList.Count())];
                    person.FamilyID = family.ID;
                    person.FamilyName = family.Name;
                }
                else
                {
                    // Indexes 97 to 99 (through MEMBERS_COUNT − 1) are females with Privilege.No.
                    // They are built the same way as the previous band.
                    person.FirstName = personNameGenerator.GenerateRandomFemaleFirstName();
                    person.Gender = Gender.Female;
                    person.Privilege = Privilege.No;
                    person.DateOfBaptism = (person.DateOfFirstMonth = null);
                    person.FieldServiceGroupID = JWSchedulerDataObject.FieldServiceGroups[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.FieldServiceGroupsList.Count())].ID;
                    if (JWSchedulerDataObject.Random.Next(2) == 1)
                    {
                        person.Child = true;
                    }
                    else
                    {
                        person.Child = false;
                    }

                    Family family = JWSchedulerDataObject.FamiliesList[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.FamiliesList.Count())];
                    person.FamilyID = family.ID;
                    person.FamilyName = family.Name;
                }
            }

            // Adds 10 after the member loop; the running total from the fixed steps is now 45.
            JWSchedulerDataObject.WaitingProgressPercent += 10;

            // Gives each member two emergency contacts. Order 0 is another member picked after
            // filtering out the member's own ID. Order 1 is an invented friend whose phone looks
            // like "555-123-45", with each part from 0 to 998. With one entry filtered out,
            // Random.Next(0, Count − 1) returns 0 to Count − 2, which stays inside the filtered
            // array.
            foreach (Person member in JWSchedulerDataObject.Persons)
            {
                Person person = JWSchedulerDataObject.PersonsList.Where(x => x.ID != member.ID).ToArray()[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsList.Count - 1)];
                JWSchedulerDataObject.AddUpdateEmergencyContact(new EmergencyContact()
                {
                    ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                    PersonID = member.PersonID,
                    Order = 0,
                    Name = person.DisplayName,
                    CongregationPersonID = person.PersonID,
                    Relationship = "Spouse"
                });
                JWSchedulerDataObject.AddUpdateEmergencyContact(new EmergencyContact()
                {
                    ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                    PersonID = member.PersonID,
                    Order = 1,
                    Name = personNameGenerator.GenerateRandomFirstAndLastName(),
                    Phone = "555-" + JWSchedulerDataObject.Random.Next(0, 999) + "-" + JWSchedulerDataObject.Random.Next(0, 999),
                    Relationship = "Friend"
                });
            }

            // These arrays are built after the member loop, so they hold the members whose
            // Privilege is E or MS at this point.
            Person[] elders = JWSchedulerDataObject.PersonsList.Where(x => x.Privilege == Privilege.E).ToArray();
            Person[] servants = JWSchedulerDataObject.PersonsList.Where(x => x.Privilege == Privilege.MS).ToArray();

            // Draws each post independently with Random.Next(count), which returns 0 to count − 1.
            // The same person can therefore hold several posts.
            JWSchedulerDataObject.Congregation.COBEPersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.COBEAssistant1PersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.SecretaryPersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.ServiceOverseerPersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.LMMOPersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.WatchtowerStudyConductorPersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.AuxiliaryCounselorPersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID = elders[JWSchedulerDataObject.Random.Next(elders.Count())].PersonID;
            JWSchedulerDataObject.Congregation.MaintenanceCoordinatorPersonID = elders[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            // Fills the attendant, audio-video, territory, accounts, assistant and cleaning posts
            // the same way from the servants array.
            JWSchedulerDataObject.Congregation.AttendantsServantPersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            JWSchedulerDataObject.Congregation.AttendantsServantAssistant1PersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorPersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            JWSchedulerDataObject.Congregation.TerritoryServantPersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            JWSchedulerDataObject.Congregation.AccountsServantPersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant1PersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            JWSchedulerDataObject.Congregation.MaintenanceCoordinatorAssistant1PersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;
            JWSchedulerDataObject.Congregation.CleaningCoordinatorPersonID = servants[JWSchedulerDataObject.Random.Next(servants.Count())].PersonID;

            JWSchedulerDataObject.WaitingProgressPercent += 10;

            // Only the 0–8 overseer band sets UseForPublicTalksLocal in this method, so this list
            // holds nine people when the generator starts from empty data.
            List<Person> localSpeakers = JWSchedulerDataObject.PersonsList.Where(x => x.UseForPublicTalksLocal).ToList();
            bool localTurn = true;
            int localIndex = 0;
            // Steps one week at a time, from the Saturday GetNextWeekday returns for 48 months
            // back (UTC) until six months after now. That covers about 234 weeks, and each week
            // gets one talk assignment.
            for (DateTime localTalkDate = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-48), DayOfWeek.Saturday); localTalkDate <= DateTime.Now.AddMonths(6); localTalkDate = localTalkDate.AddDays(7.0))
            {
                // Wraps before the index is used. With nine local speakers, index 8 is used,
                // localIndex becomes 9, and the next local turn resets it to 0, giving a
                // round-robin.
                if (localIndex == localSpeakers.Count())
                {
                    localIndex = 0;
                }

                // Alternates weeks: a home speaker in round-robin order, then a random visiting
                // speaker, then a home speaker again. Each kind fills about half the weeks.
                if (localTurn)
                {
                    localTurn = false;
                    JWSchedulerDataObject.AddUpdateAssignment(new Assignment()
                    {
                        ID = JWSchedulerDataObject.AssignmentNextID(),
                        Date = localTalkDate,
                        Type = AssignmentTypes.LocalPublicTalk,
                        PersonID = localSpeakers[localIndex].PersonID,
                        PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID,
                        OutlineNumber = JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.ProgramLanguageOutlines.Count()),
                        OutlineName = ""
                    });
                    localIndex++;
                }
                else
                {
                    localTurn = true;
                    // The visiting speaker's own CongregationID is recorded as
                    // PublicSpeakerCongregationID, unlike the home turns, which record the home
                    // congregation.
                    Person person = JWSchedulerDataObject.PublicSpeakers[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.PublicSpeakersList.Count())];
                    JWSchedulerDataObject.AddUpdateAssignment(new Assignment()
                    {
                        ID = JWSchedulerDataObject.AssignmentNextID(),
                        Date = localTalkDate,
                        Type = AssignmentTypes.LocalPublicTalk,
                        PersonID = person.PersonID,
                        PublicSpeakerCongregationID = person.CongregationID,
                        OutlineNumber = JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.ProgramLanguageOutlines.Count()),
                        OutlineName = ""
                    });
                }
            }

            JWSchedulerDataObject.WaitingProgressPercent += 10;

            // Only the overseer band sets UseForPublicTalksAway here, so outgoing talks are given
            // by those members.
            Person[] awaySpeakers = JWSchedulerDataObject.PersonsList.Where(x => x.UseForPublicTalksAway).ToArray();
            // Covers one Saturday per week from 12 months back (UTC) to one year from now, about
            // 104 outgoing talks. Each one is sent to one of the visiting congregations at random.
            for (DateTime awayTalkDate = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-12), DayOfWeek.Saturday); awayTalkDate <= DateTime.Now.AddYears(1); awayTalkDate = awayTalkDate.AddDays(7.0))
            {
                Person person = awaySpeakers[JWSchedulerDataObject.Random.Next(awaySpeakers.Count())];
                // Draws the outline from the speaker's PublicTalkNumbersCanGive, and the call
                // passes fromSharing: false.
                JWSchedulerDataObject.AddUpdateAssignment(new Assignment()
                {
                    ID = JWSchedulerDataObject.AssignmentNextID(),
                    Date = awayTalkDate,
                    Type = AssignmentTypes.AwayPublicTalk,
                    PersonID = person.PersonID,
                    PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID,
                    OutgoingTalkCongregationID = JWSchedulerDataObject.PublicSpeakerCongregations[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.PublicSpeakerCongregationsList.Count())].ID,
                    OutlineNumber = person.PublicTalkNumbersCanGive[JWSchedulerDataObject.Random.Next(person.PublicTalkNumbersCanGive.Count())]
                }, fromSharing: false);
            }

            // Creates ten home locations named after a random member's last name, such as
            // "<LastName>'s Home". Until the three named locations further down are added, these
            // are the only entries GetRandomLocationID can return.
            for (int k = 0; k < 10; k++)
            {
                JWSchedulerDataObject.AddUpdateFieldServiceLocation(new FieldServiceLocation()
                {
                    ID = JWSchedulerDataObject.FieldServiceLocationsNextID(),
                    Name = JWSchedulerDataObject.Persons[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsList.Count)].LastName + "'s Home",
                    Address = JWSchedulerDataObject.Random.Next(1, 999) + " " + placeNameGenerator.GenerateRandomPlaceName() + " Street, " + placeNameGenerator.GenerateRandomPlaceName() + " " + JWSchedulerDataObject.Random.Next(10000, 99999).ToString()
                });
            }

            // The pool holds the members flagged UseForConductFSGroups, which in this method means
            // the overseer and assistant bands, indexes 0 to 16.
            List<Person> conductors = JWSchedulerDataObject.PersonsList.Where(x => x.UseForConductFSGroups).ToList();
            // Runs weekly from the Monday GetNextWeekday gives for one month back (UTC) to one
            // month after now. Each week gets nine meetings at day offsets 0, 0, 1, 2, 2, 2, 3, 4
            // and 6. Each meeting has a random conductor and a random location from the ten homes.
            for (DateTime weekStart = HelperMethods.GetNextWeekday(DateTime.UtcNow.Date.AddMonths(-1), DayOfWeek.Monday); weekStart <= DateTime.Now.AddMonths(1); weekStart = weekStart.AddDays(7.0))
            {
                // Two meetings fall on the week's first day, at 9:30 and 13:30.
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.Year, weekStart.Month, weekStart.Day, 9, 30, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.Year, weekStart.Month, weekStart.Day, 13, 30, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                // Builds the date from the year, month and day of weekStart.AddDays(1) with a
                // fixed hour. Month ends roll over correctly: a weekStart on the 31st gives the
                // 1st of the next month at 19:00.
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.AddDays(1.0).Year, weekStart.AddDays(1.0).Month, weekStart.AddDays(1.0).Day, 19, 0, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                // Three meetings fall two days after weekStart, at 7:00, 10:00 and 13:15.
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.AddDays(2.0).Year, weekStart.AddDays(2.0).Month, weekStart.AddDays(2.0).Day, 7, 0, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.AddDays(2.0).Year, weekStart.AddDays(2.0).Month, weekStart.AddDays(2.0).Day, 10, 0, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.AddDays(2.0).Year, weekStart.AddDays(2.0).Month, weekStart.AddDays(2.0).Day, 13, 15, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                // Single meetings follow at 9:30 on day offsets 3 and 4.
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.AddDays(3.0).Year, weekStart.AddDays(3.0).Month, weekStart.AddDays(3.0).Day, 9, 30, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.AddDays(4.0).Year, weekStart.AddDays(4.0).Month, weekStart.AddDays(4.0).Day, 9, 30, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
                // The last meeting of the week is six days after weekStart at 14:00; offset 5 has
                // none.
                JWSchedulerDataObject.AddUpdateFieldServiceMeeting(new FieldServiceMeeting()
                {
                    ID = JWSchedulerDataObject.FieldServiceMeetingsNextID(),
                    Date = new DateTime(weekStart.AddDays(6.0).Year, weekStart.AddDays(6.0).Month, weekStart.AddDays(6.0).Day, 14, 0, 0),
                    ConductorID = conductors[JWSchedulerDataObject.Random.Next(0, conductors.Count())].PersonID,
                    LocationID = GetRandomLocationID(JWSchedulerDataObject)
                });
            }

            // These three named locations are added after the field service meetings. Only the
            // later calls to GetRandomLocationID, from the circuit overseer visit, can pick them.
            int centralParkID = JWSchedulerDataObject.FieldServiceLocationsNextID();
            int westStationID = JWSchedulerDataObject.FieldServiceLocationsNextID();
            int universityID = JWSchedulerDataObject.FieldServiceLocationsNextID();
            JWSchedulerDataObject.AddUpdateFieldServiceLocation(new FieldServiceLocation()
            {
                ID = centralParkID,
                Name = "Central Park"
            });
            JWSchedulerDataObject.AddUpdateFieldServiceLocation(new FieldServiceLocation()
            {
                ID = westStationID,
                Name = "West Station"
            });
            JWSchedulerDataObject.AddUpdateFieldServiceLocation(new FieldServiceLocation()
            {
                ID = universityID,
                Name = "City University - South Gate"
            });
            // witnessingLocationID and the six shift IDs all come from
            // PublicWitnessingLocationsNextID, the same source the three location records draw on
            // below.
            int witnessingLocationID = JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            int shift1ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            int shift2ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            int shift3ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            int shift4ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            int shift5ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            int shift6ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID();
            // DayOfWeek is stored as an int. The reservations below pair shifts 1–2 with Monday, 3
            // with Tuesday, 4 with Wednesday, 5 with Friday and 6 with Saturday, which matches
            // System.DayOfWeek numbering where Monday is 1. Central Park runs Monday 9:00–10:30
            // and 10:30–12:00 for two people each. Only the time part of StartTime and EndTime is
            // meaningful.
            ObservableCollection<PublicWitnessingShift> centralParkShifts = new ObservableCollection<PublicWitnessingShift>
                {
                    new PublicWitnessingShift
                    {
                        ID = shift1ID,
                        DayOfWeek = 1,
                        PublicWitnessingLocationID = witnessingLocationID,
                        StartTime = new DateTime(2000, 1, 1, 9, 0, 0),
                        EndTime = new DateTime(2000, 1, 1, 10, 30, 0),
                        MaxPersons = 2
                    },
                    new PublicWitnessingShift
                    {
                        ID = shift2ID,
                        DayOfWeek = 1,
                        PublicWitnessingLocationID = witnessingLocationID,
                        StartTime = new DateTime(2000, 1, 1, 10, 30, 0),
                        EndTime = new DateTime(2000, 1, 1, 12, 0, 0),
                        MaxPersons = 2
                    }
                };
            // West Station runs Tuesday 7:00–9:00 and Wednesday 6:30–7:30, with room for three
            // people on each shift.
            ObservableCollection<PublicWitnessingShift> westStationShifts = new ObservableCollection<PublicWitnessingShift>
                {
                    new PublicWitnessingShift
                    {
                        ID = shift3ID,
                        DayOfWeek = 2,
                        PublicWitnessingLocationID = witnessingLocationID,
                        StartTime = new DateTime(2000, 1, 1, 7, 0, 0),
                        EndTime = new DateTime(2000, 1, 1, 9, 0, 0),
                        MaxPersons = 3
                    },
                    new PublicWitnessingShift
                    {
                        ID = shift4ID,
                        DayOfWeek = 3,
                        PublicWitnessingLocationID = witnessingLocationID,
                        StartTime = new DateTime(2000, 1, 1, 6, 30, 0),
                        EndTime = new DateTime(2000, 1, 1, 7, 30, 0),
                        MaxPersons = 3
                    }
                };
            // The university gate runs Friday 10:00–11:00 and Saturday 14:30–15:30, two people per
            // shift.
            ObservableCollection<PublicWitnessingShift> universityShifts = new ObservableCollection<PublicWitnessingShift>
                {
                    new PublicWitnessingShift
                    {
                        ID = shift5ID,
                        DayOfWeek = 5,
                        PublicWitnessingLocationID = witnessingLocationID,
                        StartTime = new DateTime(2000, 1, 1, 10, 0, 0),
                        EndTime = new DateTime(2000, 1, 1, 11, 0, 0),
                        MaxPersons = 2
                    },
                    new PublicWitnessingShift
                    {
                        ID = shift6ID,
                        DayOfWeek = 6,
                        PublicWitnessingLocationID = witnessingLocationID,
                        StartTime = new DateTime(2000, 1, 1, 14, 30, 0),
                        EndTime = new DateTime(2000, 1, 1, 15, 30, 0),
                        MaxPersons = 2
                    }
                };
            // Each cart links one of the named field service locations to its shift collection.
            // Availability runs from now to six months ahead, and the cart numbers are free text
            // such as "2 and 3".
            JWSchedulerDataObject.AddUpdatePublicWitnessingLocation(new PublicWitnessingLocation()
            {
                ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID(),
                CartNumber = "1",
                LocationID = centralParkID,
                PublicWitnessingShifts = centralParkShifts,
                AvailableFrom = DateTime.Now,
                AvailableTo = DateTime.Now.AddMonths(6)
            });
            JWSchedulerDataObject.AddUpdatePublicWitnessingLocation(new PublicWitnessingLocation()
            {
                ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID(),
                CartNumber = "2 and 3",
                LocationID = westStationID,
                PublicWitnessingShifts = westStationShifts,
                AvailableFrom = DateTime.Now,
                AvailableTo = DateTime.Now.AddMonths(6)
            });
            JWSchedulerDataObject.AddUpdatePublicWitnessingLocation(new PublicWitnessingLocation()
            {
                ID = JWSchedulerDataObject.PublicWitnessingLocationsNextID(),
                CartNumber = "4",
                LocationID = universityID,
                PublicWitnessingShifts = universityShifts,
                AvailableFrom = DateTime.Now,
                AvailableTo = DateTime.Now.AddMonths(6)
            });
            // All five days are computed from the same starting point, six days before now, so
            // each reservation falls on the weekday its shift is defined for.
            DateTime monday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6.0), DayOfWeek.Monday);
            DateTime tuesday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6.0), DayOfWeek.Tuesday);
            DateTime wednesday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6.0), DayOfWeek.Wednesday);
            DateTime friday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6.0), DayOfWeek.Friday);
            DateTime saturday = HelperMethods.GetNextWeekday(DateTime.Now.AddDays(-6.0), DayOfWeek.Saturday);
            // Shifts 1 and 2 each get two reservations, matching their MaxPersons of 2. The other
            // shifts get one. The person is drawn at random from PersonsListPublicWitnessing each
            // time and may repeat.
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = monday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift1ID
            }, fromSharing: false, fromApp: false);
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = monday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift1ID
            }, fromSharing: false, fromApp: false);
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = monday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift2ID
            }, fromSharing: false, fromApp: false);
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = monday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift2ID
            }, fromSharing: false, fromApp: false);
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = tuesday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift3ID
            }, fromSharing: false, fromApp: false);
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = wednesday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift4ID
            }, fromSharing: false, fromApp: false);
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = friday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift5ID
            }, fromSharing: false, fromApp: false);
            JWSchedulerDataObject.AddUpdatePublicWitnessingReservation(new PublicWitnessingReservation
            {
                ID = JWSchedulerDataObject.PublicWitnessingReservationsNextID(),
                Date = saturday,
                PersonID = JWSchedulerDataObject.PersonsListPublicWitnessing[JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsListPublicWitnessing.Count())].PersonID,
                ShiftID = shift6ID
            }, fromSharing: false, fromApp: false);

            JWSchedulerDataObject.WaitingProgressPercent += 5;

            // Creates ten territory areas with random place names. Every territory below is placed
            // in one of them.
            for (int l = 0; l < 10; l++)
            {
                JWSchedulerDataObject.AddUpdateTerritoryArea(new TerritoryArea()
                {
                    ID = JWSchedulerDataObject.TerritoryAreasNextID(),
                    Name = placeNameGenerator.GenerateRandomPlaceName()
                });
            }

            // Runs for m = 1 while m < 90, giving 89 territories numbered 1 to 89. Each one is
            // assigned to a random area.
            for (int m = 1; m < 90; m++)
            {
                JWSchedulerDataObject.AddUpdateTerritory(new Territory()
                {
                    ID = JWSchedulerDataObject.TerritoriesNextID(),
                    AreaID = JWSchedulerDataObject.TerritoryAreas[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.TerritoryAreas.Count())].ID,
                    Number = m
                });
            }

            // Adds one assignment every 4 days over the last 12 months (UTC), about 92 in all.
            // Each is completed 7 days after assignment, so the most recent ones carry a
            // DateCompleted up to a week in the future. Publisher and territory are random.
            for (DateTime assignedDate = DateTime.UtcNow.Date.AddMonths(-12); assignedDate <= DateTime.Now; assignedDate = assignedDate.AddDays(4.0))
            {
                JWSchedulerDataObject.AddUpdateTerritoryAssignment(new TerritoryAssignment()
                {
                    ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(),
                    DateAssigned = assignedDate,
                    DateCompleted = assignedDate.AddDays(7.0),
                    PublisherID = GetRandomPersonID(JWSchedulerDataObject),
                    TerritoryID = JWSchedulerDataObject.Territories[JWSchedulerDataObject.Random.Next(JWSchedulerDataObject.TerritoriesList.Count)].ID
                });
            }

            JWSchedulerDataObject.WaitingProgressPercent += 3;

            // Reserves both category IDs first, because the tasks below refer to them.
            int buildingCategoryID = JWSchedulerDataObject.MaintenanceTaskCategoriesNextID();
            int civilCategoryID = JWSchedulerDataObject.MaintenanceTaskCategoriesNextID();
            JWSchedulerDataObject.AddUpdateMaintenanceTaskCategory(new MaintenanceTaskCategory()
            {
                ID = buildingCategoryID,
                Name = "BUILDING MAINTENANCE"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTaskCategory(new MaintenanceTaskCategory()
            {
                ID = civilCategoryID,
                Name = "CIVIL MAINTENANCE "
            });
            // Uses the first day of the month 6, 3 and 0 months back. Taking Year and Month from
            // the same AddMonths result rolls the year back correctly. Run in March, this gives
            // the 1st of September of the previous year, then December, then March.
            List<DateTime> exteriorDates = new List<DateTime>
            {
                new DateTime(DateTime.Now.AddMonths(-6).Year, DateTime.Now.AddMonths(-6).Month, 1),
                new DateTime(DateTime.Now.AddMonths(-3).Year, DateTime.Now.AddMonths(-3).Month, 1),
                new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)
            };
            // The interior task was completed on the first of the month 5, 3 and 1 months back.
            List<DateTime> interiorDates = new List<DateTime>
            {
                new DateTime(DateTime.Now.AddMonths(-5).Year, DateTime.Now.AddMonths(-5).Month, 1),
                new DateTime(DateTime.Now.AddMonths(-3).Year, DateTime.Now.AddMonths(-3).Month, 1),
                new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1)
            };
            // The storm water task was completed on the first of the month 2 months back and of
            // the current month.
            List<DateTime> stormWaterDates = new List<DateTime>
            {
                new DateTime(DateTime.Now.AddMonths(-2).Year, DateTime.Now.AddMonths(-2).Month, 1),
                new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)
            };
            // Reserves these three task IDs up front because the DatesCompleted lists above and
            // the duties below are tied to them.
            int exteriorTaskID = JWSchedulerDataObject.MaintenanceTasksNextID();
            int interiorTaskID = JWSchedulerDataObject.MaintenanceTasksNextID();
            int stormWaterTaskID = JWSchedulerDataObject.MaintenanceTasksNextID();
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = exteriorTaskID,
                CategoryID = buildingCategoryID,
                Name = "B-01 Building Exterior",
                DatesCompleted = exteriorDates
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = interiorTaskID,
                CategoryID = buildingCategoryID,
                Name = "B-02 Building Interior",
                DatesCompleted = interiorDates
            });
            // The remaining 14 tasks, B-03 to B-10 and C-2 to C-7, get no completion dates and no
            // duties.
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-03 Roof Inspection "
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-04 Gutters & Downpipes"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-05 Doors - Interior & Exterior"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-06 Entry & Exit Mats"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-07 Furniture"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-08 Stairs & Attic Access Ladders"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-09 Structural Inspection"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = buildingCategoryID,
                Name = "B-10 Windows & Coverings"
            });
            // The only civil task with completion dates; it takes its category from
            // civilCategoryID.
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = stormWaterTaskID,
                CategoryID = civilCategoryID,
                Name = "C-1 Storm Water System",
                DatesCompleted = stormWaterDates
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = civilCategoryID,
                Name = "C-2 Green Areas"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = civilCategoryID,
                Name = "C-3 Irrigation System"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = civilCategoryID,
                Name = "C-4 Fences & Landscape Structures"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = civilCategoryID,
                Name = "C-5 Gates"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = civilCategoryID,
                Name = "C-6 Concrete Carpark & Paths"
            });
            JWSchedulerDataObject.AddUpdateMaintenanceTask(new MaintenanceTask()
            {
                ID = JWSchedulerDataObject.MaintenanceTasksNextID(),
                CategoryID = civilCategoryID,
                Name = "C-7 Septic Tank System"
            });

            // The duties mirror the completion dates. Every date in the three lists gets a
            // MaintenanceTaskU1 duty, and exterior at −6 and −3 months plus storm water at −2
            // months also get a MaintenanceTaskU2. That makes 11 duties, each for a random person
            // from GetRandomPersonID.
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = exteriorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-6).Year, DateTime.Now.AddMonths(-6).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU2,
                MaintenanceTaskID = exteriorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-6).Year, DateTime.Now.AddMonths(-6).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = exteriorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-3).Year, DateTime.Now.AddMonths(-3).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU2,
                MaintenanceTaskID = exteriorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-3).Year, DateTime.Now.AddMonths(-3).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = exteriorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)
            });
            // The interior task only gets MaintenanceTaskU1 duties, one for each of its three
            // completion dates.
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = interiorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-5).Year, DateTime.Now.AddMonths(-5).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = interiorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-3).Year, DateTime.Now.AddMonths(-3).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = interiorTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1)
            });
            // The storm water duties follow its two completion dates, with a second person at −2
            // months.
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = stormWaterTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-2).Year, DateTime.Now.AddMonths(-2).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU2,
                MaintenanceTaskID = stormWaterTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.AddMonths(-2).Year, DateTime.Now.AddMonths(-2).Month, 1)
            });
            JWSchedulerDataObject.AddUpdateDuty(new Duty()
            {
                ID = JWSchedulerDataObject.DutyNextID(),
                Type = DutyTypes.MaintenanceTaskU1,
                MaintenanceTaskID = stormWaterTaskID,
                AssignTo = ScheduleAssignToTypes.Person,
                UserID = GetRandomPersonID(JWSchedulerDataObject),
                Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)
            });

            // Adds the last increment of this method, 3 points.
            JWSchedulerDataObject.WaitingProgressPercent += 3;

            // Finds the circuit overseer event added near the top by its type. StartDate.Value is
            // read directly because that event was created with a StartDate.
            List<CongregationEvent> congregationEventsList = JWSchedulerDataObject.CongregationEventsList;
            CongregationEvent congregationEvent = congregationEventsList.FirstOrDefault(x => x.Type == EventTypes.CircuitOverseer);
            // Day 0 of the visit has the midweek meeting at 19:30.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.Year, congregationEvent.StartDate.Value.Month, congregationEvent.StartDate.Value.Day, 19, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Meeting,
                MeetingType = COVisitMeetingTypes.MidweekMeeting,
                TimeCategory = COVisitTimeCategories.Evening
            });
            // Days 1 to 3 each follow a morning field service, lunch and afternoon field service
            // pattern. Every activity gets a random location and random partner or host IDs. Each
            // date is rebuilt from the shifted day's year, month and day so month ends roll over.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(1.0).Year, congregationEvent.StartDate.Value.AddDays(1.0).Month, congregationEvent.StartDate.Value.AddDays(1.0).Day, 9, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.FieldService,
                TimeCategory = COVisitTimeCategories.Morning,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                COWifePartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) }
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(1.0).Year, congregationEvent.StartDate.Value.AddDays(1.0).Month, congregationEvent.StartDate.Value.AddDays(1.0).Day, 12, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Meal,
                TimeCategory = COVisitTimeCategories.Lunch,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                PublisherID = GetRandomPersonID(JWSchedulerDataObject)
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(1.0).Year, congregationEvent.StartDate.Value.AddDays(1.0).Month, congregationEvent.StartDate.Value.AddDays(1.0).Day, 13, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.FieldService,
                TimeCategory = COVisitTimeCategories.Afternoon,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                COWifePartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) }
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(2.0).Year, congregationEvent.StartDate.Value.AddDays(2.0).Month, congregationEvent.StartDate.Value.AddDays(2.0).Day, 9, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.FieldService,
                TimeCategory = COVisitTimeCategories.Morning,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                COWifePartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) }
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(2.0).Year, congregationEvent.StartDate.Value.AddDays(2.0).Month, congregationEvent.StartDate.Value.AddDays(2.0).Day, 12, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Meal,
                TimeCategory = COVisitTimeCategories.Lunch,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                PublisherID = GetRandomPersonID(JWSchedulerDataObject)
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(2.0).Year, congregationEvent.StartDate.Value.AddDays(2.0).Month, congregationEvent.StartDate.Value.AddDays(2.0).Day, 13, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.FieldService,
                TimeCategory = COVisitTimeCategories.Afternoon,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                COWifePartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) }
            });
            // Day 2 ends with a shepherding call at 15:30, with one partner and a publisher both
            // drawn at random.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(2.0).Year, congregationEvent.StartDate.Value.AddDays(2.0).Month, congregationEvent.StartDate.Value.AddDays(2.0).Day, 15, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Shepherding,
                TimeCategory = COVisitTimeCategories.Afternoon,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                PublisherID = GetRandomPersonID(JWSchedulerDataObject)
            });
            // Day 3 starts later, at 10:00, and otherwise repeats the field service and meal
            // pattern.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(3.0).Year, congregationEvent.StartDate.Value.AddDays(3.0).Month, congregationEvent.StartDate.Value.AddDays(3.0).Day, 10, 0, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.FieldService,
                TimeCategory = COVisitTimeCategories.Morning,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                COWifePartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) }
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(3.0).Year, congregationEvent.StartDate.Value.AddDays(3.0).Month, congregationEvent.StartDate.Value.AddDays(3.0).Day, 12, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Meal,
                TimeCategory = COVisitTimeCategories.Lunch,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                PublisherID = GetRandomPersonID(JWSchedulerDataObject)
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(3.0).Year, congregationEvent.StartDate.Value.AddDays(3.0).Month, congregationEvent.StartDate.Value.AddDays(3.0).Day, 13, 30, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.FieldService,
                TimeCategory = COVisitTimeCategories.Afternoon,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                COWifePartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) }
            });
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(3.0).Year, congregationEvent.StartDate.Value.AddDays(3.0).Month, congregationEvent.StartDate.Value.AddDays(3.0).Day, 16, 0, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Shepherding,
                TimeCategory = COVisitTimeCategories.Afternoon,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int> { GetRandomPersonID(JWSchedulerDataObject) },
                PublisherID = GetRandomPersonID(JWSchedulerDataObject)
            });
            // Day 3 closes with the meeting for EldersAndServants at 19:00.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(3.0).Year, congregationEvent.StartDate.Value.AddDays(3.0).Month, congregationEvent.StartDate.Value.AddDays(3.0).Day, 19, 0, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Meeting,
                MeetingType = COVisitMeetingTypes.EldersAndServants,
                TimeCategory = COVisitTimeCategories.Evening
            });
            // Day 4's morning field service lists two partners and two wife partners instead of
            // one each. Each ID is drawn independently, so duplicates are possible.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(4.0).Year, congregationEvent.StartDate.Value.AddDays(4.0).Month, congregationEvent.StartDate.Value.AddDays(4.0).Day, 9, 0, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.FieldService,
                TimeCategory = COVisitTimeCategories.Morning,
                LocationID = GetRandomLocationID(JWSchedulerDataObject),
                COPartnersIDs = new ObservableCollection<int>
                {
                    GetRandomPersonID(JWSchedulerDataObject),
                    GetRandomPersonID(JWSchedulerDataObject)
                },
                COWifePartnersIDs = new ObservableCollection<int>
                {
                    GetRandomPersonID(JWSchedulerDataObject),
                    GetRandomPersonID(JWSchedulerDataObject)
                }
            });
            // The pioneer meeting is on day 4 at 14:00.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(4.0).Year, congregationEvent.StartDate.Value.AddDays(4.0).Month, congregationEvent.StartDate.Value.AddDays(4.0).Day, 14, 0, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Meeting,
                MeetingType = COVisitMeetingTypes.Pioneer,
                TimeCategory = COVisitTimeCategories.Afternoon
            });
            // Day 5 has the weekend meeting at 10:00, which ends the visit.
            JWSchedulerDataObject.AddUpdateCOVisitActivity(new COVisitActivity
            {
                ID = JWSchedulerDataObject.COVisitActivitiesNextID(),
                Date = new DateTime(congregationEvent.StartDate.Value.AddDays(5.0).Year, congregationEvent.StartDate.Value.AddDays(5.0).Month, congregationEvent.StartDate.Value.AddDays(5.0).Day, 10, 0, 0),
                EventID = congregationEvent.ID,
                Type = COVisitActivityTypes.Meeting,
                MeetingType = COVisitMeetingTypes.WeekendMeeting,
                TimeCategory = COVisitTimeCategories.Morning
            });
            // This is the only return statement, so the result is always true once the method
            // completes.
            return true;
        }

        /// <summary>
        /// Picks a random member's PersonID, or 0 when PersonsList is empty. Random.Next(0, Count)
        /// returns 0 to Count − 1 for a non-empty list, so the guard below passes. For an empty
        /// list Random.Next(0, 0) returns 0, 0 &lt; 0 fails, and 0 is returned.
        /// </summary>
        private static int GetRandomPersonID(JWSchedulerDataObject JWSchedulerDataObject)
        {
            int num = JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.PersonsList.Count());
            if (num < JWSchedulerDataObject.PersonsList.Count())
            {
                return JWSchedulerDataObject.PersonsList.ElementAt(num).PersonID;
            }

            return 0;
        }

        /// <summary>
        /// Uses the same pattern over FieldServiceLocationsList and returns 0 for an empty list.
        /// The pool grows during the method: ten homes while the weekly meetings are built, and
        /// thirteen once the three named locations are added.
        /// </summary>
        private static int GetRandomLocationID(JWSchedulerDataObject JWSchedulerDataObject)
        {
            int num = JWSchedulerDataObject.Random.Next(0, JWSchedulerDataObject.FieldServiceLocationsList.Count());
            if (num < JWSchedulerDataObject.FieldServiceLocationsList.Count())
            {
                return JWSchedulerDataObject.FieldServiceLocationsList.ElementAt(num).ID;
            }

            return 0;
        }
        /// <summary>
        /// These constants size the generated congregation. GROUPS_COUNT also sets how many groups
        /// exist, 9 with the inclusive loop, and which member indexes become overseers and
        /// assistants.
        /// </summary>
        static readonly int MEMBERS_COUNT = 100;
        static readonly int GROUPS_COUNT = 8;
        static readonly int PUBLIC_SPEAKER_CONGREGATIONS = 16;
        static readonly int PUBLIC_SPEAKERS_PER_CONGREGATION = 8;
    }
}
