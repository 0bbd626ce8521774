// The program's enums. Where one enum stood under several names (ProgramStatuses, ProgramStatus, CongregationProgramStatuses,
// DutyAssignedToTypes, CircuitStatus, Genders...) or one member under several spellings, the callers use the one kept here.
namespace JW_Scheduler.UI_Objects.Enums
{
    public enum NameFormats
    {
        DisplayName,
        FirstLastName,
        DisplayNameLastFirstName,
        FirstMiddleLastName,
        LastCommaFirstMiddleName,
        LastCommaFirstName,
        LastFirstName
    }

    public enum ReportFileFormats
    {
        PDF,
        XPS,
        Image,
        Word
    }

    public enum ViewAccessTypes
    {
        None,
        Edit,
        View,
        Hidden
    }

    public enum AssignmentTypes
    {
        None,
        AwayPublicTalk,
        LocalPublicTalk,
        PublicTalk,
        WatchtowerReader,
        Chairman,
        Custom1,
        Custom2,
        CustomFieldService,
        FieldServiceConductor,
        Meeting,
        IncomingTalk,
        AwayOutgoingTalk,
        CLMSchool,
        Hospitality,
        MIDWEEK_MEETING,
        Speaker,
        LocalCBS
    }

    public enum SharedDataTypes
    {
        Congregation,
        FieldServiceMeeting,
        Territory1,
        AssignmentWeekend,
        COVisitActivity,
        Duty,
        Family,
        MeetingAttendanceRecord,
        PublisherReport,
        AssignmentPublicTalk,
        AwayPeriod,
        CLMAssignment,
        CongregationEvent,
        CongregationFieldServiceReport,
        CongregationSchedule,
        CongregationTerritory,
        FieldServiceGroup,
        MaintenanceTask,
        OtherGroup,
        TerritoryAddress1,
        TerritoryAddressApartment1,
        AssignmentFieldService,
        Circuit,
        CongregationAnnouncement,
        CongregationApp,
        CongregationDocument,
        EmailTemplate,
        FieldServiceLocation,
        FieldServiceTemplate,
        LiteratureItem,
        MaintenanceTaskCategory,
        Person,
        PublicSpeaker,
        PublicSpeakerCongregation,
        PublicSpeakerRequest,
        PublicWitnessingLocation,
        PublicWitnessingReservation,
        PublicWitnessingTemplate,
        TerritoryLabel,
        CLMSchedule,
        EmergencyContact,
        LiteratureRequest,
        TaskUser,
        Territory2,
        Territory3,
        TerritoryAddress2,
        TerritoryAddress3,
        TerritoryAddressApartment2,
        TerritoryAddressApartment3,
        TerritoryArea,
        TerritoryAssignment,
        TerritoryCampaign,
        TerritoryCategory,
        WeekendMeetingSchedule,
        LocalNeed,
        UserTask
    }

    public enum ProgramStatusTypes
    {
        None,
        Individual,
        CongregationBronze,
        CongregationGold,
        CongregationSilver,
        FreeTrial,
        COVersion,
        Demo,
        Expired,
        Fresh,
        CongregationPremium,
        FirstLogin,
        Inactive,
        Loading,
        NotSubscribedOrRenewed,
        Offline,
        ReadOnlyForInvalidator,
        SignedOut,
        Trial,
        Unauthorized,
        Undefined,
        Unregistered,
        NotLoaded,
        CongregationIDError,
        NoAccess,
        NotConnected,
        PendingRegistration,
        ProgramNotInitialized,
        Registration,
        Unloaded,
        Viewing,
        Processing,
        ViewOnly,
        StartUp
    }

