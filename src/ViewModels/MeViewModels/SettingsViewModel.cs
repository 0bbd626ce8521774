/*
 * Holds program-wide options that the settings view binds to, reading and writing them straight on
 * Settings or Congregation. Turning an option off applies at once. Turning on password protection
 * needs a confirmed warning and then a password dialog, which binds back to NewPassword. Beta
 * updates can only be changed by congregation administrators when sharing is enabled, and turning
 * them on needs a confirmed message. CheckBackupReminder is a separate query that also records
 * when it last fired.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using System;
using System.Windows;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    class SettingsViewModel : MicroMvvm.ObservableObject
    {
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private string _newPassword = "";

        public SettingsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// No backing field: the value lives in Settings, so the view always shows the saved state.
        /// </summary>
        public bool PasswordProtect
        {
            get { return this.JWSchedulerDataObject.Settings.PasswordProtectProgram; }
            set
            {
                if (this.JWSchedulerDataObject.Settings.PasswordProtectProgram != value)
                {
                    // Switching protection off needs no confirmation and leaves ProgramPassword as
                    // it is.
                    if (value == false)
                    {
                        this.JWSchedulerDataObject.Settings.PasswordProtectProgram = value;
                        this.RaisePropertyChanged("PasswordProtect");
                    }
                    else
                    {
                        // Switching it on takes two dialogs: this warning, then
                        // PasswordProtectView, both using this view model as DataContext.
                        // Cancelling either one leaves the setting unchanged and raises no change.
                        CustomWarningSmallView csv = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPasswordProtectMessage, JWSchedulerDataObject.ProgramUI.AreYouSure);
                        csv.Owner = Application.Current.MainWindow;
                        csv.DataContext = this;
                        if (csv.ShowDialog() == true)
                        {
                            PasswordProtectView ppv = new PasswordProtectView();
                            ppv.Owner = Application.Current.MainWindow;
                            ppv.DataContext = this;
                            if (ppv.ShowDialog() == true)
                            {
                                // Only the hash from GetStringSha256Hash of NewPassword is stored,
                                // and it is written before the flag is turned on.
                                this.JWSchedulerDataObject.Settings.ProgramPassword = HelperMethods.GetStringSha256Hash(NewPassword);
                                this.JWSchedulerDataObject.Settings.PasswordProtectProgram = value;
                                this.RaisePropertyChanged("PasswordProtect");
                            }
                        }
                    }
                }
            }
        }

        public bool ReceiveBetaVersionUpdates
        {
            get { return this.JWSchedulerDataObject.Congregation.ReceiveBetaVersionUpdates; }
            set
            {
                // With sharing enabled, only users with Edit access to congregation sharing may
                // change this; others get a message and the value stays as it was.
                if (this.JWSchedulerDataObject.Congregation.CongregationSharingEnabled && this.JWSchedulerDataObject.UserAccess.CongregationSharingAccess != ViewAccessTypes.Edit)
                {
                    CustomMessageInformationSmallView cmi = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.OnlyCongregationAdministratorsCanChangeThis);
                    cmi.Owner = Application.Current.MainWindow;
                    cmi.DataContext = this;
                    cmi.ShowDialog();
                }
                else
                {
                    if (this.JWSchedulerDataObject.Congregation.ReceiveBetaVersionUpdates != value)
                    {
                        // Opting out applies at once, while opting in needs BetaTesterMessageView
                        // to be confirmed.
                        if (value == false)
                        {
                            this.JWSchedulerDataObject.Congregation.ReceiveBetaVersionUpdates = value;
                            this.RaisePropertyChanged("ReceiveBetaVersionUpdates");
                        }
                        else
                        {
                            BetaTesterMessageView btmv = new BetaTesterMessageView();
                            btmv.Owner = Application.Current.MainWindow;
                            btmv.DataContext = this;
                            if (btmv.ShowDialog() == true)
                            {
                                JWSchedulerDataObject.Congregation.ReceiveBetaVersionUpdates = true;
                                this.RaisePropertyChanged("ReceiveBetaVersionUpdates");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PasswordProtectView binds to this; each change also re-raises
        /// CanPasswordProtectJWScheduler, which is derived from it.
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                if (_newPassword != value)
                {
                    _newPassword = value;
                    this.RaisePropertyChanged("NewPassword");
                    this.RaisePropertyChanged("CanPasswordProtectJWScheduler");
                }
            }
        }
        public bool CanPasswordProtectJWScheduler
        {
            get { return !String.IsNullOrWhiteSpace(NewPassword); }
        }

        /// <summary>
        /// Returns true when the reminder interval has passed, and records now as the last reminder
        /// so it will not fire again for another full interval. For example, with
        /// BackupReminderWeeks of 2, it returns true once more than 14 days have passed since
        /// LastBackupReminder.
        /// </summary>
        public bool CheckBackupReminder()
        {
            if (JWSchedulerDataObject.Settings.LastBackupReminder.AddDays(7 * JWSchedulerDataObject.Settings.BackupReminderWeeks) < DateTime.Now)
            {
                JWSchedulerDataObject.Settings.LastBackupReminder = DateTime.Now;
                return true;
            }
            return false;
        }
    }
}
