/*
 * Plain holder for a named location with longitude and latitude kept as strings.
 */
namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public class OpenStreetMapsModel
    {
        public string Name { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
    }
}
