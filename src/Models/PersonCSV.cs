/*
 * Holds one row of person data with no parsing or validation: every text column is a string that
 * defaults to empty, and the three numeric IDs are nullable ints that default to 0. Yes/no flags,
 * pioneer status and dates all arrive as raw text for other code to interpret.
 */
namespace JW_Scheduler.Models
{
    /// <summary>
    /// Used when fetching the person from CSV file
    /// </summary>
    public class PersonCSV
    {
        /// <summary>
        /// Name, FirstName/MiddleName/LastName and First/Middle/Last are independent properties;
        /// nothing here derives one from another or chooses between them.
        /// </summary>
        public string Name { get; set; } = "";
        public string FirstName { get; set; } = "";

        public string MiddleName { get; set; } = "";

        public string LastName { get; set; } = "";

        public string First { get; set; } = "";
        public string Middle { get; set; } = "";
        public string Last { get; set; } = "";

        /// <summary>
        /// Phone and the three typed phone numbers are likewise separate strings, each empty unless
        /// set.
        /// </summary>
        public string Phone { get; set; } = "";

        public string PhoneHome { get; set; } = "";

        public string PhoneMobile { get; set; } = "";

        public string PhoneWork { get; set; } = "";

        public string Address { get; set; } = "";

        public string Email { get; set; } = "";

        /// <summary>
        /// Gender, Male and Female are free text, not booleans, so an unset column stays empty
        /// rather than false.
        /// </summary>
        public string Gender { get; set; } = "";

        public string Male { get; set; } = "";

        public string Female { get; set; } = "";

        /// <summary>
        /// Starts at 0 rather than null, so an unset ID reads as 0; only an explicit null
        /// assignment makes HasValue false.
        /// </summary>
        public int? FieldServiceGroupID { get; set; } = 0;

        public int? GroupID { get; set; } = 0;

        public string GroupName { get; set; } = "";

        public string GroupResponsibility { get; set; } = "";

        public string FamilyHead { get; set; } = "";

        public int? FamilyID { get; set; } = 0;

        public string FamilyName { get; set; } = "";

        public string CLMStudent { get; set; } = "";

        public string AllowedHall { get; set; } = "";

        public string Privilege { get; set; } = "";

        /// <summary>
        /// Status flags from Active through Missionary are strings; turning them into true/false is
        /// left to the code that reads this object.
        /// </summary>
        public string Active { get; set; } = "";
        public string Regular { get; set; } = "";
        public string Elder { get; set; } = "";
        public string MS { get; set; } = "";
        public string Publisher { get; set; } = "";
        public string UBP { get; set; } = "";
        public string PioneerStatus { get; set; } = "";
        public string RP { get; set; } = "";
        public string AP { get; set; } = "";
        public string SP { get; set; } = "";
        public string RegularPioneer { get; set; } = "";
        public string AuxiliaryPioneer { get; set; } = "";
        public string SpecialPioneer { get; set; } = "";
        public string Missionary { get; set; } = "";
        /// <summary>
        /// Each CustomSpiritual column has a Date or Text companion, and all of them stay unparsed
        /// strings.
        /// </summary>
        public string CustomInformation1 { get; set; } = "";
        public string CustomSpiritual1 { get; set; } = "";
        public string CustomSpiritual1Date { get; set; } = "";
        public string CustomSpiritual2 { get; set; } = "";
        public string CustomSpiritual2Date { get; set; } = "";

        public string CustomSpiritual3 { get; set; } = "";
        public string CustomSpiritual3Date { get; set; } = "";
        public string CustomSpiritual4 { get; set; } = "";
        public string CustomSpiritual4Text { get; set; } = "";
        public string CustomSpiritual5 { get; set; } = "";
        public string CustomSpiritual5Text { get; set; } = "";
        public string CustomSpiritual6 { get; set; } = "";
        public string CustomSpiritual6Text { get; set; } = "";
        public string CustomSpiritual7 { get; set; } = "";
        public string CustomSpiritual7Date { get; set; } = "";
        public string Anointed { get; set; } = "";
        public string Removed { get; set; } = "";
        public string ElderlyInfirm { get; set; } = "";
        public string Child { get; set; } = "";
        public string RPNumber { get; set; } = "";
        public string Notes { get; set; } = "";
        /// <summary>
        /// DOB and DateOfBirth are two distinct properties, and no date format is enforced on any
        /// date column.
        /// </summary>
        public string DOB { get; set; } = "";
        public string DateOfBirth { get; set; } = "";
        public string DateOfBaptism { get; set; } = "";
        public string DateOfRP { get; set; } = "";
        public string DateOfRemoved { get; set; } = "";
        public string DateOfFirstMonth { get; set; } = "";
    }
}
