/*
 * Keeps the app-sharing state of the shared data object. It loads and edits the lists of maps to
 * upload and delete, and runs a tick-counting timer. When the timer finishes, it pushes pending
 * shared data and map deletions through one of two sharing connectors, chosen by a setting. It
 * also exposes bindable send and receive collections, derives hashed keys from the congregation ID
 * and PIN, and rebuilds the summary of items flagged for the app. Each property setter raises
 * change notifications only when the new reference differs from the stored one, so editing a list
 * in place raises nothing.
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

























		/// <summary>
		/// Replaces MapsToUpload with what the file reader returns for the data folder. Any
		/// exception becomes a false result carrying the exception text, so callers must check
		/// Result. If the reader throws, the assignment never runs and MapsToUpload keeps its
		/// previous value.
		/// </summary>
		public (bool Result, string resultMessage) LoadMapsToUpload(bool restoreFromBackup)
		{
			try
			{
				MapsToUpload = FileReader.LoadMapsToUpload(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
				return (true, "");
			}
			catch (Exception ex)
			{
				return (false, "LoadMapsToUpload Error: " + ex);
			}
		}

		/// <summary>
		/// Same pattern as LoadMapsToUpload, for MapsToDelete: failures are returned rather than
		/// thrown, and the old list survives a failed load.
		/// </summary>
		public (bool Result, string resultMessage) LoadMapsToDelete(bool restoreFromBackup)
		{
			try
			{
				MapsToDelete = FileReader.LoadMapsToDelete(ProgramConstants.MY_DATA_FOLDER, restoreFromBackup);
				return (true, "");
			}
			catch (Exception ex)
			{
				return (false, "LoadMapsToDelete Error: " + ex);
			}
		}

		/// <summary>
		/// Duplicate names are ignored entirely. Adding an existing name neither touches the list
		/// nor sets the save flag or restarts the timer.
		/// </summary>
		public void AddMapsToDelete(string mapToDelete)
		{
			if (!MapsToDelete.Any(x => x == mapToDelete))
			{
				// Dispatcher.Invoke runs the add on the UI thread and blocks until it completes.
				// The save flag and timer call below therefore always follow an add that has
				// already happened.
				Application.Current.Dispatcher.Invoke(() =>
				{
					MapsToDelete.Add(mapToDelete);
				});

				_savingMapsToDelete = true;
				StartResetSaveTimer();
			}
		}

		/// <summary>
		/// Unlike AddMapsToDelete, there is no existence check. Removing a name that is not in the
		/// list still sets _savingMapsToDelete and calls StartResetSaveTimer.
		/// </summary>
		public void RemoveMapsToDelete(string mapToDelete)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				MapsToDelete.Remove(mapToDelete);
			});

			_savingMapsToDelete = true;
			StartResetSaveTimer();
		}

		/// <summary>
		/// Each tick increments a counter, and the send happens only on the tick that reaches
		/// SEND_SHARING_DATA_DELAY_SECONDS. For example, with a value of 5 the fifth tick after the
		/// last reset sends. The counter is then zeroed and the timer stopped before any await, so
		/// no further ticks arrive while sending. Only StartSendSharedDataTimer starts the timer
		/// again.
		/// </summary>
		private async void SendSharedDataTimerTick(object sender, EventArgs e)
		{
			_sendSharedDataSeconds++;
			if (_sendSharedDataSeconds >= ProgramConstants.SEND_SHARING_DATA_DELAY_SECONDS)
			{
				_sendSharedDataSeconds = 0;
				_sendCongregationSharingDataTimer.Stop();

				// The setting picks between SharingConnector1, which uses SyncAllSharedData, and
				// SharingConnector, which uses SyncSharedData. Both branches have the same shape:
				// sync first, then deletions, awaited one after the other on the thread pool.
				if (Settings.IsNewSharingServer)
				{
					// If the connector is not Connected, HasSharedDataToSend stays true. The timer
					// is already stopped, though, so the data waits until the next
					// StartSendSharedDataTimer call.
					if (HasSharedDataToSend && SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
					{
						// The flag is cleared before the sync starts. A change made while the sync
						// is running calls StartSendSharedDataTimer, which sets the flag again and
						// schedules another send.
						HasSharedDataToSend = false;

						await Task.Run(() => SharingConnector1.SyncAllSharedData(Congregation.ID, null));
					}

					// Deletions depend only on the connection and a non-empty MapsToDelete, not on
					// HasSharedDataToSend. Queued deletions can therefore go out on a tick that
					// has no data to sync.
					if (SharingConnector1.SharingStatus == SharingStatusTypes.Connected && MapsToDelete.Count > 0)
					{
						await Task.Run(() => SharingConnector1.DeleteMaps());
					}
				}
				else
				{
					if (HasSharedDataToSend && SharingConnector.SharingStatus == SharingStatusTypes.Connected)
					{
						HasSharedDataToSend = false;
						await Task.Run(() => SharingConnector.SyncSharedData(Congregation.ID, null));
					}

					if (SharingConnector.SharingStatus == SharingStatusTypes.Connected && MapsToDelete.Count > 0)
					{
						await Task.Run(() => SharingConnector.DeleteMaps());
					}
				}
			}
		}

		/// <summary>
		/// Acts as a debounce. While the timer runs, each call zeroes the tick counter, so a burst
		/// of changes produces one send a full delay after the last call. For example, with a delay
		/// of 5, a call at tick 3 pushes the send to 5 ticks later.
		/// </summary>
		private void StartSendSharedDataTimer()
		{
			HasSharedDataToSend = true;

			if (_sendCongregationSharingDataTimer.IsEnabled)
			{
				_sendSharedDataSeconds = 0;
			}
			else
			{
				// Starting does not reset the counter. After StopSendDataTimer interrupts a
				// countdown, the next start resumes from the old count.
				_sendCongregationSharingDataTimer.Start();
			}
		}

		/// <summary>
		/// Stops ticking only. HasSharedDataToSend and the tick counter are left as they are.
		/// </summary>
		public void StopSendDataTimer()
		{
			_sendCongregationSharingDataTimer.Stop();
		}

		public AppConnector AppConnector
		{
			get
			{
				return _appConnector;
			}
			set
			{
				if (_appConnector != value)
				{
					_appConnector = value;
					RaisePropertyChanged("AppConnector");
				}
			}
		}

		public ObservableCollection<AppDataToSend> AppDataToSendSummary
		{
			get { return _appDataToSendSummary; }
			// HasAppDataToSend is derived from this collection, so it is notified here as well.
			// Adding or removing items in the existing collection raises neither notification.
			set
			{
				if (_appDataToSendSummary != value)
				{
					_appDataToSendSummary = value;
					RaisePropertyChanged("AppDataToSendSummary");
					RaisePropertyChanged("HasAppDataToSend");
				}
			}
		}

		public bool HasAppDataToSend
		{
			get
			{
				return AppDataToSendSummary.Count > 0;
			}
		}

		public ObservableCollection<AppDataToReceive> AppDataToReceiveList
		{
			get { return _appDataToReceiveList; }
			set
			{
				if (_appDataToReceiveList != value)
				{
					_appDataToReceiveList = value;
					RaisePropertyChanged("AppDataToReceiveList");
					RaisePropertyChanged("HasAppDataToReceive");
				}
			}
		}

		/// <summary>
		/// Recomputed on each get, returning one entry per Type: the first in list order. For
		/// example, types A, A, B yield the first A and the B. No change notification is raised for
		/// it in this code.
		/// </summary>
		public List<AppDataToReceive> AppDataToReceiveSummary
		{
			get => AppDataToReceiveList.GroupBy(p => p.Type).Select(g => g.FirstOrDefault()).ToList();
		}

		public bool HasAppDataToReceive
		{
			get
			{
				return AppDataToReceiveList.Count() > 0;
			}
		}

		public AppDataToReceiveTypes SelectedAppDataToReceiveType
		{
			get { return _selectedAppDataToReceiveType; }
			// A type change also notifies the filtered list and marks every item of the new type
			// as selected. Items of the previously selected type keep their IsSelected values.
			set
			{
				if (_selectedAppDataToReceiveType != value)
				{
					_selectedAppDataToReceiveType = value;
					RaisePropertyChanged("SelectedAppDataToReceiveType");
					RaisePropertyChanged("AppDataToReceiveListSelectedTypeList");
					SetSelectedAppDataToReceiveIsSelected();
				}
			}
		}

		public List<AppDataToReceive> AppDataToReceiveListSelectedTypeList
		{
			// Builds a new filtered list on each get, so bindings must be refreshed through the
			// notification raised by SelectedAppDataToReceiveType.
			get => AppDataToReceiveList.Where(x => x.Type == SelectedAppDataToReceiveType).ToList();
		}

		/// <summary>
		/// This and the following Received properties replace whole lists and notify only on
		/// reference change. Any code that edits one of these lists in place must raise its
		/// notification itself.
		/// </summary>
		public List<MeetingAttendanceRecord> ReceivedMidweekMeetingAttendance
		{
			get { return _receivedMidweekMeetingAttendance; }
			set
			{
				if (_receivedMidweekMeetingAttendance != value)
				{
					_receivedMidweekMeetingAttendance = value;
					RaisePropertyChanged("ReceivedMidweekMeetingAttendance");
				}
			}
		}

		public List<MeetingAttendanceRecord> ReceivedWeekendMeetingAttendance
		{
			get { return _receivedWeekendMeetingAttendance; }
			set
			{
				if (_receivedWeekendMeetingAttendance != value)
				{
					_receivedWeekendMeetingAttendance = value;
					RaisePropertyChanged("ReceivedWeekendMeetingAttendance");
				}
			}
		}

		public List<Territory> ReceivedTerritories
		{
			get { return _receivedTerritories; }
			set
			{
				if (_receivedTerritories != value)
				{
					_receivedTerritories = value;
					RaisePropertyChanged("ReceivedTerritories");
				}
			}
		}

		public List<PublisherReport> ReceivedPublisherReports
		{
			get { return _receivedPublisherReports; }
			set
			{
				if (_receivedPublisherReports != value)
				{
					_receivedPublisherReports = value;
					RaisePropertyChanged("ReceivedPublisherReports");
				}
			}
		}

		public List<ContactInformation> ReceivedPersonInformation
		{
			get { return _receivedPersonInformation; }
			set
			{
				if (_receivedPersonInformation != value)
				{
					_receivedPersonInformation = value;
					RaisePropertyChanged("ReceivedPersonInformation");
				}
			}
		}

		public List<EmergencyContact> ReceivedEmergencyContacts
		{
			get { return _receivedEmergencyContacts; }
			set
			{
				if (_receivedEmergencyContacts != value)
				{
					_receivedEmergencyContacts = value;
					RaisePropertyChanged("ReceivedEmergencyContacts");
				}
			}
		}

		public List<UnavailablePeriod> ReceivedAwayPeriods
		{
			get { return _receivedAwayPeriods; }
			set
			{
				if (_receivedAwayPeriods != value)
				{
					_receivedAwayPeriods = value;
					RaisePropertyChanged("ReceivedAwayPeriods");
				}
			}
		}

		public List<TerritoryRequest> ReceivedTerritoryRequests
		{
			get { return _receivedTerritoryRequests; }
			set
			{
				if (_receivedTerritoryRequests != value)
				{
					_receivedTerritoryRequests = value;
					RaisePropertyChanged("ReceivedTerritoryRequests");
				}
			}
		}

		public List<LiteratureRequest> ReceivedLiteratureRequests
		{
			get { return _receivedLiteratureRequests; }
			set
			{
				if (_receivedLiteratureRequests != value)
				{
					_receivedLiteratureRequests = value;
					RaisePropertyChanged("ReceivedLiteratureRequests");
				}
			}
		}

		public List<HospitalityRequest> ReceivedHospitalityRequests
		{
			get { return _receivedHospitalityRequests; }
			set
			{
				if (_receivedHospitalityRequests != value)
				{
					_receivedHospitalityRequests = value;
					RaisePropertyChanged("ReceivedHospitalityRequests");
				}
			}
		}

		public List<TerritoryAddress> ReceivedNewAddresses
		{
			get { return _receivedNewAddresses; }
			set
			{
				if (_receivedNewAddresses != value)
				{
					_receivedNewAddresses = value;
					RaisePropertyChanged("ReceivedNewAddresses");
				}
			}
		}

		public List<TerritoryAddressApartment> ReceivedNewApartments
		{
			get { return _receivedNewApartments; }
			set
			{
				if (_receivedNewApartments != value)
				{
					_receivedNewApartments = value;
					RaisePropertyChanged("ReceivedNewApartments");
				}
			}
		}

		public List<TerritoryAddress> ReceivedTerritoryAddressNotes
		{
			get { return _receivedTerritoryAddressNotes; }
			set
			{
				if (_receivedTerritoryAddressNotes != value)
				{
					_receivedTerritoryAddressNotes = value;
					RaisePropertyChanged("ReceivedTerritoryAddressNotes");
				}
			}
		}

		public List<TerritoryAddressApartment> ReceivedTerritoryAddressApartmentNotes
		{
			get { return _receivedTerritoryAddressApartmentNotes; }
			set
			{
				if (_receivedTerritoryAddressApartmentNotes != value)
				{
					_receivedTerritoryAddressApartmentNotes = value;
					RaisePropertyChanged("ReceivedTerritoryAddressApartmentNotes");
				}
			}
		}

		/// <summary>
		/// The key is the SHA-256 hash of the concatenated hashes of the congregation ID and the
		/// PIN. It is recomputed on every access, so changing either value changes the key
		/// immediately.
		/// </summary>
		public string AppCongregationDataKey => HelperMethods.GetStringSha256Hash(HelperMethods.GetStringSha256Hash(Congregation.ID) +
														HelperMethods.GetStringSha256Hash(Settings.CongregationPIN));

		/// <summary>
		/// Appends a third hash, of personID, before the outer hash, which gives each person a key
		/// distinct from the congregation key and from one another.
		/// </summary>
		public string AppPersonDataKey(string personID) => HelperMethods.GetStringSha256Hash(HelperMethods.GetStringSha256Hash(Congregation.ID) +
														HelperMethods.GetStringSha256Hash(Settings.CongregationPIN) +
														HelperMethods.GetStringSha256Hash(personID));

		public (bool Result, string resultMessage) LoadNWPublisherAppConnection()
		{
			// The server list is filled, its display names are set to the localized region names
			// for IDs 1 to 5, and it is announced before the connector is built. Only the
			// AppConnector construction is inside the try.
			AppServers = Config.APP_SERVERS.ToList();

			AppServers.Where(x => x.ID == 1).FirstOrDefault().DisplayName = ProgramUI.NorthAmerica;
			AppServers.Where(x => x.ID == 2).FirstOrDefault().DisplayName = ProgramUI.SouthAmerica;
			AppServers.Where(x => x.ID == 3).FirstOrDefault().DisplayName = ProgramUI.Europe;
			AppServers.Where(x => x.ID == 4).FirstOrDefault().DisplayName = ProgramUI.AsiaPacific;
			AppServers.Where(x => x.ID == 5).FirstOrDefault().DisplayName = ProgramUI.Africa;
			RaisePropertyChanged("AppServers");

			try
			{
				// The connector receives this data object. A constructor failure leaves
				// AppConnector unchanged and is reported through the false result.
				AppConnector = new AppConnector(this);
				return (true, "");
			}
			catch (Exception ex)
			{
				return (false, "LoadNWPublisherAppConnection Error: " + ex);
			}
		}

		private void SetSelectedAppDataToReceiveIsSelected()
		{
			// The foreach walks a fresh filtered list, but the items in it are the ones held in
			// AppDataToReceiveList. Setting IsSelected therefore marks the stored entries.
			foreach (var appDataToReceive in AppDataToReceiveListSelectedTypeList)
			{
				appDataToReceive.IsSelected = true;
			}
		}

		/// <summary>
		/// Builds a new collection in a fixed category order, adding a category only when something
		/// is flagged for the app. Every entry starts selected. Whole-object flags (Congregation,
		/// Publishers, PublicWitnessingSchedule) use a Count of 1, and the other categories count
		/// their flagged items.
		/// </summary>
		public void CreateAppDataToSendSummary()
		{
			var appDataToSendSummary = new ObservableCollection<AppDataToSend>();

			if (Congregation.SendToApp)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.Congregation,
					Count = 1,
					IsSelected = true
				});
			}

			// Announcements and documents share one entry. For example, 2 flagged announcements
			// and 3 flagged documents give Count 5, and the entry is omitted only when both are
			// zero.
			var informationBoardCount = CongregationAnnouncements.Count(x => x.SendToApp) + CongregationDocuments.Count(x => x.SendToApp);
			if (informationBoardCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.InformationBoard,
					Count = informationBoardCount,
					IsSelected = true
				});
			}

			var congregationEventCount = CongregationEvents.Count(x => x.SendToApp);
			if (congregationEventCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.CongregationEvent,
					Count = congregationEventCount,
					IsSelected = true
				});
			}

			var personCount = Persons.Count(x => x.SendToApp);
			if (personCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.Person,
					Count = personCount,
					IsSelected = true
				});
			}

			if (PublishersSendToApp)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.Publishers,
					Count = 1,
					IsSelected = true
				});
			}

			var clmAssignmentCount = CLMAssignments.Count(x => x.SendToApp);
			if (clmAssignmentCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.CLMAssignment,
					Count = clmAssignmentCount,
					IsSelected = true
				});
			}

			var assignmentCount = Assignments.Count(x => x.SendToApp);
			if (assignmentCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.Assignment,
					Count = assignmentCount,
					IsSelected = true
				});
			}

			// Each meeting-schedule category needs flagged dates and at least one of the listed
			// Edit access rights. Without the access, the category is left out even when dates
			// exist, and its Count is the number of dates.
			if (MidweekMeetingScheduleAssignmentsSendToAppDates.Count > 0)
			{
				if (UserAccess.ScheduleLifeAndMinistryMeetingAccess == ViewAccessTypes.Edit ||
						UserAccess.ScheduleLocalNeedsAccess == ViewAccessTypes.Edit ||
						UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit)
				{
					appDataToSendSummary.Add(new AppDataToSend
					{
						Type = AppDataToSendTypes.MidweekMeetingScheduleAssignments,
						Count = MidweekMeetingScheduleAssignmentsSendToAppDates.Count,
						IsSelected = true
					});
				}
			}

			if (MidweekMeetingScheduleDutiesSendToAppDates.Count > 0)
			{
				if (UserAccess.ScheduleDutiesAccess == ViewAccessTypes.Edit ||
						UserAccess.ScheduleCleaningAccess == ViewAccessTypes.Edit ||
						UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit)
				{
					appDataToSendSummary.Add(new AppDataToSend
					{
						Type = AppDataToSendTypes.MidweekMeetingScheduleDuties,
						Count = MidweekMeetingScheduleDutiesSendToAppDates.Count,
						IsSelected = true
					});
				}
			}

			if (WeekendMeetingScheduleAssignmentsSendToAppDates.Count > 0)
			{
				if (UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit ||
						UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit)
				{
					appDataToSendSummary.Add(new AppDataToSend
					{
						Type = AppDataToSendTypes.WeekendMeetingScheduleAssignments,
						Count = WeekendMeetingScheduleAssignmentsSendToAppDates.Count,
						IsSelected = true
					});
				}
			}

			if (WeekendMeetingScheduleDutiesSendToAppDates.Count > 0)
			{
				if (UserAccess.ScheduleDutiesAccess == ViewAccessTypes.Edit ||
						UserAccess.ScheduleCleaningAccess == ViewAccessTypes.Edit ||
						UserAccess.CongregationEventsAccess == ViewAccessTypes.Edit)
				{
					appDataToSendSummary.Add(new AppDataToSend
					{
						Type = AppDataToSendTypes.WeekendMeetingScheduleDuties,
						Count = WeekendMeetingScheduleDutiesSendToAppDates.Count,
						IsSelected = true
					});
				}
			}

			var fieldServiceScheduleCount = FieldServiceSchedules.Count(x => x.SendToApp);
			if (fieldServiceScheduleCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.FieldServiceSchedule,
					Count = fieldServiceScheduleCount,
					IsSelected = true
				});
			}

			if (PublicWitnessingScheduleSendToApp)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.PublicWitnessingSchedule,
					Count = 1,
					IsSelected = true
				});
			}

			var publicWitnessingReservationCount = PublicWitnessingReservations.Count(x => x.SendToApp);
			if (publicWitnessingReservationCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.PublicWitnessingReservation,
					Count = publicWitnessingReservationCount,
					IsSelected = true
				});
			}

			// Flagged duties are split by AssignTo, so each duty lands in exactly one of the two
			// entries. For example, 4 flagged duties with one assigned to the congregation give
			// Duty 3 and CongregationDuty 1.
			var dutyCount = Duties.Count(x => x.SendToApp && x.AssignTo != ScheduleAssignToTypes.Congregation);
			if (dutyCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.Duty,
					Count = dutyCount,
					IsSelected = true
				});
			}

			var congregationDutyCount = Duties.Count(x => x.SendToApp && x.AssignTo == ScheduleAssignToTypes.Congregation);
			if (congregationDutyCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.CongregationDuty,
					Count = congregationDutyCount,
					IsSelected = true
				});
			}

			var territoryCount = Territories.Count(x => x.SendToApp);
			if (territoryCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.Territory,
					Count = territoryCount,
					IsSelected = true
				});
			}

			// Addresses and apartments share the TerritoryAddress entry, and the counts of both
			// collections are added together.
			var territoryAddressCount = TerritoryAddresses.Count(x => x.SendToApp) +
				TerritoryAddressApartments.Count(x => x.SendToApp);
			if (territoryAddressCount > 0)
			{
				appDataToSendSummary.Add(new AppDataToSend
				{
					Type = AppDataToSendTypes.TerritoryAddress,
					Count = territoryAddressCount,
					IsSelected = true
				});
			}

			// The summary is built on the calling thread and only the assignment is marshalled to
			// the UI thread. A freshly created collection always differs from the stored one, so
			// the setter always notifies.
			Application.Current.Dispatcher.Invoke(() =>
			{
				AppDataToSendSummary = appDataToSendSummary;
			});

			RaisePropertyChanged("HasAppDataToSend");
		}
	}
}
