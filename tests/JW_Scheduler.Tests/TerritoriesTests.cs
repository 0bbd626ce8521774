using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The territory rules the Territories view models rest on: the completion dates that sort the territories list
    /// ("Completed" column) and pick the territories next to assign (the dashboard), and the size of a territory's app data
    /// (the "very large territory" warning). The data object is made without its constructor (WPF DispatcherTimers), as in
    /// FileReaderWriterTests.
    /// </summary>
    public class TerritoriesTests
    {
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            return dataObject;
        }

        private static TerritoryAssignment Assignment(int id, int territoryID, DateTime assigned, DateTime? completed, bool deleted = false)
        {
            return new TerritoryAssignment { ID = id, TerritoryID = territoryID, DateAssigned = assigned, DateCompleted = completed, Deleted = deleted };
        }

        [Fact]
        public void DateLastCompleted_IsTheLatestCompletion_OfThatTerritory_IgnoringDeletedAssignments()
        {
            var dataObject = CreateDataObject();
            dataObject.TerritoryAssignments = new ObservableCollection<TerritoryAssignment>
            {
                Assignment(1, 7, new DateTime(2024, 1, 5), new DateTime(2024, 3, 1)),
                Assignment(2, 7, new DateTime(2024, 6, 2), new DateTime(2024, 8, 20)),
                Assignment(3, 7, new DateTime(2024, 9, 1), new DateTime(2024, 12, 24), deleted: true),
                Assignment(4, 8, new DateTime(2024, 9, 1), new DateTime(2025, 1, 10)),
            };

            Assert.Equal(new DateTime(2024, 8, 20), dataObject.GetTerritoryDateLastCompleted(7));
            Assert.Equal(new DateTime(2025, 1, 10), dataObject.GetTerritoryDateLastCompleted(8));
            Assert.Null(dataObject.GetTerritoryDateLastCompleted(9));
        }

        [Fact]
        public void DateCurrentlyCompleted_IsNull_WhileTheTerritoryIsAssignedAgain()
        {
            var dataObject = CreateDataObject();
            dataObject.TerritoryAssignments = new ObservableCollection<TerritoryAssignment>
            {
                Assignment(1, 7, new DateTime(2024, 1, 5), new DateTime(2024, 3, 1)),
                Assignment(2, 7, new DateTime(2024, 6, 2), null),
                Assignment(3, 8, new DateTime(2024, 1, 5), new DateTime(2024, 3, 1)),
            };

            Assert.Null(dataObject.GetTerritoryDateCurrentlyCompleted(7));
            Assert.Equal(new DateTime(2024, 3, 1), dataObject.GetTerritoryDateLastCompleted(7));
            Assert.Equal(new DateTime(2024, 3, 1), dataObject.GetTerritoryDateCurrentlyCompleted(8));
        }

        [Fact]
        public void NextToAssign_OrderByDateLastCompleted_PutsNeverCompletedFirst_ThenTheLongestAgo()
        {
            // the dashboard's "next to assign" list: OrderBy(x => GetTerritoryDateLastCompleted(x.ID))
            var dataObject = CreateDataObject();
            dataObject.TerritoryAssignments = new ObservableCollection<TerritoryAssignment>
            {
                Assignment(1, 1, new DateTime(2024, 1, 5), new DateTime(2024, 9, 1)),
                Assignment(2, 2, new DateTime(2023, 1, 5), new DateTime(2023, 2, 1)),
            };

            var order = new[] { 1, 2, 3 }.OrderBy(x => dataObject.GetTerritoryDateLastCompleted(x)).ToArray();

            Assert.Equal(new[] { 3, 2, 1 }, order);
        }

        [Fact]
        public void TerritoryObject_CarriesTheAddresses_OnlyWhenAsked_AndTheSizeGrowsWithThem()
        {
            var dataObject = CreateDataObject();
            var territory = new Territory { ID = 5, Number = 12, Type = TerritoryTypes.InPerson };
            dataObject.Territories = new ObservableCollection<Territory> { territory };
            dataObject.TerritoryAddressApartments = new ObservableCollection<TerritoryAddressApartment>();
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>();

            int emptySize = AppObjectCreator.GetTerritoryObjectSize(dataObject, territory);

            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 5, Number = "14", Street = "Long Street", Notes = "Dog in the garden" },
                new TerritoryAddress { ID = 2, TerritoryID = 6, Number = "1", Street = "Other Territory Road" },
            };

            IDictionary<string, object> withAddresses = AppObjectCreator.CreateTerritoryObject(dataObject, territory, true);
            IDictionary<string, object> withoutAddresses = AppObjectCreator.CreateTerritoryObject(dataObject, territory, false);

            Assert.Same(territory, withAddresses["t"]);
            Assert.Equal(new[] { "1" }, ((IDictionary<string, object>)withAddresses["a"]).Keys.ToArray());
            Assert.False(withoutAddresses.ContainsKey("a"));
            Assert.True(AppObjectCreator.GetTerritoryObjectSize(dataObject, territory) > emptySize);
        }
    }
}
