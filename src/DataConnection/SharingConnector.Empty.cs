using Google.Cloud.Firestore;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System.Net.Http;


namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
    }
}
