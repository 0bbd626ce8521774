/*
 * Plain holder for one server choice: display label, server name, API and cloud-functions strings.
 */
namespace JW_Scheduler.Models
{
    public class AppServer
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string ServerName { get; set; }
        public string API { get; set; }
        public string CloudFunctions { get; set; }
    }
}
