using JW_Scheduler.Helpers;
using MicroMvvm;
using Newtonsoft.Json;
using System.Windows;

namespace JW_Scheduler.Models
{
    public class Region
    {
        public string RegionCode { get; set; }

        public string CountryCode { get; set; }

        public string Name { get; set; }
    }

    public class SharingRegion
    {
        public int ID { get; set; }

        public string DisplayName { get; set; }

        public string ServerName { get; set; }

        public string API { get; set; }

        public string CloudFunction { get; set; }
    }
}
