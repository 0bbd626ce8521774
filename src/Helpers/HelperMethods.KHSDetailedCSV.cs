/*
 * Maps loosely named columns of parsed CSV rows onto a fixed set of lower-case property names,
 * producing one ExpandoObject per input row. Each row is walked as key/value pairs. Each key is
 * upper-cased and tested by prefix against two if/else-if chains, and the value is assigned as is
 * to the property of the first match in each chain. Columns that match no prefix are dropped, so a
 * property exists on an output row only when its input row held a matching column. Output rows
 * keep the input order and count, and no value is parsed or converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Takes rows whose dynamic objects enumerate as string-keyed pairs and returns them under
        /// the new names. A null list makes the outer foreach throw NullReferenceException, and an
        /// empty list yields an empty result. Callers reading the result must expect missing
        /// members: reading a property that a row never received, such as email on a row without an
        /// email column, throws a RuntimeBinderException on an ExpandoObject instead of returning
        /// null.
        /// </summary>
        public static List<dynamic> Clean_KHS_Detailed_CSV_Records(List<dynamic> records)
        {
            // Filled in step with the input, so entry i of the result always comes from row i of
            // the input.
            var cleanedRecords = new List<dynamic>();

            // One output object is added per input row, even for a row where no column matched.
            // Such a row yields an ExpandoObject with no members.
            foreach (var record in records)
            {
                // A fresh ExpandoObject is made for each row so that properties set for one row
                // never carry into the next. Its members come into being only at the first
                // assignment below.
                dynamic cleanedRecord = new System.Dynamic.ExpandoObject();

                // Matching runs as two separate chains: the first goes from "ID" to "EMGCONTAC2",
                // and the second starts again at "NAMES_ID" with a plain if. Every key is
                // therefore tested against both chains and may set one property in each, so
                // "Attendant1" sets both attendant and attendant1. Within a chain only the first
                // matching prefix applies, and Contains exclusions keep longer names off broader
                // tests. For example, "Door1" skips door in the first chain and lands on door1 in
                // the second. If two columns hit the same branch, the later column's value wins.
                foreach (var item in record)
                {
                    // The explicit cast requires each member of the dynamic row to be a
                    // KeyValuePair<string, object>, and any other element type throws
                    // InvalidCastException. Matching is by prefix on the upper-cased name, so
                    // column letter case does not matter, and short prefixes catch every key that
                    // begins with them: any key starting with "PO" goes to po, and any starting
                    // with "PAR" goes to par. Exclusions only skip one branch. "Prayer1_Em" is
                    // kept off prayer1 but falls through to the bare "PRAYER" test and sets
                    // prayer.
                    var keyValuePair = (KeyValuePair<string, object>)item;

                    //ID
                    if (keyValuePair.Key.ToUpper().StartsWith("ID"))
                        cleanedRecord.id = keyValuePair.Value;

                    //Congregation
                    else if (keyValuePair.Key.ToUpper().StartsWith("CONGREGATI"))
                        cleanedRecord.congregation = keyValuePair.Value;

                    //Local Congr
                    else if (keyValuePair.Key.ToUpper().StartsWith("LOCALCONGR"))
                        cleanedRecord.localcongregation = keyValuePair.Value;

                    //Circuit
                    else if (keyValuePair.Key.ToUpper().StartsWith("CIRCUIT"))
                        cleanedRecord.circuit = keyValuePair.Value;

                    //Address
                    else if (keyValuePair.Key.ToUpper().StartsWith("ADDRESS"))
                        cleanedRecord.address = keyValuePair.Value;

                    //Post Office
                    else if (keyValuePair.Key.ToUpper().StartsWith("PO"))
                        cleanedRecord.po = keyValuePair.Value;

                    //Coordinator
                    else if (keyValuePair.Key.ToUpper().StartsWith("COORDINATO"))
                        cleanedRecord.coordinator = keyValuePair.Value;

                    //Year
                    else if (keyValuePair.Key.ToUpper().StartsWith("YEAR") && !keyValuePair.Key.ToUpper().Contains("YEARMONTH"))
                        cleanedRecord.year = keyValuePair.Value;

                    //Description
                    else if (keyValuePair.Key.ToUpper().StartsWith("DESC"))
                        cleanedRecord.desc = keyValuePair.Value;

                    //Group#
                    else if (keyValuePair.Key.ToUpper().StartsWith("FSGROUP") && !keyValuePair.Key.ToUpper().Contains("FSGROUP_ID") && !keyValuePair.Key.ToUpper().Contains("FSGROUP2_I"))
                        cleanedRecord.fsgroup = keyValuePair.Value;

                    //Group2#
                    else if (keyValuePair.Key.ToUpper().StartsWith("FSGROUP2_I"))
                        cleanedRecord.fsgroup2_id = keyValuePair.Value;

                    //Territory
                    else if (keyValuePair.Key.ToUpper().StartsWith("TERRITORY"))
                        cleanedRecord.territory = keyValuePair.Value;

                    //PublisherType
                    else if (keyValuePair.Key.ToUpper().StartsWith("PUBLISHER"))
                        cleanedRecord.publisher = keyValuePair.Value;

                    //DateOut
                    else if (keyValuePair.Key.ToUpper().StartsWith("DATE_OUT"))
                        cleanedRecord.date_out = keyValuePair.Value;

                    //DateIn
                    else if (keyValuePair.Key.ToUpper().StartsWith("DATE_IN"))
                        cleanedRecord.date_in = keyValuePair.Value;

                    //LastName
                    else if (keyValuePair.Key.ToUpper().StartsWith("LASTNAME"))
                        cleanedRecord.lastname = keyValuePair.Value;

                    //FirstName
                    else if (keyValuePair.Key.ToUpper().StartsWith("FIRSTNAME"))
                        cleanedRecord.firstname = keyValuePair.Value;

                    //Address
                    else if (keyValuePair.Key.ToUpper().StartsWith("ADDRESS"))
                        cleanedRecord.address = keyValuePair.Value;

                    //Home Phone
                    else if (keyValuePair.Key.ToUpper().StartsWith("EPHONE"))
                        cleanedRecord.ephone = keyValuePair.Value;

                    //Cell Phone
                    else if (keyValuePair.Key.ToUpper().StartsWith("ECELLPHONE"))
                        cleanedRecord.ecellphone = keyValuePair.Value;

                    //Work Phone
                    else if (keyValuePair.Key.ToUpper().StartsWith("EWORKPHONE"))
                        cleanedRecord.eworkphone = keyValuePair.Value;

                    //Email
                    else if (keyValuePair.Key.ToUpper().StartsWith("EMAIL") && !keyValuePair.Key.ToUpper().Contains("EMAILS") && !keyValuePair.Key.ToUpper().Contains("EMAILJW") && !keyValuePair.Key.ToUpper().Contains("EMAIL2"))
                        cleanedRecord.email = keyValuePair.Value;

                    //Alt Email
                    else if (keyValuePair.Key.ToUpper().StartsWith("EMAIL2"))
                        cleanedRecord.email2 = keyValuePair.Value;

                    //Gender
                    else if (keyValuePair.Key.ToUpper().StartsWith("GENDER"))
                        cleanedRecord.gender = keyValuePair.Value;

                    //DOB
                    else if (keyValuePair.Key.ToUpper().StartsWith("DOB"))
                        cleanedRecord.dob = keyValuePair.Value;

                    //Child
                    else if (keyValuePair.Key.ToUpper().StartsWith("CHILD"))
                        cleanedRecord.child = keyValuePair.Value;

                    //Infirmed
                    else if (keyValuePair.Key.ToUpper().StartsWith("INFIRMED"))
                        cleanedRecord.infirmed = keyValuePair.Value;

                    //Deaf
                    else if (keyValuePair.Key.ToUpper().StartsWith("DEAF"))
                        cleanedRecord.deaf = keyValuePair.Value;

                    //Blind
                    else if (keyValuePair.Key.ToUpper().StartsWith("BLIND"))
                        cleanedRecord.blind = keyValuePair.Value;

                    //Notes
                    else if (keyValuePair.Key.ToUpper().StartsWith("NOTES"))
                        cleanedRecord.notes = keyValuePair.Value;

                    //Deceased
                    else if (keyValuePair.Key.ToUpper().StartsWith("DECEASED"))
                        cleanedRecord.deceased = keyValuePair.Value;

                    //Head of House
                    else if (keyValuePair.Key.ToUpper().StartsWith("HEADOFHOUS"))
                        cleanedRecord.headofhouse = keyValuePair.Value;

                    //Family Head ID
                    else if (keyValuePair.Key.ToUpper().StartsWith("FHID"))
                        cleanedRecord.fhid = keyValuePair.Value;

                    //Baptized
                    else if (keyValuePair.Key.ToUpper().StartsWith("BAPTIZED") && !keyValuePair.Key.ToUpper().Contains("BAPTIZEDON"))
                        cleanedRecord.baptized = keyValuePair.Value;

                    //Elder
                    else if (keyValuePair.Key.ToUpper().StartsWith("ELDER"))
                        cleanedRecord.elder = keyValuePair.Value;

                    //Servant
                    else if (keyValuePair.Key.ToUpper().StartsWith("SERVANT"))
                        cleanedRecord.servant = keyValuePair.Value;

                    //Ubp
                    else if (keyValuePair.Key.ToUpper().StartsWith("UBP"))
                        cleanedRecord.ubp = keyValuePair.Value;

                    //Appointed
                    else if (keyValuePair.Key.ToUpper().StartsWith("APPOINTED"))
                        cleanedRecord.appointed = keyValuePair.Value;

                    //Status
                    else if (keyValuePair.Key.ToUpper().StartsWith("STATUS"))
                        cleanedRecord.status = keyValuePair.Value;

                    //MoveDate
                    else if (keyValuePair.Key.ToUpper().StartsWith("MOVE_DATE"))
                        cleanedRecord.move_date = keyValuePair.Value;

                    //BaptizedOn
                    else if (keyValuePair.Key.ToUpper().StartsWith("BAPTIZEDON"))
                        cleanedRecord.baptizedon = keyValuePair.Value;

                    //Anointed
                    else if (keyValuePair.Key.ToUpper().StartsWith("ANOINTED"))
                        cleanedRecord.anointed = keyValuePair.Value;

                    //Keys
                    else if (keyValuePair.Key.ToUpper().StartsWith("KEYS"))
                        cleanedRecord.keys = keyValuePair.Value;

                    //Key_Codes
                    else if (keyValuePair.Key.ToUpper().StartsWith("KEYCODES"))
                        cleanedRecord.keycodes = keyValuePair.Value;

                    //RBC
                    else if (keyValuePair.Key.ToUpper().StartsWith("RBC"))
                        cleanedRecord.rbc = keyValuePair.Value;

                    //Pioneer
                    else if (keyValuePair.Key.ToUpper().StartsWith("PIONEER") && !keyValuePair.Key.ToUpper().Contains("PIONEERNO") && !keyValuePair.Key.ToUpper().Contains("PIONEERDT"))
                        cleanedRecord.pioneer = keyValuePair.Value;

                    //PioneerNo
                    else if (keyValuePair.Key.ToUpper().StartsWith("PIONEERNO"))
                        cleanedRecord.pioneerno = keyValuePair.Value;

                    //PioneerDT
                    else if (keyValuePair.Key.ToUpper().StartsWith("PIONEERDT"))
                        cleanedRecord.pioneerdt = keyValuePair.Value;

                    //Aux_Pioneer
                    else if (keyValuePair.Key.ToUpper().StartsWith("AUX_PIONEE"))
                        cleanedRecord.aux_pioneer = keyValuePair.Value;

                    //S_Pioneer
                    else if (keyValuePair.Key.ToUpper().StartsWith("S_PIONEER"))
                        cleanedRecord.s_pioneer = keyValuePair.Value;

                    //Missionary
                    else if (keyValuePair.Key.ToUpper().StartsWith("MISSIONARY"))
                        cleanedRecord.missionary = keyValuePair.Value;

                    //Group ID
                    else if (keyValuePair.Key.ToUpper().StartsWith("FSGROUP_ID"))
                        cleanedRecord.fsgroup_id = keyValuePair.Value;

                    //Oversee
                    else if (keyValuePair.Key.ToUpper().StartsWith("FS_OVERSEE"))
                        cleanedRecord.fs_overseer = keyValuePair.Value;

                    //Servant
                    else if (keyValuePair.Key.ToUpper().StartsWith("FS_SERVANT"))
                        cleanedRecord.fs_servant = keyValuePair.Value;

                    //assistant
                    else if (keyValuePair.Key.ToUpper().StartsWith("ASSISTANT"))
                        cleanedRecord.assistant = keyValuePair.Value;

                    //attendant
                    else if (keyValuePair.Key.ToUpper().StartsWith("ATTENDANT"))
                        cleanedRecord.attendant = keyValuePair.Value;

                    //door
                    else if (keyValuePair.Key.ToUpper().StartsWith("DOOR") && !keyValuePair.Key.ToUpper().Contains("DOOR1"))
                        cleanedRecord.door = keyValuePair.Value;

                    //mics
                    else if (keyValuePair.Key.ToUpper().StartsWith("MICS"))
                        cleanedRecord.mics = keyValuePair.Value;

                    //sound
                    else if (keyValuePair.Key.ToUpper().StartsWith("SOUND") && !keyValuePair.Key.ToUpper().Contains("SOUND_"))
                        cleanedRecord.sound = keyValuePair.Value;

                    //videoasst
                    else if (keyValuePair.Key.ToUpper().StartsWith("VIDEOASST") && !keyValuePair.Key.ToUpper().Contains("VIDEOASST_"))
                        cleanedRecord.videoasst = keyValuePair.Value;

                    //stage
                    else if (keyValuePair.Key.ToUpper().StartsWith("STAGE") && !keyValuePair.Key.ToUpper().Contains("STAGE_"))
                        cleanedRecord.stage = keyValuePair.Value;

                    //speaker
                    else if (keyValuePair.Key.ToUpper().StartsWith("SPEAKER") && !keyValuePair.Key.ToUpper().Contains("SPEAKER_"))
                        cleanedRecord.speaker = keyValuePair.Value;

                    //outgoing
                    else if (keyValuePair.Key.ToUpper().StartsWith("OUTGOING"))
                        cleanedRecord.outgoing = keyValuePair.Value;

                    //chairman
                    else if (keyValuePair.Key.ToUpper().StartsWith("CHAIRMAN") && !keyValuePair.Key.ToUpper().Contains("CHAIRMAN_"))
                        cleanedRecord.chairman = keyValuePair.Value;

                    //reader
                    else if (keyValuePair.Key.ToUpper().StartsWith("READER"))
                        cleanedRecord.reader = keyValuePair.Value;

                    //host
                    else if (keyValuePair.Key.ToUpper().StartsWith("HOST"))
                        cleanedRecord.host = keyValuePair.Value;

                    //lm_chairman
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_CHAIRMA"))
                        cleanedRecord.lm_chairman = keyValuePair.Value;

                    //lm_aux_ass
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_AUX_ASS"))
                        cleanedRecord.lm_aux_asst = keyValuePair.Value;

                    //lm_talk
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_TALK") && !keyValuePair.Key.ToUpper().Contains("LM_TALKBYB"))
                        cleanedRecord.lm_talk = keyValuePair.Value;

                    //lm_gems
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_GEMS"))
                        cleanedRecord.lm_gems = keyValuePair.Value;

                    //lm_biblereading
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_BIBLERE"))
                        cleanedRecord.lm_biblereading = keyValuePair.Value;

                    //lm_ic
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_IC"))
                        cleanedRecord.lm_ic = keyValuePair.Value;

                    //lm_rv
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_RV"))
                        cleanedRecord.lm_rv = keyValuePair.Value;

                    //lm_bs
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_BS"))
                        cleanedRecord.lm_bs = keyValuePair.Value;

                    //lm_assistant
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_ASSISTA"))
                        cleanedRecord.lm_assistant = keyValuePair.Value;

                    //lm_talkbybro
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_TALKBYB"))
                        cleanedRecord.lm_talkbybro = keyValuePair.Value;

                    //lm_main_only
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_MAIN_ON"))
                        cleanedRecord.lm_main_only = keyValuePair.Value;

                    //lm_aux_only
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_AUX_ONL"))
                        cleanedRecord.lm_aux_only = keyValuePair.Value;

                    //lm_parts
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_PARTS"))
                        cleanedRecord.lm_parts = keyValuePair.Value;

                    //conductor
                    else if (keyValuePair.Key.ToUpper().StartsWith("CONDUCTOR"))
                        cleanedRecord.conductor = keyValuePair.Value;

                    //bsreader
                    else if (keyValuePair.Key.ToUpper().StartsWith("BSREADER"))
                        cleanedRecord.bsreader = keyValuePair.Value;

                    //cart
                    else if (keyValuePair.Key.ToUpper().StartsWith("CART"))
                        cleanedRecord.cart = keyValuePair.Value;

                    //cboe
                    else if (keyValuePair.Key.ToUpper().StartsWith("CBOE"))
                        cleanedRecord.cboe = keyValuePair.Value;

                    //secretary
                    else if (keyValuePair.Key.ToUpper().StartsWith("SECRETARY"))
                        cleanedRecord.secretary = keyValuePair.Value;

                    //serviceoverseer
                    else if (keyValuePair.Key.ToUpper().StartsWith("SERVICEOVE"))
                        cleanedRecord.serviceoverseer = keyValuePair.Value;

                    //wtconductor
                    else if (keyValuePair.Key.ToUpper().StartsWith("WTCONDUCTO"))
                        cleanedRecord.wtconductor = keyValuePair.Value;

                    //ptcoordinator
                    else if (keyValuePair.Key.ToUpper().StartsWith("PTCOORDINA"))
                        cleanedRecord.ptcoordinator = keyValuePair.Value;

                    //lm_overseer
                    else if (keyValuePair.Key.ToUpper().StartsWith("LM_OVERSEE"))
                        cleanedRecord.lm_overseer = keyValuePair.Value;

                    //emgcontact1
                    else if (keyValuePair.Key.ToUpper().StartsWith("EMGCONTACT"))
                        cleanedRecord.emgcontact1 = keyValuePair.Value;

                    //emgcontact2
                    else if (keyValuePair.Key.ToUpper().StartsWith("EMGCONTAC2"))
                        cleanedRecord.emgcontact2 = keyValuePair.Value;

                    //Names_ID
                    if (keyValuePair.Key.ToUpper().StartsWith("NAMES_ID"))
                        cleanedRecord.names_id = keyValuePair.Value;

                    //YearMonth
                    else if (keyValuePair.Key.ToUpper().StartsWith("YEARMONTH"))
                        cleanedRecord.yearmonth = keyValuePair.Value;

                    //Hours
                    else if (keyValuePair.Key.ToUpper().StartsWith("HOURS"))
                        cleanedRecord.hours = keyValuePair.Value;

                    //RVs
                    else if (keyValuePair.Key.ToUpper().StartsWith("RVS"))
                        cleanedRecord.rvs = keyValuePair.Value;

                    //Studies
                    else if (keyValuePair.Key.ToUpper().StartsWith("STUDIES"))
                        cleanedRecord.studies = keyValuePair.Value;

                    //Remarks
                    else if (keyValuePair.Key.ToUpper().StartsWith("REMARKS"))
                        cleanedRecord.remarks = keyValuePair.Value;

                    //Par
                    else if (keyValuePair.Key.ToUpper().StartsWith("PAR"))
                        cleanedRecord.par = keyValuePair.Value;

                    //Placements
                    else if (keyValuePair.Key.ToUpper().StartsWith("PLACEMENTS"))
                        cleanedRecord.placements = keyValuePair.Value;

                    //Videos
                    else if (keyValuePair.Key.ToUpper().StartsWith("VIDEOS"))
                        cleanedRecord.videos = keyValuePair.Value;

                    //YearMonth
                    else if (keyValuePair.Key.ToUpper().StartsWith("YEARMONTH"))
                        cleanedRecord.yearmonth = keyValuePair.Value;

                    //TMs
                    else if (keyValuePair.Key.ToUpper().StartsWith("TMS"))
                        cleanedRecord.tms = keyValuePair.Value;

                    //Week1
                    else if (keyValuePair.Key.ToUpper().StartsWith("WEEK1"))
                        cleanedRecord.week1 = keyValuePair.Value;

                    //Week2
                    else if (keyValuePair.Key.ToUpper().StartsWith("WEEK2"))
                        cleanedRecord.week2 = keyValuePair.Value;

                    //Week3
                    else if (keyValuePair.Key.ToUpper().StartsWith("WEEK3"))
                        cleanedRecord.week3 = keyValuePair.Value;

                    //Week4
                    else if (keyValuePair.Key.ToUpper().StartsWith("WEEK4"))
                        cleanedRecord.week4 = keyValuePair.Value;

                    //Week5
                    else if (keyValuePair.Key.ToUpper().StartsWith("WEEK5"))
                        cleanedRecord.week5 = keyValuePair.Value;

                    //Date
                    else if (keyValuePair.Key.ToUpper().StartsWith("DATE") && !keyValuePair.Key.ToUpper().Contains("DATE_OUT") && !keyValuePair.Key.ToUpper().Contains("DATE_IN"))
                        cleanedRecord.date = keyValuePair.Value;

                    //Special
                    else if (keyValuePair.Key.ToUpper().StartsWith("SPECIAL"))
                        cleanedRecord.special = keyValuePair.Value;

                    //Song3
                    else if (keyValuePair.Key.ToUpper().StartsWith("SONG3"))
                        cleanedRecord.song3 = keyValuePair.Value;

                    //Prayer1
                    else if (keyValuePair.Key.ToUpper().StartsWith("PRAYER1") && !keyValuePair.Key.ToUpper().Contains("PRAYER1_EM") && !keyValuePair.Key.ToUpper().Contains("PRAYER1_TE"))
                        cleanedRecord.prayer1 = keyValuePair.Value;

                    //Prayer2
                    else if (keyValuePair.Key.ToUpper().StartsWith("PRAYER2") && !keyValuePair.Key.ToUpper().Contains("PRAYER2_EM") && !keyValuePair.Key.ToUpper().Contains("PRAYER2_TE"))
                        cleanedRecord.prayer2 = keyValuePair.Value;

                    //Talk_ID
                    else if (keyValuePair.Key.ToUpper().StartsWith("TALK_ID"))
                        cleanedRecord.talk_id = keyValuePair.Value;

                    //GEMS
                    else if (keyValuePair.Key.ToUpper().StartsWith("GEMS") && !keyValuePair.Key.ToUpper().Contains("GEMS_EMAIL") && !keyValuePair.Key.ToUpper().Contains("GEMS_TEXT"))
                        cleanedRecord.gems = keyValuePair.Value;

                    //Name1_ID
                    else if (keyValuePair.Key.ToUpper().StartsWith("NAME1_ID"))
                        cleanedRecord.name1_id = keyValuePair.Value;

                    //Name2_ID
                    else if (keyValuePair.Key.ToUpper().StartsWith("NAME2_ID"))
                        cleanedRecord.name2_id = keyValuePair.Value;

                    //CBS_Conductor
                    else if (keyValuePair.Key.ToUpper().StartsWith("CBS_CONDUC"))
                        cleanedRecord.cbs_conductor = keyValuePair.Value;

                    //CBS_Reader
                    else if (keyValuePair.Key.ToUpper().StartsWith("CBS_READER"))
                        cleanedRecord.cbs_reader = keyValuePair.Value;

                    //Counselor1
                    else if (keyValuePair.Key.ToUpper().StartsWith("COUNSELOR1"))
                        cleanedRecord.counselor1 = keyValuePair.Value;

                    //Counselor2
                    else if (keyValuePair.Key.ToUpper().StartsWith("COUNSELOR2"))
                        cleanedRecord.counselor2 = keyValuePair.Value;

                    //BR1
                    else if (keyValuePair.Key.ToUpper().StartsWith("BR1") && !keyValuePair.Key.ToUpper().Contains("BR1_"))
                        cleanedRecord.br1 = keyValuePair.Value;

                    //BR2
                    else if (keyValuePair.Key.ToUpper().StartsWith("BR2") && !keyValuePair.Key.ToUpper().Contains("BR2_"))
                        cleanedRecord.br2 = keyValuePair.Value;

                    //IC1
                    else if (keyValuePair.Key.ToUpper().StartsWith("IC1") && !keyValuePair.Key.ToUpper().Contains("IC1_"))
                        cleanedRecord.ic1 = keyValuePair.Value;

                    //IC2
                    else if (keyValuePair.Key.ToUpper().StartsWith("IC2") && !keyValuePair.Key.ToUpper().Contains("IC2_"))
                        cleanedRecord.ic2 = keyValuePair.Value;

                    //IC_Asst1
                    else if (keyValuePair.Key.ToUpper().StartsWith("IC_ASST1") && !keyValuePair.Key.ToUpper().Contains("IC_ASST1_"))
                        cleanedRecord.ic_asst1 = keyValuePair.Value;

                    //IC_Asst2
                    else if (keyValuePair.Key.ToUpper().StartsWith("IC_ASST2") && !keyValuePair.Key.ToUpper().Contains("IC_ASST2_"))
                        cleanedRecord.ic_asst2 = keyValuePair.Value;

                    //RV1
                    else if (keyValuePair.Key.ToUpper().StartsWith("RV1") && !keyValuePair.Key.ToUpper().Contains("RV1_"))
                        cleanedRecord.rv1 = keyValuePair.Value;

                    //RV2
                    else if (keyValuePair.Key.ToUpper().StartsWith("RV2") && !keyValuePair.Key.ToUpper().Contains("RV2_"))
                        cleanedRecord.rv2 = keyValuePair.Value;

                    //RV_Asst1
                    else if (keyValuePair.Key.ToUpper().StartsWith("RV_ASST1") && !keyValuePair.Key.ToUpper().Contains("RV_ASST1_"))
                        cleanedRecord.rv_asst1 = keyValuePair.Value;

                    //RV_Asst2
                    else if (keyValuePair.Key.ToUpper().StartsWith("RV_ASST2") && !keyValuePair.Key.ToUpper().Contains("RV_ASST2_"))
                        cleanedRecord.rv_asst2 = keyValuePair.Value;

                    //BS1
                    else if (keyValuePair.Key.ToUpper().StartsWith("BS1") && !keyValuePair.Key.ToUpper().Contains("BS1_"))
                        cleanedRecord.bs1 = keyValuePair.Value;

                    //BS2
                    else if (keyValuePair.Key.ToUpper().StartsWith("BS2") && !keyValuePair.Key.ToUpper().Contains("BS2_"))
                        cleanedRecord.bs2 = keyValuePair.Value;

                    //BS_Asst1
                    else if (keyValuePair.Key.ToUpper().StartsWith("BS_ASST1") && !keyValuePair.Key.ToUpper().Contains("BS_ASST1_"))
                        cleanedRecord.bs_asst1 = keyValuePair.Value;

                    //BS_Asst2
                    else if (keyValuePair.Key.ToUpper().StartsWith("BS_ASST2") && !keyValuePair.Key.ToUpper().Contains("BS_ASST2_"))
                        cleanedRecord.bs_asst2 = keyValuePair.Value;

                    //FO1
                    else if (keyValuePair.Key.ToUpper().StartsWith("FO1") && !keyValuePair.Key.ToUpper().Contains("FO1_"))
                        cleanedRecord.fo1 = keyValuePair.Value;

                    //FO2
                    else if (keyValuePair.Key.ToUpper().StartsWith("FO2") && !keyValuePair.Key.ToUpper().Contains("FO2_"))
                        cleanedRecord.fo2 = keyValuePair.Value;

                    //FO_Asst1
                    else if (keyValuePair.Key.ToUpper().StartsWith("FO_ASST1") && !keyValuePair.Key.ToUpper().Contains("FO_ASST1_"))
                        cleanedRecord.fo_asst1 = keyValuePair.Value;

                    //FO_Asst2
                    else if (keyValuePair.Key.ToUpper().StartsWith("FO_ASST2") && !keyValuePair.Key.ToUpper().Contains("FO_ASST2_"))
                        cleanedRecord.fo_asst2 = keyValuePair.Value;

                    //Outline
                    else if (keyValuePair.Key.ToUpper().StartsWith("OUTLINE"))
                        cleanedRecord.outline = keyValuePair.Value;

                    //Speaker
                    else if (keyValuePair.Key.ToUpper().StartsWith("SPEAKER") && !keyValuePair.Key.ToUpper().Contains("SPEAKER_"))
                        cleanedRecord.speaker = keyValuePair.Value;

                    //Counselor1
                    else if (keyValuePair.Key.ToUpper().StartsWith("COUNSELOR1"))
                        cleanedRecord.counselor1 = keyValuePair.Value;

                    //Counselor2
                    else if (keyValuePair.Key.ToUpper().StartsWith("COUNSELOR2"))
                        cleanedRecord.counselor2 = keyValuePair.Value;

                    //Speaker_ID
                    else if (keyValuePair.Key.ToUpper().StartsWith("SPEAKER_ID"))
                        cleanedRecord.speaker_id = keyValuePair.Value;

                    //Title
                    else if (keyValuePair.Key.ToUpper().StartsWith("TITLE"))
                        cleanedRecord.title = keyValuePair.Value;

                    //Confirmed
                    else if (keyValuePair.Key.ToUpper().StartsWith("CONFIRMED"))
                        cleanedRecord.confirmed = keyValuePair.Value;

                    //CoVisit
                    else if (keyValuePair.Key.ToUpper().StartsWith("COVISIT"))
                        cleanedRecord.covisit = keyValuePair.Value;

                    //Comments
                    else if (keyValuePair.Key.ToUpper().StartsWith("COMMENTS"))
                        cleanedRecord.comments = keyValuePair.Value;

                    //Attendant1
                    else if (keyValuePair.Key.ToUpper().StartsWith("ATTENDANT1"))
                        cleanedRecord.attendant1 = keyValuePair.Value;

                    //Attendant2
                    else if (keyValuePair.Key.ToUpper().StartsWith("ATTENDANT2"))
                        cleanedRecord.attendant2 = keyValuePair.Value;

                    //Door1
                    else if (keyValuePair.Key.ToUpper().StartsWith("DOOR1") && !keyValuePair.Key.ToUpper().Contains("DOOR1_"))
                        cleanedRecord.door1 = keyValuePair.Value;

                    //ZoomAtt
                    else if (keyValuePair.Key.ToUpper().StartsWith("ZOOMATT") && !keyValuePair.Key.ToUpper().Contains("ZOOMATT_"))
                        cleanedRecord.zoomatt = keyValuePair.Value;

                    //Mic1
                    else if (keyValuePair.Key.ToUpper().StartsWith("MIC1") && !keyValuePair.Key.ToUpper().Contains("MIC1_"))
                        cleanedRecord.mic1 = keyValuePair.Value;

                    //Mic2
                    else if (keyValuePair.Key.ToUpper().StartsWith("MIC2") && !keyValuePair.Key.ToUpper().Contains("MIC2_"))
                        cleanedRecord.mic2 = keyValuePair.Value;

                    //Mic3
                    else if (keyValuePair.Key.ToUpper().StartsWith("MIC3") && !keyValuePair.Key.ToUpper().Contains("MIC3_"))
                        cleanedRecord.mic3 = keyValuePair.Value;

                    //Mic4
                    else if (keyValuePair.Key.ToUpper().StartsWith("MIC4") && !keyValuePair.Key.ToUpper().Contains("MIC4_"))
                        cleanedRecord.mic4 = keyValuePair.Value;

                    //Prayer
                    else if (keyValuePair.Key.ToUpper().StartsWith("PRAYER"))
                        cleanedRecord.prayer = keyValuePair.Value;

                    //Approved
                    else if (keyValuePair.Key.ToUpper().StartsWith("APPROVED"))
                        cleanedRecord.approved = keyValuePair.Value;
                }

                cleanedRecords.Add(cleanedRecord);
            }

            // The input list and its rows are only read, never written, so the caller gets a
            // separate list of new objects.
            return cleanedRecords;
        }
    }
}
