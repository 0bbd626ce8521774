using JW_Scheduler.Models;

using Newtonsoft.Json;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// Calculates the length of the JSON payload that would be sent to an API
        /// for a given Territory object.
        /// 
        /// This method builds the same payload that is used when sending territories:
        /// - Creates the Territory payload object
        /// - Serializes it to a JSON string
        /// - Returns the number of characters in that string
        /// 
        /// Useful for validating whether a Territory exceeds a maximum size limit
        /// before sending it to an API.
        /// </summary>
        /// <param name="territory">The Territory object to measure.</param>
        /// <returns>size in characters.</returns>
        public static int GetTerritoryObjectSize(JWSchedulerDataObject JWSchedulerDataObject, Territory territory)
        {
            // This must match the exact structure used in your actual API call
            var payload = CreateTerritoryObject(JWSchedulerDataObject, territory, true);

            // Same settings as production
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(payload, jsonSettings);

            // Length counts UTF-16 characters, not bytes. An accented letter counts 1 here but can
            // take 2 bytes in UTF-8. Default values are left out by jsonSettings, so zero or
            // default fields add nothing to the size.
            return json.Length;
        }
    }
}
