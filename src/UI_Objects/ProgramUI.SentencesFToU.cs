/*
 * Gives the ProgramUI class a long run of public string properties. Each one is an
 * auto-implemented property with a public getter and setter and no logic of its own. The code here
 * never reads, combines, formats or checks these values: each property holds whatever string
 * reference was last assigned to it, and is null until then. The properties share no state with
 * one another apart from living on the same ProgramUI object, and no order of assignment is
 * required.
 */
namespace JW_Scheduler.UI_Objects
{
    public partial class ProgramUI
    {
        /// <summary>
        /// The compiler backs this property with a hidden field. The getter returns that field and
        /// the setter stores the incoming reference unchanged, so null, an empty string or any
        /// other text is accepted as it is. Replacing the value raises no change notification from
        /// here, so anything already showing the old text is not refreshed by the setter itself.
        /// </summary>
        public string FileAlreadyExistsPleaseClose
        {
            // Before anything assigns this property, the getter returns null rather than an empty
            // string. Code that calls an instance member on the result, such as Length or Replace,
            // throws a NullReferenceException in that case.
            get;
            set;
        }
        /// <summary>
        /// These are instance properties, not static ones. Each ProgramUI object keeps its own
        /// value for every one of them, so setting a property on one instance leaves the same
        /// property on any other instance unchanged.
        /// </summary>
        public string FileCurrentlyOpenPleaseClose
        {
            get;
            set;
        }
        public string FileNotValidCongregation
        {
            get;
            set;
        }
        public string FileNotValidSharedPersonsBackup
        {
            get;
            set;
        }
        public string FirstContactUsForInstructionsImportPersonsFromKHS
        {
            get;
            set;
        }
        public string FirstContactUsForInstructionsImportPublicSpeakersFromKHS
        {
            get;
            set;
        }
        public string FirstCreateAndSelectTheCongregation
        {
            get;
            set;
        }
        public string FolderNotValidOrNoAccess
        {
            get;
            set;
        }
        public string GiveInformationToTheCOBE
        {
            get;
            set;
        }
        public string GivePINToOthers
        {
            get;
            set;
        }
        public string GraphsCannotBeIncluded
        {
            get;
            set;
        }
        public string GroupAlreadyHasAssistant
        {
            get;
            set;
        }
        public string GroupAlreadyHasOverseer
        {
            get;
            set;
        }
        /// <summary>
        /// Properties in a numbered series like this one are separate members with no shared
        /// storage. Nothing in this code assigns them together or keeps them consistent, so each
        /// must be set on its own, and any one of them can be null while its neighbours hold text.
        /// </summary>
        public string HelpOfferPersonalHelpAgreeMessage1
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpAgreeMessage2a
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpAgreeMessage3
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpAgreeMessage4
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpAppreciationMessage
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpExplanationMessage1
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpExplanationMessage2
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpCancelExplanation
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpConfidentExplanation
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpExpertExplanation
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpIncludeEmailOrPhone
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpRequirementMessage1
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpRequirementMessage2
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpRequirementMessage3
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpRequirementMessage4
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpStatus1CurrentlyOffering
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpStatus2ExpireSoon
        {
            get;
            set;
        }
        public string HelpOfferPersonalHelpStatus3Expired
        {
            get;
            set;
        }
        public string HelpRequestPersonalHelpExplanationMessage1
        {
            get;
            set;
        }
        public string HelpRequestPersonalHelpExplanationMessage2
        {
            get;
            set;
        }
        public string HelpRequestPersonalHelpAgreeMessage1
        {
            get;
            set;
        }
        public string HelpUpdatingChristianLifeAndMinistryMeetingSchedule
        {
            get;
            set;
        }
        public string HelpWhatShouldIChoose
        {
            get;
            set;
        }
        public string HowDoesCongregationSharingWork
        {
            get;
            set;
        }
        public string HowDoesNWPublisherAppWork
        {
            get;
            set;
        }
        public string IdentifyNotInList
        {
            get;
            set;
        }
        public string IfAnyQuestionsProblemsPleaseClickHelp
        {
            get;
            set;
        }
        public string IfRequireAssistanceClickHelp
        {
            get;
            set;
        }
        public string ImportDataWillOverwriteExisting
        {
            get;
            set;
        }
        public string ImportingCongregationOverwriteExisting
        {
            get;
            set;
        }
        public string ImportingKHSCongregationSharingEnabled1
        {
            get;
            set;
        }
        public string ImportingKHSCongregationSharingEnabled2
        {
            get;
            set;
        }
        public string ImportingKHSCongregationAppEnabled1
        {
            get;
            set;
        }
        public string ImportingKHSCongregationAppEnabled2
        {
            get;
            set;
        }
        public string ImportingKHSCongregationSharingOrAppEnabled
        {
            get;
            set;
        }
        public string ImportingKHSOwnData
        {
            get;
            set;
        }
        public string ImportingKHSAnotherCongregationsData
        {
            get;
            set;
        }
        public string ImportCompletedCarefullyCheckSaveImportLog
        {
            get;
            set;
        }
        public string ImportTerritoriesFromCSVMessage
        {
            get;
            set;
        }
        public string ImportedEPUBMeetingDataFound
        {
            get;
            set;
        }
        public string ImportFromAnotherCongregationKHS
        {
            get;
            set;
        }
        public string ImportFromOwnKHS
        {
            get;
            set;
        }
        public string ImportIntoNWSchedulerStep1
        {
            get;
            set;
        }
        public string ImportIntoNWSchedulerStep2
        {
            get;
            set;
        }
        public string ImportMeetingWorkbookEPUB
        {
            get;
            set;
        }
        public string ImportMeetingWorkbookFilenameIncorrect
        {
            get;
            set;
        }
        public string ImportMeetingWorkbookDateInvalid
        {
            get;
            set;
        }
        public string ImportMeetingWorkbookDateWrong
        {
            get;
            set;
        }
        public string ImportMeetingWorkbookEnglishNotExist
        {
            get;
            set;
        }
        public string ImportMeetingWorkbookNotMatchLanguage
        {
            get;
            set;
        }
        public string ImportNamesMatchPersonMerged
        {
            get;
            set;
        }
        public string ImportNamesMatchCLMAssignmentAdded
        {
            get;
            set;
        }
        public string ImportNamesMatchDutyAdded
        {
            get;
            set;
        }
        public string ImportPersonsMessage
        {
            get;
            set;
        }
        public string ImportTerritoryAddressesMessage1
        {
            get;
            set;
        }
        public string ImportTerritoryAddressesMessage2
        {
            get;
            set;
        }
        public string ImportTerritoryAddressesTooManyMessage1
        {
            get;
            set;
        }
        public string ImportTerritoryAddressesTooManyMessage2
        {
            get;
            set;
        }
        public string IncludeNotHomeAndHomeColumns
        {
            get;
            set;
        }
        public string IndividualLicenseCongregationSharingEnabledMessage
        {
            get;
            set;
        }
        public string InformationBoardMessage1
        {
            get;
            set;
        }
        public string InformationBoardMessage2
        {
            get;
            set;
        }
        public string InformationBoardMessage3
        {
            get;
            set;
        }
        public string InvalidEmail
        {
            get;
            set;
        }
        public string IsThisCorrect
        {
            get;
            set;
        }
        public string JoinedMaximumCircuits
        {
            get;
            set;
        }
        public string NWPublisherAppExplanation1
        {
            get;
            set;
        }
        public string NWPublisherAppExplanation2
        {
            get;
            set;
        }
        public string NWPublisherAppExplanation3
        {
            get;
            set;
        }
        public string NWPublisherAppExplanation4
        {
            get;
            set;
        }
        public string NWSchedulerComplianceWithGDPR1
        {
            get;
            set;
        }
        public string LateReportExplanation
        {
            get;
            set;
        }
        public string LicenseNotFound
        {
            get;
            set;
        }
        public string LimitedFinancialMeans
        {
            get;
            set;
        }
        public string LimitedFinancialMeansRegistration
        {
            get;
            set;
        }
        public string LimitedFinancialMeansPricing
        {
            get;
            set;
        }
        public string LimitedFinancialMeansExplanation11
        {
            get;
            set;
        }
        public string LimitedFinancialMeansMightQualify
        {
            get;
            set;
        }
        public string LimitedFinancialMeansWhichBrothersQualify
        {
            get;
            set;
        }
        public string LimitedFinancialMeansWhoQualifies
        {
            get;
            set;
        }
        public string LimitedFinancialMeansConfirmCountry
        {
            get;
            set;
        }
        public string LimitedFinancialMeansConfirmQualify
        {
            get;
            set;
        }
        public string LiteratureRequestsWaitingToBeDelivered
        {
            get;
            set;
        }
        public string LiteratureRequestsWaitingToBeOrdered
        {
            get;
            set;
        }
        public string LocalAttachmentNotOpenMessage1
        {
            get;
            set;
        }
        public string LocalAttachmentNotOpenMessage2
        {
            get;
            set;
        }
        public string LocalNeedCurrentlyScheduledMessage1
        {
            get;
            set;
        }
        public string LogEmpty
        {
            get;
            set;
        }
        public string LogFileSavedSuccessfully
        {
            get;
            set;
        }
        public string LoggedInSuccesfully
        {
            get;
            set;
        }
        public string MajorProblemsPleaseReplyOrContactUs
        {
            get;
            set;
        }
        public string ManuallyCreateMeetingData
        {
            get;
            set;
        }
        public string ManuallyCreateMeetingWarning1
        {
            get;
            set;
        }
        public string MapCacheEnabledMessage
        {
            get;
            set;
        }
        public string MapDownloadFailedMessage
        {
            get;
            set;
        }
        public string MapFileTooBig
        {
            get;
            set;
        }
        public string MaximumDelegatesMessage
        {
            get;
            set;
        }
        public string MeetingAttendanceValueEmpty
        {
            get;
            set;
        }
        public string MeetingWorkbookDataNotAvailable1
        {
            get;
            set;
        }
        public string MeetingWorkbookDataNotAvailableOptions
        {
            get;
            set;
        }
        public string MeetingWorkbookDataNotAvailableOption11
        {
            get;
            set;
        }
        public string MissingPersonInformation
        {
            get;
            set;
        }
        public string MoreInformationPleaseVisitDownload
        {
            get;
            set;
        }
        public string MoreInformationPleaseSee
        {
            get;
            set;
        }
        public string NameOrEmailBlank
        {
            get;
            set;
        }
        public string NewMessage
        {
            get;
            set;
        }
        public string NextFourWeeksAreScheduled
        {
            get;
            set;
        }
        public string NoAppointedBrothersWithEmail
        {
            get;
            set;
        }
        public string NoCongregationFieldServiceReportsSubmitted
        {
            get;
            set;
        }
        public string NoCountrySelectedMessage
        {
            get;
            set;
        }
        public string NoDateSelected
        {
            get;
            set;
        }
        public string NoDataFound
        {
            get;
            set;
        }
        public string NoDataToRestore
        {
            get;
            set;
        }
        public string NoGroupsMessage
        {
            get;
            set;
        }
        public string NoInformationToPrintCheckEvents
        {
            get;
            set;
        }
        public string NoLiteratureRequestsWaitingToBeDelivered
        {
            get;
            set;
        }
        public string NoLiteratureRequestsWaitingToBeOrdered
        {
            get;
            set;
        }
        public string NoNewAddresses
        {
            get;
            set;
        }
        public string NoOutlines
        {
            get;
            set;
        }
        public string NoPersonsFound
        {
            get;
            set;
        }
        public string NoPersonsSelected
        {
            get;
            set;
        }
        public string NoPublicSpeakerEmail
        {
            get;
            set;
        }
        public string NoPublicSpeakerEmailMessage
        {
            get;
            set;
        }
        public string NoPublicTalkCoordinatorFound
        {
            get;
            set;
        }
        public string NoPublicTalkCoordinatorFoundMessage
        {
            get;
            set;
        }
        public string NoSaveButton
        {
            get;
            set;
        }
        public string NotEnoughMemoryError
        {
            get;
            set;
        }
        public string NotifyingAllElders
        {
            get;
            set;
        }
        public string NotSendIndividually
        {
            get;
            set;
        }
        public string NoUpcomingCOVisits
        {
            get;
            set;
        }
        public string ObtainInformationFromSecretary
        {
            get;
            set;
        }
        public string ObtainInformationFromServiceOverseer
        {
            get;
            set;
        }
        public string OnlyCongregationAdministratorsDoThis
        {
            get;
            set;
        }
        public string OnlyCongregationAdministratorsCanChangeThis
        {
            get;
            set;
        }
        public string OnlyDelete50Territories
        {
            get;
            set;
        }
        public string OnlyOneCongregationAdministrator
        {
            get;
            set;
        }
        public string OnlyOneCongregationAdministratorShort
        {
            get;
            set;
        }
        public string OnlyEldersCanEnableCongregationSharing
        {
            get;
            set;
        }
        public string OpenCongregationFromSharing
        {
            get;
            set;
        }
        public string OpenNow
        {
            get;
            set;
        }
        public string OpenedCongregation
        {
            get;
            set;
        }
        public string OtherRegistrationQuestions
        {
            get;
            set;
        }
        public string OutOfMemoryError
        {
            get;
            set;
        }
        public string OutOfMemoryErrorMessage1
        {
            get;
            set;
        }
        public string OutOfMemoryErrorMessageOptions
        {
            get;
            set;
        }
        public string OutOfMemoryErrorMessageOption1
        {
            get;
            set;
        }
        public string OutOfMemoryErrorMessageOption2
        {
            get;
            set;
        }
        public string OutOfMemoryErrorMessageOption3
        {
            get;
            set;
        }
        public string OverwriteAllSelectedDuties
        {
            get;
            set;
        }
        public string OverwriteAllSelectedParts
        {
            get;
            set;
        }
        public string PasswordNotValid2
        {
            get;
            set;
        }
        public string PasswordProtectMessage
        {
            get;
            set;
        }
        public string PasswordRecoveryEmail
        {
            get;
            set;
        }
        public string PasswordRecoveryEmailMessage
        {
            get;
            set;
        }
        public string PasswordResetMessage
        {
            get;
            set;
        }
        public string PasswordsNotMatch
        {
            get;
            set;
        }
        public string PermanentlyDeleteData
        {
            get;
            set;
        }
        public string PermanentlyRemoveDataFromSharingServer
        {
            get;
            set;
        }
        public string PersonAlreadyHasAssignmentThisWeekend
        {
            get;
            set;
        }
        public string PersonAlreadyPartOfFamily
        {
            get;
            set;
        }
        public string PersonHasPartsWhileAway
        {
            get;
            set;
        }
        public string PersonHasUpcomingLocalPublicTalks1
        {
            get;
            set;
        }
        public string PersonHasUpcomingAwayPublicTalks1
        {
            get;
            set;
        }
        public string PersonHasCurrentTerritoryAssignments
        {
            get;
            set;
        }
        public string PersonMissingPersonalInformation
        {
            get;
            set;
        }
        public string PersonsMissingPersonalInformation
        {
            get;
            set;
        }
        public string PersonMissingEmergencyContactInformation
        {
            get;
            set;
        }
        public string PersonsMissingEmergencyContactInformation
        {
            get;
            set;
        }
        public string PersonsMissingInformation
        {
            get;
            set;
        }
        public string PersonNotAssignedGroup
        {
            get;
            set;
        }
        public string PersonsNotAssignedGroup
        {
            get;
            set;
        }
        public string PersonSetRemoved
        {
            get;
            set;
        }
        public string PleaseAddSomeCongregationPersons
        {
            get;
            set;
        }
        public string PleaseCarefullyCheckAndConfirm
        {
            get;
            set;
        }
        public string PleaseChangeCircuitInPublicSpeakerSharing
        {
            get;
            set;
        }
        public string PleaseCheckAppLogs
        {
            get;
            set;
        }
        public string PleaseCheckInformationMessage
        {
            get;
            set;
        }
        public string PleaseConnectToYourCongregation
        {
            get;
            set;
        }
        public string PleaseCreateCongregationPIN1
        {
            get;
            set;
        }
        public string PleaseCreateCongregationSharingPassword
        {
            get;
            set;
        }
        public string PleaseDoNotForgetPassword
        {
            get;
            set;
        }
        public string PleaseDoNotUsejwpubEmail
        {
            get;
            set;
        }
        public string PleaseEditLocalPublicTalksUsingPublicTalksLocal
        {
            get;
            set;
        }
        public string PleaseEnterCongregationPIN
        {
            get;
            set;
        }
        public string PleaseEnterValidEmail
        {
            get;
            set;
        }
        public string PleaseFirstSeeHelpSetupYourOwnSMTPServer
        {
            get;
            set;
        }
        public string PleaseFirstSetupEmail
        {
            get;
            set;
        }
        public string PleaseFirstUpdateAndCloseKHS
        {
            get;
            set;
        }
        public string PleaseIdentifyYourself
        {
            get;
            set;
        }
        public string PleaseSaveImportLog
        {
            get;
            set;
        }
        public string PleaseSelect
        {
            get;
            set;
        }
        public string PleaseSelectProgramLanguage
        {
            get;
            set;
        }
        public string PleaseSelectYourCountry
        {
            get;
            set;
        }
        public string PleaseSyncAppReservations
        {
            get;
            set;
        }
        public string PleaseTryAgain
        {
            get;
            set;
        }
        public string PleaseUseAutoAssignResponsibily
        {
            get;
            set;
        }
        public string PleaseUpdateNWScheduler
        {
            get;
            set;
        }
        public string PleaseUpdateNWSchedulerMessage1
        {
            get;
            set;
        }
        public string PleaseValidateEmail
        {
            get;
            set;
        }
        public string PrintingAccess
        {
            get;
            set;
        }
        public string PrepareCongregationAccounts
        {
            get;
            set;
        }
        public string PrepareKHOCAccounts
        {
            get;
            set;
        }
        public string PrepareMonthlyMovementOfLiteratureForms
        {
            get;
            set;
        }
        public string PrepareVarietyOfTerritories
        {
            get;
            set;
        }
        public string Previous12MonthsNotSubmitted
        {
            get;
            set;
        }
        public string ProblemsWithTranslation
        {
            get;
            set;
        }
        public string ProblemsUpdatingMessage
        {
            get;
            set;
        }
        public string ProgramOpenTooLongMessage11
        {
            get;
            set;
        }
        public string ProgramOpenTooLongMessage22
        {
            get;
            set;
        }
        public string ProgramOpenTooLongMessage3
        {
            get;
            set;
        }
        public string PublicSpeakerHasUpcomingLocalPublicTalks
        {
            get;
            set;
        }
        public string PublicSpeakersInCongregationHaveUpcomingLocalPublicTalks
        {
            get;
            set;
        }
        public string PublicSpeakerUnavailable
        {
            get;
            set;
        }
        public string PublicSpeakerSharingAddRequestedSpeakersAndDates
        {
            get;
            set;
        }
        public string PublicSpeakerSharingAlreadyExists
        {
            get;
            set;
        }
        public string PublicSpeakerSharingAlreadyScheduledPublicTalkWillRemove
        {
            get;
            set;
        }
        public string PublicSpeakerSharingApprovedRequests
        {
            get;
            set;
        }
        public string PublicSpeakerSharingApprovedRequestsNeedOutline
        {
            get;
            set;
        }
        public string PublicSpeakerSharingApproveMessage1
        {
            get;
            set;
        }
        public string PublicSpeakerSharingApproveMessage2
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCancelledRequests
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCancellingApprovedIncomingSpeaker
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCancellingApprovedOutgoingSpeaker
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCannotSwap
        {
            get;
            set;
        }
        public string PublicSpeakerSharingChangesMadeNotSent
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCircuitMissing
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCircuitNameNotValid
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCircuitNameFormat
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCircuitNameFormatLanguageCode
        {
            get;
            set;
        }
        public string PublicSpeakerSharingConfirmCircuitName2
        {
            get;
            set;
        }
        public string PublicSpeakerSharingConfirmCircuitName3
        {
            get;
            set;
        }
        public string PublicSpeakerSharingConfirmDisable
        {
            get;
            set;
        }
        public string PublicSpeakerSharingConfirmOrCancelRequests
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCongregationNoLongerShared
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCongregationRequestedDataRemotelyDeleted
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCongregationUnableToDenyAlreadyApproved1
        {
            get;
            set;
        }
        public string PublicSpeakerSharingCongregationUnableToDenyAlreadyApproved2
        {
            get;
            set;
        }
        public string PublicSpeakerSharingContactByPhoneMessage
        {
            get;
            set;
        }
        public string PublicSpeakerSharingDeleteCircuitInstead
        {
            get;
            set;
        }
        public string PublicSpeakerSharingEnabledMessage
        {
            get;
            set;
        }
        public string PublicSpeakerSharingExplanation1
        {
            get;
            set;
        }
        public string PublicSpeakerSharingExplanation2
        {
            get;
            set;
        }
        public string PublicSpeakerSharingExplanation3
        {
            get;
            set;
        }
        public string PublicSpeakerSharingFirstAssignCOBEAndPTC
        {
            get;
            set;
        }
        public string PublicSpeakerSharingFirstEnterCOBEAndPTCDetails
        {
            get;
            set;
        }
        public string PublicSpeakerSharingJoinCircuitExplanation
        {
            get;
            set;
        }
        public string PublicSpeakerSharingJoinCircuitReminder1
        {
            get;
            set;
        }
        public string PublicSpeakerSharingJoinCircuitReminder2
        {
            get;
            set;
        }
        public string PublicSpeakerSharingJoinCircuitAsGuestNoCircuitName
        {
            get;
            set;
        }
        public string PublicSpeakerSharingNoDataAvailable
        {
            get;
            set;
        }
        public string PublicSpeakerSharingNotJoined
        {
            get;
            set;
        }
        public string PublicSpeakerSharingNotApproved
        {
            get;
            set;
        }
        public string PublicSpeakerSharingNotApprovedAnyRequests
        {
            get;
            set;
        }
        public string PublicSpeakerSharingNotYetApproved
        {
            get;
            set;
        }
        public string PublicSpeakerSharingOnlyOneRequestedSpeakerAndDateMessage1
        {
            get;
            set;
        }
        public string PublicSpeakerSharingOnlyOneRequestedSpeakerAndDateMessage2
        {
            get;
            set;
        }
        public string PublicSpeakerSharingOutlineAlreadyApproved
        {
            get;
            set;
        }
        public string PublicSpeakerSharingRecommendFirstLeaveAllCircuits
        {
            get;
            set;
        }
        public string PublicSpeakerSharingRequestInPast
        {
            get;
            set;
        }
        public string PublicSpeakerSharingRequestPermanentlyCancelled
        {
            get;
            set;
        }
        public string PublicSpeakerSharingRemotelyDeleteData
        {
            get;
            set;
        }
        public string PublicSpeakerSharingRemotelyDeleteRecommend
        {
            get;
            set;
        }
        public string PublicSpeakerSharingStillHaveRequests
        {
            get;
            set;
        }
        public string PublicSpeakerSharingUnscheduledDates
        {
            get;
            set;
        }
        public string PublicWitnessingNotKeyPerson
        {
            get;
            set;
        }
        public string PublicWitnessingReservationsWaitingToSend
        {
            get;
            set;
        }
        public string PublisherInformedEmergencyContactMessage
        {
            get;
            set;
        }
        public string PublishersStatusUpdated
        {
            get;
            set;
        }
        public string PullDataMessage1
        {
            get;
            set;
        }
        public string PullDataMessage2
        {
            get;
            set;
        }
        public string PushedDataMessage
        {
            get;
            set;
        }
        public string PushDataMessage1
        {
            get;
            set;
        }
        public string PushDataMessage2
        {
            get;
            set;
        }
        public string PullPushDataMessage
        {
            get;
            set;
        }
        public string ReceiveBetaVersionUpdatesMessage1
        {
            get;
            set;
        }
        public string ReceiveBetaVersionUpdatesMessage2
        {
            get;
            set;
        }
        public string RecommendYes
        {
            get;
            set;
        }
        public string ReducePDFSizeMessage1
        {
            get;
            set;
        }
        public string ReducePDFSizeMessage2
        {
            get;
            set;
        }
        public string ReducePDFSizeMessage3
        {
            get;
            set;
        }
        public string ReducePDFSizeMessage4
        {
            get;
            set;
        }
        public string RefreshMasterMapMessage
        {
            get;
            set;
        }
        public string RefreshRequestsMessage
        {
            get;
            set;
        }
        public string RegistrationAllCongregationBronzeFeatures
        {
            get;
            set;
        }
        public string RegistrationAllCongregationSilverFeatures
        {
            get;
            set;
        }
        public string RegistrationCardSurchangeMessage1
        {
            get;
            set;
        }
        public string RegistrationConfirmationAgreePolicies1
        {
            get;
            set;
        }
        public string RegistrationConfirmationCarefullyCheck
        {
            get;
            set;
        }
        public string RegistrationConfirmationInformationCorrect
        {
            get;
            set;
        }
        public string RegistrationConfirmationPaymentOpenInWebBrowser
        {
            get;
            set;
        }
        public string RegistrationConfirmationPleaseEnterFollowingCongregation
        {
            get;
            set;
        }
        public string RegistrationConfirmationPleaseEnterFollowingIndividual
        {
            get;
            set;
        }
        public string RegistrationCostMessage
        {
            get;
            set;
        }
        public string RegistrationDidYouKnow
        {
            get;
            set;
        }
        public string RegistrationExpiredViewOnly
        {
            get;
            set;
        }
        public string RegistrationFeaturesIndividual
        {
            get;
            set;
        }
        public string RegistrationFeaturesCongregationBronze
        {
            get;
            set;
        }
        public string RegistrationFeaturesCongregationSilver
        {
            get;
            set;
        }
        public string RegistrationFeaturesCongregationGold
        {
            get;
            set;
        }
        public string RegistrationExtraFeaturesCongregationSilver
        {
            get;
            set;
        }
        public string RegistrationExtraFeaturesCongregationGold
        {
            get;
            set;
        }
        public string RegistrationMessage1
        {
            get;
            set;
        }
        public string RegistrationMessage2
        {
            get;
            set;
        }
        public string RegistrationMessage3
        {
            get;
            set;
        }
        public string RegistrationSelectPaymentMethodAndCurrency
        {
            get;
            set;
        }
        public string RegistrationSuccessful
        {
            get;
            set;
        }
        public string RegistrationStatusUpToDate
        {
            get;
            set;
        }
        public string RegistrationStatusUpdated
        {
            get;
            set;
        }
        public string ReminderDismissAuxiliaryClasses
        {
            get;
            set;
        }
        public string ReminderPleaseUpdateMessage2
        {
            get;
            set;
        }
        public string ReminderSendPersonAppData
        {
            get;
            set;
        }
        public string RemovePersonalInformation
        {
            get;
            set;
        }
        public string RenewAvailableWithinXDaysExpiry
        {
            get;
            set;
        }
        public string ResetCongregationFromSharingMessage
        {
            get;
            set;
        }
        public string ResetCongregationSharingMessage
        {
            get;
            set;
        }
        public string RestoreCongregationOverwriteExisting
        {
            get;
            set;
        }
        public string RestoreDataOverwriteExisting
        {
            get;
            set;
        }
        public string RestoreSharedCongregationMessage
        {
            get;
            set;
        }
        public string RestoreSuccessful
        {
            get;
            set;
        }
        public string RetrievedOn
        {
            get;
            set;
        }
        public string S13Note
        {
            get;
            set;
        }
        public string SavedSuccessfully
        {
            get;
            set;
        }
        public string SeeTerritoriesSettings1
        {
            get;
            set;
        }
        public string SendFromGmail1EnterYourNameAndEmail
        {
            get;
            set;
        }
        public string SendFromGmail2ClickAuthenticate
        {
            get;
            set;
        }
        public string SendFromGmail3LoginWithYourGmailAccount
        {
            get;
            set;
        }
        public string SendFromGmail4AllowNWSchedulerToSendEmails
        {
            get;
            set;
        }
        public string SeriousErrorLoading
        {
            get;
            set;
        }
        public string SetupYourOwnSMTPServer
        {
            get;
            set;
        }
        public string SharedPersonEditEmailMessage
        {
            get;
            set;
        }
        public string SharedPersonInvalidEmail
        {
            get;
            set;
        }
        public string SharedPersonsNotRecentlyConnected
        {
            get;
            set;
        }
        public string SharingDisablePublisherReportsMessage1
        {
            get;
            set;
        }
        public string SharingDisablePublisherReportsMessage2
        {
            get;
            set;
        }
        public string SharingDisablePublisherReportsMessage3
        {
            get;
            set;
        }
        public string SharingErrorTryAgain
        {
            get;
            set;
        }
        public string SharingNotAvailable
        {
            get;
            set;
        }
        public string ShowAllowDataProcessingMessage
        {
            get;
            set;
        }
        public string ShowCLMTimingOnSchedule
        {
            get;
            set;
        }
        public string ShowFieldServiceAssignments
        {
            get;
            set;
        }
        public string ShowPublisherInformation
        {
            get;
            set;
        }
        public string ShowPublisherLocations
        {
            get;
            set;
        }
        public string ShowMyFieldServiceHistory
        {
            get;
            set;
        }
        public string ShowOutlineNumbers
        {
            get;
            set;
        }
        public string ShowTerritories
        {
            get;
            set;
        }
        public string ShowTerritoryWorkingNotes
        {
            get;
            set;
        }
        public string SomeCongregationFieldServiceReportsNotSubmitted
        {
            get;
            set;
        }
        public string SubmitOldCongregationFieldServiceReport1
        {
            get;
            set;
        }
        public string SubmitOldCongregationFieldServiceReport2
        {
            get;
            set;
        }
        public string TemplateNotExist
        {
            get;
            set;
        }
        public string TerritoryAddressLanguageEnableMessage
        {
            get;
            set;
        }
        public string TerritoryAddressCongregationLanguageAutomaticallyAdded
        {
            get;
            set;
        }
        public string TerritoryAddAddressInstructions
        {
            get;
            set;
        }
        public string TerritoryAddBoundaryInstructions
        {
            get;
            set;
        }
        public string TerritoryCurrentlyAssignedWarning
        {
            get;
            set;
        }
        public string TerritoryEditBoundaryInstructions
        {
            get;
            set;
        }
        public string TerritoryAddApartmentNumberRangeMessage
        {
            get;
            set;
        }
        public string TerritoryAddRemoveLabelsInstructions
        {
            get;
            set;
        }
        public string TerritoryAssignmentBeforeBranchDataRetentionPolicy1
        {
            get;
            set;
        }
        public string TerritoryAssignmentsPublisherMaxMessage1
        {
            get;
            set;
        }
        public string TerritoryAssignmentsFieldServiceGroupMaxMessage1
        {
            get;
            set;
        }
        public string TerritoryAssignmentsMaxSelfAssign
        {
            get;
            set;
        }
        public string TerritoryCannotCreateTerritory
        {
            get;
            set;
        }
        public string TerritoryExceedAddressLimit
        {
            get;
            set;
        }
        public string TerritoryExceedAddressLimitFreeTrial
        {
            get;
            set;
        }
        public string TerritoryExceedAddressAndApartmentLimit
        {
            get;
            set;
        }
        public string TerritoryExceedBoundaryLimitFreeTrial
        {
            get;
            set;
        }
        public string TerritoryFirstAddTerritoryBoundary
        {
            get;
            set;
        }
        public string TerritoryMasterMapBoundaryNotExist
        {
            get;
            set;
        }
        public string TerritoryMasterMapBoundaryAlreadyExists
        {
            get;
            set;
        }
        public string TerritoryMasterMapSaveError
        {
            get;
            set;
        }
        public string TerritoryMasterMapSaveMessage
        {
            get;
            set;
        }
        public string TerritoryMapImageError1
        {
            get;
            set;
        }
        public string TerritoryMapImageError2
        {
            get;
            set;
        }
        public string TerritoryNotFindAddress
        {
            get;
            set;
        }
        public string TerritoryNotReset
        {
            get;
            set;
        }
        public string TerritoryNotResetAssignAnyway
        {
            get;
            set;
        }
        public string TerritoryNotResetCompleteAnyway
        {
            get;
            set;
        }
        public string TerritoryImportPhoneNumbersError
        {
            get;
            set;
        }
        public string TerritoryLocateMultipleAddressesMessage
        {
            get;
            set;
        }
        public string TerritoryLocationNotFound
        {
            get;
            set;
        }
        public string TerritoryLocationNotWithinTerritory1
        {
            get;
            set;
        }
        public string TestimonialMessageTitle
        {
            get;
            set;
        }
        public string TestimonialMessage1
        {
            get;
            set;
        }
        public string TestimonialMessage2
        {
            get;
            set;
        }
        public string TestimonialMessage3
        {
            get;
            set;
        }
        public string TestimonialMessage4
        {
            get;
            set;
        }
        public string ThisMayTakeLongTime
        {
            get;
            set;
        }
        public string ToLearnMorePleaseClick
        {
            get;
            set;
        }
        public string ToShareCongregation
        {
            get;
            set;
        }
        public string UpcomingCircuitOverseerVisit
        {
            get;
            set;
        }
        public string UpdateMajorAvailable
        {
            get;
            set;
        }
        public string UpdateMajorMessage
        {
            get;
            set;
        }
        public string UpdateMajorQuestion
        {
            get;
            set;
        }
        public string UpdateMinorAvailable
        {
            get;
            set;
        }
        public string UpdateMinorExplanation1
        {
            get;
            set;
        }
        public string UpdatedPleaseRestart
        {
            get;
            set;
        }
        /// <summary>
        /// Like every other property here, this one has no guard. It can be overwritten at any time
        /// by any code that can reach a ProgramUI instance, because both accessors are public.
        /// </summary>
        public string UpdatedSharedPerson
        {
            get;
            set;
        }
    }
}
