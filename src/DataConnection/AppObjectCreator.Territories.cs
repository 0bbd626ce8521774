using JW_Scheduler.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// The territories document of the app ("tO/data"): the territories (assigned or open to self-assignment) as
        /// CreateTerritoryObject makes each of them, with the category code and name ("cC", "cN") and the current assignment
        /// (person "aP", field service group "aG", date "dA"), as one JSON list compressed and encrypted with the congregation's
        /// app key ("d"). The second value lists, one per line, the territories whose object could not be made: the caller
        /// sends the document only when it is empty.
        /// </summary>
        public static (IDictionary<string, object> TerritoriesObject, string DelimitedData) CreateTerritoriesObject(JWSchedulerDataObject JWSchedulerDataObject, List<Territory> territories, bool includeAddresses)
        {
            IDictionary<string, object> territoriesObject = new ExpandoObject();
            List<IDictionary<string, object>> territoryObjects = new List<IDictionary<string, object>>();
            string territoriesNotCreated = "";

            foreach (Territory territory in territories)
            {
                try
                {
                    IDictionary<string, object> territoryObject = CreateTerritoryObject(JWSchedulerDataObject, territory, includeAddresses);
                    territoryObject.Add("cC", JWSchedulerDataObject.GetTerritoryCategoryCode(territory.CategoryID));
                    territoryObject.Add("cN", JWSchedulerDataObject.GetTerritoryCategoryName(territory.CategoryID));

                    DateTime? dateAssigned = JWSchedulerDataObject.GetTerritoryDateAssigned(territory.ID, true);
                    if (dateAssigned != null)
                    {
                        territoryObject.Add("aP", JWSchedulerDataObject.GetTerritoryAssignedPersonID(territory.ID).ToString());
                        territoryObject.Add("aG", JWSchedulerDataObject.GetTerritoryAssignedFieldServiceGroupID(territory.ID).ToString());
                        territoryObject.Add("dA", dateAssigned.Value.ToString("yyyy-MM-dd"));
                    }

                    territoryObjects.Add(territoryObject);
                }
                catch (Exception ex)
                {
                    territoriesNotCreated += JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + ": " + ex.Message + Environment.NewLine;
                }
            }

            territoriesObject.Add("d", CompressEncryptData(JsonConvert.SerializeObject(territoryObjects, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey));

            return (territoriesObject, territoriesNotCreated);
        }
    }
}
