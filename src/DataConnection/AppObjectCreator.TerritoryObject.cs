using JW_Scheduler.Models;
using System.Collections.Generic;
using System.Dynamic;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// The data of one territory as it goes to the app: the territory itself ("t") and, when includeAddresses is set,
        /// its addresses and apartments ("a", the object CreateTerritoryAddressesObject builds for the territory's document).
        /// GetTerritoryObjectSize measures it.
        /// </summary>
        public static IDictionary<string, object> CreateTerritoryObject(JWSchedulerDataObject JWSchedulerDataObject, Territory territory, bool includeAddresses)
        {
            IDictionary<string, object> tObj = new ExpandoObject();
            // The territory model object itself is stored here, not copied into short keys like
            // the addresses.
            tObj.Add("t", territory);

            if (includeAddresses)
            {
                var territoryAddressesObject = CreateTerritoryAddressesObject(JWSchedulerDataObject, territory.ID);
                // A null result (unknown territory or failure) leaves "a" out, so a missing key
                // does not mean the territory has no addresses.
                if (territoryAddressesObject != null)
                {
                    tObj.Add("a", territoryAddressesObject);
                }
            }

            return tObj;
        }
    }
}
