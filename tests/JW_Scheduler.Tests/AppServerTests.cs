using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The phone app's server functions with the shipped configuration, answered by the stand-in sign-in server (run in this
    /// process, see PublicSpeakerSharingCircuitTests) and the Firestore stand-in: Enable app as AppViewModel joins it, and the
    /// notifications sent after the app data.
    /// </summary>
    public class AppServerTests
    {
        /// <summary>
        /// Shipped configuration plus one app server whose ID matches Settings.AppServerID. Both
        /// its CloudFunctions and the messaging function point at the sign-in server that
        /// PublicSpeakerSharingCircuitTests runs in this process.
        /// </summary>
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = ProgramStartTests.CreateDataObjectWithShippedConfig();
            dataObject.AppServers = new List<AppServer> { new AppServer { ID = 1, ServerName = "nw-app-local", API = "local", CloudFunctions = PublicSpeakerSharingCircuitTests.Address } };
            dataObject.Settings.AppServerID = 1;
            dataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_FUNCTION = PublicSpeakerSharingCircuitTests.Address + "messaging";
            // The connector is made only once the data object carries the server, the setting and
            // the messaging address above.
            dataObject.AppConnector = new AppConnector(dataObject);
            return dataObject;
        }

        // EnableAppExecuteAsync: connect with "CREATE", create the congregation when the server has none, connect with its PIN;
        // again, with a new PIN, after DisableApp (its DeleteApp; the rest of it runs WPF's dispatcher).
        [Fact]
        public async Task EnableApp_CreatesTheCongregationWithoutAppDocument_AgainAfterDisableApp_AndAWrongPINIsRefused()
        {
            var dataObject = CreateDataObject();
            dataObject.Congregation.ID = "864-202-468";
            // throwOnError true: a renamed view model fails here by name rather than later with a
            // null type.
            Type viewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.AppViewModels.AppViewModel", true);
            object appViewModel = Activator.CreateInstance(viewModelType, dataObject);
            Func<string, Task> processConnect = pin => (Task)viewModelType.GetMethod("ProcessConnect").Invoke(appViewModel, new object[] { pin });
            // CongregationApp's constructor creates a WPF BrushConverter, which does not load here.
            dataObject.CongregationApp = (CongregationApp)RuntimeHelpers.GetUninitializedObject(typeof(CongregationApp));
            dataObject.CongregationApp.AppEnabled = true;
            dataObject.CongregationApp.AppCOPIN = 5173;

            async Task EnableApp(string congregationPIN)
            {
                dataObject.Settings.CongregationPIN = congregationPIN;
                // "CREATE" first: while the server has no congregation, the status is NoData
                // rather than an error.
                await processConnect("CREATE");
                Assert.Equal(AppStatus.NoData, dataObject.AppConnector.AppStatus);

                await dataObject.AppConnector.CreateUpdateCongregation();
                Assert.Equal(AppStatus.Connected, dataObject.AppConnector.AppStatus);

                await processConnect(congregationPIN);
                Assert.Equal(AppStatus.Connected, dataObject.AppConnector.AppStatus);
            }

            await EnableApp("48291375");
            // DeleteApp removes the congregation from the server, so the second EnableApp again
            // passes through NoData and CreateUpdateCongregation.
            await dataObject.AppConnector.DeleteApp(dataObject.Settings.AppServerID, false);
            Assert.Equal(AppStatus.NotConnected, dataObject.AppConnector.AppStatus);
            // A PIN other than the first, so the old PIN below tests the refusal.
            await EnableApp("73519264");

            // The first PIN was replaced on re-enabling, so it must now give CodeIncorrect.
            await processConnect("48291375");
            Assert.Equal(AppStatus.CodeIncorrect, dataObject.AppConnector.AppStatus);
        }

        [Fact]
        public async Task SendNotifications_ReturnsAResultForEachDeviceToken()
        {
            var dataObject = CreateDataObject();

            // Device tokens are one comma-separated string: "device-a,device-b" expects two
            // responses.
            dynamic result = await dataObject.AppConnector.SendNotifications(new Notification { Title = "New schedule", Description = "Midweek meeting" }, "device-a,device-b");

            Assert.Equal(AppStatus.Connected, dataObject.AppConnector.AppStatus);
            // Cast to IEnumerable<object> because LINQ extension methods do not bind on a dynamic
            // value.
            Assert.Equal(2, ((IEnumerable<object>)result.responses).Count());
            Assert.All((IEnumerable<object>)result.responses, response => Assert.True(((dynamic)response).success));
        }
    }
}
