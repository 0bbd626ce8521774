/*
 * Pulls changes made in the app out of Firestore and merges them into the in-memory
 * JWSchedulerDataObject data. Both methods follow the same path: they set AppStatus to Connecting,
 * read documents under collection "c", the hashed congregation ID and sub-collection "tO", and
 * apply each short-keyed map entry to local records. Any resulting log text is sent as one
 * AppDataLog, and AppStatus goes to Connected on success or Error on an exception. The address
 * import reads only documents whose "t" is newer than a stored timestamp and then advances that
 * timestamp. The assignment import rereads the single "data" document on every call.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector
    {
        #region "Update Objects"
        /// <summary>
        /// Updates the visit state of existing addresses and apartments from changed territory
        /// documents, or queues a new record when no local one matches. It then adds the queued
        /// records, advances TerritoryAddressOrApartmentTimestamp and sends the accumulated log.
        /// Existing records change only when status or not-home attempt differ, so a remote change
        /// to other fields alone is not applied.
        /// </summary>
        public async Task AutomaticallyImportUpdatedTerritoryAddresses()
        {
            // Status is set before the try block, so Connecting shows even if building the query
            // throws; both catch blocks reset it.
            AppStatus = AppStatus.Connecting;
            AppStatusTextMain = JWSchedulerDataObject.ProgramUI.AutomaticallyImportingAppData;
            AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.TerritoryAddresses;

            // Collects one line per change. It is declared outside the try so the catch blocks can
            // reuse the variable; they overwrite it with error text.
            var log = "";
            try
            {
                // New records are buffered and added only after every document has been read, so
                // lookups during the loop only match records that existed before this call.
                var newTerritoryAddresses = new List<TerritoryAddress>();
                var newTerritoryAddressApartments = new List<TerritoryAddressApartment>();

                // Only documents whose "t" field is greater than the stored timestamp are
                // returned; documents already imported at or below that value are skipped. The
                // document path uses the congregation ID passed through GetCongregationIDHash.
                QuerySnapshot querySnapshot = await db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("tO").WhereGreaterThan("t", JWSchedulerDataObject.DataTimestamps.TerritoryAddressOrApartmentTimestamp).GetSnapshotAsync();

                foreach (DocumentSnapshot documentSnapshot in querySnapshot.Documents)
                {
                    // The "data" document carries assignment entries, which
                    // AutomaticallyImportUpdatedTerritoryAssignments handles; every other document
                    // ID is treated as a territory ID.
                    if (documentSnapshot.Id != "data")
                    {
                        // Compares the territory ID as a string with the document ID, so no
                        // parsing is needed and a non-numeric ID simply finds nothing.
                        var territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID.ToString() == documentSnapshot.Id);
                        // A document whose ID matches no local territory is only logged; none of
                        // its entries is updated or added.
                        if (territory != null)
                        {
                            // Marks where this territory's lines begin in log, so a heading can
                            // later be inserted in front of them, and only if any were written.
                            var territoryLogStart = log.Length;
                            foreach (var dictionary in documentSnapshot.ToDictionary())
                            {
                                var territoryAddressID = 0;
                                // Every top-level field other than the "t" timestamp and
                                // "expiryDate" is a map describing one address or apartment, keyed
                                // by its ID.
                                if (dictionary.Key != "t" && dictionary.Key != "expiryDate")
                                {

                                    // A key that is not an integer leaves territoryAddressID at 0.
                                    int.TryParse(dictionary.Key, out territoryAddressID);
                                    var territoryAddressApartmentID = 0;
                                    // Starts at -1 so an entry with no "s" field differs from
                                    // status 0; ElementAtOrDefault then returns the default value
                                    // instead of throwing when the status is logged.
                                    var status = -1;
                                    var addressType = 0;
                                    var notHomeAttempt = 0;
                                    var publisherPersonID = 0;
                                    // Dates default to DateTime.MinValue, which is also what
                                    // TryParseExact leaves when a string does not match the
                                    // format.
                                    var date1 = DateTime.MinValue;
                                    var date2 = DateTime.MinValue;
                                    var date3 = DateTime.MinValue;
                                    var date4 = DateTime.MinValue;
                                    var date5 = DateTime.MinValue;

                                    var number = "";
                                    var street = "";
                                    var suburb = "";
                                    var postalCode = "";
                                    // Coordinates default to 0, which the new-address branch turns
                                    // into null.
                                    var latitude = 0.0;
                                    var longitude = 0.0;
                                    var languageID = 0;

                                    // The map field arrives as a string-keyed dictionary. Each
                                    // known short key is copied into its local variable, unknown
                                    // keys are ignored, and a missing key keeps the default set
                                    // above.
                                    foreach (var item in (Dictionary<string, object>)dictionary.Value)
                                    {
                                        // Firestore returns integer fields as long, so the boxed
                                        // value is unboxed as long before it is narrowed to int.
                                        if (item.Key == "tp") { addressType = (int)((long)item.Value); }
                                        if (item.Key == "s") { status = (int)((long)item.Value); }
                                        if (item.Key == "nH") { notHomeAttempt = (int)((long)item.Value); }
                                        // The publisher ID is stored as a string, unlike the
                                        // numeric fields, so it is parsed; a non-numeric string
                                        // gives 0.
                                        if (item.Key == "pID") { int.TryParse((string)item.Value, out publisherPersonID); }
                                        if (item.Key == "lID") { languageID = (int)((long)item.Value); }
                                        // Date strings hold year, month, day, then 24-hour hours
                                        // and minutes. They are parsed with the invariant culture
                                        // so regional settings do not matter, and a mismatch
                                        // leaves MinValue.
                                        if (item.Key == "d1") { DateTime.TryParseExact(((string)item.Value), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date1); }
                                        if (item.Key == "d2") { DateTime.TryParseExact(((string)item.Value), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date2); }
                                        if (item.Key == "d3") { DateTime.TryParseExact(((string)item.Value), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date3); }
                                        if (item.Key == "d4") { DateTime.TryParseExact(((string)item.Value), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date4); }
                                        if (item.Key == "d5") { DateTime.TryParseExact(((string)item.Value), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date5); }
                                        // A non-zero tAID marks the entry as an apartment and
                                        // holds the ID of the address it belongs to.
                                        if (item.Key == "tAID") { int.TryParse((string)item.Value, out territoryAddressApartmentID); }

                                        if (item.Key == "n") { number = (string)item.Value; }
                                        if (item.Key == "st") { street = (string)item.Value; }
                                        if (item.Key == "su") { suburb = (string)item.Value; }
                                        if (item.Key == "pc") { postalCode = (string)item.Value; }
                                        if (item.Key == "ln") { longitude = (double)item.Value; }
                                        if (item.Key == "lt") { latitude = (double)item.Value; }
                                    }

                                    // Apartment branch: the map key is the apartment's own ID and
                                    // tAID is its parent address, as the initializer below shows.
                                    if (territoryAddressApartmentID > 0)
                                    {
                                        var timestamp = 0L;
                                        // The record receives the timestamp of whichever group
                                        // IsIDInGroup places the ID in, checked in the order 1, 2,
                                        // 3; an ID in none of them gets 0.
                                        if (HelperMethods.IsIDInGroup(territoryAddressID, 1)) { timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments1Timestamp; }
                                        else if (HelperMethods.IsIDInGroup(territoryAddressID, 2)) { timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments2Timestamp; }
                                        else if (HelperMethods.IsIDInGroup(territoryAddressID, 3)) { timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddressApartments3Timestamp; }

                                        // Looked up by the apartment ID taken from the map key,
                                        // not by tAID.
                                        var territoryAddressApartment = JWSchedulerDataObject.TerritoryAddressApartments.FirstOrDefault(x => x.ID == territoryAddressID);
                                        if (territoryAddressApartment != null)
                                        {
                                            // Only a change in status or not-home attempt counts
                                            // as an update; when both match, the dates, publisher
                                            // and language from the remote entry are not copied
                                            // either.
                                            if (territoryAddressApartment.Status != status || territoryAddressApartment.NotHomeAttempt != notHomeAttempt)
                                            {
                                                // The flag stays true while the properties below are
                                                // assigned and is cleared after the last one.
                                                territoryAddressApartment.UpdatingFromApp = true;
                                                // Example: for status 2 with nH 3, the line ends
                                                // with the status text at index 2 of
                                                // TerritoryAddressStatusTypes followed by " (3)";
                                                // any other status ends right after the status text.
                                                log += " - " + JWSchedulerDataObject.ProgramUI.Updating + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Address + ": " + JWSchedulerDataObject.GetTerritoryAddressLogDisplay(territoryAddressApartment.TerritoryAddressID) + ", " + JWSchedulerDataObject.ProgramUI.Apartment + ": " + territoryAddressApartment.Number + ", " + JWSchedulerDataObject.ProgramUI.Status + ": " + JWSchedulerDataObject.TerritoryAddressStatusTypes.ElementAtOrDefault(status);
                                                if (status == 2) { log += " (" + notHomeAttempt + ")" + Environment.NewLine; }
                                                else { log += Environment.NewLine; }

                                                territoryAddressApartment.Status = status;
                                                territoryAddressApartment.NotHomeAttempt = notHomeAttempt;
                                                territoryAddressApartment.PersonID = publisherPersonID;
                                                territoryAddressApartment.Date1 = date1;
                                                territoryAddressApartment.Date2 = date2;
                                                territoryAddressApartment.Date3 = date3;
                                                territoryAddressApartment.Date4 = date4;
                                                territoryAddressApartment.Date5 = date5;
                                                territoryAddressApartment.LanguageID = languageID;
                                                // Overwritten with the group timestamp chosen above,
                                                // not with the document's "t" value.
                                                territoryAddressApartment.Timestamp = timestamp;
                                                territoryAddressApartment.UpdatingFromApp = false;
                                            }
                                        }
                                        else
                                        {
                                            // No local apartment has this ID, so one is built from
                                            // the remote entry and queued. The log line carries
                                            // the Error label and a re-adding note.
                                            var newTerritoryAddressApartment = new TerritoryAddressApartment
                                            {
                                                ID = territoryAddressID,
                                                TerritoryAddressID = territoryAddressApartmentID,
                                                TerritoryID = territory.ID,
                                                Number = number,
                                                Status = status,
                                                NotHomeAttempt = notHomeAttempt,
                                                PersonID = publisherPersonID,
                                                Date1 = date1,
                                                Date2 = date2,
                                                Date3 = date3,
                                                Date4 = date4,
                                                Date5 = date5,
                                                LanguageID = languageID,
                                                Timestamp = timestamp
                                            };
                                            newTerritoryAddressApartments.Add(newTerritoryAddressApartment);
                                            // Unlike the address branch, this line never appends
                                            // the not-home attempt count.
                                            log += " - " + JWSchedulerDataObject.ProgramUI.Error + JWSchedulerDataObject.ProgramUI.SPACECHAR + "Apartment not found in NW Scheduler. Re-adding: " + JWSchedulerDataObject.GetTerritoryAddressLogDisplay(newTerritoryAddressApartment.TerritoryAddressID) + ", " + JWSchedulerDataObject.ProgramUI.Apartment + ": " + newTerritoryAddressApartment.Number + ", " + JWSchedulerDataObject.ProgramUI.Status + ": " + JWSchedulerDataObject.TerritoryAddressStatusTypes.ElementAtOrDefault(status) + Environment.NewLine;
                                        }
                                    }
                                    else
                                    {
                                        // Address branch: same group selection as above, but using
                                        // the TerritoryAddresses timestamps.
                                        var timestamp = 0L;
                                        if (HelperMethods.IsIDInGroup(territoryAddressID, 1)) { timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses1Timestamp; }
                                        else if (HelperMethods.IsIDInGroup(territoryAddressID, 2)) { timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses2Timestamp; }
                                        else if (HelperMethods.IsIDInGroup(territoryAddressID, 3)) { timestamp = JWSchedulerDataObject.DataTimestamps.TerritoryAddresses3Timestamp; }

                                        // Looked up by the ID parsed from the map key.
                                        var territoryAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.ID == territoryAddressID);
                                        if (territoryAddress != null)
                                        {
                                            // The same rule as for apartments: only status or
                                            // not-home attempt changes trigger an update.
                                            if (territoryAddress.Status != status || territoryAddress.NotHomeAttempt != notHomeAttempt)
                                            {
                                                territoryAddress.UpdatingFromApp = true;
                                                // Uses the same format as the apartment line,
                                                // without the apartment number.
                                                log += " - " + JWSchedulerDataObject.ProgramUI.Updating + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Address + ": " + JWSchedulerDataObject.GetTerritoryAddressLogDisplay(territoryAddress.ID) + ", " + JWSchedulerDataObject.ProgramUI.Status + ": " + JWSchedulerDataObject.TerritoryAddressStatusTypes.ElementAtOrDefault(status);
                                                if (status == 2) { log += " (" + notHomeAttempt + ")" + Environment.NewLine; }
                                                else { log += Environment.NewLine; }

                                                territoryAddress.Status = status;
                                                territoryAddress.NotHomeAttempt = notHomeAttempt;
                                                territoryAddress.PersonID = publisherPersonID;
                                                territoryAddress.Date1 = date1;
                                                territoryAddress.Date2 = date2;
                                                territoryAddress.Date3 = date3;
                                                territoryAddress.Date4 = date4;
                                                territoryAddress.Date5 = date5;
                                                territoryAddress.LanguageID = languageID;
                                                // Takes the group timestamp, not the document's "t".
                                                territoryAddress.Timestamp = timestamp;
                                                territoryAddress.UpdatingFromApp = false;
                                            }
                                        }
                                        else
                                        {
                                            // Only this new-record path copies number, street,
                                            // suburb, postal code, type and coordinates; the
                                            // update path leaves those fields untouched. A
                                            // coordinate of exactly 0, including one that is
                                            // absent from the entry, is stored as null rather than
                                            // as a point at 0.
                                            var newTerritoryAddress = new TerritoryAddress
                                            {
                                                ID = territoryAddressID,
                                                TerritoryID = territory.ID,
                                                Number = number,
                                                Street = street,
                                                Suburb = suburb,
                                                AddressType = addressType,
                                                PostalCode = postalCode,
                                                Latitude = ((latitude == 0) ? (double?)null : latitude),
                                                Longitude = ((longitude == 0) ? (double?)null : longitude),
                                                Status = status,
                                                NotHomeAttempt = notHomeAttempt,
                                                PersonID = publisherPersonID,
                                                Date1 = date1,
                                                Date2 = date2,
                                                Date3 = date3,
                                                Date4 = date4,
                                                Date5 = date5,
                                                LanguageID = languageID,
                                                Timestamp = timestamp,
                                            };
                                            newTerritoryAddresses.Add(newTerritoryAddress);
                                            // As with the update line, status 2 adds the not-home
                                            // attempt count in parentheses.
                                            log += " - " + JWSchedulerDataObject.ProgramUI.Error + JWSchedulerDataObject.ProgramUI.SPACECHAR + "Address not found in NW Scheduler. Re-adding: " + JWSchedulerDataObject.GetTerritoryAddressLogDisplay(newTerritoryAddress.ID) + ", " + JWSchedulerDataObject.ProgramUI.Status + ": " + JWSchedulerDataObject.TerritoryAddressStatusTypes.ElementAtOrDefault(status);
                                            if (status == 2) { log += " (" + notHomeAttempt + ")" + Environment.NewLine; }
                                            else { log += Environment.NewLine; }
                                        }
                                    }
                                }
                            }

                            // Inserts the territory code and name as a heading only if lines were
                            // added for it. Example: if log was 40 characters long before this
                            // territory and is 95 now, the heading goes in at index 40, ahead of
                            // the 55 new characters.
                            if (log.Length > territoryLogStart) { log = log.Insert(territoryLogStart, JWSchedulerDataObject.ProgramUI.Territory + ": " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + Environment.NewLine); }
                        }
                        else { log += " - Territory not found. Territory ID: " + documentSnapshot.Id + Environment.NewLine; }
                    }
                }

                // Queued apartments are added first, then queued addresses, each through the
                // AddUpdate method with the same flag arguments.
                foreach (var item in newTerritoryAddressApartments)
                {
                    JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(item, false, true);
                }
                foreach (var item in newTerritoryAddresses)
                {
                    JWSchedulerDataObject.AddUpdateTerritoryAddress(item, false, true);
                }

                // Advances the stored timestamp to the largest "t" among all returned documents,
                // the "data" document included. A document without a readable long "t" contributes
                // the current value, so it cannot lower it. For example, a stored 100 with
                // documents at 120 and 150 becomes 150. Because this runs after the records are
                // added, an earlier exception leaves the timestamp unchanged and the same
                // documents are fetched again on the next call.
                if (querySnapshot.Count > 0) { JWSchedulerDataObject.DataTimestamps.TerritoryAddressOrApartmentTimestamp = querySnapshot.Documents.Max(x => x.TryGetValue<long>("t", out var t) ? t : JWSchedulerDataObject.DataTimestamps.TerritoryAddressOrApartmentTimestamp); }

                // A summary is sent only when something was logged; a call with no changes sends
                // nothing.
                if (!string.IsNullOrWhiteSpace(log))
                {
                    var appDataLog = new List<AppDataLog>
                    {
                        new AppDataLog
                        {
                            // Tagged as a territory-address import, distinct from the assignment
                            // and Errors tags used elsewhere in this class.
                            AutomaticallyImportedType = AppDataLogAutomaticallyImportedTypes.TerritoryAddresses,
                            Data = log,
                            Date = DateTime.Now,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                            SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                        }
                    };
                    await SendAppDataLogs(appDataLog, AppLogCategories.AutomaticallyImported);
                }

                // Reached only when no exception was thrown; clears the status texts and any
                // earlier error message.
                AppStatus = AppStatus.Connected;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "";
            }

            catch (Grpc.Core.RpcException ex)
            {
                // A gRPC failure is written to the local error log only; no AppDataLog is sent,
                // unlike in the general catch below.
                log = "ERROR: AutomaticallyImportUpdatedTerritoryAddresses RpcException: " + ex.GetType()?.ToString() + Environment.NewLine + ex.ToString();
                LogWriter.WriteErrorLog(log);
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
            catch (Exception ex)
            {
                // Any other exception gets a heading with the method label, program and build
                // versions and the current time, followed by the exception text.
                log = JWSchedulerDataObject.ProgramUI.AutomaticallyImportUpdatedTerritoryAddresses + " (" + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + ") " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + "ERROR: AutomaticallyImportUpdatedTerritoryAddresses General Exception: " + ex.GetType()?.ToString() + Environment.NewLine + ex.ToString();
                LogWriter.WriteErrorLog(log);
                var appDataLog = new List<AppDataLog>
                {
                    new AppDataLog
                    {
                        // The same text is sent under the Errors tag as well as being written
                        // locally.
                        AutomaticallyImportedType = AppDataLogAutomaticallyImportedTypes.Errors,
                        Data = log,
                        Date = DateTime.Now,
                        ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                        SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                    }
                };
                await SendAppDataLogs(appDataLog, AppLogCategories.AutomaticallyImported);
                // Status becomes Error only after the send has completed.
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
        }

        /// <summary>
        /// Reads the single "data" document, whose fields map territory IDs to their app-side
        /// assignment state, and reconciles each with the territory's open local assignment. A
        /// return date closes the open assignment. A receive date with no open assignment creates a
        /// new one and turns off self-assign for that territory. No timestamp filters the read, so
        /// the whole document is examined on every call.
        /// </summary>
        public async Task AutomaticallyImportUpdatedTerritoryAssignments()
        {
            // Declared outside the try so the catch blocks can overwrite it with error text.
            var log = "";
            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.AutomaticallyImportingAppData;
                AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.TerritoryAssignments;

                var territoriesNoLongerAvailableToSelfAssign = new List<Territory>();
                var newTerritoryAssignments = new List<TerritoryAssignment>();

                // A single-document read; if the document does not exist, nothing changes and the
                // status still ends as Connected.
                DocumentSnapshot documentSnapshot = await db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("tO").Document("data").GetSnapshotAsync();

                if (documentSnapshot.Exists)
                {
                    foreach (var dictionary in documentSnapshot.ToDictionary())
                    {
                        var territoryID = 0;

                        // Skips the timestamp, expiry and any "data" field. Each other key is
                        // parsed as a territory ID; a key that does not parse leaves territoryID
                        // at 0.
                        if (dictionary.Key != "t" && dictionary.Key != "expiryDate" && dictionary.Key != "data")
                        {
                            int.TryParse(dictionary.Key, out territoryID);

                            var isAvailableForSelfAssigning = false;
                            var assigneeName = "";
                            var publisherPersonID = 0;
                            var fieldServiceTimeGroupID = 0;
                            var dateReceived = DateTime.MinValue;
                            var dateReturned = DateTime.MinValue;
                            // Congregation is the display type when "dT" is absent.
                            var territoryAppDisplayType = TerritoryAppDisplayTypes.Congregation;
                            var notes = "";
                            var workingNotes = "";

                            foreach (var item in (Dictionary<string, object>)dictionary.Value)
                            {
                                // While sA is true, the entry is skipped entirely below.
                                if (item.Key == "sA") { isAvailableForSelfAssigning = (bool)item.Value; }
                                if (item.Key == "aTN") { assigneeName = (string)item.Value; }
                                // Publisher and group IDs are stored as strings and parsed; a
                                // non-numeric value gives 0.
                                if (item.Key == "pID") { int.TryParse((string)item.Value, out publisherPersonID); }
                                if (item.Key == "gID") { int.TryParse((string)item.Value, out fieldServiceTimeGroupID); }
                                // Assignment dates are date-only year-month-day strings, unlike
                                // the date-and-time format of the address import; a missing or
                                // mismatched value stays MinValue, which the checks below treat as
                                // not set.
                                if (item.Key == "dA") { DateTime.TryParseExact(((string)item.Value), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateReceived); }
                                if (item.Key == "dC") { DateTime.TryParseExact(((string)item.Value), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateReturned); }
                                // The stored long is narrowed to int and cast to the enum; a
                                // number with no named member still converts without error.
                                if (item.Key == "dT") { territoryAppDisplayType = (TerritoryAppDisplayTypes)(int)(long)item.Value; }
                                if (item.Key == "no") { notes = (string)item.Value; }
                                if (item.Key == "wN") { workingNotes = (string)item.Value; }
                            }

                            var territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
                            // Entries for territories unknown locally, or still open for
                            // self-assignment, are ignored completely.
                            if (territory != null && !isAvailableForSelfAssigning)
                            {
                                // Sync worksheet working notes with local database version
                                territory.WorkingNotes = workingNotes;

                                // Only an assignment without DateCompleted counts as open;
                                // FirstOrDefault takes the first one if several exist.
                                var territoryAssignment = JWSchedulerDataObject.TerritoryAssignmentsList.FirstOrDefault(x => x.TerritoryID == territoryID && !x.DateCompleted.HasValue);
                                if (territoryAssignment != null)
                                {
                                    // Add territory completed
                                    if (dateReturned != DateTime.MinValue)
                                    {
                                        // The open assignment is closed with the app's return
                                        // date; without a return date, the open assignment is left
                                        // unchanged.
                                        territoryAssignment.DateCompleted = dateReturned;

                                        if (!string.IsNullOrWhiteSpace(notes))
                                        {
                                            // Publisher notes replace NotesFromPublisher, prefixed
                                            // with the return date in the user's short date
                                            // format; blank notes leave the previous value in
                                            // place.
                                            territory.NotesFromPublisher = dateReturned.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ": " + notes;
                                        }

                                        // Working notes are cleared on completion, overriding the
                                        // value copied a few lines above.
                                        territory.WorkingNotes = "";

                                        log += " - " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Completed + Environment.NewLine;
                                    }
                                }
                                else
                                {
                                    // Add territory received
                                    if (dateReceived != DateTime.MinValue)
                                    {
                                        // Collected so that AllowSelfAssign can be cleared after
                                        // the new assignments are added.
                                        territoriesNoLongerAvailableToSelfAssign.Add(territory);

                                        // The local ID comes from TerritoryAssignmentsNextID, and
                                        // DateCompleted is left unset. On the next call this
                                        // assignment is therefore the open one, and a return date
                                        // in the entry will close it.
                                        var newTerritoryAssignment = new TerritoryAssignment
                                        {
                                            ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(),
                                            TerritoryID = territoryID,
                                            AppDisplayType = territoryAppDisplayType,
                                            PublisherID = publisherPersonID,
                                            FieldServiceGroupID = fieldServiceTimeGroupID,
                                            DateAssigned = dateReceived
                                        };
                                        newTerritoryAssignments.Add(newTerritoryAssignment);

                                        // The line names the territory and, in parentheses, the
                                        // assignee name from aTN, which is empty if that field is
                                        // missing.
                                        log += " - " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.SelfAssigned + " (" + assigneeName + ")" + Environment.NewLine;
                                    }
                                }
                            }
                        }
                    }

                    // Assignments are added only after every entry has been read, so the
                    // open-assignment lookup above sees only assignments that existed before this
                    // call.
                    foreach (var territoryAssignment in newTerritoryAssignments)
                    {
                        JWSchedulerDataObject.AddUpdateTerritoryAssignment(territoryAssignment, false, true);
                    }

                    // Turns off self-assign for each territory that received a new assignment in
                    // this pass.
                    foreach (var territory in territoriesNoLongerAvailableToSelfAssign)
                    {
                        territory.AllowSelfAssign = false;
                    }

                    // A summary is sent only when at least one completion or self-assignment was
                    // logged.
                    if (!string.IsNullOrWhiteSpace(log))
                    {
                        var appDataLog = new List<AppDataLog>
                        {
                            new AppDataLog
                            {
                                AutomaticallyImportedType = AppDataLogAutomaticallyImportedTypes.TerritoryAssignments,
                                Data = log,
                                Date = DateTime.Now,
                                ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                                SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                            }
                        };
                        await SendAppDataLogs(appDataLog, AppLogCategories.AutomaticallyImported);
                    }
                }

                // Also reached when the "data" document does not exist.
                AppStatus = AppStatus.Connected;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "";
            }
            catch (Grpc.Core.RpcException ex)
            {
                // A gRPC failure is written locally only, without sending an AppDataLog.
                log = "ERROR: AutomaticallyImportUpdatedTerritoryAssignments RpcException: " + ex.GetType()?.ToString() + Environment.NewLine + ex.ToString();
                LogWriter.WriteErrorLog(log);
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
            catch (Exception ex)
            {
                // Builds a heading with the method label, versions and current time, followed by
                // the exception text.
                log = JWSchedulerDataObject.ProgramUI.AutomaticallyImportUpdatedTerritoryAssignments + " (" + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + ") " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine + "ERROR: AutomaticallyImportUpdatedTerritoryAssignments General Exception: " + ex.GetType()?.ToString() + Environment.NewLine + ex.ToString();
                LogWriter.WriteErrorLog(log);
                var appDataLog = new List<AppDataLog>
                {
                    new AppDataLog
                    {
                        AutomaticallyImportedType = AppDataLogAutomaticallyImportedTypes.Errors,
                        Data = log,
                        Date = DateTime.Now,
                        ProgramVersion = ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION,
                        SharedPersonID = JWSchedulerDataObject.Settings.SharedPersonID
                    }
                };
                // The error is also sent under the Errors tag before the status is set to Error.
                await SendAppDataLogs(appDataLog, AppLogCategories.AutomaticallyImported);
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = log;
            }
        }
        #endregion
    }
}