    public enum DutyTypes
    {
        Hospitality,
        CleaningType1U1,
        CleaningType1U2,
        CleaningType2U1,
        CleaningType2U2,
        CleaningType3U1,
        CleaningType3U2,
        CleaningType4U1,
        CleaningType4U2,
        GardenCareType1U1,
        GardenCareType1U2,
        GardenCareType2U1,
        GardenCareType2U2,
        MaintenanceTaskU1,
        MaintenanceTaskU2,
        MaintenanceTaskU3,
        MaintenanceTaskU4,
        WeekendMeeting,
        // The sample congregation generator assigns duties by number (28 = Duty1P1 ... 40 = Duty6P1).
        Duty1P1 = 28,
        Duty1P2,
        Duty2P1,
        Duty2P2,
        Duty3P1,
        Duty3P2,
        Duty4P1,
        Duty4P2,
        Duty4P3,
        Duty4P4,
        Duty5P1,
        Duty5P2,
        Duty6P1,
        Duty6P2,
        Duty7P1,
        Duty7P2,
        Duty8P1,
        Duty8P2,
        Duty9P1,
        Duty9P2
    }

    public enum ScheduleAssignToTypes
    {
        FieldServiceGroup,
        Person,
        OtherGroup,
        NeighborCongregation,
        Congregation,
        IndividualBrother,
        Publisher
    }

    public enum GroupResponsibilities
    {
        None,
        Overseer,
        Assistant
    }

    public enum PartTypes
    {
        None,
        Living2,
        CBS,
        Living1,
        CBSReader,
        Apply1,
        Apply2,
        Apply3,
        Apply4,
        Living3,
        Apply1Assistant,
        Apply2Assistant,
        Apply3Assistant,
        Apply4Assistant,
        Chairman,
        AuxiliaryClassroomCounselor,
        BibleReading,
        ClosingPrayer,
        OpeningPrayer,
        SpiritualGems,
        TreasuresTalk,
        Unknown
    }

    public enum EventTypes
    {
        None,
        MeetingDayChange,
        Assembly,
        CircuitOverseer,
        Convention,
        Memorial,
        NoMeeting,
        Other,
        ServiceOverseerVisit,
        Generic,
        HoliDay,
        MeetingCancel,
        MidweekChange,
        Normal,
        OC,
        Regular,
        ServiceMeeting,
        VisitingSpeakerDay
    }

    public enum PioneerStatusTypes
    {
        None,
        RegularPioneer,
        SpecialPioneer,
        AuxiliaryPioneer,
        FieldMissionary,
        InactivePublisher,
        No
    }

    public enum Gender
    {
        Male,
        Female
    }

    public enum SharingStatusTypes
    {
        None,
        Connected,
        ConnectionError,
        InternetError,
        Syncing,
        Connecting,
        ComputerNotVerified,
        CongregationDeleted,
        CongregationKeyIncorrect,
        CongregationNotExist,
        NotConnected,
        OldVersion,
        PersonNotExist,
        PersonRemotelyDeleteData,
        ServerError,
        VerificationCodeIncorrect,
        Disabled,
        PersonNotIdentified
    }

    public enum TerritoryAddressStatusTypes
    {
        // TerritoryAddress: Status 2 is not at home; 3, 5, 6 and 7 are do-not-call and the custom statuses.
        Available,
        Home,
        NotHome = 2,
        DoNotCall = 3,
        NewFromPublisher,
        Custom1 = 5,
        Custom2 = 6,
        Custom3 = 7,
        AtHome,
        Completed,
        Uncompleted
    }

