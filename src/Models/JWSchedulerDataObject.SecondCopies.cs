/*
 * Declares further state of the central data object. It holds the connector and selection for data
 * exchanged with the app, collections of records received from the app, and auto-properties for
 * the configuration, settings, congregation, record collections and the lists of maps to upload or
 * delete.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.Identity.Client;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace JW_Scheduler.Models
{
	public partial class JWSchedulerDataObject : ObservableObject
	{
		public readonly FileReader FileReader;
		private readonly DispatcherTimer _sendCongregationSharingDataTimer;
		private int _sendSharedDataSeconds;
		private bool _savingMapsToDelete;
		private AppConnector _appConnector;
		private AppDataToReceiveTypes _selectedAppDataToReceiveType;
		/// <summary>
		/// ObservableCollection raises CollectionChanged on each add and remove, so views bound to
		/// these two collections follow their contents. The List fields below raise no such event.
		/// </summary>
		private ObservableCollection<AppDataToSend> _appDataToSendSummary;
		private ObservableCollection<AppDataToReceive> _appDataToReceiveList;
		private List<MeetingAttendanceRecord> _receivedMidweekMeetingAttendance;
		private List<MeetingAttendanceRecord> _receivedWeekendMeetingAttendance;
		private List<Territory> _receivedTerritories;
		private List<PublisherReport> _receivedPublisherReports;
		private List<ContactInformation> _receivedPersonInformation;
		private List<EmergencyContact> _receivedEmergencyContacts;
		private List<UnavailablePeriod> _receivedAwayPeriods;
		private List<TerritoryRequest> _receivedTerritoryRequests;
		private List<LiteratureRequest> _receivedLiteratureRequests;
		/// <summary>
		/// Holds HospitalityRequest records, each keeping the app's AppImportID along with the
		/// person and the weekend date offered.
		/// </summary>
		private List<HospitalityRequest> _receivedHospitalityRequests;
		private List<TerritoryAddress> _receivedNewAddresses;
		private List<TerritoryAddressApartment> _receivedNewApartments;
		private List<TerritoryAddress> _receivedTerritoryAddressNotes;
		private List<TerritoryAddressApartment> _receivedTerritoryAddressApartmentNotes;
		public bool HasSharedDataToSend { get; set; }
		public bool PublishersSendToApp { get; set; }
		public bool PublicWitnessingScheduleSendToApp { get; set; }
		/// <summary>
		/// Config may be null: the geocoding key getters read it with ?. and return an empty string
		/// when it, or its key list, is null or empty.
		/// </summary>
		public Config Config { get; set; }
		/// <summary>
		/// ShouldChangeCongregationSharingPassword reads Settings.AuthenticationKey and
		/// Congregation.ID without null checks, so both must be set before it is read.
		/// GenerateUniqueCongregationID reads Congregation?.ID instead.
		/// </summary>
		public Settings Settings { get; set; }
		public Congregation Congregation { get; set; }
		public ObservableCollection<Person> Persons { get; set; }
		public ObservableCollection<CLMAssignment> CLMAssignments { get; set; }
		public ObservableCollection<Assignment> Assignments { get; set; }
		public ObservableCollection<Duty> Duties { get; set; }
		public List<FieldServiceSchedule> FieldServiceSchedules { get; set; }
		public ObservableCollection<PublicWitnessingReservation> PublicWitnessingReservations { get; set; }
		public ObservableCollection<TerritoryAddressApartment> TerritoryAddressApartments { get; set; }
		public ProgramUI ProgramUI { get; set; }
		public UserAccess UserAccess { get; set; }
		public SharingConnector SharingConnector { get; set; }
		public SharingConnector1 SharingConnector1 { get; set; }
		public List<Territory> MapsToUpload { get; set; }
		public List<string> MapsToDelete { get; set; }
	}
}
