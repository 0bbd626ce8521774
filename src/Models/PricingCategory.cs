using System.Collections.Generic;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// The licence price categories, each a list of country codes (Congregation.CountryCode), read by RegistrationViewModel:
    /// Category1: full price, the limited financial means option is not offered;
    /// Category2: limited financial means price ProgramConstants.LFM_CATEGORY2_DISCOUNT (25%) off;
    /// Category3: limited financial means price ProgramConstants.LFM_CATEGORY3_DISCOUNT (75%) off;
    /// Category4: limited financial means price ProgramConstants.LFM_CATEGORY4_DISCOUNT (80%) off, enabled by default, two years.
    /// The country lists of the categories are in no file of the project and cannot be worked out from the code, so the
    /// lists are empty: no country is in Category2..Category4, so no limited financial means discount is ever given and
    /// every country pays the full price. The lists are to be filled with the real country codes by the developers.
    /// </summary>
    public static class PricingCategory
    {
        public static readonly List<string> Category1 = new List<string>();

        public static readonly List<string> Category2 = new List<string>();

        public static readonly List<string> Category3 = new List<string>();

        public static readonly List<string> Category4 = new List<string>();
    }
}
