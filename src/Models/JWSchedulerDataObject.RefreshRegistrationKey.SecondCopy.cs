/*
 * Asks the license server about the current registration key and applies its answer, returning a
 * success flag and a message for the user. Any exception is caught and turned into a failed
 * result, so none escapes to the caller.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.Win32;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using static JW_Scheduler.DataConnection.LogWriter;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        public async Task<(bool success, string message)> RefreshRegistrationKeyAsync()
        {
            try
            {
                // The key is read once, so the answer is compared with the key that was sent. An
                // unchanged key returns (true, ""), and the empty message tells "no change" apart
                // from "updated".
                var currentRegistrationKey = RegistrationKey.Key();
                var getRegistrationKeyResult = await LicenseServerConnector.GetRegistrationKeyAsync(key: currentRegistrationKey, licenseEmail: Settings.Email);
                RefreshRegistrationKeyResult = getRegistrationKeyResult.result;

                if (getRegistrationKeyResult.result == GetRegistrationKeyResultTypes.KeyNotFound)
                {
                    // The server does not know the key: the registration falls back to a free
                    // trial ending at FreeTrialExpiryDate and is saved, yet the call still reports
                    // failure.
                    RegistrationKey.Type = RegistrationKeyTypes.FreeTrial;
                    RegistrationKey.ExpiryDate = FreeTrialExpiryDate;
                    UpdateRegistration();
                    return (false, "Update error: " + getRegistrationKeyResult.message);
                }
                else if (getRegistrationKeyResult.result == GetRegistrationKeyResultTypes.Error)
                {
                    return (false, "Update error: " + getRegistrationKeyResult.message);
                }
                else if (getRegistrationKeyResult.registrationKey.Key() != currentRegistrationKey)
                {
                    RegistrationKey = getRegistrationKeyResult.registrationKey;
                    // Written after RegistrationKey is replaced, so Settings.LicenseKey holds the
                    // string of the key just received.
                    Settings.LicenseKey = RegistrationKey.Key();
                    UpdateRegistration();
                    return (true, "Registration Key updated!");
                }
                else
                    return (true, "");
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the exception type, message and stack trace into the returned
                // text.
                return (false, "Update error: " + ex.ToString());
            }
        }
    }
}
