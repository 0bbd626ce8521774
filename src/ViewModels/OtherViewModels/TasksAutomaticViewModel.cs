/*
 * Backs the automatic-task list. A selected TaskAutomatic drives several computed properties, and
 * two commands create or delete tasks through the shared JWSchedulerDataObject, which supplies the
 * data, the localized UI strings and the program status. Creating a task selects it before handing
 * it on. Deletion is allowed only for user-created tasks, and only after the user confirms a
 * warning dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.OtherViewModels
{
    internal class TasksAutomaticViewModel : ObservableObject
	{
		private TaskAutomatic _selectedTask;

		public TasksAutomaticViewModel(JWSchedulerDataObject jwSchedulerDataObject)
		{
			JWSchedulerDataObject = jwSchedulerDataObject;
		}

		public JWSchedulerDataObject JWSchedulerDataObject { get; }
		public TaskAutomatic SelectedTask
		{
			get => _selectedTask;
			set
			{
				// The dependent properties are all computed from SelectedTask, so each one is
				// re-announced here for bindings to re-read it.
				if (_selectedTask != value)
				{
					_selectedTask = value;
					RaisePropertyChanged("SelectedTask");
					RaisePropertyChanged("IsTaskSelected");
					RaisePropertyChanged("UserCreatedTaskSelected");
					RaisePropertyChanged("SelectedTaskRoles");
				}
			}
		}
		public bool IsTaskSelected => SelectedTask != null;
		public bool UserCreatedTaskSelected => SelectedTask != null && SelectedTask.UserCreated;
		public string SelectedTaskRoles
		{
			get
			{
				// Each role enum value is used as an index into RolesList. For example, roles 0
				// and 2 with the list A, B, C give "A, C, ", which is trimmed to "A, C". An index
				// past the end of the list adds only ", ".
				var roles = "";
				if (SelectedTask != null)
					foreach (var role in SelectedTask.TargetRoles)
						roles += JWSchedulerDataObject.ProgramUI.RolesList.ElementAtOrDefault((int) role) + ", ";
				return roles.TrimEnd().TrimEnd(',');
			}
		}

		//Commands
		public ICommand NewAutomaticTask => new RelayCommand(NewAutomaticTaskExecute, CanNewAutomaticTaskExecute);

		private bool CanNewAutomaticTaskExecute()
		{
			return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotLoaded;
		}

		public void NewAutomaticTaskExecute()
		{
			SelectedTask = new TaskAutomatic
			{
				ID = JWSchedulerDataObject.TasksAutomaticNextID(),
				Name = "<" + JWSchedulerDataObject.ProgramUI.Task + ">",
				UserCreated = true,
				Enabled = true,
				StartMonth = 1,
				RepeatMonths = 1
			};
			// SelectedTask is set first, so the new task is already selected when it is passed to
			// AddUpdateTaskAutomatic.
			JWSchedulerDataObject.AddUpdateTaskAutomatic(SelectedTask);
		}

		public ICommand DeleteAutomaticTask => new RelayCommand(DeleteAutomaticTaskExecute, CanDeleteAutomaticTaskExecute);

		private bool CanDeleteAutomaticTaskExecute()
		{
			return SelectedTask != null && SelectedTask.UserCreated && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NotLoaded;
		}

		private void DeleteAutomaticTaskExecute()
		{
			var customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this };
			// A null dialog result, as from closing the window, counts as a refusal; only an
			// explicit true deletes the task.
			if (customWarningSmallView.ShowDialog().GetValueOrDefault())
				JWSchedulerDataObject.DeleteTaskAutomatic(SelectedTask.ID);

		}
	}
}
