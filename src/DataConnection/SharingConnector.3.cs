using Google.Cloud.Firestore;
using JW_Scheduler.DataObjects;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Controls;
using JW_Scheduler.UI_Controls.Credit_Cards;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.UI_Windows.Assignments;
using MicroMvvm;
using System.Net.Http;


namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
    }
}
