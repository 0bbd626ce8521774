using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject
    {
        #region Territories (report printers)

        /// <summary>
        /// Address status names in the congregation language (for printed reports), indexed by TerritoryAddressStatusTypes
        /// (the Status of an address or apartment), as TerritoryAddressStatusTypes is in the program language.
        /// </summary>
        public List<string> TerritoryAddressStatusTypesCongregationLanguage
        {
            // The list is indexed by each status's numeric value, not its position in the enum, so
            // callers can index it with (int)status.
            get
            {
                var statusTypes = new List<string>();
                // Enum.GetValues returns the members sorted by value, and the padding below relies
                // on that order.
                foreach (UI_Objects.Enums.TerritoryAddressStatusTypes statusType in Enum.GetValues(typeof(UI_Objects.Enums.TerritoryAddressStatusTypes)))
                {
                    // Fills any gap in the numbering with "" so each name lands at its value's
                    // index, e.g. members 0, 1 and 4 give the name for 0, the name for 1, "", "",
                    // then the name for 4. Values must be non-negative and distinct for this to
                    // stay aligned.
                    while (statusTypes.Count < (int)statusType)
                    {
                        statusTypes.Add("");
                    }

                    switch (statusType)
                    {
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.NotHome: statusTypes.Add(CongregationLanguageUI.NotHome); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Available: statusTypes.Add(CongregationLanguageUI.Available); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.DoNotCall: statusTypes.Add(CongregationLanguageUI.DoNotCall); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Custom1: statusTypes.Add(CongregationApp.AppTerritoryMapCustom1ButtonText); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Custom2: statusTypes.Add(CongregationApp.AppTerritoryMapCustom2ButtonText); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Custom3: statusTypes.Add(CongregationApp.AppTerritoryMapCustom3ButtonText); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Home: statusTypes.Add(CongregationLanguageUI.Home); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.NewFromPublisher: statusTypes.Add(CongregationLanguageUI.NewFromPublisher); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Completed: statusTypes.Add(CongregationLanguageUI.Completed); break;
                        case UI_Objects.Enums.TerritoryAddressStatusTypes.Uncompleted: statusTypes.Add(CongregationLanguageUI.NotCompleted); break;
                        // A member without a case here falls back to its enum name, untranslated.
                        default: statusTypes.Add(statusType.ToString()); break;
                    }
                }
                return statusTypes;
            }
        }

        /// <summary>
        /// The address status names with "All" in front: index 0 is every status, index n is status n - 1 (as the territory
        /// cards report picks the addresses to list).
        /// </summary>
        public List<string> TerritoryAddressStatusTypesWithAll => TerritoryAddressStatusTypes.Prepend(ProgramUI.All).ToList();

        /// <summary>
        /// The category's display name ("Code - Name", or whichever of the two it has); "" when there is no such category.
        /// </summary>
        public string GetTerritoryCategoryDisplayName(int id)
        {
            // Unlike GetTerritoryNumber, a missing category gives "" rather than "UNKNOWN".
            var territoryCategory = TerritoryCategoriesList.FirstOrDefault(x => x.ID == id);
            if (territoryCategory != null)
            {
                return territoryCategory.DisplayName;
            }
            return "";
        }

        #endregion
    }
}