    public enum ReportTypes
    {
        S21PublisherCardsForCO,
        CleaningSchedule,
        CongregationFieldServiceSummary,
        DutiesSchedule,
        FieldServiceSchedule,
        PublicTalkAssignments,
        PublishersFieldServiceSummary,
        S21PublisherCards,
        TerritoryCards,
        VisitingSpeakerInvitations,
        WeeklyOverview,
        AssignmentSlips,
        ChairmanOutline,
        CircuitOverseerReport,
        GroupFieldServiceReportsCollection,
        LetterWritingMaps,
        LifeAndMinistrySchedule,
        MaintenanceDutiesByPerson,
        MissingReports,
        PhoneWitnessingMaps,
        PublicTalkSchedule,
        PublicWitnessingSchedule,
        S10CongregationAnalysisReport,
        S88MeetingAttendanceRecord,
        SchoolWorksheets,
        TerritoriesAssigned,
        TerritoryAddresses,
        TerritoryAssignmentRecords,
        AllAssignmentsAndDutiesByPerson,
        AppPersons,
        ApprovedAssignmentsAndDutiesByPerson,
        CODetailsHostShepherdingMeals,
        COListScheduledFieldMinistry,
        CircuitOverseerVisitSchedule,
        CongregationResponsibilities,
        CongregationSummary,
        EmergencyContactList,
        EmergencyContactListCondensed,
        FieldServiceGroups,
        GardenCareSchedule,
        GroupFieldServiceSummary,
        JWOrgSummary,
        LiteratureRequests,
        MaintenanceCalendar,
        MaintenanceScheduleMonthly,
        MaintenanceScheduleYearly,
        PersonContactInformation,
        PersonDetailedInformation,
        PersonsSpiritualSummary,
        Pioneers,
        PublicSpeakersAvailability,
        PublicSpeakersExchangeHistory,
        PublicSpeakersExchangeSummary,
        PublicSpeakersList,
        RegularPioneerHours,
        TerritoryCoverage,
        TerritoryNotes,
        UpcomingPublicSpeakers,
        ApprovedCLMAssignmentsByPerson,
        AwayPublicTalksList,
        Baptised1Year,
        CongregationEvents,
        CongregationResponsibilitiesByPerson,
        DutiesUsageHistory,
        LastVisited,
        LiteratureRequestsRecurring,
        LocalNeeds,
        NonSchoolUsageHistory,
        OtherGroups,
        PersonAwayPeriods,
        PersonInformationCheck,
        PersonList,
        PersonsMissingInformation,
        PersonsWithKingdomHallKey,
        PersonsWithPrintedPublications,
        PublicTalkHistory,
        PublicTalkHistoryByPerson,
        PublicWitnessingPublishersReservations,
        SchoolUsageHistory,
        UserAccess,
        WeekendAssignmentsPersonList,
        AddressNotesFromPublishers,
        AvailableTerritories,
        Campaigns,
        CongregationAnnouncements,
        DutiesPersonList,
        FieldServiceAssignmentsPersonList,
        PublicTalkOutlineAvailability,
        PublicWitnessingLocationsUtilization,
        NotSelected,
        PersonsNoReport
    }

    public enum AppDataToSendTypes
    {
        All,
        Assignment,
        CLMAssignment,
        CongregationDuty,
        CongregationEvent,
        Duty,
        InformationBoard,
        Congregation,
        FieldServiceSchedule,
        MidweekMeetingScheduleAssignments,
        MidweekMeetingScheduleDuties,
        Person,
        PublicWitnessingReservation,
        PublicWitnessingSchedule,
        Territory,
        WeekendMeetingScheduleAssignments,
        WeekendMeetingScheduleDuties,
        Publishers,
        TerritoryAddress
    }

    public enum TerritoryTypes
    {
        Phone,
        Business,
        LetterWriting,
        InPerson,
        Address,
        Territory
    }

    public enum PublicSpeakerRequestStatus
    {
        Requested,
        Approved,
        Cancelled,
        Denied,
        NotRequested
    }

    public enum AppDataToReceiveTypes
    {
        None,
        AwayPeriods,
        EmergencyContacts,
        HospitalityRequest,
        LiteratureRequest,
        NewAddress,
        PersonInformation,
        PublisherReport,
        TerritoryAddressNote,
        TerritoryRequest,
        WeekendMeetingAttendance,
        CompletedTerritory,
        MidweekMeetingAttendance,
        Congregation
    }

    public enum MainViews
    {
        CongregationView,
        ScheduleView,
        MeView,
        AppView,
        HelpView,
        PersonsView,
        PrintingView,
        TerritoriesView
    }

    public enum EmailResultTypes
    {
        Sent,
        Error,
        Unsent,
        Sending
    }

    public enum Privilege
    {
        None,
        E,
        MS,
        No,
        UBP,
        PUB,
        P,
        BP
    }

    public enum EmailSpecialFilterTypes
    {
        EveryoneInReport,
        Everyone,
        Elders,
        MonthsReportsNotReceived,
        PersonFieldServiceGroupOverseer,
        PublicSpeaker,
        PublicSpeakerCongregation,
        PublicTalkCoordinatorsInReport
    }

