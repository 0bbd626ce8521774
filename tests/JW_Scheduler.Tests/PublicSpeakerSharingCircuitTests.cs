using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// A public speaker sharing circuit between two congregations, through the Firestore stand-in and the
    /// stand-in sign-in server (stubs/SignInServer, run in this process on a free port of 127.0.0.1): one congregation creates
    /// its circuit (PublicSpeakerSharingCongregationsViewModel), the other asks to join and the first approves it. (Taking in the
    /// other congregations' data adds them through the WPF dispatcher, which does not run here.)
    /// </summary>
    public class PublicSpeakerSharingCircuitTests
    {
        /// <summary>
        /// A static initializer starts the server once, on first use of this class. Every
        /// congregation in this test uses its address.
        /// </summary>
        internal static readonly string Address = StartSignInServer();

        private static string StartSignInServer()
        {
            // The stand-in's folder is the one AppSendDataTests sets for the test run: set it now, so that it does not change during this test.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AppSendDataTests).TypeHandle);

            // Port 0 lets the OS pick a free port. The listener is stopped at once so the server
            // can bind that port, which another process could take in between.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            MethodInfo main = Assembly.Load("SignInServer").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            // Main runs on the thread pool without being awaited and receives the port as its
            // argument.
            Task.Run(() => main.Invoke(null, new object[] { new[] { port.ToString() } }));

            // Wait until it listens.
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    // A successful connect means the server is listening, and the client is closed
                    // right away.
                    using (new TcpClient("127.0.0.1", port)) { break; }
                }
                catch (SocketException)
                {
                    // This allows up to 100 tries 100 ms apart, about 10 s in total. The address
                    // is returned either way, so a server that never listens shows up as failing
                    // requests later.
                    Task.Delay(100).Wait();
                }
            }
            return "http://127.0.0.1:" + port + "/";
        }

        private static JWSchedulerDataObject CreateCongregation(string id, string name, string circuitID)
        {
            var dataObject = TestData.CreateDataObject();
            typeof(JWSchedulerDataObject).GetField("FileWriter").SetValue(dataObject, new FileWriter(dataObject));
            // Only the sharing settings are filled in, and both function URLs point at the
            // in-process server.
            dataObject.Config = new Config
            {
                LOCAL_DATA_ENTROPY = "entropy",
                PSSC_CODE = "pssc",
                FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_NAME = "nw-pss-test",
                FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_WEB_API = "web-api",
                FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_CONNECTION_KEY = "connection-key",
                FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_KEY = "circuit-key",
                FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_FUNCTION = Address + "publicSpeakerSharing",
                FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_APPROVE_DENY_FUNCTION = Address + "publicSpeakerSharingApproveDeny",
            };
            // Each congregation gets its own GUID, so the two do not share one.
            dataObject.Settings.GUID = Guid.NewGuid().ToString();
            dataObject.Congregation.ID = id;
            dataObject.Congregation.Name = name;
            // Both congregations carry the same CircuitID, so they meet in one circuit.
            dataObject.CongregationSchedule.CircuitID = circuitID;
            dataObject.PublicSpeakerSharingConnector = new PublicSpeakerSharingConnector(dataObject);
            return dataObject;
        }

        [Fact]
        public async Task CircuitCreatedByOneCongregation_IsJoinedAndApprovedForAnother()
        {
            // Random digits keep IDs apart from earlier runs against the same data folder. For
            // example, 457 gives circuit "1457-0007".
            string circuitID = "1" + new Random().Next(100, 999) + "-0007";
            var first = CreateCongregation("111-222-" + new Random().Next(100, 999), "First", circuitID);
            var second = CreateCongregation("444-555-" + new Random().Next(100, 999), "Second", circuitID);
            first.Circuits.Add(new Circuit { ID = circuitID, Name = "Circuit 7" });
            second.Circuits.Add(new Circuit { ID = circuitID, Name = "Circuit 7" });

            // The first congregation creates its own circuit, in the location of its country (the view model is internal).
            Type viewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels.PublicSpeakerSharingCongregationsViewModel", true);
            object firstViewModel = Activator.CreateInstance(viewModelType, first);
            viewModelType.GetProperty("SelectedCountryCode").SetValue(firstViewModel, "NZ");
            // GetMyPublicSpeakerCongregation is static and non-public, and its result is the
            // second argument of CreateMyCircuitAsync.
            object myCongregation = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.Helpers.HelperMethods", true)
                .GetMethod("GetMyPublicSpeakerCongregation", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { first });
            Circuit firstCircuit = first.Circuits.Single();
            // The circuit starts in Create, and after creation the creator must be Approved.
            firstCircuit.Status = CircuitSharedCongregationStatuses.Create;
            await (Task)viewModelType.GetMethod("CreateMyCircuitAsync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(firstViewModel, new[] { firstCircuit, myCongregation });
            // The view model's ErrorMessage is shown if the status is not Connected.
            Assert.True(PublicSpeakerSharingStatus.Connected.Equals(viewModelType.GetProperty("SharingStatus").GetValue(firstViewModel)), (string)viewModelType.GetProperty("ErrorMessage").GetValue(firstViewModel));
            Assert.Equal(CircuitSharedCongregationStatuses.Approved, firstCircuit.Status);

            // The second congregation finds it in the same location and asks to join.
            var (_, _, circuits) = await second.PublicSpeakerSharingConnector.GetCircuits(Region.GetLocationID("NZ", ""));
            Circuit secondCircuit = Assert.Single(circuits, x => x.ID == circuitID);
            Assert.Equal(CircuitSharedCongregationStatuses.NotRequested, secondCircuit.Status);
            Assert.Equal(PublicSpeakerSharingStatus.Connected, (await second.PublicSpeakerSharingConnector.UpdateMyCongregationPublic(circuitID, false)).Item1);

            // Not approved yet: nothing is shared with it.
            Assert.Equal(PublicSpeakerSharingStatus.Error, (await second.PublicSpeakerSharingConnector.SyncPublicSpeakerSharingData(secondCircuit)).Item1);

            // The first congregation approves it: the second is an approved member of the circuit for both.
            Assert.Equal((PublicSpeakerSharingStatus.Connected, ""), await first.PublicSpeakerSharingConnector.ApproveCongregation(circuitID, second.Congregation.ID));
            // Only Connect after approval moves the second congregation's own circuit to Approved.
            Assert.Equal((PublicSpeakerSharingStatus.Connected, ""), await second.PublicSpeakerSharingConnector.Connect(secondCircuit));
            Assert.Equal(CircuitSharedCongregationStatuses.Approved, secondCircuit.Status);

            // The approval must also be visible from the first congregation's side.
            var (_, _, congregations) = await first.PublicSpeakerSharingConnector.GetCongregationsPublic(circuitID);
            Assert.Equal(CircuitSharedCongregationStatuses.Approved, Assert.Single(congregations, x => x.ID == second.Congregation.ID).Status);
        }
    }
}
