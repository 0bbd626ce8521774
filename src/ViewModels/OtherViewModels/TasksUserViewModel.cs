/*
 * Backs the user-task view. Selecting a TaskUser refreshes a status text, a status brush and an
 * editable collection of assigned persons. That collection is rebuilt from PersonsList on each
 * selection and wired so that any add, remove or move writes the whole set of person IDs back into
 * the selected task. The new and delete commands need a loaded program and Edit access to tasks.
 * New tasks are due one month from now and are assigned to and by the shared person, and deletion
 * waits for a confirmation dialog.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.ViewModels.OtherViewModels
{
    internal class TasksUserViewModel : ObservableObject
    {
        #region Variables and Properties
        private TaskUser _selectedTask;
        private ObservableCollection<Person> _selectedTaskPersons = new ObservableCollection<Person>();

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public TaskUser SelectedTask
        {
            get => _selectedTask;
            set
            {
                if (_selectedTask != value)
                {
                    _selectedTask = value;
                    RaisePropertyChanged("SelectedTask");
                    RaisePropertyChanged("IsTaskSelected");
                    RaisePropertyChanged("SelectedTaskStatus");
                    RaisePropertyChanged("SelectedTaskStatusColor");
                    // Runs after the notifications so the person collection follows the newly
                    // selected task; a null selection leaves the previous collection in place.
                    SetSelectedTaskPersons();
                }
            }
        }

        public bool IsTaskSelected => SelectedTask != null;

        public bool UserCreatedTaskSelected => SelectedTask != null && !SelectedTask.UserCreated;

        public ObservableCollection<Person> SelectedTaskPersons
        {
            get => _selectedTaskPersons;
            set
            {
                if (_selectedTaskPersons != value)
                {
                    _selectedTaskPersons = value;
                    RaisePropertyChanged("SelectedTaskPersons");
                }
            }
        }

        /// <summary>
        /// Rewrites PersonIDs from the whole current collection on every change, so the stored
        /// order follows the collection. Nothing is written when no task is selected.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SelectedTask != null)
                SelectedTask.PersonIDs = SelectedTaskPersons.Select(x => x.PersonID).ToList();
        }

        public string SelectedTaskStatus
        {
            get
            {
                if (SelectedTask == null) return "";
                if (!SelectedTask.Completed) return JWSchedulerDataObject.ProgramUI.NotCompleted;
                return JWSchedulerDataObject.ProgramUI.Completed;
            }
        }

        public Brush SelectedTaskStatusColor
        {
            get
            {
                if (SelectedTask != null)
                {
                    // Completion outranks lateness: a task that is both Completed and Overdue
                    // shows DarkGreen. Overdue in turn outranks NearlyDue.
                    if (SelectedTask.Completed)
                        return Brushes.DarkGreen;
                    else if (SelectedTask.Overdue)
                        return Brushes.Red;
                    else if (SelectedTask.NearlyDue)
                        return Brushes.DarkOrange;
                }
                // Also the fallback when nothing is selected, and for open tasks that are neither
                // overdue nor nearly due.
                return Brushes.Black;
            }
        }

        private void SetSelectedTaskPersons()
        {
            if (SelectedTask != null)
            {
                // Persons come out in PersonsList order, not PersonIDs order. IDs with no matching
                // person are left out of the view, though they remain in PersonIDs until the
                // collection next changes and the list is rewritten.
                SelectedTaskPersons = JWSchedulerDataObject.PersonsList.Where(x => SelectedTask.PersonIDs.Any(y => y == x.PersonID)).ToObservableCollection();
                // Subscribing to the fresh collection lets OnCollectionChanged track edits made
                // through the bound list.
                SelectedTaskPersons.CollectionChanged += OnCollectionChanged;
            }
        }
        #endregion

        #region Constructor
        public TasksUserViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }
        #endregion

        #region Commands
        public ICommand NewTask => new RelayCommand(NewTaskExecute, CanNewTaskExecute);

        private bool CanNewTaskExecute()
        {
            // Both creating and deleting need the data to be loaded and the user's tasks access to
            // be Edit.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotLoaded &&
                   JWSchedulerDataObject.UserAccess.TasksAccess == ViewAccessTypes.Edit;
        }

        public void NewTaskExecute()
        {
            // Assigning SelectedTask first resolves its single person from PersonsList through
            // SetSelectedTaskPersons before the task is passed to AddUpdateTaskUser.
            SelectedTask = new TaskUser
            {
                ID = JWSchedulerDataObject.TasksUserNextID(),
                Name = "<" + JWSchedulerDataObject.ProgramUI.Task + ">",
                DueDate = DateTime.Now.AddMonths(1),
                PersonIDs = new List<int> {JWSchedulerDataObject.Settings.SharedPersonID},
                AssignedByPersonID = JWSchedulerDataObject.Settings.SharedPersonID,
                UserCreated = true
            };
            JWSchedulerDataObject.AddUpdateTaskUser(SelectedTask, false);
        }

        public ICommand DeleteTask => new RelayCommand(DeleteTaskExecute, CanDeleteTaskExecute);

        private bool CanDeleteTaskExecute()
        {
            return SelectedTask != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotLoaded &&
                   JWSchedulerDataObject.UserAccess.TasksAccess == ViewAccessTypes.Edit;
        }

        private void DeleteTaskExecute()
        {
            var customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                { Owner = Application.Current.MainWindow, DataContext = this };
            // Only an explicit true result deletes; the task stays selected either way.
            if (customWarningSmallView.ShowDialog().GetValueOrDefault())
                JWSchedulerDataObject.DeleteTaskUser(SelectedTask.ID);
        }
        #endregion
    }
}