    public enum PublicSpeakerSharingStatus
    {
        Connecting,
        Connected,
        Error
    }

    public enum COVisitActivityTypes
    {
        None,
        Shepherding,
        Meal,
        FieldService,
        Meeting,
        Other,
        Overseeing
    }

    public enum TerritoryAddressTypes
    {
        // TerritoryAddress.HasApartments tests AddressType == 1.
        House,
        Apartment = 1,
        Business,
        NoAddress,
        Occupied,
        Other,
        Street
    }

    public enum AppLogCategories
    {
        AutomaticallyImported,
        Received,
        Sent
    }

    public enum RegistrationKeyTypes
    {
        None,
        CongregationBronzeLFM,
        CongregationGoldLFM,
        CongregationSilverLFM,
        IndividualLFM,
        CongregationBronze,
        CongregationGold,
        CongregationSilver,
        FreeTrial,
        Individual,
        Error
    }

    public enum AllViews
    {
        AppView,
        CongregationCircuitsCongregationsAndSpeakersView,
        CongregationCongregationInformationView,
        CongregationEventsView,
        CongregationFieldServiceReportView,
        CongregationGroupsAndFamilesView,
        CongregationInformationBoardView,
        CongregationLiteratureView,
        CongregationMeetingAttendanceView,
        CongregationPublicSpeakerSharingView,
        CongregationResonsibilitiesView,
        CongregationSharingView,
        EmailView,
        HelpOfferPersonalView,
        HelpRequestPersonalView,
        HelpTestimonialsView,
        HelpVideosView,
        HelpView,
        MeRegistrationView,
        MeSettingsView,
        MeTasksView,
        MeUpdatesView,
        MeView,
        MeViewAlertsView,
        PersonsView,
        PrintingView,
        ScheduleCLMView,
        ScheduleCOView,
        ScheduleCleaningView,
        ScheduleDutiesView,
        ScheduleFieldServiceView,
        ScheduleGardenView,
        ScheduleLocalNeedsView,
        ScheduleMaintenanceView,
        SchedulePublicTalksAwayView,
        SchedulePublicTalksCombinedView,
        SchedulePublicTalksLocalView,
        SchedulePublicWitnessingView,
        ScheduleView,
        BackupRestoreView,
        CongregationView,
        ImportExportView,
        TerritoriesCampaignsView,
        TerritoriesListAndMapView,
        TerritoriesListView,
        TerritoriesMasterMapView,
        TerritoriesSettingsView
    }

    public enum AppStatus
    {
        Connected,
        Error,
        AppServerNull,
        CodeIncorrect,
        Connecting,
        NoData,
        AppEnabled,
        AppNotEnabled,
        NotConnected
    }

    public enum ApplyPartTypes
    {
        None,
        BibleStudy,
        Discussion,
        ExplainingYourBeliefsDemo,
        ExplainingYourBeliefsTalk,
        FollowingUp,
        InitialCall,
        MakingDisciples,
        ReturnVisit,
        StartingAConversation,
        StudentTalk,
        Talk,
        Video,
        NotGiven
    }

    public enum EmailSendTypes
    {
        To,
        CC,
        BCC
    }

    public enum GetRegistrationKeyResultTypes
    {
        Error,
        KeyNotFound,
        KeyFound,
        KeySame,
        KeyUpdated
    }

    public enum TerritoryAppDisplayTypes
    {
        Congregation
    }

    public enum AppDataLogReceivedTypes
    {
        Errors,
        MeetingAttendance,
        PersonInformation,
        PublisherReports,
        Requests,
        Territory,
        Devices
    }

    public enum AppDataLogAutomaticallyImportedTypes
    {
        Errors,
        MaintenanceTasks,
        PublicWitnessingReservations,
        TerritoryAddresses,
        TerritoryAssignments
    }

    public enum COVisitTimeCategories
    {
        Afternoon,
        Evening,
        Lunch,
        Morning,
        EveningMeal
    }

