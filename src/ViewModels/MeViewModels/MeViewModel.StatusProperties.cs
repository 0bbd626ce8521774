/*
 * Holds the dashboard's reminder lists as six fixed, numbered property slots per list, grouped
 * under the Secretary, Field Service Director and Public Talk Coordinator headings. Each stored
 * slot is paired with a read-only flag that tests it against its empty value: DateTime slots
 * against default (DateTime.MinValue), reference slots against null, and int identifier slots
 * against zero. The flags store nothing and are recomputed from the current slot on every read, so
 * writing a slot is the only way to change them. A few summary flags read only slot 1 of their
 * lists. Some getters also read the shared static JWSchedulerDataObject for a setting,
 * user-interface text and group names.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using MicroMvvm;
using System;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    internal partial class MeViewModel : ObservableObject
    {
        #region Properties 

        // Secretary To-Do's
        public bool IsCongregationFieldServiceReportNotSubmitted1 => (CongregationFieldServiceReportNotSubmitted1Date != default);
        /// <summary>
        /// Like the slot-1 flag above, each is true once its report date is anything but default. A
        /// slot holding DateTime.MinValue counts as empty, so that value can never show as a real
        /// date.
        /// </summary>
        public bool IsCongregationFieldServiceReportNotSubmitted2 => (CongregationFieldServiceReportNotSubmitted2Date != default);
        public bool IsCongregationFieldServiceReportNotSubmitted3 => (CongregationFieldServiceReportNotSubmitted3Date != default);
        public bool IsCongregationFieldServiceReportNotSubmitted4 => (CongregationFieldServiceReportNotSubmitted4Date != default);
        public bool IsCongregationFieldServiceReportNotSubmitted5 => (CongregationFieldServiceReportNotSubmitted5Date != default);
        public bool IsCongregationFieldServiceReportNotSubmitted6 => (CongregationFieldServiceReportNotSubmitted6Date != default);

        /// <summary>
        /// Reads only slot 1 of the contact-info list and slot 1 of the emergency-contacts list,
        /// and is true only when both are null. It is therefore correct only while callers fill
        /// slots from 1 upward: a person in slot 2 with slot 1 null still gives true.
        /// </summary>
        public bool IsSecretaryContactInformationUpToDate => !HasSecretaryMissingContactInfoPerson1 && !HasSecretaryMissingEmergencyContactsPerson1;

        /// <summary>
        /// Each setter only stores the reference, with null meaning an empty slot.
        /// HasSecretaryMissingContactInfoPersonN below reads it back on every call.
        /// </summary>
        public Person SecretaryMissingContactInfoPerson1 { get; set; }
        public Person SecretaryMissingContactInfoPerson2 { get; set; }
        public Person SecretaryMissingContactInfoPerson3 { get; set; }
        public Person SecretaryMissingContactInfoPerson4 { get; set; }
        public Person SecretaryMissingContactInfoPerson5 { get; set; }
        public Person SecretaryMissingContactInfoPerson6 { get; set; }

        /// <summary>
        /// One null check per slot, so each row can be shown or hidden on its own. Slot 1 also
        /// feeds IsSecretaryContactInformationUpToDate.
        /// </summary>
        public bool HasSecretaryMissingContactInfoPerson1 => SecretaryMissingContactInfoPerson1 != null;
        public bool HasSecretaryMissingContactInfoPerson2 => SecretaryMissingContactInfoPerson2 != null;
        public bool HasSecretaryMissingContactInfoPerson3 => SecretaryMissingContactInfoPerson3 != null;
        public bool HasSecretaryMissingContactInfoPerson4 => SecretaryMissingContactInfoPerson4 != null;
        public bool HasSecretaryMissingContactInfoPerson5 => SecretaryMissingContactInfoPerson5 != null;
        public bool HasSecretaryMissingContactInfoPerson6 => SecretaryMissingContactInfoPerson6 != null;
            
        /// <summary>
        /// A second six-slot list, kept apart from the contact-info list, so the same Person may
        /// appear in both. Each slot is judged empty by null alone.
        /// </summary>
        public Person SecretaryMissingEmergencyContactsPerson1 { get; set; }
        public Person SecretaryMissingEmergencyContactsPerson2 { get; set; }
        public Person SecretaryMissingEmergencyContactsPerson3 { get; set; }
        public Person SecretaryMissingEmergencyContactsPerson4 { get; set; }
        public Person SecretaryMissingEmergencyContactsPerson5 { get; set; }
        public Person SecretaryMissingEmergencyContactsPerson6 { get; set; }

        /// <summary>
        /// Slot 1 of this family is the other half of IsSecretaryContactInformationUpToDate. A
        /// non-null slot makes its own flag true whatever the other slots hold.
        /// </summary>
        public bool HasSecretaryMissingEmergencyContactsPerson1 => SecretaryMissingEmergencyContactsPerson1 != null;
        public bool HasSecretaryMissingEmergencyContactsPerson2 => SecretaryMissingEmergencyContactsPerson2 != null;
        public bool HasSecretaryMissingEmergencyContactsPerson3 => SecretaryMissingEmergencyContactsPerson3 != null;
        public bool HasSecretaryMissingEmergencyContactsPerson4 => SecretaryMissingEmergencyContactsPerson4 != null;
        public bool HasSecretaryMissingEmergencyContactsPerson5 => SecretaryMissingEmergencyContactsPerson5 != null;
        public bool HasSecretaryMissingEmergencyContactsPerson6 => SecretaryMissingEmergencyContactsPerson6 != null;


        /// <summary>
        /// Six Person slots with room for six entries at most. Each slot is empty while it is null.
        /// </summary>
        public Person NotAssignedGroupPerson1 { get; set; }
        public Person NotAssignedGroupPerson2 { get; set; }
        public Person NotAssignedGroupPerson3 { get; set; }
        public Person NotAssignedGroupPerson4 { get; set; }
        public Person NotAssignedGroupPerson5 { get; set; }
        public Person NotAssignedGroupPerson6 { get; set; }

        /// <summary>
        /// True exactly when the matching slot holds a reference; no member of the Person is
        /// inspected.
        /// </summary>
        public bool HasNotAssignedGroupPerson1 => NotAssignedGroupPerson1 != null;
        public bool HasNotAssignedGroupPerson2 => NotAssignedGroupPerson2 != null;
        public bool HasNotAssignedGroupPerson3 => NotAssignedGroupPerson3 != null;
        public bool HasNotAssignedGroupPerson4 => NotAssignedGroupPerson4 != null;
        public bool HasNotAssignedGroupPerson5 => NotAssignedGroupPerson5 != null;
        public bool HasNotAssignedGroupPerson6 => NotAssignedGroupPerson6 != null;


        /// <summary>
        /// Slots are stored without regard to any setting; the setting is applied only by the flags
        /// below.
        /// </summary>
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant1 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant2 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant3 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant4 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant5 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant6 { get; set; }

        /// <summary>
        /// Both conditions must hold: a non-null slot and the
        /// ShowMissingGroupOverseersAndAssistants setting turned on, read live from the shared
        /// settings on each call. For example, a group in slot 1 with the setting off gives false,
        /// and turning the setting on makes it true on the next read without touching the slot.
        /// Because &amp;&amp; short-circuits, the settings are read only for a filled slot.
        /// </summary>
        public bool HasFieldServiceGroupMissingOverseerAssistant1 => FieldServiceGroupMissingOverseerAssistant1 != null && JWSchedulerDataObject.Settings.ShowMissingGroupOverseersAndAssistants;
        public bool HasFieldServiceGroupMissingOverseerAssistant2 => FieldServiceGroupMissingOverseerAssistant2 != null && JWSchedulerDataObject.Settings.ShowMissingGroupOverseersAndAssistants;
        public bool HasFieldServiceGroupMissingOverseerAssistant3 => FieldServiceGroupMissingOverseerAssistant3 != null && JWSchedulerDataObject.Settings.ShowMissingGroupOverseersAndAssistants;
        public bool HasFieldServiceGroupMissingOverseerAssistant4 => FieldServiceGroupMissingOverseerAssistant4 != null && JWSchedulerDataObject.Settings.ShowMissingGroupOverseersAndAssistants;
        public bool HasFieldServiceGroupMissingOverseerAssistant5 => FieldServiceGroupMissingOverseerAssistant5 != null && JWSchedulerDataObject.Settings.ShowMissingGroupOverseersAndAssistants;
        public bool HasFieldServiceGroupMissingOverseerAssistant6 => FieldServiceGroupMissingOverseerAssistant6 != null && JWSchedulerDataObject.Settings.ShowMissingGroupOverseersAndAssistants;

        /// <summary>
        /// Identifiers rather than objects. Zero, the int default, marks an empty slot, and so does
        /// any negative value, because the flag below tests for greater than zero.
        /// </summary>
        public int TerritoriesOverdue1ID { get; set; }
        public int TerritoriesOverdue2ID { get; set; }
        public int TerritoriesOverdue3ID { get; set; }
        public int TerritoriesOverdue4ID { get; set; }
        public int TerritoriesOverdue5ID { get; set; }
        public int TerritoriesOverdue6ID { get; set; }

        /// <summary>
        /// For example, TerritoriesOverdue1ID = 12 gives true, while 0 or -1 gives false, so an
        /// identifier of 0 can never show as overdue.
        /// </summary>
        public bool IsTerritoriesOverdue1 => TerritoriesOverdue1ID > 0;
        public bool IsTerritoriesOverdue2 => TerritoriesOverdue2ID > 0;
        public bool IsTerritoriesOverdue3 => TerritoriesOverdue3ID > 0;
        public bool IsTerritoriesOverdue4 => TerritoriesOverdue4ID > 0;
        public bool IsTerritoriesOverdue5 => TerritoriesOverdue5ID > 0;
        public bool IsTerritoriesOverdue6 => TerritoriesOverdue6ID > 0;


        /// <summary>
        /// Uses the same identifier rule as the overdue slots: a positive value fills a slot, and
        /// zero or below leaves it empty.
        /// </summary>
        public int NewAddress1ID { get; set; }
        public int NewAddress2ID { get; set; }
        public int NewAddress3ID { get; set; }
        public int NewAddress4ID { get; set; }
        public int NewAddress5ID { get; set; }
        public int NewAddress6ID { get; set; }

        /// <summary>
        /// Each flag reads only its own identifier, so slots can be filled in any order without
        /// affecting the others.
        /// </summary>
        public bool IsNewAddress1 => NewAddress1ID > 0;
        public bool IsNewAddress2 => NewAddress2ID > 0;
        public bool IsNewAddress3 => NewAddress3ID > 0;
        public bool IsNewAddress4 => NewAddress4ID > 0;
        public bool IsNewAddress5 => NewAddress5ID > 0;
        public bool IsNewAddress6 => NewAddress6ID > 0;


        /// <summary>
        /// Each slot pairs with the same-named flag that lacks the ID suffix; for example,
        /// TerritoryHasPublisherNotes3 reads TerritoryHasPublisherNotes3ID. A value of 5 gives true
        /// and 0 gives false.
        /// </summary>
        public int TerritoryHasPublisherNotes1ID { get; set; }
        public int TerritoryHasPublisherNotes2ID { get; set; }
        public int TerritoryHasPublisherNotes3ID { get; set; }
        public int TerritoryHasPublisherNotes4ID { get; set; }
        public int TerritoryHasPublisherNotes5ID { get; set; }
        public int TerritoryHasPublisherNotes6ID { get; set; }

        public bool TerritoryHasPublisherNotes1 => TerritoryHasPublisherNotes1ID > 0;
        public bool TerritoryHasPublisherNotes2 => TerritoryHasPublisherNotes2ID > 0;
        public bool TerritoryHasPublisherNotes3 => TerritoryHasPublisherNotes3ID > 0;
        public bool TerritoryHasPublisherNotes4 => TerritoryHasPublisherNotes4ID > 0;
        public bool TerritoryHasPublisherNotes5 => TerritoryHasPublisherNotes5ID > 0;
        public bool TerritoryHasPublisherNotes6 => TerritoryHasPublisherNotes6ID > 0;

        /// <summary>
        /// Follows the same pattern: TerritoryHasAddressNotesN is true exactly when
        /// TerritoryHasAddressNotesNID is above zero.
        /// </summary>
        public int TerritoryHasAddressNotes1ID { get; set; }
        public int TerritoryHasAddressNotes2ID { get; set; }
        public int TerritoryHasAddressNotes3ID { get; set; }
        public int TerritoryHasAddressNotes4ID { get; set; }
        public int TerritoryHasAddressNotes5ID { get; set; }
        public int TerritoryHasAddressNotes6ID { get; set; }

        /// <summary>
        /// Unlike the overseer-assistant flags, these depend on no setting, only on their own
        /// identifier.
        /// </summary>
        public bool TerritoryHasAddressNotes1 => TerritoryHasAddressNotes1ID > 0;
        public bool TerritoryHasAddressNotes2 => TerritoryHasAddressNotes2ID > 0;
        public bool TerritoryHasAddressNotes3 => TerritoryHasAddressNotes3ID > 0;
        public bool TerritoryHasAddressNotes4 => TerritoryHasAddressNotes4ID > 0;
        public bool TerritoryHasAddressNotes5 => TerritoryHasAddressNotes5ID > 0;
        public bool TerritoryHasAddressNotes6 => TerritoryHasAddressNotes6ID > 0;

        /// <summary>
        /// Plain counters rather than slots. The setters accept negative values, which count the
        /// same as zero in the flags below.
        /// </summary>
        public int LiteratureRequestedCount { get; set; }
        public int LiteratureWaitingToDeliverCount { get; set; }
        public bool IsLiteratureRequested => LiteratureRequestedCount > 0;
        public bool IsLiteratureWaitingToDeliver => LiteratureWaitingToDeliverCount > 0;
        /// <summary>
        /// Logical OR of the two count tests above. For example, 0 requested and 3 waiting gives
        /// true; the result is false only when both counts are zero or less.
        /// </summary>
        public bool LiteratureWarning => LiteratureRequestedCount > 0 || LiteratureWaitingToDeliverCount > 0;


        // Field Service Director
        public string FieldServiceGroupTitle => Me == null ? "" : JWSchedulerDataObject.ProgramUI.FieldServiceGroup + " (" + JWSchedulerDataObject.GetFieldServiceGroupName(Me.FieldServiceGroupID) + ")";

        /// <summary>
        /// These slots hold NavigatePublisherRecordViewObject references rather than Person.
        /// FieldServiceGroupTitle above returns an empty string while Me is null; otherwise it
        /// joins the UI label, a space and the name from GetFieldServiceGroupName in parentheses,
        /// so a label Group and name North give Group (North).
        /// </summary>
        public NavigatePublisherRecordViewObject FieldServiceGroupMissingReportPerson1 { get; set; }
        public NavigatePublisherRecordViewObject FieldServiceGroupMissingReportPerson2 { get; set; }
        public NavigatePublisherRecordViewObject FieldServiceGroupMissingReportPerson3 { get; set; }
        public NavigatePublisherRecordViewObject FieldServiceGroupMissingReportPerson4 { get; set; }
        public NavigatePublisherRecordViewObject FieldServiceGroupMissingReportPerson5 { get; set; }
        public NavigatePublisherRecordViewObject FieldServiceGroupMissingReportPerson6 { get; set; }

        /// <summary>
        /// Null checks only; nothing inside the stored object is read.
        /// </summary>
        public bool HasFieldServiceGroupMissingReportPerson1 => FieldServiceGroupMissingReportPerson1 != null;
        public bool HasFieldServiceGroupMissingReportPerson2 => FieldServiceGroupMissingReportPerson2 != null;
        public bool HasFieldServiceGroupMissingReportPerson3 => FieldServiceGroupMissingReportPerson3 != null;
        public bool HasFieldServiceGroupMissingReportPerson4 => FieldServiceGroupMissingReportPerson4 != null;
        public bool HasFieldServiceGroupMissingReportPerson5 => FieldServiceGroupMissingReportPerson5 != null;
        public bool HasFieldServiceGroupMissingReportPerson6 => FieldServiceGroupMissingReportPerson6 != null;


        /// <summary>
        /// Mirrors IsSecretaryContactInformationUpToDate for the group lists. It is true only when
        /// slot 1 of both the group contact-info and group emergency-contacts lists is null, and
        /// slots 2 to 6 are never read.
        /// </summary>
        public bool IsFieldServiceGroupContactInformationUpToDate => !HasFieldServiceGroupMissingContactInfoPerson1 && !HasFieldServiceGroupMissingEmergencyContactsPerson1;

        /// <summary>
        /// Group-level counterpart of the secretary contact-info list, held in separate properties
        /// so that the two lists can differ.
        /// </summary>
        public Person FieldServiceGroupMissingContactInfoPerson1 { get; set; }
        public Person FieldServiceGroupMissingContactInfoPerson2 { get; set; }
        public Person FieldServiceGroupMissingContactInfoPerson3 { get; set; }
        public Person FieldServiceGroupMissingContactInfoPerson4 { get; set; }
        public Person FieldServiceGroupMissingContactInfoPerson5 { get; set; }
        public Person FieldServiceGroupMissingContactInfoPerson6 { get; set; }

        /// <summary>
        /// A slot counts as filled for any non-null Person.
        /// </summary>
        public bool HasFieldServiceGroupMissingContactInfoPerson1 => FieldServiceGroupMissingContactInfoPerson1 != null;
        public bool HasFieldServiceGroupMissingContactInfoPerson2 => FieldServiceGroupMissingContactInfoPerson2 != null;
        public bool HasFieldServiceGroupMissingContactInfoPerson3 => FieldServiceGroupMissingContactInfoPerson3 != null;
        public bool HasFieldServiceGroupMissingContactInfoPerson4 => FieldServiceGroupMissingContactInfoPerson4 != null;
        public bool HasFieldServiceGroupMissingContactInfoPerson5 => FieldServiceGroupMissingContactInfoPerson5 != null;
        public bool HasFieldServiceGroupMissingContactInfoPerson6 => FieldServiceGroupMissingContactInfoPerson6 != null;

        /// <summary>
        /// Six Person slots; null leaves a slot empty.
        /// </summary>
        public Person FieldServiceGroupMissingEmergencyContactsPerson1 { get; set; }
        public Person FieldServiceGroupMissingEmergencyContactsPerson2 { get; set; }
        public Person FieldServiceGroupMissingEmergencyContactsPerson3 { get; set; }
        public Person FieldServiceGroupMissingEmergencyContactsPerson4 { get; set; }
        public Person FieldServiceGroupMissingEmergencyContactsPerson5 { get; set; }
        public Person FieldServiceGroupMissingEmergencyContactsPerson6 { get; set; }


        /// <summary>
        /// Slot 1 here also feeds IsFieldServiceGroupContactInformationUpToDate.
        /// </summary>
        public bool HasFieldServiceGroupMissingEmergencyContactsPerson1 => FieldServiceGroupMissingEmergencyContactsPerson1 != null;
        public bool HasFieldServiceGroupMissingEmergencyContactsPerson2 => FieldServiceGroupMissingEmergencyContactsPerson2 != null;
        public bool HasFieldServiceGroupMissingEmergencyContactsPerson3 => FieldServiceGroupMissingEmergencyContactsPerson3 != null;
        public bool HasFieldServiceGroupMissingEmergencyContactsPerson4 => FieldServiceGroupMissingEmergencyContactsPerson4 != null;
        public bool HasFieldServiceGroupMissingEmergencyContactsPerson5 => FieldServiceGroupMissingEmergencyContactsPerson5 != null;
        public bool HasFieldServiceGroupMissingEmergencyContactsPerson6 => FieldServiceGroupMissingEmergencyContactsPerson6 != null;

        // Public Talk Coordinator

        public bool PublicTalksScheduled => !IsPublicTalksNotScheduled1 && !IsPublicTalksAwayConflicts1;

        /// <summary>
        /// Free text that no flag reads, so setting it changes no flag. Because DateTime is a value
        /// type, the date slots that follow are emptied by assigning default rather than null.
        /// </summary>
        public string PublicTalksNotScheduledDisplay { get; set; }
        public DateTime PublicTalksNotScheduled1Date { get; set; }
        public DateTime PublicTalksNotScheduled2Date { get; set; }
        public DateTime PublicTalksNotScheduled3Date { get; set; }
        public DateTime PublicTalksNotScheduled4Date { get; set; }
        public DateTime PublicTalksNotScheduled5Date { get; set; }
        public DateTime PublicTalksNotScheduled6Date { get; set; }

        /// <summary>
        /// Each flag is true once its date differs from DateTime.MinValue. PublicTalksScheduled
        /// above reads only IsPublicTalksNotScheduled1 and IsPublicTalksAwayConflicts1, so it is
        /// true exactly when both slot-1 dates are default.
        /// </summary>
        public bool IsPublicTalksNotScheduled1 => (PublicTalksNotScheduled1Date != default);
        public bool IsPublicTalksNotScheduled2 => (PublicTalksNotScheduled2Date != default);
        public bool IsPublicTalksNotScheduled3 => (PublicTalksNotScheduled3Date != default);
        public bool IsPublicTalksNotScheduled4 => (PublicTalksNotScheduled4Date != default);
        public bool IsPublicTalksNotScheduled5 => (PublicTalksNotScheduled5Date != default);
        public bool IsPublicTalksNotScheduled6 => (PublicTalksNotScheduled6Date != default);

        /// <summary>
        /// With slot 1 of this list set, PublicTalksScheduled becomes false even if every
        /// not-scheduled slot is empty.
        /// </summary>
        public DateTime PublicTalksAwayConflicts1Date { get; set; }
        public DateTime PublicTalksAwayConflicts2Date { get; set; }
        public DateTime PublicTalksAwayConflicts3Date { get; set; }
        public DateTime PublicTalksAwayConflicts4Date { get; set; }
        public DateTime PublicTalksAwayConflicts5Date { get; set; }
        public DateTime PublicTalksAwayConflicts6Date { get; set; }

        public bool IsPublicTalksAwayConflicts1 => (PublicTalksAwayConflicts1Date != default);
        public bool IsPublicTalksAwayConflicts2 => (PublicTalksAwayConflicts2Date != default);
        public bool IsPublicTalksAwayConflicts3 => (PublicTalksAwayConflicts3Date != default);
        public bool IsPublicTalksAwayConflicts4 => (PublicTalksAwayConflicts4Date != default);
        public bool IsPublicTalksAwayConflicts5 => (PublicTalksAwayConflicts5Date != default);
        public bool IsPublicTalksAwayConflicts6 => (PublicTalksAwayConflicts6Date != default);


        /// <summary>
        /// Built the same way as PublicTalksScheduled, it is false if either slot-1 date is set.
        /// For example, WeekendAwayConflicts1Date set with every other date at default gives false;
        /// slots 2 to 6 never change the result.
        /// </summary>
        public bool WeekendAssignmentsScheduled => !IsWeekendAssignmentsNotScheduled1 && !IsWeekendAwayConflicts1;

        /// <summary>
        /// Default marks an empty slot. A date stored only in slot 2, with slot 1 at default,
        /// leaves WeekendAssignmentsScheduled true.
        /// </summary>
        public DateTime WeekendAssignmentsNotScheduled1Date { get; set; }
        public DateTime WeekendAssignmentsNotScheduled2Date { get; set; }
        public DateTime WeekendAssignmentsNotScheduled3Date { get; set; }
        public DateTime WeekendAssignmentsNotScheduled4Date { get; set; }
        public DateTime WeekendAssignmentsNotScheduled5Date { get; set; }
        public DateTime WeekendAssignmentsNotScheduled6Date { get; set; }
                            
        public bool IsWeekendAssignmentsNotScheduled1 => (WeekendAssignmentsNotScheduled1Date != default);
        public bool IsWeekendAssignmentsNotScheduled2 => (WeekendAssignmentsNotScheduled2Date != default);
        public bool IsWeekendAssignmentsNotScheduled3 => (WeekendAssignmentsNotScheduled3Date != default);
        public bool IsWeekendAssignmentsNotScheduled4 => (WeekendAssignmentsNotScheduled4Date != default);
        public bool IsWeekendAssignmentsNotScheduled5 => (WeekendAssignmentsNotScheduled5Date != default);
        public bool IsWeekendAssignmentsNotScheduled6 => (WeekendAssignmentsNotScheduled6Date != default);
                            
        /// <summary>
        /// These weekend dates are judged empty by the same default test.
        /// </summary>
        public DateTime WeekendAwayConflicts1Date { get; set; }
        public DateTime WeekendAwayConflicts2Date { get; set; }
        public DateTime WeekendAwayConflicts3Date { get; set; }
        public DateTime WeekendAwayConflicts4Date { get; set; }
        public DateTime WeekendAwayConflicts5Date { get; set; }
        public DateTime WeekendAwayConflicts6Date { get; set; }
                            
        public bool IsWeekendAwayConflicts1 => (WeekendAwayConflicts1Date != default);
        public bool IsWeekendAwayConflicts2 => (WeekendAwayConflicts2Date != default);
        public bool IsWeekendAwayConflicts3 => (WeekendAwayConflicts3Date != default);
        public bool IsWeekendAwayConflicts4 => (WeekendAwayConflicts4Date != default);
        public bool IsWeekendAwayConflicts5 => (WeekendAwayConflicts5Date != default);
        public bool IsWeekendAwayConflicts6 => (WeekendAwayConflicts6Date != default);


        /// <summary>
        /// Each date is tested on its own by the matching IsFieldServiceNotScheduledN flag, so the
        /// slots do not affect one another.
        /// </summary>
        public DateTime FieldServiceNotScheduled1Date { get; set; }
        public DateTime FieldServiceNotScheduled2Date { get; set; }
        public DateTime FieldServiceNotScheduled3Date { get; set; }
        public DateTime FieldServiceNotScheduled4Date { get; set; }
        public DateTime FieldServiceNotScheduled5Date { get; set; }
        public DateTime FieldServiceNotScheduled6Date { get; set; }

        public bool IsFieldServiceNotScheduled1 => (FieldServiceNotScheduled1Date != default);
        public bool IsFieldServiceNotScheduled2 => (FieldServiceNotScheduled2Date != default);
        public bool IsFieldServiceNotScheduled3 => (FieldServiceNotScheduled3Date != default);
        public bool IsFieldServiceNotScheduled4 => (FieldServiceNotScheduled4Date != default);
        public bool IsFieldServiceNotScheduled5 => (FieldServiceNotScheduled5Date != default);
        public bool IsFieldServiceNotScheduled6 => (FieldServiceNotScheduled6Date != default);


        /// <summary>
        /// Free text that no flag reads, so its setter leaves every flag unchanged.
        /// </summary>
        public string FieldServiceAwayConflictsDisplay { get; set; }
        /// <summary>
        /// Assigning default empties a slot and turns its flag false.
        /// </summary>
        public DateTime FieldServiceAwayConflicts1Date { get; set; }
        public DateTime FieldServiceAwayConflicts2Date { get; set; }
        public DateTime FieldServiceAwayConflicts3Date { get; set; }
        public DateTime FieldServiceAwayConflicts4Date { get; set; }
        public DateTime FieldServiceAwayConflicts5Date { get; set; }
        public DateTime FieldServiceAwayConflicts6Date { get; set; }
                            
        public bool IsFieldServiceAwayConflicts1 => (FieldServiceAwayConflicts1Date != default);
        public bool IsFieldServiceAwayConflicts2 => (FieldServiceAwayConflicts2Date != default);
        public bool IsFieldServiceAwayConflicts3 => (FieldServiceAwayConflicts3Date != default);
        public bool IsFieldServiceAwayConflicts4 => (FieldServiceAwayConflicts4Date != default);
        public bool IsFieldServiceAwayConflicts5 => (FieldServiceAwayConflicts5Date != default);
        public bool IsFieldServiceAwayConflicts6 => (FieldServiceAwayConflicts6Date != default);


        /// <summary>
        /// Each slot stands alone. For example, DutiesNotScheduled2Date set to any real date makes
        /// IsDutiesNotScheduled2 true, while IsDutiesNotScheduled1 stays false as long as slot 1
        /// holds default.
        /// </summary>
        public DateTime DutiesNotScheduled1Date { get; set; }
        public DateTime DutiesNotScheduled2Date { get; set; }
        public DateTime DutiesNotScheduled3Date { get; set; }
        public DateTime DutiesNotScheduled4Date { get; set; }
        public DateTime DutiesNotScheduled5Date { get; set; }
        public DateTime DutiesNotScheduled6Date { get; set; }

        public bool IsDutiesNotScheduled1 => (DutiesNotScheduled1Date != default);
        public bool IsDutiesNotScheduled2 => (DutiesNotScheduled2Date != default);
        public bool IsDutiesNotScheduled3 => (DutiesNotScheduled3Date != default);
        public bool IsDutiesNotScheduled4 => (DutiesNotScheduled4Date != default);
        public bool IsDutiesNotScheduled5 => (DutiesNotScheduled5Date != default);
        public bool IsDutiesNotScheduled6 => (DutiesNotScheduled6Date != default);

        /// <summary>
        /// The flags below test these dates with the same default comparison.
        /// </summary>
        public DateTime DutiesAwayConflicts1Date { get; set; }
        public DateTime DutiesAwayConflicts2Date { get; set; }
        public DateTime DutiesAwayConflicts3Date { get; set; }
        public DateTime DutiesAwayConflicts4Date { get; set; }
        public DateTime DutiesAwayConflicts5Date { get; set; }
        public DateTime DutiesAwayConflicts6Date { get; set; }

        public bool IsDutiesAwayConflicts1 => (DutiesAwayConflicts1Date != default);
        public bool IsDutiesAwayConflicts2 => (DutiesAwayConflicts2Date != default);
        public bool IsDutiesAwayConflicts3 => (DutiesAwayConflicts3Date != default);
        public bool IsDutiesAwayConflicts4 => (DutiesAwayConflicts4Date != default);
        public bool IsDutiesAwayConflicts5 => (DutiesAwayConflicts5Date != default);
        public bool IsDutiesAwayConflicts6 => (DutiesAwayConflicts6Date != default);


        /// <summary>
        /// Six date slots, each empty while it holds default.
        /// </summary>
        public DateTime CleaningDutiesNotScheduled1Date { get; set; }
        public DateTime CleaningDutiesNotScheduled2Date { get; set; }
        public DateTime CleaningDutiesNotScheduled3Date { get; set; }
        public DateTime CleaningDutiesNotScheduled4Date { get; set; }
        public DateTime CleaningDutiesNotScheduled5Date { get; set; }
        public DateTime CleaningDutiesNotScheduled6Date { get; set; }

        /// <summary>
        /// True once slot 1 holds a non-default date; its value does not depend on slots 2 to 6.
        /// </summary>
        public bool IsCleaningDutiesNotScheduled1 => (CleaningDutiesNotScheduled1Date != default);

        #endregion
    }
}
