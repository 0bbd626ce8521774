/*
 * Builds the printed number of a territory from its record and its category's code, looking the
 * territory up by ID only when the caller does not pass the record itself.
 */
using System.Linq;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject
    {
        /// <summary>
        /// Territory number with its category code, e.g. "B-12" (GetTerritoryCodeAndName without the category name).
        /// </summary>
        public string GetTerritoryNumber(int territoryID, Territory territory = null)
        {
            if (territory == null)
            {
                territory = Territories.FirstOrDefault(x => x.ID == territoryID);
            }
            if (territory == null)
            {
                return "UNKNOWN";
            }

            // Deleted categories are ignored, so a deleted, missing or blank-coded category gives
            // just the DisplayNumber.
            var territoryCategory = TerritoryCategories.FirstOrDefault(x => x.ID == territory.CategoryID && !x.Deleted);
            if (territoryCategory == null || string.IsNullOrWhiteSpace(territoryCategory.Code))
            {
                return territory.DisplayNumber;
            }

            return territoryCategory.Code + "-" + territory.DisplayNumber;
        }
    }
}
