/*
 * Provides the commands of this view model: setting or clearing which person the user is, showing
 * one task's details in a modal dialog, and recomputing visit-preparation flags. The user's
 * identity is stored as a person ID in JWSchedulerDataObject.Settings and reapplied through SetMe.
 * Task details are copied into four string properties before the description dialog opens, and
 * that dialog gets this view model as its DataContext. Each visit command folds a fixed group of
 * settings checkboxes into one completion flag, then calls RefreshStatusDisplay.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Views.PersonsViews;
using MicroMvvm;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    partial class MeViewModel : ObservableObject
    {
        #region Commands
        /// <summary>
        /// Each read of this property builds a new RelayCommand; the same holds for every command
        /// here.
        /// </summary>
        public ICommand IdentifyYourself { get { return new RelayCommand(IdentifyYourselfExecute); } }
        void IdentifyYourselfExecute()
        {
            // The picker shares this view model, so the code reads SelectedFilterPerson from it
            // after the dialog closes.
            PersonSelectView personSelectView = new PersonSelectView() { Owner = Application.Current.MainWindow, DataContext = this };
            bool? result = personSelectView.ShowDialog();

            // A cancelled dialog or a null selection leaves the stored ID as it was.
            if (result == true)
            {
                if (SelectedFilterPerson != null)
                {
                    JWSchedulerDataObject.Settings.SharedPersonID = SelectedFilterPerson.PersonID;
                    SetMe();
                }
            }
        }

        public ICommand RemoveIdentify { get { return new RelayCommand(RemoveIdentifyExecute); } }
        void RemoveIdentifyExecute()
        {
            // Only a true result from the confirmation dialog clears the identity.
            CustomAreYouSure secondaryWindow = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };
            bool? result = secondaryWindow.ShowDialog();

            if (result == true)
            {
                // Zero is stored as the ID, and Me is set to null before SetMe runs.
                JWSchedulerDataObject.Settings.SharedPersonID = 0;
                Me = null;
                SetMe();
            }
        }

        public ICommand OpenDescription { get { return new RelayCommand<int>(OpenDescriptionExecute); } }
        void OpenDescriptionExecute(int ID)
        {
            // An ID that matches no task gives null, so nothing is changed and no dialog opens.
            TaskUser selectedTask = JWSchedulerDataObject.TasksUserList.FirstOrDefault((x) => x.ID == ID);

            if (selectedTask != null)
            {
                // All four fields are reset first so text from a previously opened task cannot
                // carry over.
                SelectedTaskAssignedTo = SelectedTaskAssignedBy = SelectedTaskName = SelectedTaskDescription = "";
                foreach (int personID in selectedTask.PersonIDs)
                {
                    // Names are appended with a trailing separator, for example two IDs give "A,
                    // B, ".
                    SelectedTaskAssignedTo = SelectedTaskAssignedTo + JWSchedulerDataObject.GetPersonName(personID, NameFormats.DisplayName) + ", ";
                }
                // Trimming spaces and then one comma turns "A, B, " into "A, B"; an empty
                // PersonIDs list leaves "".
                SelectedTaskAssignedTo = SelectedTaskAssignedTo.TrimEnd(' ').TrimEnd(',');
                SelectedTaskAssignedBy = JWSchedulerDataObject.GetPersonName(selectedTask.AssignedByPersonID, NameFormats.DisplayName);
                SelectedTaskName = selectedTask.Name;
                SelectedTaskDescription = selectedTask.Description;

                // The dialog is modal and its result is ignored; the fields above are filled
                // before it is created.
                TasksDescriptionView tasksDescriptionView = new TasksDescriptionView() { Owner = Application.Current.MainWindow, DataContext = this };
                tasksDescriptionView.ShowDialog();
            }
        }

        /// <summary>
        /// These are plain auto-properties, so setting them raises no change notification.
        /// </summary>
        public string SelectedTaskAssignedTo { get; set; } = "";

        public string SelectedTaskAssignedBy { get; set; } = "";

        public string SelectedTaskName { get; set; } = "";

        public string SelectedTaskDescription { get; set; } = "";

        /// <summary>
        /// This command only re-runs RefreshMeDisplay.
        /// </summary>
        public ICommand RefreshStatus { get { return new RelayCommand(RefreshStatusExecute); } }
        void RefreshStatusExecute()
        {
            RefreshMeDisplay();
        }

        public ICommand RefreshCircuitOverseerVisitCOBEStatus { get { return new RelayCommand(RefreshCircuitOverseerVisitCOBEStatusExecute); } }
        void RefreshCircuitOverseerVisitCOBEStatusExecute()
        {
            // All seven checkboxes must be true; any single false one makes the flag false.
            if (JWSchedulerDataObject.Settings.COVisitCOBECheckbox1 &&
                JWSchedulerDataObject.Settings.COVisitCOBECheckbox2 &&
                JWSchedulerDataObject.Settings.COVisitCOBECheckbox3 &&
                JWSchedulerDataObject.Settings.COVisitCOBECheckbox4 &&
                JWSchedulerDataObject.Settings.COVisitCOBECheckbox5 &&
                JWSchedulerDataObject.Settings.COVisitCOBECheckbox6 &&
                JWSchedulerDataObject.Settings.COVisitCOBECheckbox7)
            {
                COVisitPreparationCompleteCOBE = true;
            }
            else
            {
                COVisitPreparationCompleteCOBE = false;
            }

            // The display is refreshed after the flag is updated, whether it became true or false.
            RefreshStatusDisplay();
        }

        public ICommand RefreshCircuitOverseerVisitSecretaryStatus { get { return new RelayCommand(RefreshCircuitOverseerVisitSecretaryStatusExecute); } }
        void RefreshCircuitOverseerVisitSecretaryStatusExecute()
        {
            // All six checkboxes must be true for the secretary flag to be true.
            if (JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox1 &&
                JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox2 &&
                JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox3 &&
                JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox4 &&
                JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox5 &&
                JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox6)
            {
                COVisitPreparationCompleteSecretary = true;
            }
            else
            {
                COVisitPreparationCompleteSecretary = false;
            }

            RefreshStatusDisplay();
        }

        public ICommand RefreshCircuitOverseerVisitServiceOverseerStatus { get { return new RelayCommand(RefreshCircuitOverseerVisitServiceOverseerStatusExecute); } }
        void RefreshCircuitOverseerVisitServiceOverseerStatusExecute()
        {
            // All six checkboxes must be true for the service overseer flag to be true.
            if (JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox1 &&
                JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox2 &&
                JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox3 &&
                JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox4 &&
                JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox5 &&
                JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox6)
            {
                COVisitPreparationCompleteServiceOverseer = true;
            }
            else
            {
                COVisitPreparationCompleteServiceOverseer = false;
            }

            RefreshStatusDisplay();
        }
        #endregion
    }
}
