/*
 * Drives program start against the configuration file shipped with the program. A data object gets
 * a real file reader and writer and loads that config, and then the tests run the sharing and
 * app-server connection steps, the local registration key check, and the Welcome screen's
 * GetStarted command. CreateDataObjectWithShippedConfig is the shared setup and has to run before
 * any step that reads Config or Settings. The view model test builds MainViewModel by reflection
 * without running its constructor, and it wires only the members that GetStarted uses.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The start with the shipped Config.json: the configuration steps of LoadProgramData and the accounts the configuration
    /// names (all on this machine), the registration read at start, and the way on from the Welcome screen.
    /// </summary>
    public class ProgramStartTests
    {
        /// <summary>
        /// Lets reflection reach both public and non-public instance members of MainViewModel.
        /// </summary>
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static JWSchedulerDataObject CreateDataObjectWithShippedConfig()
        {
            var dataObject = TestData.CreateDataObject();
            // The reader and writer are set through reflection on the public fields, and each is
            // built on this same data object, so the config load below works against real files.
            typeof(JWSchedulerDataObject).GetField("FileReader").SetValue(dataObject, new FileReader(dataObject));
            typeof(JWSchedulerDataObject).GetField("FileWriter").SetValue(dataObject, new FileWriter(dataObject));
            // A fresh Settings replaces the one from TestData. The assertion stops every test at
            // this point if the shipped config cannot be loaded.
            dataObject.Settings = new Settings();
            Assert.True(dataObject.LoadConfig().success);
            return dataObject;
        }

        [Fact]
        public void ShippedConfig_PassesTheSharingRegionAndAppServerStepsOfLoadProgramData()
        {
            var dataObject = CreateDataObjectWithShippedConfig();

            Assert.True(dataObject.LoadCongregationSharingConnection().success);
            // Result blocks until the asynchronous app-server step finishes.
            Assert.True(dataObject.LoadNWPublisherAppConnection().Result);
            Assert.Contains(dataObject.SharingRegions, x => x.ID == dataObject.Settings.SharingServerRegion);
            // The IDs are sorted before comparing, so exactly IDs 1 to 5 must be present, in any
            // stored order.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, dataObject.AppServers.Select(x => x.ID).OrderBy(x => x));
            // Every endpoint points to the loopback address, so these steps never leave the
            // machine.
            Assert.All(dataObject.SharingRegions, x => Assert.StartsWith("http://127.0.0.1:", x.CloudFunction));
            Assert.All(dataObject.AppServers, x => Assert.StartsWith("http://127.0.0.1:", x.CloudFunctions));
            Assert.Equal("127.0.0.1", dataObject.Config.SMTP_HOST);
            Assert.False(string.IsNullOrEmpty(dataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_EMAIL));
        }

        // At start the local registration key is read: with no key the free trial runs until its expiry date, and without a
        // trial date the program is expired (the licence check stays in force).
        [Fact]
        public void LoadLocalRegistrationKey_WithoutKey_GivesTheFreeTrialUntilItsExpiry()
        {
            var dataObject = CreateDataObjectWithShippedConfig();
            // No key is saved on the machine at start, and the rest of the test depends on that.
            Assert.Equal("", dataObject.FileReader.LoadRegistrationKey());

            // An expiry ten days ahead is a running trial, so the status becomes FreeTrial.
            dataObject.FreeTrialExpiryDate = DateTime.Now.AddDays(10);
            Assert.True(dataObject.LoadLocalRegistrationKey().success);
            Assert.Equal(ProgramStatusTypes.FreeTrial, dataObject.ProgramStatus);

            // A blank RegistrationKey together with DateTime.MinValue as the expiry removes both
            // the key and the trial, which gives Expired. The returned success flag is not checked
            // on this call.
            dataObject.RegistrationKey = new RegistrationKey();
            dataObject.FreeTrialExpiryDate = DateTime.MinValue;
            dataObject.LoadLocalRegistrationKey();
            Assert.Equal(ProgramStatusTypes.Expired, dataObject.ProgramStatus);
        }

        [Fact]
        public void GetStarted_LeavesWelcomeForGettingStartedOnceNameAndEmailAreEntered()
        {
            Type mainViewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.MainViewModel", true);
            // GetUninitializedObject skips the constructor, so only the members set below hold
            // values. GetStarted must not reach anything else.
            object mainViewModel = RuntimeHelpers.GetUninitializedObject(mainViewModelType);
            var dataObject = CreateDataObjectWithShippedConfig();
            mainViewModelType.GetProperty("JWSchedulerDataObject", All).SetValue(mainViewModel, dataObject);
            object welcome = new ViewModels.OtherViewModels.WelcomeViewModel();
            mainViewModelType.GetProperty("WelcomeViewModel", All).SetValue(mainViewModel, welcome);
            // The getting-started view model is built with its non-public constructor allowed,
            // because its type may not expose a public one.
            object gettingStarted = Activator.CreateInstance(mainViewModelType.GetProperty("GettingStartedViewModel", All).PropertyType, true);
            // GettingStartedViewModel is written through its auto-property's backing field rather
            // than through a setter.
            mainViewModelType.GetField("<GettingStartedViewModel>k__BackingField", All).SetValue(mainViewModel, gettingStarted);
            PropertyInfo selected = mainViewModelType.GetProperty("SelectedViewModel", All);
            selected.SetValue(mainViewModel, welcome);
            var getStarted = (ICommand)mainViewModelType.GetProperty("GetStarted", All).GetValue(mainViewModel);

            dataObject.Settings.FirstName = "Anna";
            // With a first name but no email, GetStarted keeps the Welcome view selected.
            getStarted.Execute(null);
            Assert.Same(welcome, selected.GetValue(mainViewModel));

            dataObject.Settings.Email = "anna@example.com";
            // Once the email is set as well, the selection moves to the getting-started view and
            // the main view becomes CongregationView.
            getStarted.Execute(null);
            Assert.Same(gettingStarted, selected.GetValue(mainViewModel));
            Assert.Equal(MainViews.CongregationView, mainViewModelType.GetProperty("SelectedMainView", All).GetValue(mainViewModel));
        }
    }
}
