/*
 * Lets the user offer personal help, with the view bound to MyHelpPerson and SelectedLanguages.
 * MyHelpPerson comes either from Settings at construction or from AgreeOfferHelp, and it is the
 * same instance stored in Settings. The No, Confident and Expert commands record a level per
 * request type in its HelpOffered map. OfferHelp copies congregation, account and language data
 * onto the person, saves it through Settings and sends it on a background task. CancelOfferHelp
 * removes it remotely and then clears it locally, and the status text and colour, derived from
 * ExpiryDate, are re-raised after each send or removal.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using JW_Scheduler.Helpers;

namespace JW_Scheduler.ViewModels.HelpViewModels
{
    class HelpOfferPersonalViewModel : ObservableObject
    {
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Null means the user is not offering help; AgreeOfferPersonalHelpChecked and both status
        /// properties depend on this.
        /// </summary>
        private HelpPerson _myHelpPerson;

        private bool _processing = false;

        /// <summary>
        /// Starts as an empty collection, so the count check in OfferHelpExecute and the Clear in
        /// CancelOfferHelpExecute have a list to work on.
        /// </summary>
        private ObservableCollection<Language> _selectedLanguages = new ObservableCollection<Language>();

        /// <summary>
        /// Restores a saved offer: each stored language code is matched against the program's
        /// Languages list, and codes with no matching Language are skipped rather than added as
        /// null.
        /// </summary>
        public HelpOfferPersonalViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
            if (this.JWSchedulerDataObject.Settings.MyHelpPerson != null)
            {
                this.MyHelpPerson = this.JWSchedulerDataObject.Settings.MyHelpPerson;
                foreach (string languageCode in this.MyHelpPerson.LanguageCodes)
                {
                    Language selectedLanguage = this.JWSchedulerDataObject.Languages.FirstOrDefault(x => x.Code == languageCode);
                    if (selectedLanguage != null)
                        SelectedLanguages.Add(selectedLanguage);
                }
            }
        }

        /// <summary>
        /// Computed rather than stored, so the MyHelpPerson setter and AgreeOfferHelpExecute raise
        /// it by name to refresh the checkbox.
        /// </summary>
        public bool AgreeOfferPersonalHelpChecked
        {
            get { return MyHelpPerson != null; }
        }

        public bool ShowRegions
        {
            // Region selection is shown only for the "US" country code, matching the region
            // requirement in CanOfferHelpExecute and the RegionCode copy in OfferHelpExecute.
            get { return JWSchedulerDataObject.Congregation.CountryCode == "US"; }
        }

        public HelpPerson MyHelpPerson
        {
            get { return _myHelpPerson; }
            set
            {
                if (_myHelpPerson != value)
                {
                    _myHelpPerson = value;
                    this.RaisePropertyChanged("MyHelpPerson");
                    // AgreeOfferPersonalHelpChecked is derived from this value, so it must be
                    // raised together with it.
                    this.RaisePropertyChanged("AgreeOfferPersonalHelpChecked");
                }
            }
        }

        public ObservableCollection<Language> SelectedLanguages
        {
            get { return _selectedLanguages; }
            set
            {
                if (_selectedLanguages != value)
                {
                    _selectedLanguages = value;
                    this.RaisePropertyChanged("SelectedLanguages");
                }
            }
        }

        public bool Processing
        {
            get { return _processing; }
            set
            {
                if(_processing != value)
                {
                    _processing = value;
                    this.RaisePropertyChanged("Processing");
                }        
            }
        }

        /// <summary>
        /// Compares dates only, with no time of day: with an expiry 40 days ahead the offer shows
        /// as current; 20 days ahead shows expiring soon; today or earlier shows expired.
        /// </summary>
        public string OfferingHelpStatusMessage
        {
            get
            {
                if (this.MyHelpPerson != null)
                {
                    if (this.MyHelpPerson.ExpiryDate.Date > DateTime.Now.AddMonths(1).Date)
                        return JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpStatus1CurrentlyOffering;
                    else if(this.MyHelpPerson.ExpiryDate.Date > DateTime.Now.Date)
                        return JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpStatus2ExpireSoon;
                    else
                        return JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpStatus3Expired;
                }
                else
                {
                    // No saved offer means no status line at all.
                    return "";
                }
            }
        }

        /// <summary>
        /// Uses the same thresholds as OfferingHelpStatusMessage, so the colour always matches the
        /// text: green for current, orange within a month, red when expired.
        /// </summary>
        public Brush OfferingHelpStatusColor
        {
            get
            {
                if (this.MyHelpPerson != null)
                {
                    if (this.MyHelpPerson.ExpiryDate.Date > DateTime.Now.AddMonths(1).Date)
                        return Brushes.DarkGreen;
                    else if (this.MyHelpPerson.ExpiryDate.Date > DateTime.Now.Date)
                        return Brushes.DarkOrange;
                    else
                        return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        /// <summary>
        /// Seeds the person with the congregation ID, shared person ID and account email, and
        /// stores the same instance in Settings so later edits are seen there too.
        /// </summary>
        private void CreateNewMyPerson()
        {
            this.MyHelpPerson = new HelpPerson
            {
                CongregationID = this.JWSchedulerDataObject.Congregation.ID,
                PersonID = this.JWSchedulerDataObject.Settings.SharedPersonID,
                MeEmail = this.JWSchedulerDataObject.Settings.Email
            };
            this.JWSchedulerDataObject.Settings.MyHelpPerson = this.MyHelpPerson;
        }

        public System.Windows.Input.ICommand NoSelected { get { return new RelayCommand<RequestHelpTypes>(NoSelectedExecute); } }
        /// <summary>
        /// Overwrites an existing entry or adds a new one, so each request type holds exactly one
        /// level.
        /// </summary>
        private void NoSelectedExecute(RequestHelpTypes requestHelpType)
        {
            if (this.MyHelpPerson.HelpOffered.ContainsKey(requestHelpType))
                this.MyHelpPerson.HelpOffered[requestHelpType] = OfferHelpTypes.No;
            else
                this.MyHelpPerson.HelpOffered.Add(requestHelpType, OfferHelpTypes.No);
            this.MyHelpPerson.UpdateHelpOffered();
        }

        public System.Windows.Input.ICommand ConfidentSelected { get { return new RelayCommand<RequestHelpTypes>(ConfidentSelectedExecute); } }
        /// <summary>
        /// Confident is recorded only after the user confirms the explanation dialog; declining
        /// stores No rather than keeping the earlier level.
        /// </summary>
        private void ConfidentSelectedExecute(RequestHelpTypes requestHelpType)
        {
            CustomQuestionMediumView cqm = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpConfidentExplanation, JWSchedulerDataObject.ProgramUI.AreYouSure);
            cqm.Owner = Application.Current.MainWindow;
            cqm.DataContext = this;
            if (cqm.ShowDialog() == true)
            {
                if (this.MyHelpPerson.HelpOffered.ContainsKey(requestHelpType))
                    this.MyHelpPerson.HelpOffered[requestHelpType] = OfferHelpTypes.Confident;
                else
                    this.MyHelpPerson.HelpOffered.Add(requestHelpType, OfferHelpTypes.Confident);
            }
            else
            {
                // A declined confirmation resets this type to No, so a cancelled dialog cannot
                // leave a higher level in place.
                if (this.MyHelpPerson.HelpOffered.ContainsKey(requestHelpType))
                    this.MyHelpPerson.HelpOffered[requestHelpType] = OfferHelpTypes.No;
                else
                    this.MyHelpPerson.HelpOffered.Add(requestHelpType, OfferHelpTypes.No);
            }
            this.MyHelpPerson.UpdateHelpOffered();
        }

        public System.Windows.Input.ICommand ExpertSelected { get { return new RelayCommand<RequestHelpTypes>(ExpertSelectedExecute); } }
        /// <summary>
        /// Works the same way as ConfidentSelectedExecute, but with the expert explanation and the
        /// Expert level.
        /// </summary>
        private void ExpertSelectedExecute(RequestHelpTypes requestHelpType)
        {
            CustomQuestionMediumView cqm = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpExpertExplanation, JWSchedulerDataObject.ProgramUI.AreYouSure);
            cqm.Owner = Application.Current.MainWindow;
            cqm.DataContext = this;
            if (cqm.ShowDialog() == true)
            {
                if (this.MyHelpPerson.HelpOffered.ContainsKey(requestHelpType))
                    this.MyHelpPerson.HelpOffered[requestHelpType] = OfferHelpTypes.Expert;
                else
                    this.MyHelpPerson.HelpOffered.Add(requestHelpType, OfferHelpTypes.Expert);
            }
            else
            {
                if (this.MyHelpPerson.HelpOffered.ContainsKey(requestHelpType))
                    this.MyHelpPerson.HelpOffered[requestHelpType] = OfferHelpTypes.No;
                else
                    this.MyHelpPerson.HelpOffered.Add(requestHelpType, OfferHelpTypes.No);
            }
            this.MyHelpPerson.UpdateHelpOffered();
        }

        public System.Windows.Input.ICommand AgreeOfferHelp { get { return new RelayCommand(AgreeOfferHelpExecute); } }
        /// <summary>
        /// Checks three requirements in order: a valid congregation ID, then a shared person ID
        /// above zero with an account email, then a program status other than Undefined, FreeTrial
        /// or COVersion. The first one that fails shows its own message and clears the offer both
        /// here and in Settings. Only when all three pass is a person created, and only if none
        /// exists yet.
        /// </summary>
        private void AgreeOfferHelpExecute()
        {
            if (this.JWSchedulerDataObject.Congregation == null || !HelperMethods.IsCongregationIDValid(this.JWSchedulerDataObject.Congregation.ID))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomMessageInformationMedium cmi = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpRequirementMessage1);
                    cmi.Owner = Application.Current.MainWindow;
                    cmi.DataContext = this;
                    cmi.ShowDialog();
                });
                // The chained assignment clears the view model and Settings together, so they
                // cannot disagree after a refused agreement.
                JWSchedulerDataObject.Settings.MyHelpPerson = MyHelpPerson = null;
            }
            else if(this.JWSchedulerDataObject.Settings.SharedPersonID <= 0 || string.IsNullOrWhiteSpace(this.JWSchedulerDataObject.Settings.Email))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomMessageInformationMedium cmi = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpRequirementMessage2);
                    cmi.Owner = Application.Current.MainWindow;
                    cmi.DataContext = this;
                    cmi.ShowDialog();
                });
                JWSchedulerDataObject.Settings.MyHelpPerson = MyHelpPerson = null;
            }
            else if(this.JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Undefined ||
                this.JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.FreeTrial ||
                this.JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.COVersion)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomMessageInformationMedium cmi = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpRequirementMessage3);
                    cmi.Owner = Application.Current.MainWindow;
                    cmi.DataContext = this;
                    cmi.ShowDialog();
                });
                JWSchedulerDataObject.Settings.MyHelpPerson = MyHelpPerson = null;
            }
            else
            {
                // An existing person is kept, so agreeing again does not wipe details already
                // entered.
                if (this.MyHelpPerson == null)
                    CreateNewMyPerson();
            }
            // Raised unconditionally because, when MyHelpPerson was already null and stays null,
            // the setter raises nothing and the checkbox would stay ticked.
            this.RaisePropertyChanged("AgreeOfferPersonalHelpChecked");
        }

        public System.Windows.Input.ICommand OfferHelp { get { return new RelayCommand(OfferHelpExecute, CanOfferHelpExecute); } }
        /// <summary>
        /// Enables OfferHelp only when the congregation ID is valid and a country code is set, a
        /// region is chosen for US congregations, and the person has a city, a name, and a phone or
        /// email. At least one request type must also be Confident or Expert. Even then, the result
        /// is the person's own AgreeOfferPersonalHelp flag.
        /// </summary>
        private bool CanOfferHelpExecute()
        {
            if (HelperMethods.IsCongregationIDValid(this.JWSchedulerDataObject.Congregation.ID) && !string.IsNullOrWhiteSpace(this.JWSchedulerDataObject.Congregation.CountryCode) && (this.JWSchedulerDataObject.Congregation.CountryCode != "US" || !string.IsNullOrWhiteSpace(this.JWSchedulerDataObject.Settings.LastRegionCode)) && this.MyHelpPerson != null && !string.IsNullOrWhiteSpace(this.MyHelpPerson.City) && !String.IsNullOrWhiteSpace(this.MyHelpPerson.Name) && (!String.IsNullOrWhiteSpace(this.MyHelpPerson.Phone) || !String.IsNullOrWhiteSpace(this.MyHelpPerson.Email)) && this.MyHelpPerson.HelpOffered.Any(x => (x.Value == OfferHelpTypes.Confident || x.Value == OfferHelpTypes.Expert)))
                return this.MyHelpPerson.AgreeOfferPersonalHelp;
            return false;
        }

        /// <summary>
        /// Needs at least one language and a confirmed prompt. It then copies the congregation
        /// country (and region for US), the account ID and email, a one-year expiry and the
        /// selected language codes onto the person. Next it saves through Settings and sends the
        /// data while Processing is true.
        /// </summary>
        private async void OfferHelpExecute()
        {
            // Language is checked here, not in CanOfferHelpExecute, so the user gets a message
            // explaining why nothing was saved.
            if (this.SelectedLanguages.Count <= 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomMessageInformationMedium cmi = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpRequirementMessage4);
                    cmi.Owner = Application.Current.MainWindow;
                    cmi.DataContext = this;
                    cmi.ShowDialog();
                });
                return;
            }
            CustomAreYouSure cays = new CustomAreYouSure();
            cays.Owner = Application.Current.MainWindow;
            cays.DataContext = this;
            if (cays.ShowDialog() == true)
            {
                // These fields are copied on every send, so the person always carries the current
                // congregation and account details.
                this.MyHelpPerson.CountryCode = this.JWSchedulerDataObject.Congregation.CountryCode;
                if (this.JWSchedulerDataObject.Congregation.CountryCode == "US")
                {
                    MyHelpPerson.RegionCode = this.JWSchedulerDataObject.Settings.LastRegionCode;
                }
                this.MyHelpPerson.PersonID = this.JWSchedulerDataObject.Settings.SharedPersonID;
                this.MyHelpPerson.MeEmail = this.JWSchedulerDataObject.Settings.Email;
                // A send renews the offer for one year; with the status thresholds, it shows as
                // current for the first eleven months.
                this.MyHelpPerson.ExpiryDate = DateTime.Now.AddYears(1);
                // Cleared first so that languages deselected since the last save are not sent
                // again.
                this.MyHelpPerson.LanguageCodes.Clear();
                foreach (var language in this.SelectedLanguages)
                {
                    this.MyHelpPerson.LanguageCodes.Add(language.Code);
                } 
                // Settings are updated before sending, so the local copy holds the new values
                // whatever the send returns.
                this.JWSchedulerDataObject.Settings.UpdateMyHelpPerson();
                
                //Save online
                this.Processing = true;
                // The send runs on a pool thread so the dialog stays responsive; Processing is set
                // around it for the view to show progress.
                string log = await Task.Run(() => this.JWSchedulerDataObject.DiagnosticsSender.SendMyHelpPersonData(MyHelpPerson));
                this.Processing = false;
                // ExpiryDate was just changed, so both derived status properties must be re-read.
                RaisePropertyChanged("OfferingHelpStatusMessage");
                RaisePropertyChanged("OfferingHelpStatusColor");

                // The send returns text that is empty when it worked; any other text is shown to
                // the user as the error.
                if (!string.IsNullOrWhiteSpace(log))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CustomErrorMediumView cem = new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, log);
                        cem.Owner = Application.Current.MainWindow;
                        cem.DataContext = this;
                        cem.ShowDialog();
                    });
                }
                else
                {
                    CustomMessageInformationSmallView cmi = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully);
                    cmi.Owner = Application.Current.MainWindow;
                    cmi.DataContext = this;
                    cmi.ShowDialog();
                }
            }
        }

        public System.Windows.Input.ICommand CancelOfferHelp { get { return new RelayCommand(CancelOfferHelpExecute, CanCancelOfferHelpExecute); } }
        private bool CanCancelOfferHelpExecute()
        {
            if (!string.IsNullOrWhiteSpace(this.JWSchedulerDataObject.Congregation.CountryCode))
                return true;
            return false;
        }

        /// <summary>
        /// After confirmation, it removes the offer remotely on a background task, then clears the
        /// person, the Settings copy and the selected languages. Local state is cleared once the
        /// remote call finishes, whatever that call did.
        /// </summary>
        private async void CancelOfferHelpExecute()
        {
            CustomQuestionMediumView cqm = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.HelpOfferPersonalHelpCancelExplanation, JWSchedulerDataObject.ProgramUI.AreYouSure);
            cqm.Owner = Application.Current.MainWindow;
            cqm.DataContext = this;
            if (cqm.ShowDialog() == true)
            {
                this.Processing = true;
                await Task.Run(() => this.JWSchedulerDataObject.DiagnosticsSender.RemoveMyHelpPersonData(MyHelpPerson));
                this.Processing = false;

                //Remove locally
                this.MyHelpPerson = null;
                this.JWSchedulerDataObject.Settings.MyHelpPerson = null;
                // Cleared so that a later offer starts with no languages chosen.
                this.SelectedLanguages.Clear();
                this.RaisePropertyChanged("OfferingHelpStatusMessage");
                this.RaisePropertyChanged("OfferingHelpStatusColor");
            }
        }
    }
}
