namespace JW_Scheduler.Models
{
    public class CheckCongregationIDResponse
    {
        public bool result { get; set; }
        public string errorMessage { get; set; } = "";
    }
}
