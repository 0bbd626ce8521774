/*
 * Tests MainViewModel logic that needs no window: the navigation history, the weeks offered for a
 * chosen quick step month, and how UpdateConnector reads an online version. CreateMainViewModel
 * builds the view model without running its constructor and gives it a data object. The tests then
 * set properties and call members by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// Rules of MainViewModel that need no WPF: the navigation history and the quick step weeks. MainViewModel's constructor
    /// loads the program data and hooks the main window (WPF), and the class is internal, so it is made without its constructor
    /// and reached through reflection; its collections are created as its initialisers would.
    /// </summary>
    public class MainViewModelTests
    {
        /// <summary>
        /// The true argument makes GetType throw if the type is missing, which fails every test
        /// early.
        /// </summary>
        private static readonly Type MainViewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.MainViewModel", true);
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static object CreateMainViewModel(JWSchedulerDataObject dataObject)
        {
            object mainViewModel = RuntimeHelpers.GetUninitializedObject(MainViewModelType);
            // DeclaredOnly limits this to fields of MainViewModel itself. Only fields typed
            // List<T> or ObservableCollection<T> get a new empty instance; every other field stays
            // null or zero.
            foreach (var field in MainViewModelType.GetFields(All | BindingFlags.DeclaredOnly))
            {
                try
                {
                    Type t = field.FieldType;
                    if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(ObservableCollection<>)))
                    {
                        field.SetValue(mainViewModel, Activator.CreateInstance(t));
                    }
                }
                catch (System.IO.FileNotFoundException)
                {
                    // A field of a WPF type (the timers, the window hooks): not used by the rules tested here.
                }
            }
            // The view model reads the schedules and settings through this property, so it must be
            // set before any tested member runs.
            MainViewModelType.GetProperty("JWSchedulerDataObject", All).SetValue(mainViewModel, dataObject);
            return mainViewModel;
        }

        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();
            // QuickStepWeeks shows its dates in this format, and the quick step test compares
            // against it.
            dataObject.Settings = new Settings { DateFormat = "yyyy-MM-dd" };
            return dataObject;
        }

        [Fact]
        public void UpdateNavigationHistory_KeepsTheLastFiveViews()
        {
            object mainViewModel = CreateMainViewModel(CreateDataObject());
            MethodInfo update = MainViewModelType.GetMethod("UpdateNavigationHistory", All);

            var visited = new[] { AllViews.CongregationView, AllViews.PersonsView, AllViews.ScheduleView, AllViews.ScheduleCLMView,
                                  AllViews.PrintingView, AllViews.AppView, AllViews.MeView };
            foreach (var view in visited)
            {
                update.Invoke(mainViewModel, new object[] { view });
            }

            var history = (List<AllViews>)MainViewModelType.GetProperty("NavigationHistory", All).GetValue(mainViewModel);
            // Seven views are visited and the history keeps five, so the first two drop out and
            // the rest stay in visit order.
            Assert.Equal(visited.Skip(2), history);
        }

        [Fact]
        public void QuickStepSelectedMonth_FillsTheWeeksOfThatMonthForTheMainCongregationOnly()
        {
            var dataObject = CreateDataObject();
            dataObject.CLMSchedules = new ObservableCollection<CLMSchedule>
            {
                new CLMSchedule { Date = new DateTime(2025, 3, 17), LanguageGroupID = -2 },
                new CLMSchedule { Date = new DateTime(2025, 3, 3), LanguageGroupID = -2 },
                new CLMSchedule { Date = new DateTime(2025, 3, 10), LanguageGroupID = 4 },
                new CLMSchedule { Date = new DateTime(2025, 4, 7), LanguageGroupID = -2 },
                new CLMSchedule { Date = new DateTime(2025, 3, 24), LanguageGroupID = -2, Deleted = true }
            };
            object mainViewModel = CreateMainViewModel(dataObject);

            // Setting the month is what fills QuickStepWeeks; no separate call is needed.
            MainViewModelType.GetProperty("QuickStepSelectedMonth", All).SetValue(mainViewModel, new Month { Date = new DateTime(2025, 3, 1) });

            var weeks = ((IEnumerable)MainViewModelType.GetProperty("QuickStepWeeks", All).GetValue(mainViewModel)).Cast<object>().ToList();
            // For March 2025, only the undeleted schedules with LanguageGroupID -2 count. 10 March
            // (group 4), 24 March (deleted) and 7 April (another month) are left out. The weeks
            // come out in date order even though 17 March was added first.
            Assert.Equal(new[] { "2025-03-03", "2025-03-17" }, weeks.Select(w => (string)w.GetType().GetProperty("DisplayDate").GetValue(w)));
            Assert.All(weeks, w => Assert.True((bool)w.GetType().GetProperty("IsSelected").GetValue(w)));
        }

        [Fact]
        public void UpdateConnector_NewerBuildOfThisVersion_IsAMinorUpdateAndTriggersTheUpdatesView()
        {
            var dataObject = CreateDataObject();
            var updateConnector = new UpdateConnector(dataObject);

            // The text is the current program version, then the build number plus one, each ending
            // in CRLF. The same version with a newer build counts as a minor update and not a
            // program update, and SetUpdateAvailable returns true.
            Assert.True(updateConnector.SetUpdateAvailable(ProgramConstants.PROGRAM_VERSION + "\r\n" + (ProgramConstants.BUILD_VERSION + 1) + "\r\n"));

            Assert.True(dataObject.MinorUpdateAvailable);
            Assert.False(dataObject.ProgramUpdateAvailable);
            Assert.Equal((ProgramConstants.BUILD_VERSION + 1).ToString(), dataObject.OnlineNewMinorUpdateNumber);
            Assert.True(updateConnector.ProgramUpdateAvailableTrigger);
        }
    }
}
