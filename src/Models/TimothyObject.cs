/*
 * Holds one person's record as plain public fields: names, contact details, family link, status
 * flags and congregation roles. It has no methods or validation, so callers may set fields in any
 * combination, and dates stay as unparsed strings.
 */
namespace JW_Scheduler.Models
{
    public class TimothyObject
    {
        //Meeting Attendants
        public int uniqueId;
        public string nameFirst;
        public string nameMiddle;
        public string nameLast;
        public string suffix;
        public string displayName;
        public bool deaf;
        public bool blind;
        public bool familyHead;
        /// <summary>
        /// Integer key that links a person to a family; familyHead flags a head of that family.
        /// </summary>
        public int familyID;
        public string phoneHome;
        public string phoneMobile;
        public string emailMain;
        public string gender;
        public bool privilegePioneer;
        public bool privilegePioneerSpecial;
        public bool privilegeFieldMissionary;
        public bool pioneerInfirm;
        public string pioneerSchool;
        public bool moved;
        public bool elderlyInfirm;
        public string pioneerNumber;
        /// <summary>
        /// This date, like birth and baptism, is kept as text, so any format check or comparison is
        /// left to the caller.
        /// </summary>
        public string pioneerStartDate;
        public bool inactive;
        public string dateBirth;
        public string hope;

        //Meeting
        public string dateBaptism;
        public bool privilegeUBP;
        public bool privilegePublisher;
        public bool ldcVolunteer;
        public bool isBaptized;
        public bool privilegeElder;
        public bool privilegeMS;
        
        //Congregation Officers
        public bool elderCBOE;
        public bool elderSec;
        public bool elderSO;
        public bool elderWTSC;
        public bool elderLMMO;
        public bool elderAuxCounselor;

        //Groups
        public bool groupOverseer;
        public bool groupAssistant;
        
        //Ministry Servants
        public bool servantAccounts;
        public bool servantTerritory;
        public bool talkCoordinator;
        public bool servantAV;
        public bool servantKHOC;

        /// <summary>
        /// The whole home address is one string, not split into parts.
        /// </summary>
        public string addressHomeFull;
    }
}