    public enum QuickStepOptions
    {
        Months,
        Weeks,
        AssignmentSlips,
        CLMReminders,
        CleaningGardenCareSchedule,
        DutiesSchedule,
        EmergencyContactListCondensed,
        FieldServiceReportCollection,
        Month,
        Period,
        PublicSpeakerReminder,
        PublicSpeakerReminderSpecificDate,
        PublicTalkReminderConfirmationOrInvitation,
        PublicTalkReminderOrConfirmation
    }

    public enum EmailAssignmentDutiesTypes
    {
        None,
        All,
        CLMAll,
        CLMNonSchool,
        CLMSchool,
        FieldService,
        LocalPublicTalk,
        Weekend,
        AwayPublicTalk,
        Duties
    }

    public enum TerritoriesListSortBy
    {
        Area,
        Assigned,
        AssignedTo,
        Completed
    }

    public enum COVisitMeetingTypes
    {
        EldersAndServants,
        LifeAndMinistryMeeting,
        Pioneer,
        WeekendMeeting,
        MidweekMeeting
    }

    public enum InformationBoardTypes
    {
        DocumentAndLetter,
        DocumentOBSOLETE
    }

    public enum PublicSpeakerRequestApprovalStatuses
    {
        Confirmed,
        Cancelled,
        NotRequested
    }


    public enum CongregationSharingViews
    {
        OverviewView,
        ChangeSharingRegionView,
        ConnectView,
        ConnectingView,
        DataRemotelyDeletedView,
        EnableSharingView,
        ErrorView,
        IdentifyView,
        InternetConnectionErrorView,
        OldVersionView,
        SetCongregationPasswordView,
        SharedPersonsView,
        SharingLogsView,
        SharingProblemsView,
        VerifyView
    }

    public enum CircuitSharedTypes
    {
        Guest,
        Primary
    }

    public enum MeetingAttendanceTypesWithCombined
    {
        Combined,
        InPerson
    }

    public enum CircuitSharedCongregationStatuses
    {
        Approved,
        Create,
        NA,
        NotRequested,
        Requested,
        Denied,
        Guest
    }

    public enum OfferHelpTypes
    {
        No,
        Confident,
        Expert
    }

    public enum TerritorySubViews
    {
        TerritoryAddresses,
        TerritoryAssignmentRecords,
        TerritoryInformation,
        TerritoryMap
    }

    public enum TerritoryAssignToTypes
    {
        FieldServiceGroup,
        NeighborCongregation,
        Publisher
    }

    public enum ReportCategories
    {
        CLM,
        CO,
        Duties,
        FieldService,
        Persons,
        PublicTalks,
        Territory
    }

    public enum RequestHelpTypes
    {
    }

    public enum SlipOptions
    {
        All,
        AssistantOnly,
        NonStudent,
        StudentAndAssistant
    }


    public enum GroupsAndFamiliesViews
    {
        Families,
        FieldServiceGroups,
        OtherGroups
    }

    public enum CongregationFieldServiceReportViews
    {
        Publishers,
        Congregation,
        JWorg
    }


    public enum CongregationViews
    {
        Calendar,
        Overview,
        SchedulePublicTalksViews
    }

    public enum Roles
    {
        AppointedAccess,
        EveryoneAccess,
        AVServant,
        AttendantsServant,
        CLMO,
        COBE,
        GO,
        KHServant,
        LiteratureServant,
        OtherElder,
        OtherMS,
        PTC,
        Secretary,
        ServiceOverseer,
        TerritoryServant
    }

    public enum EmailMessageTypes
    {
        AfterUpdatingTheMaintenancePage,
        PublicTalks
    }

    public enum TerritoryFilterTypes
    {
        Area,
        AssignedTo,
        Group,
        Type
    }

