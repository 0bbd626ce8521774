/*
 * Backs the local-needs schedule page by holding the local need being edited and building a flat
 * list of display rows, one for each Living part of type 1 in each midweek schedule, ordered by
 * schedule date. Setting the selection raises change notifications for both the selection and
 * IsLocalNeedSelected. The add and delete commands are enabled only when the program is
 * initialized and the user has edit access to the page. Deleting first clears every schedule
 * reference to the selected need, then removes the need and rebuilds the display list.
 * DisplayLocalNeed is the row type the list holds.
 */
using MicroMvvm;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.ScheduleViewModels
{
   public class LocalNeedsViewModel : ObservableObject
   {
      public LocalNeedsViewModel(JWSchedulerDataObject jwSchedulerDataObject) : base()
      {
         JWSchedulerDataObject = jwSchedulerDataObject;
      }

      public JWSchedulerDataObject JWSchedulerDataObject { get; }

      #region SELECTED LOCAL NEEDS

      private LocalNeed _selectedLocalNeed = null;
      public LocalNeed SelectedLocalNeed
      {
         get { return _selectedLocalNeed; }
         set
         {
            if (_selectedLocalNeed != value)
            {
               _selectedLocalNeed = value;
               RaisePropertyChanged("SelectedLocalNeed");

               // IsLocalNeedSelected is computed from this property, so RefreshView raises its
               // notification as well; both are raised only when a different reference is
               // assigned.
               RefreshView();
            }
         }
      }

      public bool IsLocalNeedSelected
      {
         get
         {
            return SelectedLocalNeed != null;
         }
      }

      #endregion

      #region DISPLAY LOCAL NEEDS

      /// <summary>
      /// SetDisplayLocalNeedList clears and refills this same instance rather than replacing it, so
      /// views bound to the collection stay attached.
      /// </summary>
      private ObservableCollection<DisplayLocalNeed> _displayLocalNeedList = new ObservableCollection<DisplayLocalNeed>();
      public ObservableCollection<DisplayLocalNeed> DisplayLocalNeedList
      {
         get { return _displayLocalNeedList; }
         set
         {
            if (_displayLocalNeedList != value)
            {
               _displayLocalNeedList = value;
               RaisePropertyChanged("DisplayLocalNeedList");
            }
         }
      }

      public bool HasLanguageGroup
      {
         get
         {
            // Returns true as soon as any entry in OtherGroupsList is flagged as a language group.
            return JWSchedulerDataObject.OtherGroupsList.Any(x => x.IsLanguageGroup);
         }
      }

      #endregion


      private void RefreshView()
      {
         RaisePropertyChanged("IsLocalNeedSelected");
      }

      /// <summary>
      /// Rebuilds the rows from scratch on each call. A schedule may add up to three rows. For
      /// example, a schedule with Living1Type and Living3Type equal to 1 gives two rows with the
      /// same Date and CLMScheduleID, one with PartType Living1 and one with Living3.
      /// </summary>
      public void SetDisplayLocalNeedList()
      {
         DisplayLocalNeedList.Clear();

         foreach (CLMSchedule clmSchedule in JWSchedulerDataObject.CLMSchedulesList.OrderBy(x => x.Date))
         {
            // Turns the schedule's Monday week date into the congregation's actual midweek meeting
            // date, which is shared by every row from this schedule.
            DateTime schDate = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(clmSchedule.Date, JWSchedulerDataObject);

            if (clmSchedule.Living1Type == 1)
            {

               // Title stays empty when no local need has the part's ID, for example the 0 written
               // by a delete; the row is still added.
               string title = "";
               var localNeeds = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.ID == clmSchedule.Living1LocalNeedsID);
               if (localNeeds != null)
               {
                  // Writes back the ID that was just matched, so the stored value does not change.
                  clmSchedule.Living1LocalNeedsID = localNeeds.ID;
                  title = localNeeds.Title;
               }

               int personID = JWSchedulerDataObject.GetLocalNeedsPersonIDFromCLMSchedule(clmSchedule, PartTypes.Living1);
               int length = clmSchedule.Living1Length;

               // A LanguageGroupID of -2 gives false; any other value, including -1 or 0, gives
               // true.
               DisplayLocalNeed displayLocalNeed = new DisplayLocalNeed
               {
                  Date = schDate,
                  Title = title,
                  Length = length,
                  LocalNeedID = clmSchedule.Living1LocalNeedsID,
                  CLMScheduleID = clmSchedule.ID,
                  PartType = PartTypes.Living1,
                  PersonID = personID,
                  IsLanguageGroup = clmSchedule.LanguageGroupID != -2
               };

               DisplayLocalNeedList.Add(displayLocalNeed);

            }

            // Same steps as for Living1, using the Living2 fields and part type.
            if (clmSchedule.Living2Type == 1)
            {

               string title = "";
               var localNeeds = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.ID == clmSchedule.Living2LocalNeedsID);
               if (localNeeds != null)
               {
                  clmSchedule.Living2LocalNeedsID = localNeeds.ID;
                  title = localNeeds.Title;
               }

               int personID = JWSchedulerDataObject.GetLocalNeedsPersonIDFromCLMSchedule(clmSchedule, PartTypes.Living2);
               int length = clmSchedule.Living2Length;

               DisplayLocalNeed displayLocalNeed = new DisplayLocalNeed
               {
                  Date = schDate,
                  Title = title,
                  Length = length,
                  LocalNeedID = clmSchedule.Living2LocalNeedsID,
                  CLMScheduleID = clmSchedule.ID,
                  PartType = PartTypes.Living2,
                  PersonID = personID,
                  IsLanguageGroup = clmSchedule.LanguageGroupID != -2
               };

               DisplayLocalNeedList.Add(displayLocalNeed);
            }

            // Same steps as for Living1, using the Living3 fields and part type.
            if (clmSchedule.Living3Type == 1)
            {
               string title = "";
               var localNeeds = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.ID == clmSchedule.Living3LocalNeedsID);
               if (localNeeds != null)
               {
                  clmSchedule.Living3LocalNeedsID = localNeeds.ID;
                  title = localNeeds.Title;
               }

               int personID = JWSchedulerDataObject.GetLocalNeedsPersonIDFromCLMSchedule(clmSchedule, PartTypes.Living3);
               int length = clmSchedule.Living3Length;

               DisplayLocalNeed displayLocalNeed = new DisplayLocalNeed
               {
                  Date = schDate,
                  Title = title,
                  Length = length,
                  LocalNeedID = clmSchedule.Living3LocalNeedsID,
                  CLMScheduleID = clmSchedule.ID,
                  PartType = PartTypes.Living3,
                  PersonID = personID,
                  IsLanguageGroup = clmSchedule.LanguageGroupID != -2
               };

               DisplayLocalNeedList.Add(displayLocalNeed);
            }
         }
         // Clear and Add already raise collection notifications; this also raises a notification
         // for the property itself.
         RaisePropertyChanged("DisplayLocalNeedList");
      }

      #region COMMANDS

      public ICommand AddLocalNeed
      {
         get
         {
            // Each read of the property creates a new RelayCommand around the same execute and
            // can-execute methods.
            return new RelayCommand(AddLocalNeedExecute, CanAddLocalNeedExecute);
         }
      }

      private bool CanAddLocalNeedExecute()
      {
         // Short-circuit evaluation makes the null check on UserAccess run before its access level
         // is read.
         bool enable = JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ProgramNotInitialized && // Program run check
                       JWSchedulerDataObject.UserAccess != null && //Security check
                       JWSchedulerDataObject.UserAccess.ScheduleLocalNeedsAccess == ViewAccessTypes.Edit; // Page security check

         return enable;
      }

      private void AddLocalNeedExecute()
      {
         // Assigning through the property raises the selection notifications. The new need gets
         // the next ID and a placeholder title, and is then stored with fromSharing set to false.
         SelectedLocalNeed = new LocalNeed
         {
            ID = JWSchedulerDataObject.LocalNeedNextID(),
            Title = "<TITLE>"
         };

         JWSchedulerDataObject.AddUpdateLocalNeed(SelectedLocalNeed, fromSharing: false);
      }

      public ICommand DeleteLocalNeed
      {
         get
         {
            return new RelayCommand(DeleteLocalNeedExecute, CanDeleteLocalNeedExecute);
         }
      }

      private bool CanDeleteLocalNeedExecute()
      {
         // Also requires a selection, because the execute method reads SelectedLocalNeed.ID
         // throughout.
         bool enable = SelectedLocalNeed != null &&
                       JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.ScheduleLocalNeedsAccess == ViewAccessTypes.Edit && //User Access Check
                        JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ProgramNotInitialized; // Program run check


         return enable;
      }

      private void DeleteLocalNeedExecute()
      {
         // Remove the Local Needs from the CLMSchedulesList
         foreach (CLMSchedule clmSchedule in JWSchedulerDataObject.CLMSchedulesList.Where(x => SelectedLocalNeed.ID == x.Living1LocalNeedsID))
         {
            // 0 is the value DisplayLocalNeed.NotScheduled tests for, so these parts appear
            // unscheduled after the rebuild below.
            clmSchedule.Living1LocalNeedsID = 0;
         }

         foreach (CLMSchedule clmSchedule in JWSchedulerDataObject.CLMSchedulesList.Where(x => SelectedLocalNeed.ID == x.Living2LocalNeedsID))
         {
            clmSchedule.Living2LocalNeedsID = 0;
         }

         foreach (CLMSchedule clmSchedule in JWSchedulerDataObject.CLMSchedulesList.Where(x => SelectedLocalNeed.ID == x.Living3LocalNeedsID))
         {
            clmSchedule.Living3LocalNeedsID = 0;
         }


         // The need is removed only after all three Living slots have dropped their references to
         // its ID.
         JWSchedulerDataObject.DeleteLocalNeed(SelectedLocalNeed.ID);

         RefreshView();
         // Rebuilds the rows so the parts cleared above show an empty title and NotScheduled.
         SetDisplayLocalNeedList();
      }
   }

   #endregion



   /// <summary>
   /// One row is one Living part of one schedule, and CLMScheduleID together with PartType
   /// identifies that slot.
   /// </summary>
   public class DisplayLocalNeed
   {
      public string Title { get; set; }

      public DateTime Date { get; set; }

      public int Length { get; set; }

      public int LocalNeedID { get; set; }

      public int PersonID { get; set; }

      public string CLMScheduleID { get; set; }

      public PartTypes PartType { get; set; }

      public bool IsLanguageGroup { get; set; }

      public bool NotScheduled
      {
         get
         {
            // True when the part has no local need assigned, including parts cleared by a delete.
            return LocalNeedID == 0;
         }
      }
   }


}
