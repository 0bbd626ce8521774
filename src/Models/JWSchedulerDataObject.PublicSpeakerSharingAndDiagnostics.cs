/*
 * Keeps the program's model in step with the companion app, public speaker sharing, backups,
 * diagnostics, feedback and saving. ClearAppDataToSend resets pending-send flags or date sets for
 * one category or for all of them, and then rebuilds the send summary. The received-data list is
 * changed through the application dispatcher, and property change notifications are raised after
 * each change. Two timers debounce work: each tick increments a counter, and any new request
 * resets that counter. Public speaker sharing data is sent once the counter reaches its delay, and
 * data is saved through SaveNow the same way. The counters and flags such as
 * HasPublicSpeakerSharingDataToSend and _savingEmailLog are shared between the methods that start
 * the timers and the tick handlers.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using JW_Scheduler.UI_Objects;
using System.Threading.Tasks;

namespace JW_Scheduler.Models
{
	public partial class JWSchedulerDataObject : ObservableObject
	{
		//Clears AppDataToSend
		public void ClearAppDataToSend(AppDataToSendTypes appDataToSendType)
		{
			// Each block tests its own category or All, so passing All clears every category below
			// in a single call.
			if (appDataToSendType == AppDataToSendTypes.Congregation || appDataToSendType == AppDataToSendTypes.All) Congregation.SendToApp = false;
			if (appDataToSendType == AppDataToSendTypes.InformationBoard || appDataToSendType == AppDataToSendTypes.All)
			{
				// The matches are copied to a list first, so the loop works over a fixed set while
				// it turns off the very flag the filter tests.
				foreach (CongregationAnnouncement announcement in CongregationAnnouncements.Where(x => x.SendToApp).ToList())
				{
					announcement.SendToApp = false;
					// Announcements and documents also carry a notification flag, and it is reset
					// together with the send flag.
					announcement.SendNotification = false;
				}

				foreach (CongregationDocument document in CongregationDocuments.Where(x => x.SendToApp).ToList())
				{
					document.SendToApp = false;
					document.SendNotification = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.CongregationEvent || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (CongregationEvent congregationEvent in CongregationEvents.Where(x => x.SendToApp).ToList())
				{
					congregationEvent.SendToApp = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.Person || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (Person person in Persons.Where(x => x.SendToApp)) {
					person.SendToApp = false;
                }
			}

			// Publishers have one flag for the whole set rather than a flag on each item.
			if (appDataToSendType == AppDataToSendTypes.Publishers || appDataToSendType == AppDataToSendTypes.All) PublishersSendToApp = false;

			if (appDataToSendType == AppDataToSendTypes.CLMAssignment || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (CLMAssignment assignment in CLMAssignments.Where(x => x.SendToApp).ToList())
				{
					assignment.SendToApp = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.Assignment || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (Assignment assignment in Assignments.Where(x => x.SendToApp).ToList())
				{
					assignment.SendToApp = false;
				}
			}

			// The four meeting schedule categories keep their pending sends as collections of
			// dates, so clearing a collection drops every pending date for that schedule.
			if (appDataToSendType == AppDataToSendTypes.MidweekMeetingScheduleAssignments || appDataToSendType == AppDataToSendTypes.All) MidweekMeetingScheduleAssignmentsSendToAppDates.Clear();
			if (appDataToSendType == AppDataToSendTypes.MidweekMeetingScheduleDuties || appDataToSendType == AppDataToSendTypes.All) MidweekMeetingScheduleDutiesSendToAppDates.Clear();
			if (appDataToSendType == AppDataToSendTypes.WeekendMeetingScheduleAssignments || appDataToSendType == AppDataToSendTypes.All) WeekendMeetingScheduleAssignmentsSendToAppDates.Clear();
			if (appDataToSendType == AppDataToSendTypes.WeekendMeetingScheduleDuties || appDataToSendType == AppDataToSendTypes.All) WeekendMeetingScheduleDutiesSendToAppDates.Clear();

			if (appDataToSendType == AppDataToSendTypes.FieldServiceSchedule || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (FieldServiceSchedule fieldServiceSchedule in FieldServiceSchedules.Where(x => x.SendToApp).ToList())
				{
					fieldServiceSchedule.SendToApp = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.PublicWitnessingSchedule || appDataToSendType == AppDataToSendTypes.All) PublicWitnessingScheduleSendToApp = false;

			if (appDataToSendType == AppDataToSendTypes.PublicWitnessingReservation || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (PublicWitnessingReservation publicWitnessingReservation in PublicWitnessingReservations.Where(x => x.SendToApp).ToList())
				{
					publicWitnessingReservation.SendToApp = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.Duty || appDataToSendType == AppDataToSendTypes.All)
			{
				// Duties are split by AssignTo. Duty clears only duties not assigned to the
				// congregation, and CongregationDuty clears only those that are. With All, both
				// blocks run and every flagged duty ends up cleared.
				foreach (Duty duty in Duties.Where(x => x.SendToApp && x.AssignTo != ScheduleAssignToTypes.Congregation).ToList())
				{
					duty.SendToApp = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.CongregationDuty || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (Duty duty in Duties.Where(x => x.SendToApp && x.AssignTo == ScheduleAssignToTypes.Congregation).ToList())
				{
					duty.SendToApp = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.Territory || appDataToSendType == AppDataToSendTypes.All)
			{
				foreach (Territory territory in Territories.Where(x => x.SendToApp).ToList())
				{
					territory.SendToApp = false;
				}
			}

			if (appDataToSendType == AppDataToSendTypes.TerritoryAddress || appDataToSendType == AppDataToSendTypes.All)
			{
				// The TerritoryAddress category covers both addresses and their apartments.
				foreach (TerritoryAddress territoryAddress in TerritoryAddresses.Where(x => x.SendToApp).ToList())
				{
					territoryAddress.SendToApp = false;
				}

				foreach (TerritoryAddressApartment territoryAddressApartment in TerritoryAddressApartments.Where(x => x.SendToApp).ToList())
				{
					territoryAddressApartment.SendToApp = false;
				}
			}

			// The summary is rebuilt after every call, even when no item matched the chosen
			// category.
			CreateAppDataToSendSummary();
		}

		//Adds AppDataToReceive to the list
		public void AddAppDataToReceive(AppDataToReceive appDataToReceive)
		{
			// Dispatcher.Invoke runs the add synchronously on the UI thread, so a caller on a
			// background thread can use this method. The notifications below are raised only after
			// the add has finished.
			Application.Current.Dispatcher.Invoke(new Action(() => AppDataToReceiveList.Add(appDataToReceive)));
			// The summary and HasAppDataToReceive names are raised along with the list so that
			// bindings on them read the values again.
			RaisePropertyChanged("AppDataToReceiveList");
			RaisePropertyChanged("AppDataToReceiveSummary");
			RaisePropertyChanged("HasAppDataToReceive");
		}

		//Removes AppDataToReceive from the list
		public void RemoveAppDataToReceive(AppDataToReceive appDataToReceive)
		{
			Application.Current.Dispatcher.Invoke(new Action(() => AppDataToReceiveList.Remove(appDataToReceive)));
			RaisePropertyChanged("AppDataToReceiveList");
			RaisePropertyChanged("AppDataToReceiveSummary");
			RaisePropertyChanged("HasAppDataToReceive");
		}

		//Clears AppDataToReceive list
		public void ClearAppDataToReceive()
		{
			// Only the list is cleared through the dispatcher. The Received collections below are
			// cleared on the calling thread.
			Application.Current.Dispatcher.Invoke(new Action(() => AppDataToReceiveList.Clear()));

			ReceivedMidweekMeetingAttendance.Clear();
			ReceivedWeekendMeetingAttendance.Clear();
			ReceivedTerritories.Clear();
			ReceivedPublisherReports.Clear();
			ReceivedPersonInformation.Clear();
			ReceivedEmergencyContacts.Clear();
			ReceivedAwayPeriods.Clear();
			ReceivedLiteratureRequests.Clear();
			ReceivedHospitalityRequests.Clear();
			ReceivedTerritoryRequests.Clear();

			RaisePropertyChanged("AppDataToReceiveList");
			RaisePropertyChanged("AppDataToReceiveSummary");
			RaisePropertyChanged("HasAppDataToReceive");
		}

		//Log text for app notifications
		public string AppNotificationsLog
		{
			get => _appNotificationsLog;
			set
			{
				// Setting an equal value returns early and raises no notification, and the other
				// setters in this class follow the same pattern.
				if (_appNotificationsLog == value) return;
				_appNotificationsLog = value;
				RaisePropertyChanged("AppNotificationsLog");
			}
		}

		//Gets my name
		public string GetMyLogName()
		{
			// Looks up the person whose ID matches Settings.SharedPersonID and returns an empty
			// string when no such person is found.
			Person me = PersonsListHere.FirstOrDefault(x => x.PersonID == Settings.SharedPersonID);
			return me != null ? me.FirstName : "";
		}


		// Public Speaker Sharing
		public PublicSpeakerSharingConnector PublicSpeakerSharingConnector
		{
			get => _publicSpeakerSharingConnector;
			set
			{
				if (_publicSpeakerSharingConnector == value) return;
				_publicSpeakerSharingConnector = value;
				RaisePropertyChanged("PublicSpeakerSharingConnector");
			}
		}
		/// <summary>
		/// True only when the user has edit access to public talk scheduling and at least one
		/// warning flag is set. Both warning setters raise this name, so it refreshes whenever
		/// either flag changes.
		/// </summary>
		public bool ShowAnyPublicSpeakerSharingWarning => UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit && (ShowPublicSpeakerSharingRequestsWarning || ShowPublicSpeakerSharingCongregationsWarning);
		public bool ShowPublicSpeakerSharingRequestsWarning
		{
			get => _showPublicSpeakerSharingRequestsWarning;
			set
			{
				if (_showPublicSpeakerSharingRequestsWarning == value) return;
				_showPublicSpeakerSharingRequestsWarning = value;
				RaisePropertyChanged("ShowPublicSpeakerSharingRequestsWarning");
				RaisePropertyChanged("ShowAnyPublicSpeakerSharingWarning");
			}
		}

		public bool ShowPublicSpeakerSharingCongregationsWarning
		{
			get => _showPublicSpeakerSharingCongregationsWarning;
			set
			{
				if (_showPublicSpeakerSharingCongregationsWarning == value) return;
				_showPublicSpeakerSharingCongregationsWarning = value;
				RaisePropertyChanged("ShowPublicSpeakerSharingCongregationsWarning");
				RaisePropertyChanged("ShowAnyPublicSpeakerSharingWarning");
			}
		}

		public void SetShowPublicSpeakerSharingWarnings()
		{
			// Only the requests warning is recomputed here, from whether any request needs action.
			// The congregations warning is left as it is.
			ShowPublicSpeakerSharingRequestsWarning = PublicSpeakerRequestsList.Any(x=>x.ActionRequired);
		}

		public (bool, string) LoadPublicSpeakerSharingConnection()
		{
			try
			{
				// A constructor failure is returned as (false, message) instead of being thrown.
				// Concatenating ex uses its ToString, which includes the exception type and the
				// stack trace.
				PublicSpeakerSharingConnector = new PublicSpeakerSharingConnector(this);
				return (true, "");
			}
			catch (Exception ex)
			{
				return (false, "LoadPublicSpeakerSharingConnection Error: " + ex);
			}
		}

		/// <summary>
		/// Each tick adds one to the counter. When the counter reaches the delay, it is reset and
		/// the timer stops. The send runs on the thread pool only if data is still pending. The
		/// flag is cleared before sending, so a change made during the send starts a new wait.
		/// </summary>
		private async void SendPublicSpeakerSharingDataTimerTick(object sender, EventArgs e)
		{
			_sendPublicSpeakerSharingDataSeconds++;
			if (_sendPublicSpeakerSharingDataSeconds >= ProgramConstants.SEND_SHARING_DATA_DELAY_SECONDS)
			{
				_sendPublicSpeakerSharingDataSeconds = 0;
				_sendPublicSpeakerSharingDataTimer.Stop();
				if (HasPublicSpeakerSharingDataToSend)
				{
					HasPublicSpeakerSharingDataToSend = false;
					await Task.Run(() => PublicSpeakerSharingConnector.SendPublicSpeakerSharingDataToSelectedCircuit(false));
				}
			}
		}
		/// <summary>
		/// Debounces sending. The first call starts the timer, and a call while it runs resets the
		/// count. For example, if the delay were 5, a change at tick 3 puts the counter back to 0,
		/// so the send happens 5 ticks after the last change.
		/// </summary>
		private void StartSendPublicSpeakerSharingDataTimer()
		{
			HasPublicSpeakerSharingDataToSend = true;
			if (!_sendPublicSpeakerSharingDataTimer.IsEnabled) _sendPublicSpeakerSharingDataTimer.Start();
			else _sendPublicSpeakerSharingDataSeconds = 0;
		}
		public void StopSendPublicSpeakerSharingDataTimer()
		{
			// Only the timer is stopped. The counter and the pending flag are kept, so a later
			// start resumes counting from the stored value.
			_sendPublicSpeakerSharingDataTimer.Stop();
		}

		// Automatic Backups
		public List<AutomaticBackup> AutomaticBackups
		{
			get => _automaticBackups;
			set
			{
				if (_automaticBackups == value) return;
				_automaticBackups = value;
				RaisePropertyChanged("AutomaticBackups");
			}
		}
		public void LoadAutomaticBackups()
		{
			try
			{
				// On success, the loaded list replaces the current one. On failure, the list is
				// left unchanged and a modal error dialog, owned by the main window, is shown on
				// the UI thread.
				AutomaticBackups = FileReader.LoadAutomaticBackups();
			} 
			catch (Exception ex)
			{
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					new CustomErrorCrashView("LoadAutomaticBackups() - " + ex) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
				}));
			}
		}

		// Diagnostic Data
		public DiagnosticsReport DiagnosticsReport
		{
			get => _diagnosticsReport;
			set
			{
				if (_diagnosticsReport == value) return;
				_diagnosticsReport = value;
				RaisePropertyChanged("DiagnosticsReport");
			}
		}
		public DiagnosticsConnector DiagnosticsSender
		{
			get => _diagnosticsReportSender;
			set
			{
				if (_diagnosticsReportSender == value) return;
				_diagnosticsReportSender = value;
				RaisePropertyChanged("DiagnosticsSender");
			}
		}
		private (bool, string) LoadDiagnosticsConnection()
		{
			try
			{
				DiagnosticsSender = new DiagnosticsConnector(this);
				// The connection call is not awaited here, so (true, "") is returned without
				// waiting for it to finish, and failures that surface later are not caught by this
				// block.
				DiagnosticsSender.CreateDiagnosticsConnectionAsync();
				return (true, "");
			}
			catch (Exception ex)
			{
				return (false, "LoadDiagnosticsConnection Error: " + ex);
			}
		}
		/// <summary>
		/// Returns true in every case. When there is no sender, nothing is sent.
		/// </summary>
		public async Task<bool> SendDiagnostics()
		{
			if (DiagnosticsSender != null)
			{
				await DiagnosticsSender.SendDiagnostics();
			}
			return true;
		}

		// Feedback Data
		public string FeedbackSelectedCountryCode
		{
			get => _feedbackSelectedCountryCode;
			set
			{
				if (_feedbackSelectedCountryCode == value) return;
				_feedbackSelectedCountryCode = value;
				RaisePropertyChanged("FeedbackSelectedCountryCode");
			}
		}
		public string FeedbackPositiveText
		{
			get => _feedbackPositiveText;
			set
			{
				if (_feedbackPositiveText == value) return;
				_feedbackPositiveText = value;
				RaisePropertyChanged("FeedbackPositiveText");
				// CanSendFeedback depends on this text and on FeedbackAgreeWebsite, so both
				// setters raise it.
				RaisePropertyChanged("CanSendFeedback");
			}
		}
		public bool FeedbackAgreeWebsite
		{
			get => _feedbackAgreeWebsite;
			set
			{
				if (_feedbackAgreeWebsite == value) return;
				_feedbackAgreeWebsite = value;
				RaisePropertyChanged("FeedbackAgreeWebsite");
				RaisePropertyChanged("CanSendFeedback");
			}
		}
		/// <summary>
		/// Needs more than ten characters, meaning eleven or more, plus agreement to the website
		/// option. A text of exactly ten characters gives false.
		/// </summary>
		public bool CanSendFeedback => FeedbackPositiveText.Length > 10 && FeedbackAgreeWebsite;

        public string EmailLog
        {
            get => _emailLog;
            set
            {
                if (_emailLog == value) return;
                _emailLog = value;
                RaisePropertyChanged("EmailLog");
            }
        }
        public void UpdateEmailLog(string logText)
		{
            // Each new entry is placed in front of the log, so the newest lines come first.
            EmailLog = logText + Environment.NewLine + EmailLog;
			// The email log flag is set before the save timer starts, so that it is already set by
			// the time a later tick calls SaveNow.
			_savingEmailLog = true;
			StartResetSaveTimer();
		}


        // Save Data Part

        private async void SaveDataTimerTick(object sender, EventArgs e)
		{
			_saveDataCounter++;
			if (_saveDataCounter >= ProgramConstants.WRITE_TO_FILE_DELAY_SECONDS)
			{
				_saveDataCounter = 0;
				_saveDataTimer.Stop();
				await SaveNow();
			}
		}

		private void StartResetSaveTimer()
		{
			// While the timer runs, a new request sets the count back to zero, so a save waits for
			// a full quiet delay after the last change.
			if (_saveDataTimer.IsEnabled) _saveDataCounter = 0;
			else _saveDataTimer.Start();
		}

		public bool IsSaving()
		{
			// True while any of the listed per-collection saving flags is set.
			return _savingCongregationEvents || _savingCongregationAnnouncements || _savingCongregationDocuments || _savingCongregationFieldServiceReports || _savingFieldServiceGroups || _savingOtherGroups || _savingFamilies || _savingMeetingAttendanceRecords || _savingCircuits || _savingPublicSpeakerCongregations || _savingPublicSpeakerRequests || _savingLiteratureRequests || _savingLiteratureItems || _savingPersons || _savingUnavailablePeriods || _savingEmergencyContacts || _savingPublisherReports || _savingCLMAssignments || _savingAssignments || _savingDuties || _savingFieldServiceLocations || _savingFieldServiceMeetings || _savingFieldServiceTemplates || _savingPublicWitnessingLocations || _savingPublicWitnessingReservations || _savingPublicWitnessingTemplates || _savingMaintenanceTasks || _savingMaintenanceTaskCategories || _savingTerritories || _savingTerritoryAddresses || _savingTerritoryAddressApartments || _savingTerritoryAssignments || _savingTerritoryCampaigns || _savingTerritoryLabels || _savingTerritoryCategories || _savingTerritoryAreas || _savingDevices || _savingCOVisitActivities || _savingEmailTemplates || _savingTasksUser || _savingAppDataToSend;
		}
	}
}