    public enum DataTypesCanRestore
    {
        AssignmentsFieldService,
        AssignmentsPublicTalks,
        AssignmentsWeekend,
        CLMAssignments,
        CircuitOverseerVisitSchedule,
        Circuits,
        CleaningAndGardenCare,
        Congregation,
        CongregationApp,
        CongregationEvents,
        CongregationFieldServiceReportS1,
        CongregationSchedule,
        CongregationTerritory,
        CongregationsAndSpeakers,
        Duties,
        EmailTemplates,
        EmergencyContacts,
        FieldServiceGroups,
        FieldServiceSchedules,
        InformationBoard,
        Literature,
        Maintenance,
        MeetingAttendanceRecords,
        OtherGroups,
        Persons,
        PublicSpeakerRequests,
        PublicWitnessing,
        PublisherReports,
        Tasks,
        Territories,
        TerritoryAddresses,
        TerritoryAreas,
        TerritoryAssignmentRecords,
        TerritoryCampaigns,
        TerritoryCategories,
        TerritoryLabels
    }

    public enum TimeCategories
    {
        AM,
        PM
    }

    public enum HelpTypes
    {
        Congregation,
        CongregationSharing,
        GettingStarted,
        ImportExport,
        InstallingUpdating,
        Me,
        NWPublisherApp,
        NWPublisherAppSettings,
        Other,
        Persons,
        PrintingEmailing,
        ReportsSchedules,
        Roles,
        Schedule,
        Territories
    }

    public enum PaymentTypes
    {
        None,
        CongregationBronze,
        CongregationBronzeToGold,
        CongregationBronzeToSilver,
        CongregationGold,
        CongregationSilver,
        CongregationSilverToGold,
        IndividualToCongregationBronze,
        IndividualToCongregationGold,
        IndividualToCongregationSilver
    }

    public enum KHSDataToImportTypes
    {
        AwayPeriods,
        CircuitsCongregationsAndSpeakers,
        Congregation,
        CongregationEvents,
        EmergencyContacts,
        FieldServiceGroups,
        MeetingAttendance,
        Persons,
        PublisherReports,
        ScheduleCLM,
        ScheduleCleaning,
        ScheduleDuties,
        SchedulePublicTalks,
        Territories
    }

    public enum Currencies
    {
        None,
        AUD,
        CAD,
        EUR,
        GBP,
        USD
    }

    public enum TerritoryMasterMapPaperSizes
    {
        A1,
        A2,
        A3,
        ANSI_B,
        ANSI_C,
        ANSI_D,
        ARCH_B,
        ARCH_C,
        ARCH_D
    }

    public enum CategoryTypes
    {
        Meetings,
        Persons,
        PublisherReporting
    }

    public enum AppViews
    {
        ConnectToNWPublisherAppView,
        ConnectingView,
        EnableAppView,
        ErrorView,
        InternetConnectionErrorView,
        MainView,
        NoDataView,
        WaitingToConnectView
    }

    public enum TipTypes
    {
        None,
        Other,
        Percent10,
        Percent20
    }

    public enum AppPublisherInformationViewOptions
    {
        Hidden
    }

    public enum PersonsViews
    {
        Assign,
        Emergency,
        Information,
        PublisherRecord,
        Spiritual
    }

    public enum GardenCareAssignByPeriods
    {
        Month,
        Week
    }

    public enum DataImportTypes
    {
        All,
        Persons,
        PublisherReports
    }

    public enum GridRowTypes
    {
        Goals,
        Highlights,
        Label,
        LastWeekAssigned,
        TimeButtons
    }

    public enum PaymentMethods
    {
        None,
        DinersOther,
        GooglePay,
        Mastercard,
        Visa
    }

    public enum PurchaseTypes
    {
        CongregationBronze,
        CongregationGold,
        CongregationSilver,
        Individual
    }

    public enum EmailTemplateCategories
    {
        AccountLinking,
        SchedulerSchedule
    }

    public enum HourglassDataToImportTypes
    {
        All,
        Persons,
        Territories
    }

    public enum AccountLinkingOptions
    {
        AppInvitationToLinkAccountEmail,
        AppInvitationWithOldProgramEmail,
        OtherInvitationToLinkAccountEmail
    }

    public enum CLMRecentFilterTypes
    {
        AnyExcludingAssistant,
        AnyIncludingAssistant,
        Part
    }

    public enum DutyCategories
    {
        Cleaning,
        Garden,
        Hospitality,
        Maintenance,
        Standard
    }

    public enum ReportFilterTypes
    {
        Meetings,
        Miscellaneous
    }

    public enum EmailFilterTypes
    {
        None,
        AppCircuitOverseerNotConnected,
        AppPersonNotConnected,
        AppPersonOldProgram,
        OtherSharedPersonNotConnected
    }

    public enum EmailToPersonsFilterTypes
    {
        AppointedBrothers_SP,
        Congregation,
        Everyone,
        WhereMissingInformationOrEmergencyContacts
    }

    public enum PersonTypes
    {
        Subtype1,
        Subtype2,
        Subtype4,
        Subtype5,
        Subtype6
    }

    public enum TerritoriesMainViews
    {
        TerritoriesCampaigns,
        TerritoriesList,
        TerritoriesListAndMap,
        TerritoriesMasterMap,
        TerritoriesSettings
    }

    public enum ApplyTypes
    {
        dNone
    }

    public enum CalendarAwayPeriodsToShowTypes
    {
        All,
        AllPioneers,
        AppointedBrothers,
        MinisterialServants
    }

    public enum ComparisonPeriodTypes
    {
        SixMonths,
        TwelveMonths
    }

    public enum ContextType
    {
        Monthly,
        SummaryReport
    }

    public enum MeetingTypes
    {
        Subtype1,
        Subtype2
    }


    public enum PublicWitnessingViews
    {
        Carts,
        Schedule
    }

    public enum PublisherReportingTypes
    {
        Subtype1,
        Subtype2,
        Subtype3
    }


    public enum AllowSelfAssignTerritoriesOptions
    {
        None
    }

    public enum LiteratureViews
    {
        LiteratureItems,
        LiteratureRequests
    }

    public enum LivingTypes
    {
        LocalNeeds
    }

    public enum TasksViews
    {
        AutomaticTasksView,
        UserTasksView
    }


    public enum ApartmentBuildingTypes
    {
        ApartmentBuilding
    }

    public enum AppDataActions
    {
    }

    public enum AppDataTypes
    {
    }

    public enum CircuitsLocationsAreasTypes
    {
    }

    public enum CleaningAssignByOptions
    {
        Meeting,
        Week
    }

    public enum CustomTaskTypes
    {
    }

    public enum LiteratureRequestStatus
    {
        // A new request has Status 0; LiteratureViewModel reads 3 as delivered and 4 as cancelled.
        Submitted,
        Ordered
    }

    public enum Living1Types
    {
        LocalNeed
    }

    public enum Living2Types
    {
        LocalNeed
    }

    public enum Living3Types
    {
        LocalNeed
    }

    public enum LivingAsChristiansTypes
    {
        MyTurn
    }

    public enum PaperOrientations
    {
    }

    public enum PublishingStatus
    {
        Yes
    }

    public enum ScheduleAssignByPeriod
    {
        WeekToDate
    }

    public enum TerritoryAddressStatues
    {
        NotAtHomeAddress,
        Deleted
    }

    public enum TerritoryMasterMapQualityTypes
    {
        HighQuality,
        StandardQuality
    }

    public enum AddressTypes
    {
        Apartment
    }

    public enum AssignBy
    {
        Weekday
    }

    public enum AssignByPeriod
    {
        endOfTheMonth
    }

    public enum DutyAssignByPeriods
    {
        Week
    }


    public enum EmailToAssignFilterTypes
    {
        Person_TO
    }

    public enum PhoneType
    {
        Home
    }

    public enum PioneerStatus
    {
        No
    }

    public enum ScheduleAssignByDuration
    {
        Monthly = 1
    }

    public enum ScheduleEmailTemplateOptions
    {
        SendReminderForPublicSpeakerAndHospitality
    }

    public enum Schools
    {
        None
    }

    public enum SharedDataActions
    {
    }

    public enum TaskUserAssignedByType
    {
        // UserTask.IsMyLocalTask tests AssignedByPersonID == -4.
        LocalServer = -4
    }


    public enum TerritoryAddressStatuses
    {
        DeadOrGone
    }

    public enum UnavailablePeriodType
    {
        Unavailable
    }
}
