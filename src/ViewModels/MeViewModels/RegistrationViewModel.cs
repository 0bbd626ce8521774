/*
 * Backs the registration screen and the dialogs it opens. It works out which license tiers the
 * current registration key may buy, what each costs in US dollars, and which dates and texts to
 * show. It then turns a confirmed choice into a payment link and opens it in the browser.
 * UpdatePaymentData is the main refresh path: it runs SetPaymentTypes, SetPurchaseDescriptions and
 * SetPrices in that order, because the price getters branch on the payment types and the year
 * options that the earlier steps set. A purchase command fills the confirmation fields and opens a
 * modal confirm view; on approval the cached USD price and tip are converted to the chosen
 * currency, an order is registered with a payment server and the link is opened. The same object
 * also drives the limited-financial-means dialog, the policy documents, key refresh and reconnect,
 * and a ten-step internet connection test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Flurl.Http;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    /// <summary>
    /// Serves as DataContext both for the registration page and for every dialog opened below.
    /// Those dialogs therefore read and write the same properties, flags and cached prices as the
    /// page.
    /// </summary>
    class RegistrationViewModel : ObservableObject
    {
        #region Members

        /// <summary>
        /// Shared application state: registration key, congregation, settings, localized UI strings
        /// and config. Almost every getter here reads it again on each call, so any value derived
        /// from it is only as current as the last change notification raised for it.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        #endregion

        /// <summary>
        /// True while a key refresh, reconnect or payment-link request is running.
        /// CanRefreshRegisterationKeyExecute reads it to block a second refresh.
        /// </summary>
        bool _isRefreshing = false;
        string _refreshErrorMessage = null;

        /// <summary>
        /// Candidate expiry dates filled by SetPurchaseDescriptions. Index 0 is the one-year option
        /// and index 1 the two-year option, matching the two year-index fields below.
        /// </summary>
        List<DateTime> _yearsList = new List<DateTime>();
        /// <summary>
        /// Year choice for the Silver and Gold tiers. The price getters test only for 0 (one year);
        /// any other index is priced as two years.
        /// </summary>
        int _selectedSilverYearIndex = 0;
        int _selectedGoldYearIndex = 0;
        
        /// <summary>
        /// Set by SetLimitedFinancialMeans when the congregation country is outside pricing
        /// Category1, so the discount can be offered.
        /// </summary>
        bool _mightQualifyForLimitedFinancialMeans = false;
        
        /// <summary>
        /// The two checkbox confirmations of the qualification dialog. Both must be true before
        /// CanEnableLimitedFinancialMeans allows the discount.
        /// </summary>
        bool _confirmCountry = false;
        bool _confirmQualifyForLimitedFinancialMeans = false;
        /// <summary>
        /// Whether discounted limited-financial-means pricing applies. Every price getter reads it,
        /// as do most description branches and the cost labels.
        /// </summary>
        bool _limitedFinancialMeansEnabled = false;

        /// <summary>
        /// Display texts for each tier: description, cost label and button caption.
        /// SetPurchaseDescriptions and SetPrices write them.
        /// </summary>
        string _individualPurchaseDescription;
        string _individualPurchaseCostText;
        string _individualPurchaseButtonText;

        string _congregationBronzePurchaseDescription;
        string _congregationBronzePurchaseCostText;
        string _congregationBronzePurchaseButtonText;

        string _congregationSilverPurchaseDescription;
        string _congregationSilverPurchaseCostText;
        string _congregationSilverPurchaseButtonText;

        string _congregationGoldPurchaseDescription;
        string _congregationGoldPurchaseCostText;
        string _congregationGoldPurchaseButtonText;

        /// <summary>
        /// Total shown in the confirm view. SetConfirmationAmountText rewrites it whenever the tier
        /// or the tip changes.
        /// </summary>
        string _confirmationAmountText;
        bool _purchaseConfirmationAgreePolicies = false;
        /// <summary>
        /// Tip chosen in the confirm view. None adds nothing to the amount.
        /// </summary>
        TipTypes _selectedTipType = TipTypes.None;
        /// <summary>
        /// Custom tip in whole US dollars. It only counts while the tip type is Other and is
        /// cleared when another type is chosen.
        /// </summary>
        int? _tipOtherAmount = null;

        /// <summary>
        /// Payment method chosen in the confirm view. Changing it resets the currency below to
        /// None.
        /// </summary>
        PaymentMethods _selectedPaymentMethod = PaymentMethods.None;

        Currencies _selectedCurrency = Currencies.None;
        int _selectedOtherCurrencyIndex = 0;

        /// <summary>
        /// Connection-test state. Testing is true while the test runs; each nullable flag is null
        /// before its check, true on success and false on failure.
        /// </summary>
        bool _testing = false;
        bool? _test1DNS = null;
        bool? _test2DNS = null;
        bool? _test3DNS = null;
        bool? _test4DNS = null;
        bool? _test5DNS = null;
        bool? _test1Connect = null;
        bool? _test2Connect = null;
        bool? _test3Connect = null;
        bool? _test4Connect = null;
        bool? _test5Connect = null;

        /// <summary>
        /// Only stores the shared data object. Nothing is computed until SetLimitedFinancialMeans
        /// or a command calls UpdatePaymentData, so the text properties start null and YearsList
        /// starts empty.
        /// </summary>
        public RegistrationViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #region Properties

        /// <summary>
        /// Raises a change only when the value really differs. Every backing-field property below
        /// follows the same pattern.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing != value)
                {
                    _isRefreshing = value;
                    RaisePropertyChanged("IsRefreshing");
                }
            }
        }

        public string RefreshErrorMessage
        {
            get => _refreshErrorMessage;
            set
            {
                if (_refreshErrorMessage != value)
                {
                    _refreshErrorMessage = value;
                    RaisePropertyChanged("RefreshErrorMessage");
                }
            }
        }

        /// <summary>
        /// True for any of the four discounted key types. It depends on the key rather than on a
        /// field here, so UpdatePaymentData raises its change explicitly.
        /// </summary>
        public bool IsCurrentLicenseLimitedFinancialMeans
        {
            get
            {
                return JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM;
            }
        }

        /// <summary>
        /// SetPurchaseDescriptions assigns a new list so that the setter raises the change. The
        /// Clear at the start of that method empties the old list in place without a notification.
        /// </summary>
        public List<DateTime> YearsList
        {
            get => _yearsList;
            set
            {
                if (_yearsList != value)
                {
                    _yearsList = value;
                    RaisePropertyChanged("YearsList");
                }
            }
        }

        public int SelectedSilverYearIndex
        {
            get => _selectedSilverYearIndex;
            set
            {
                if (_selectedSilverYearIndex != value)
                {
                    _selectedSilverYearIndex = value;
                    RaisePropertyChanged("SelectedSilverYearIndex");

                    // Payment types are recomputed first because the Silver and Gold price getters
                    // branch on them; SetPrices then refreshes all cached costs and labels.
                    // Descriptions and YearsList are not rebuilt here.
                    SetPaymentTypes();
                    SetPrices();
                }
            }
        }

        public int SelectedGoldYearIndex
        {
            get => _selectedGoldYearIndex;
            set
            {
                if (_selectedGoldYearIndex != value)
                {
                    _selectedGoldYearIndex = value;
                    RaisePropertyChanged("SelectedGoldYearIndex");

                    // Same recompute as the Silver index. The two indices share DaysToUpgrade and
                    // the cost cache, so a change to either refreshes all four tier prices.
                    SetPaymentTypes();
                    SetPrices();
                }
            }
        }

        /// <summary>
        /// Tier chosen by the last purchase command; SetConfirmationAmountText picks its price
        /// getter from it. It raises no change, so views read the value that was current when they
        /// were created after the assignment.
        /// </summary>
        public UI_Objects.Enums.PurchaseTypes SelectedPurchaseType { get; set; }

        /// <summary>
        /// True for Bronze, Silver and Gold, and for any other value that is not Individual.
        /// </summary>
        public bool IsPurchasingCongregationLicense => SelectedPurchaseType != PurchaseTypes.Individual;

        /// <summary>
        /// Whole days left on the current key. SetPrices refreshes it before any price getter runs,
        /// and GetUpgradePrice prorates by it, so it must be set before the costs are computed.
        /// </summary>
        public int DaysToUpgrade { get; set; } = 0;

        /// <summary>
        /// Lets the view offer the discount option; SetLimitedFinancialMeans decides it from the
        /// country code.
        /// </summary>
        public bool MightQualifyForLimitedFinancialMeans
        {
            get => _mightQualifyForLimitedFinancialMeans;
            set
            {
                if (_mightQualifyForLimitedFinancialMeans != value)
                {
                    _mightQualifyForLimitedFinancialMeans = value;
                    RaisePropertyChanged("MightQualifyForLimitedFinancialMeans");
                }
            }
        }

        public bool ConfirmCountry
        {
            get => _confirmCountry;
            set
            {
                if (_confirmCountry != value)
                {
                    _confirmCountry = value;
                    RaisePropertyChanged("ConfirmCountry");
                    // CanEnableLimitedFinancialMeans is computed, so each confirmation raises its
                    // change as well to re-evaluate the enable control.
                    RaisePropertyChanged("CanEnableLimitedFinancialMeans");
                }
            }
        }

        public bool ConfirmQualifyForLimitedFinancialMeans
        {
            get => _confirmQualifyForLimitedFinancialMeans;
            set
            {
                if (_confirmQualifyForLimitedFinancialMeans != value)
                {
                    _confirmQualifyForLimitedFinancialMeans = value;
                    RaisePropertyChanged("ConfirmQualifyForLimitedFinancialMeans");
                    // Same pairing as ConfirmCountry. Either checkbox alone leaves the derived
                    // flag false.
                    RaisePropertyChanged("CanEnableLimitedFinancialMeans");
                }
            }
        }

        /// <summary>
        /// Needs both confirmations. OpenLimitedFinancialMeansExecute resets both to false, so each
        /// dialog visit starts with the discount option disabled.
        /// </summary>
        public bool CanEnableLimitedFinancialMeans => ConfirmCountry && ConfirmQualifyForLimitedFinancialMeans;

        public bool LimitedFinancialMeansEnabled
        {
            get => _limitedFinancialMeansEnabled;
            set
            {
                if (_limitedFinancialMeansEnabled != value)
                {
                    _limitedFinancialMeansEnabled = value;
                    RaisePropertyChanged("LimitedFinancialMeansEnabled");
                    // Only the discount label refreshes here. Costs and descriptions stay as they
                    // were until UpdatePaymentData runs, which the commands here that toggle this
                    // flag do.
                    RaisePropertyChanged("LimitedFinancialMeansDiscountText");
                }
            }
        }

        /// <summary>
        /// Builds the discount note from the country pricing category, checked in the order
        /// Category2, Category3, Category4. The percentages are literal text, separate from the
        /// constants GetLFMPrice uses. Returns empty text when the discount is off or the country
        /// is in none of these categories.
        /// </summary>
        public string LimitedFinancialMeansDiscountText
        {
            get
            {
                if (!LimitedFinancialMeansEnabled)
                {
                    return "";
                }

                if (PricingCategory.Category2.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    return "(25% " + JWSchedulerDataObject.ProgramUI.Discount + ")";
                }
                else if (PricingCategory.Category3.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    return "(75% " + JWSchedulerDataObject.ProgramUI.Discount + ")";
                }
                else if (PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    // Category4 also gets the extra-year note when YearsList holds both options.
                    // That is the case after a fresh purchase setup or inside the renewal window.
                    if (YearsList.Count > 1)
                    {
                        return "(80% " + JWSchedulerDataObject.ProgramUI.Discount + " + " + JWSchedulerDataObject.ProgramUI.OneYearFree + ")";
                    }
                    return "(80% " + JWSchedulerDataObject.ProgramUI.Discount + ")";
                }
                return "";
            }
        }

        public string IndividualPurchaseDescription
        {
            get => _individualPurchaseDescription;
            set
            {
                if (_individualPurchaseDescription != value)
                {
                    _individualPurchaseDescription = value;
                    RaisePropertyChanged("IndividualPurchaseDescription");
                }
            }
        }

        public string IndividualPurchaseCostText
        {
            get => _individualPurchaseCostText;
            set
            {
                if (_individualPurchaseCostText != value)
                {
                    _individualPurchaseCostText = value;
                    RaisePropertyChanged("IndividualPurchaseCostText");
                }
            }
        }

        public string IndividualPurchaseButtonText
        {
            get => _individualPurchaseButtonText;
            set
            {
                if (_individualPurchaseButtonText != value)
                {
                    _individualPurchaseButtonText = value;
                    RaisePropertyChanged("IndividualPurchaseButtonText");
                }
            }
        }

        public string CongregationBronzePurchaseDescription
        {
            get => _congregationBronzePurchaseDescription;
            set
            {
                if (_congregationBronzePurchaseDescription != value)
                {
                    _congregationBronzePurchaseDescription = value;
                    RaisePropertyChanged("CongregationBronzePurchaseDescription");
                }
            }
        }

        public string CongregationBronzePurchaseCostText
        {
            get => _congregationBronzePurchaseCostText;
            set
            {
                if (_congregationBronzePurchaseCostText != value)
                {
                    _congregationBronzePurchaseCostText = value;
                    RaisePropertyChanged("CongregationBronzePurchaseCostText");
                }
            }
        }

        public string CongregationBronzePurchaseButtonText
        {
            get => _congregationBronzePurchaseButtonText;
            set
            {
                if (_congregationBronzePurchaseButtonText != value)
                {
                    _congregationBronzePurchaseButtonText = value;
                    RaisePropertyChanged("CongregationBronzePurchaseButtonText");
                }
            }
        }

        public string CongregationSilverPurchaseDescription
        {
            get => _congregationSilverPurchaseDescription;
            set
            {
                if (_congregationSilverPurchaseDescription != value)
                {
                    _congregationSilverPurchaseDescription = value;
                    RaisePropertyChanged("CongregationSilverPurchaseDescription");
                }
            }
        }

        public string CongregationSilverPurchaseCostText
        {
            get => _congregationSilverPurchaseCostText;
            set
            {
                if (_congregationSilverPurchaseCostText != value)
                {
                    _congregationSilverPurchaseCostText = value;
                    RaisePropertyChanged("CongregationSilverPurchaseCostText");
                }
            }
        }

        public string CongregationSilverPurchaseButtonText
        {
            get => _congregationSilverPurchaseButtonText;
            set
            {
                if (_congregationSilverPurchaseButtonText != value)
                {
                    _congregationSilverPurchaseButtonText = value;
                    RaisePropertyChanged("CongregationSilverPurchaseButtonText");
                }
            }
        }

        public string CongregationGoldPurchaseDescription
        {
            get => _congregationGoldPurchaseDescription;
            set
            {
                if (_congregationGoldPurchaseDescription != value)
                {
                    _congregationGoldPurchaseDescription = value;
                    RaisePropertyChanged("CongregationGoldPurchaseDescription");
                }
            }
        }

        public string CongregationGoldPurchaseCostText
        {
            get => _congregationGoldPurchaseCostText;
            set
            {
                if (_congregationGoldPurchaseCostText != value)
                {
                    _congregationGoldPurchaseCostText = value;
                    RaisePropertyChanged("CongregationGoldPurchaseCostText");
                }
            }
        }

        public string CongregationGoldPurchaseButtonText
        {
            get => _congregationGoldPurchaseButtonText;
            set
            {
                if (_congregationGoldPurchaseButtonText != value)
                {
                    _congregationGoldPurchaseButtonText = value;
                    RaisePropertyChanged("CongregationGoldPurchaseButtonText");
                }
            }
        }

        /// <summary>
        /// Purchase path for each congregation tier given the current key: a plain purchase at that
        /// tier's price, or an upgrade from a lower tier. SetPaymentTypes sets these; the price
        /// getters and cost labels read them.
        /// </summary>
        PaymentTypes CongregationBronzePaymentType { get; set; }
        PaymentTypes CongregationSilverPaymentType { get; set; }
        PaymentTypes CongregationGoldPaymentType { get; set; }
        /// <summary>
        /// USD costs cached by SetPrices. GetPurchaseLinkAmount reads these instead of recomputing,
        /// so the link uses the amounts from the last SetPrices run.
        /// </summary>
        double IndividualPurchaseCost { get; set; }
        double CongregationBronzePurchaseCost { get; set; }
        double CongregationSilverPurchaseCost { get; set; }
        double CongregationGoldPurchaseCost { get; set; }

        /// <summary>
        /// Always true with no paid key (none, trial or error). For any paid key it is true only
        /// once expiry falls within the renewal window.
        /// </summary>
        public bool CanPurchaseIndividual
        {
            get
            {
                if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error)
                {
                    return true;
                }

                // TimeSpan.Days is the truncated whole-day part and turns negative after expiry,
                // so an expired key passes for any non-negative window. Example with a window of
                // 30: 30 days and 20 hours left gives 30 and passes; 31 days gives 31 and fails.
                return (JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS;
            }
        }

        /// <summary>
        /// Open at any time to holders of no key or an Individual key, for whom it is an upgrade.
        /// Bronze or higher holders, and any type not listed, can buy Bronze only inside the
        /// renewal window, as a renewal or downgrade-renewal.
        /// </summary>
        public bool CanPurchaseCongregationBronze
        {
            get
            {
                if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                {
                    return true;
                }

                return (JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS;
            }
        }

        /// <summary>
        /// Same rule one tier up. No key, Individual or Bronze holders can always buy Silver;
        /// Silver and Gold holders need the renewal window.
        /// </summary>
        public bool CanPurchaseCongregationSilver
        {
            get
            {
                if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
                {
                    return true;
                }

                return (JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS;
            }
        }

        /// <summary>
        /// Open at any time unless the key is Gold, or a type not listed; those holders can only
        /// renew, and only inside the window.
        /// </summary>
        public bool CanPurchaseCongregationGold
        {
            get
            {
                if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
                {
                    return true;
                }

                return (JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS;
            }
        }

        public bool CanRenew2Years
        {
            get
            {
                // Offers the two-year option only when YearsList holds both dates and the
                // Category4 discount is not active. Under that discount the description branches
                // already move the date two years forward.
                return YearsList.Count() > 1 && (LimitedFinancialMeansEnabled == false || !PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode));
            }
        }

        /// <summary>
        /// Expiry the purchase would give. SetPurchaseDescriptions sets it, the Silver and Gold
        /// commands overwrite it from the chosen YearsList entry, and GetPurchaseLinkDescription
        /// prints it into the order text.
        /// </summary>
        public DateTime NewExpiryDate { get; set; }
        /// <summary>
        /// Fields the confirm view reads. The purchase commands set them just before opening it.
        /// </summary>
        public String ConfirmationType { get; set; }
        public String ConfirmationDescription { get; set; }
        public String ConfirmationLicensedTo { get; set; }

        public string ConfirmationAmountText
        {
            get => _confirmationAmountText;
            set
            {
                if (_confirmationAmountText != value)
                {
                    _confirmationAmountText = value;
                    RaisePropertyChanged("ConfirmationAmountText");
                }
            }
        }

        /// <summary>
        /// Checkbox in the confirm view. It is reset to false each time the view opens.
        /// </summary>
        public bool PurchaseConfirmationAgreePolicies
        {
            get => _purchaseConfirmationAgreePolicies;
            set
            {
                if (_purchaseConfirmationAgreePolicies != value)
                {
                    _purchaseConfirmationAgreePolicies = value;
                    RaisePropertyChanged("PurchaseConfirmationAgreePolicies");
                }
            }
        }

        public TipTypes SelectedTipType
        {
            get => _selectedTipType;
            set
            {
                if (_selectedTipType != value)
                {
                    _selectedTipType = value;
                    RaisePropertyChanged("SelectedTipType");
                    RaisePropertyChanged("TipTypeOtherSelected");

                    // Leaving Other clears the custom amount. That assignment runs
                    // SetConfirmationAmountText itself when it held a value, and the call below
                    // runs it again with the new tip type.
                    if (value != TipTypes.Other)
                    {
                        TipOtherAmount = null;
                    }

                    SetConfirmationAmountText();
                }
            }
        }

        public bool TipTypeOtherSelected => SelectedTipType == TipTypes.Other;

        public int? TipOtherAmount
        {
            get => _tipOtherAmount;
            set
            {
                if (_tipOtherAmount != value)
                {
                    _tipOtherAmount = value;
                    RaisePropertyChanged("TipOtherAmount");
                    // Keeps the shown total in step with each edit of the custom tip.
                    SetConfirmationAmountText();
                }
            }
        }

        public PaymentMethods SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set
            {
                if (_selectedPaymentMethod != value)
                {
                    _selectedPaymentMethod = value;
                    RaisePropertyChanged("SelectedPaymentMethod");
                    RaisePropertyChanged("PaymentMethodSelected");
                    RaisePropertyChanged("CanSelectOtherCurrency");

                    // A currency chosen for one method may not apply to another, so the selection
                    // goes back to None. IsCurrencySelected then stays false until the user
                    // chooses again.
                    SelectedCurrency = Currencies.None;
                }
            }
        }

        public bool PaymentMethodSelected => SelectedPaymentMethod != PaymentMethods.None;

        /// <summary>
        /// Only two of the card methods open the other-currency choice.
        /// </summary>
        public bool CanSelectOtherCurrency => SelectedPaymentMethod == PaymentMethods.Visa ||
            SelectedPaymentMethod == PaymentMethods.Mastercard;

        public Currencies SelectedCurrency
        {
            get => _selectedCurrency;
            set
            {
                if (_selectedCurrency != value)
                {
                    _selectedCurrency = value;
                    RaisePropertyChanged("SelectedCurrency");
                    RaisePropertyChanged("IsCurrencySelected");
                }
            }
        }

        /// <summary>
        /// False until a currency is picked after the latest payment-method change.
        /// </summary>
        public bool IsCurrencySelected => SelectedCurrency != Currencies.None;

        public int SelectedOtherCurrencyIndex
        {
            get => _selectedOtherCurrencyIndex;
            set
            {
                if (_selectedOtherCurrencyIndex != value)
                {
                    _selectedOtherCurrencyIndex = value;
                    RaisePropertyChanged("SelectedOtherCurrencyIndex");
                }
            }
        }

        /// <summary>
        /// Rebuilds tiers, texts and prices after the key, the country or the discount flag
        /// changes. SetPaymentTypes must run before SetPrices, since every congregation price
        /// getter branches on those types. SetPurchaseDescriptions rebuilds YearsList and
        /// NewExpiryDate, then the derived flags that depend on the key are re-announced.
        /// </summary>
        void UpdatePaymentData()
        {
            SetPaymentTypes();
            SetPurchaseDescriptions();
            SetPrices();

            RaisePropertyChanged("CanPurchaseIndividual");
            RaisePropertyChanged("CanPurchaseCongregationBronze");
            RaisePropertyChanged("CanPurchaseCongregationSilver");
            RaisePropertyChanged("CanPurchaseCongregationGold");
            RaisePropertyChanged("IsCurrentLicenseLimitedFinancialMeans");
            RaisePropertyChanged("LimitedFinancialMeansDiscountText");

            // Gold is reset first, then Silver, each through its setter. If either index was 1,
            // its setter recomputes payment types and prices for one year; if both were already 0,
            // no setter fires and the prices computed above stand. This keeps an old two-year
            // choice from carrying over to the rebuilt year list.
            SelectedSilverYearIndex = SelectedGoldYearIndex = 0;
        }

        /// <summary>
        /// Maps the current key type to a purchase path for each congregation tier. No key, trial
        /// or error means a plain purchase; a lower tier means an upgrade from that tier; the same
        /// or a higher tier means a plain purchase at that tier's price, used for renewal or
        /// downgrade-renewal.
        /// </summary>
        void SetPaymentTypes()
        {
            if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error)
            {
                CongregationBronzePaymentType = PaymentTypes.CongregationBronze;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
            {
                // Individual keys of either kind pay the prorated price gap plus a fee instead of
                // the full Bronze price; see GetCongregationBronzePrice.
                CongregationBronzePaymentType = PaymentTypes.IndividualToCongregationBronze;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGold ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
            {
                // Bronze and higher holders price Bronze as a plain purchase.
                // CanPurchaseCongregationBronze only enables this inside the renewal window.
                CongregationBronzePaymentType = PaymentTypes.CongregationBronze;
            }
            else
            {
                CongregationBronzePaymentType = PaymentTypes.None;
            }

            if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error)
            {
                CongregationSilverPaymentType = PaymentTypes.CongregationSilver;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
            {
                CongregationSilverPaymentType = PaymentTypes.IndividualToCongregationSilver;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
            {
                // Bronze keys reach Silver by paying the Silver-minus-Bronze gap.
                CongregationSilverPaymentType = PaymentTypes.CongregationBronzeToSilver;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGold ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
            {
                // Silver and Gold holders price Silver as a plain purchase: a Silver renewal, or a
                // downgrade-renewal from Gold.
                CongregationSilverPaymentType = PaymentTypes.CongregationSilver;
            }
            else
            {
                CongregationBronzePaymentType = PaymentTypes.None;
            }

            // Gold has the most paths: upgrades from Individual, Bronze or Silver, and a plain
            // Gold price for no key or a Gold key.
            if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error)
            {
                CongregationGoldPaymentType = PaymentTypes.CongregationGold;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
            {
                CongregationGoldPaymentType = PaymentTypes.IndividualToCongregationGold;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
            {
                CongregationGoldPaymentType = PaymentTypes.CongregationBronzeToGold;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
            {
                CongregationGoldPaymentType = PaymentTypes.CongregationSilverToGold;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGold ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
            {
                CongregationGoldPaymentType = PaymentTypes.CongregationGold;
            }
            else
            {
                CongregationGoldPaymentType = PaymentTypes.None;
            }
        }

        /// <summary>
        /// Rebuilds the tier descriptions, button captions, NewExpiryDate and YearsList for the
        /// current key. It branches on key type, then for paid keys on whether expiry is inside the
        /// renewal window. Inside the window, dates move one year past the current expiry, or two
        /// under the Category4 discount. Outside it, tiers that cannot yet be renewed show when
        /// renewal opens, and higher tiers offer an upgrade that keeps the existing expiry.
        /// </summary>
        void SetPurchaseDescriptions()
        {
            // Cleared first, so any branch that assigns no list leaves it empty. An empty list
            // turns CanRenew2Years false and drops the extra-year note.
            YearsList.Clear();

            // Checked before any key type, so this status takes precedence over every branch
            // below.
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.COVersion)
            {
                IndividualPurchaseDescription = CongregationBronzePurchaseDescription =
                    CongregationSilverPurchaseDescription = CongregationGoldPurchaseButtonText = "";
            }
            else if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.FreeTrial ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.None ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.FreeTrial ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Error)
            {
                // A new purchase runs one year from today, and its two year options also count
                // from today.
                NewExpiryDate = DateTime.Now.AddYears(1);
                CongregationBronzePurchaseDescription = IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.RegisterTo +
                                    JWSchedulerDataObject.ProgramUI.SPACECHAR + NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                // Silver and Gold show only the prefix here; the purchase command appends the date
                // chosen from YearsList.
                CongregationSilverPurchaseDescription = CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.RegisterTo;

                YearsList = new List<DateTime>() { DateTime.Now.AddYears(1), DateTime.Now.AddYears(2) };

                // Under the Category4 discount a new purchase runs two years, so all four
                // descriptions end up showing the same date two years out.
                if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    NewExpiryDate = DateTime.Now.AddYears(2);
                    CongregationSilverPurchaseDescription = CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.RegisterTo +
                                        JWSchedulerDataObject.ProgramUI.SPACECHAR + NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationBronzePurchaseDescription = IndividualPurchaseDescription = CongregationSilverPurchaseDescription;
                }

                CongregationSilverPurchaseButtonText = CongregationGoldPurchaseButtonText =
                    CongregationBronzePurchaseButtonText = IndividualPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Purchase;
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
            {
                // An Individual key renews Individual; the congregation tiers are upgrades.
                IndividualPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Renew;

                // Inside the window, new terms start from the current expiry rather than from
                // today, so renewing early keeps the days still left on the key.
                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1).ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1).ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationBronzePurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;

                    NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1);
                    CongregationSilverPurchaseDescription = CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil;
                    CongregationSilverPurchaseButtonText = CongregationGoldPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;

                    // Both year options count from the current expiry: one and two years past it.
                    YearsList = new List<DateTime>() { JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1), JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(2) };

                    if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                    {
                        NewExpiryDate = DateTime.Now.AddYears(2);
                        CongregationSilverPurchaseDescription = CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.RegisterTo +
                                            JWSchedulerDataObject.ProgramUI.SPACECHAR + NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationBronzePurchaseDescription = IndividualPurchaseDescription = CongregationSilverPurchaseDescription;
                    }
                }
                else
                {
                    // Outside the window Individual cannot renew yet, so its description says when
                    // it can. The placeholder X, with a space on each side, becomes the window
                    // length: a template reading "within X days" and a window of 30 give "within
                    // 30 days".
                    IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewAvailableWithinXDaysExpiry.Replace(" X ",
                        " " + ProgramConstants.RENEW_WITHIN_DAYS.ToString() + " ");
                    CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        JWSchedulerDataObject.RegistrationKey.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationBronzePurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;

                    // An upgrade outside the window keeps the current expiry, and the price
                    // getters then charge only the prorated gap for the days left.
                    NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate;
                    CongregationSilverPurchaseDescription = CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil +
                        JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.RegistrationKey.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationSilverPurchaseButtonText = CongregationGoldPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;
                }
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
            {
                // From Bronze, Individual is a downgrade-renewal, Bronze a renewal, and Silver and
                // Gold are upgrades.
                IndividualPurchaseButtonText = JWSchedulerDataObject.ProgramUI.DowngradeRenew;
                CongregationBronzePurchaseButtonText = JWSchedulerDataObject.ProgramUI.Renew;

                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1);
                    IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);

                    // Silver and Gold show only the prefix; the purchase command appends the
                    // chosen YearsList date.
                    CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil;
                    CongregationSilverPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil;
                    CongregationGoldPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;
                    CongregationSilverPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;

                    // Year options count from the current expiry, as for Individual keys.
                    YearsList = new List<DateTime>() { JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1), JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(2) };

                    if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                    {
                        NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(2);
                        IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationSilverPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                }
                else
                {
                    // Individual and Bronze share the not-yet-renewable notice. Outside the window
                    // only the upgrades remain open.
                    CongregationBronzePurchaseDescription = IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewAvailableWithinXDaysExpiry.Replace(" X ",
                        " " + ProgramConstants.RENEW_WITHIN_DAYS.ToString() + " ");

                    CongregationGoldPurchaseDescription = CongregationSilverPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil +
                        JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.RegistrationKey.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationGoldPurchaseButtonText = CongregationSilverPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;

                    // Upgrades outside the window keep the current expiry date.
                    NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate;
                }
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
            {
                // From Silver, both lower tiers are downgrade-renewals, Silver is a renewal and
                // Gold an upgrade.
                IndividualPurchaseButtonText = JWSchedulerDataObject.ProgramUI.DowngradeRenew;
                CongregationBronzePurchaseButtonText = JWSchedulerDataObject.ProgramUI.DowngradeRenew;
                CongregationSilverPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Renew;

                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1);
                    IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationSilverPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewUntil;
                    CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil;
                    CongregationGoldPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;

                    YearsList = new List<DateTime>() { JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1), JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(2) };

                    if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                    {
                        NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(2);
                        IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationSilverPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                }
                else
                {
                    // The three non-upgrade tiers share the renewal notice; only Gold remains an
                    // upgrade to the existing expiry.
                    CongregationSilverPurchaseDescription = CongregationBronzePurchaseDescription = IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewAvailableWithinXDaysExpiry.Replace(" X ",
                        " " + ProgramConstants.RENEW_WITHIN_DAYS.ToString() + " ");

                    CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.UpgradeUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        JWSchedulerDataObject.RegistrationKey.ExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationGoldPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Upgrade;

                    NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate;
                }
            }
            else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGold ||
                JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM)
            {
                // A Gold key has nothing above it. Outside the window all four tiers show only the
                // renewal notice, matching the CanPurchase getters, which are all false then.
                IndividualPurchaseButtonText = JWSchedulerDataObject.ProgramUI.DowngradeRenew;
                CongregationBronzePurchaseButtonText = JWSchedulerDataObject.ProgramUI.DowngradeRenew;
                CongregationSilverPurchaseButtonText = JWSchedulerDataObject.ProgramUI.DowngradeRenew;
                CongregationGoldPurchaseButtonText = JWSchedulerDataObject.ProgramUI.Renew;

                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1);
                    IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                        NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    CongregationSilverPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil;
                    CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewUntil;

                    YearsList = new List<DateTime>() { JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(1), JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(2) };

                    if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                    {
                        NewExpiryDate = JWSchedulerDataObject.RegistrationKey.ExpiryDate.AddYears(2);
                        IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationBronzePurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationSilverPurchaseDescription = JWSchedulerDataObject.ProgramUI.DowngradeRenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        CongregationGoldPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewUntil + JWSchedulerDataObject.ProgramUI.SPACECHAR +
                            NewExpiryDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                }
                else
                {
                    CongregationGoldPurchaseDescription = CongregationSilverPurchaseDescription = CongregationBronzePurchaseDescription = IndividualPurchaseDescription = JWSchedulerDataObject.ProgramUI.RenewAvailableWithinXDaysExpiry.Replace(" X ",
                        " " + ProgramConstants.RENEW_WITHIN_DAYS.ToString() + " ");
                }
            }

            // YearsList and NewExpiryDate may have changed, and CanRenew2Years reads YearsList, so
            // its change is raised here.
            RaisePropertyChanged("CanRenew2Years");
        }

        /// <summary>
        /// Recomputes the four USD costs and their display labels. DaysToUpgrade is set first
        /// because every upgrade price prorates by it. The costs are cached for
        /// GetPurchaseLinkAmount; each label is the amount plus an optional period suffix.
        /// </summary>
        void SetPrices()
        {
            DaysToUpgrade = GetDaysToUpgrade();
            IndividualPurchaseCost = GetIndividualPrice();
            CongregationBronzePurchaseCost = GetCongregationBronzePrice();
            CongregationSilverPurchaseCost = GetCongregationSilverPrice();
            CongregationGoldPurchaseCost = GetCongregationGoldPrice();

            // A double joined into text prints without fixed decimals: 22.5 shows as "$22.5 USD"
            // and 44 as "$44 USD".
            IndividualPurchaseCostText = "$" + GetIndividualPrice() + " USD";
            CongregationBronzePurchaseCostText = "$" + GetCongregationBronzePrice() + " USD";
            CongregationSilverPurchaseCostText = "$" + GetCongregationSilverPrice() + " USD";
            CongregationGoldPurchaseCostText = "$" + GetCongregationGoldPrice() + " USD";

            // Individual always gets a period label: two years under the Category4 discount,
            // otherwise one year.
            if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
            {
                IndividualPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.TwoYears + ")");
            }
            else
            {
                IndividualPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.OneYear + ")");
            }

            // Bronze is labelled only on the plain Bronze path; an upgrade from Individual shows
            // the bare amount.
            if (CongregationBronzePaymentType == PaymentTypes.CongregationBronze)
            {
                if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    CongregationBronzePurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.TwoYears + ")");
                }
                else
                {
                    CongregationBronzePurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.OneYear + ")");
                }
            }

            // The two-year choice is checked before the path and adds the two-year saving note. A
            // one-year choice gets a label only on the plain Silver path; upgrades show the bare
            // amount.
            if (SelectedSilverYearIndex == 1)
            {
                CongregationSilverPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.TwoYears + " " + JWSchedulerDataObject.ProgramUI.Save10Percent + ")");
            }
            else if (CongregationSilverPaymentType == PaymentTypes.CongregationSilver)
            {
                if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    CongregationSilverPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.TwoYears + ")");
                }
                else
                {
                    CongregationSilverPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.OneYear + ")");
                }
            }

            // Gold follows the same labelling rules as Silver, using its own index and path.
            if (SelectedGoldYearIndex == 1)
            {
                CongregationGoldPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.TwoYears + " " + JWSchedulerDataObject.ProgramUI.Save10Percent + ")");
            }
            else if (CongregationGoldPaymentType == PaymentTypes.CongregationGold)
            {
                if (LimitedFinancialMeansEnabled && PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    CongregationGoldPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.TwoYears + ")");
                }
                else
                {
                    CongregationGoldPurchaseCostText += (Environment.NewLine + "(" + JWSchedulerDataObject.ProgramUI.OneYear + ")");
                }
            }
        }

        /// <summary>
        /// Applies the discount fraction for the congregation country's category, checked in the
        /// order Category2, Category3, Category4. Example with a fraction of 0.25: 30 gives 22.5
        /// and 25 gives 18.75, which rounds up to 19.0. A country in none of these categories keeps
        /// its price, still rounded.
        /// </summary>
        double GetLFMPrice(double originalPrice)
        {
            double newPrice = 0;
            if (PricingCategory.Category2.Contains(JWSchedulerDataObject.Congregation.CountryCode))
            {
                newPrice = originalPrice * (1 - ProgramConstants.LFM_CATEGORY2_DISCOUNT);
            }
            else if (PricingCategory.Category3.Contains(JWSchedulerDataObject.Congregation.CountryCode))
            {
                newPrice = originalPrice * (1 - ProgramConstants.LFM_CATEGORY3_DISCOUNT);
            }
            else if (PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
            {
                newPrice = originalPrice * (1 - ProgramConstants.LFM_CATEGORY4_DISCOUNT);
            }
            else
            {
                newPrice = originalPrice;
            }

            // Dividing by 0.50, taking the ceiling and multiplying back rounds up to the next
            // half-dollar. An exact multiple stays as it is.
            return Math.Ceiling(newPrice / 0.50) * 0.50;
        }

        double GetIndividualPrice()
        {
            // Individual has a single path: full price, or the discounted price while the flag is
            // on.
            if (LimitedFinancialMeansEnabled)
            {
                return GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD);
            }

            return ProgramConstants.INDIVIDUAL_COST_USD;
        }

        /// <summary>
        /// Bronze cost depends on the path from SetPaymentTypes. Any path other than plain Bronze
        /// or the upgrade from Individual yields 0.
        /// </summary>
        double GetCongregationBronzePrice()
        {
            if (CongregationBronzePaymentType == PaymentTypes.CongregationBronze)
            {
                if (LimitedFinancialMeansEnabled)
                {
                    return GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD);
                }

                return ProgramConstants.CONGREGATION_BRONZE_COST_USD;
            }
            else if (CongregationBronzePaymentType == PaymentTypes.IndividualToCongregationBronze)
            {
                if (LimitedFinancialMeansEnabled)
                {
                    // Inside the window an upgrade also buys a new year: the full Bronze price
                    // plus the prorated gap for the days left. Example: Bronze 60, Individual 20,
                    // fee 2 and 182 days left give 60 + 22.0 = 82.0.
                    if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                    {
                        // Both tiers are discounted before the gap is taken, so the prorated
                        // difference is between discounted prices.
                        return GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD),
                                GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                    }

                    // Outside the window only the prorated gap plus fee is charged; the expiry
                    // stays the same.
                    return GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD),
                            GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                }

                // Without the discount the same formula uses the list prices.
                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    return ProgramConstants.CONGREGATION_BRONZE_COST_USD +
                        GetUpgradePrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD,
                            ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                }

                return GetUpgradePrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD,
                        ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
            }
            return 0;
        }

        /// <summary>
        /// Same structure as Bronze, plus the year choice. Index 0 prices one year; any other index
        /// prices two years through Get2YearPrice. Upgrades from Individual and from Bronze differ
        /// only in the price subtracted; any other path returns 0.
        /// </summary>
        double GetCongregationSilverPrice()
        {
            if (CongregationSilverPaymentType == PaymentTypes.CongregationSilver)
            {
                if (SelectedSilverYearIndex == 0)
                {
                    if (LimitedFinancialMeansEnabled)
                    {
                        return GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD);
                    }

                    return ProgramConstants.CONGREGATION_SILVER_COST_USD;
                }
                else
                {
                    if (LimitedFinancialMeansEnabled)
                    {
                        // Under the discount, the rounded one-year discounted price is doubled and
                        // given the two-year reduction, with rounding at both steps.
                        return Get2YearPrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD));
                    }

                    return Get2YearPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD);
                }
            }
            else if (CongregationSilverPaymentType == PaymentTypes.IndividualToCongregationSilver)
            {
                // As for Bronze, an upgrade inside the window also buys new time: one or two
                // years, depending on the Silver index.
                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    if (SelectedSilverYearIndex == 0)
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD),
                                GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return ProgramConstants.CONGREGATION_SILVER_COST_USD +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_SILVER_COST_USD,
                                ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                    else
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            // The two-year case adds a single prorated gap, which covers only the
                            // days left on the current key.
                            return Get2YearPrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD)) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD),
                                GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return Get2YearPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD) +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_SILVER_COST_USD,
                                ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                }

                // Outside the window the year choice plays no part; only the prorated upgrade is
                // charged.
                if (LimitedFinancialMeansEnabled)
                {
                    return GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD),
                            GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                }

                return GetUpgradePrice(ProgramConstants.CONGREGATION_SILVER_COST_USD,
                            ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
            }
            else if (CongregationSilverPaymentType == PaymentTypes.CongregationBronzeToSilver)
            {
                // From Bronze the gap is Silver minus Bronze; otherwise this mirrors the
                // Individual path.
                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    if (SelectedSilverYearIndex == 0)
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD),
                                GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return ProgramConstants.CONGREGATION_SILVER_COST_USD +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_SILVER_COST_USD,
                                ProgramConstants.CONGREGATION_BRONZE_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                    else
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return Get2YearPrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD)) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD),
                                GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return Get2YearPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD) +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_SILVER_COST_USD,
                                ProgramConstants.CONGREGATION_BRONZE_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                }

                if (LimitedFinancialMeansEnabled)
                {
                    return GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD),
                            GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                }

                return GetUpgradePrice(ProgramConstants.CONGREGATION_SILVER_COST_USD,
                            ProgramConstants.CONGREGATION_BRONZE_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
            }
            return 0;
        }

        /// <summary>
        /// Mirrors the Silver pricing across four paths: plain Gold and upgrades from Individual,
        /// Bronze or Silver, each using SelectedGoldYearIndex. Any other path returns 0.
        /// </summary>
        double GetCongregationGoldPrice()
        {
            if (CongregationGoldPaymentType == PaymentTypes.CongregationGold)
            {
                if (SelectedGoldYearIndex == 0)
                {
                    if (LimitedFinancialMeansEnabled)
                    {
                        return GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD);
                    }

                    return ProgramConstants.CONGREGATION_GOLD_COST_USD;
                }
                else
                {
                    if (LimitedFinancialMeansEnabled)
                    {
                        return Get2YearPrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD));
                    }

                    return Get2YearPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD);
                }
            }
            else if (CongregationGoldPaymentType == PaymentTypes.IndividualToCongregationGold)
            {
                // Upgrade from Individual: inside the window it adds one or two new Gold years to
                // the prorated gap.
                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    if (SelectedGoldYearIndex == 0)
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                                GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return ProgramConstants.CONGREGATION_GOLD_COST_USD +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                                ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                    else
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return Get2YearPrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD)) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                                GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return Get2YearPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD) +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                                ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                }

                if (LimitedFinancialMeansEnabled)
                {
                    return GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                            GetLFMPrice(ProgramConstants.INDIVIDUAL_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                }

                return GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                            ProgramConstants.INDIVIDUAL_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
            }
            else if (CongregationGoldPaymentType == PaymentTypes.CongregationBronzeToGold)
            {
                // Upgrade from Bronze: the gap is Gold minus Bronze.
                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    if (SelectedGoldYearIndex == 0)
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                                GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return ProgramConstants.CONGREGATION_GOLD_COST_USD +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                                ProgramConstants.CONGREGATION_BRONZE_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                    else
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return Get2YearPrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD)) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                                GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return Get2YearPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD) +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                                ProgramConstants.CONGREGATION_BRONZE_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                }

                if (LimitedFinancialMeansEnabled)
                {
                    return GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                            GetLFMPrice(ProgramConstants.CONGREGATION_BRONZE_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                }

                return GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                            ProgramConstants.CONGREGATION_BRONZE_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
            }
            else if (CongregationGoldPaymentType == PaymentTypes.CongregationSilverToGold)
            {
                // Upgrade from Silver: the gap is Gold minus Silver.
                if ((JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days <= ProgramConstants.RENEW_WITHIN_DAYS)
                {
                    if (SelectedGoldYearIndex == 0)
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                                GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return ProgramConstants.CONGREGATION_GOLD_COST_USD +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                                ProgramConstants.CONGREGATION_SILVER_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                    else
                    {
                        if (LimitedFinancialMeansEnabled)
                        {
                            return Get2YearPrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD)) +
                            GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                                GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                        }

                        return Get2YearPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD) +
                            GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                                ProgramConstants.CONGREGATION_SILVER_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
                    }
                }

                if (LimitedFinancialMeansEnabled)
                {
                    return GetUpgradePrice(GetLFMPrice(ProgramConstants.CONGREGATION_GOLD_COST_USD),
                            GetLFMPrice(ProgramConstants.CONGREGATION_SILVER_COST_USD), ProgramConstants.USD_UPGRADE_FEE);
                }

                return GetUpgradePrice(ProgramConstants.CONGREGATION_GOLD_COST_USD,
                            ProgramConstants.CONGREGATION_SILVER_COST_USD, ProgramConstants.USD_UPGRADE_FEE);
            }
            return 0;
        }

        /// <summary>
        /// Prorates the price gap by the days left on the current key, adds the flat fee and rounds
        /// up to 0.50. Example: 60 over 20 with 182 days and a fee of 2 gives 40 × 182/365 ≈ 19.95,
        /// plus 2 ≈ 21.95, rounded up to 22.0. The 1D factor forces floating-point division; with
        /// integers, 182/365 would be 0. With zero days only the fee is charged.
        /// </summary>
        double GetUpgradePrice(double upgradeToPrice, double upgradeFromPrice, double fee)
        {
            return Math.Ceiling(((upgradeToPrice - upgradeFromPrice) * (1D * DaysToUpgrade / 365D) + fee) / 0.50) * 0.50;
        }

        /// <summary>
        /// Two years at the two-year discount, rounded up to 0.50. Example with a discount of 0.10:
        /// 60 gives 60 × 2 × 0.9 = 108.0, and 22.5 gives 40.5.
        /// </summary>
        double Get2YearPrice(double price)
        {
            return Math.Ceiling(price * 2 * (1 - ProgramConstants.TWO_YEAR_DISCOUNT) / 0.50) * 0.50;
        }

        /// <summary>
        /// Whole days from now to the key's expiry. Days is already truncated, so 100 days and 17
        /// hours gives 100, and an expired key gives a negative count. With no key object the
        /// result is 365.
        /// </summary>
        int GetDaysToUpgrade()
        {
            if (JWSchedulerDataObject.RegistrationKey != null)
            {
                return (int)Math.Ceiling((double)(JWSchedulerDataObject.RegistrationKey.ExpiryDate - DateTime.Now).Days);
            }

            return (int)(365D);
        }

        /// <summary>
        /// Sends AUD payments to CreateAUDSumUpPaymentLinkAsync, except for the GooglePay and
        /// DinersOther methods. Those, and every other currency, go to
        /// CreatePinPaymentsPaymentLinkAsync with the selected currency.
        /// </summary>
        async Task<String> GetPaymentLinkAsync(RegistrationKeyTypes registrationTypeToPurchase)
        {
            if (SelectedCurrency == Currencies.AUD &&
                SelectedPaymentMethod != PaymentMethods.GooglePay &&
                SelectedPaymentMethod != PaymentMethods.DinersOther)
            {
                return await CreateAUDSumUpPaymentLinkAsync(registrationTypeToPurchase);
            }
            else
            {
                return await CreatePinPaymentsPaymentLinkAsync(SelectedCurrency, registrationTypeToPurchase);
            }
        }

        /// <summary>
        /// Converts the cached USD cost for the tier into the target currency and works out the tip
        /// in that currency. Example at a rate of 1.5: a price of 40 becomes 60, a 10% tip is 6.0
        /// and an Other tip of 5 becomes 7.5. The tip is always rounded to one decimal, away from
        /// zero; the amount is rounded that way only when a custom tip is set.
        /// </summary>
        async Task<(double amount, double tipAmount)> GetAmountAndTipAsync(RegistrationKeyTypes registrationTypeToPurchase, Currencies currency)
        {
            // Reads the cost that SetPrices cached; for a type not matched there the amount is 0.
            double amount = GetPurchaseLinkAmount(registrationTypeToPurchase);
            double tipAmount = 0;

            // May call a web service. The exchange-rate method falls back to a built-in rate on
            // failure or when the fetched rate is implausible.
            double exchangeRate = await GetUSDtoCurrencyExchangeRateAsync(currency);
            amount = amount * exchangeRate;

            if (SelectedTipType == TipTypes.Other)
            {
                if (TipOtherAmount.HasValue)
                {
                    // With a custom tip the converted amount is rounded to one decimal, away from
                    // zero: 60.25 becomes 60.3.
                    amount = Math.Round(amount, 1, MidpointRounding.AwayFromZero);
                }
            }

            if (SelectedTipType == TipTypes.Percent10)
            {
                // Percentage tips are taken from the converted amount, so they are already in the
                // target currency.
                tipAmount = amount * 0.1;
            }
            else if (SelectedTipType == TipTypes.Percent20)
            {
                tipAmount = amount * 0.2;
            }
            else if (SelectedTipType == TipTypes.Other)
            {
                if (TipOtherAmount.HasValue)
                {
                    // The custom tip is entered in dollars, so it is converted at the same rate as
                    // the price.
                    tipAmount = Convert.ToDouble(TipOtherAmount) * exchangeRate;
                }
            }

            // A rounded tip keeps the amounts sent and shown to one decimal: 6.04 becomes 6.0 and
            // 6.05 becomes 6.1.
            tipAmount = Math.Round(tipAmount, 1, MidpointRounding.AwayFromZero);

            return (amount, tipAmount);
        }

        /// <summary>
        /// Registers an order with the payment server, then builds a hosted card-payment URL. The
        /// server receives the full description, the total and tip, the currency, the encrypted
        /// first name and email, an MD5 hash of the trimmed email and three country strings without
        /// brackets. If the reply is present and its result is not ERROR, the URL carries the
        /// returned order reference. Otherwise the error is logged and a URL without a reference is
        /// returned, so the user can still pay.
        /// </summary>
        async Task<String> CreatePinPaymentsPaymentLinkAsync(Currencies currency, RegistrationKeyTypes registrationTypeToPurchase)
        {
            string descriptionServer = GetPurchaseLinkDescription(registrationTypeToPurchase, true, true);
            // Spaces become '+', as in form-encoded query strings. This user-facing text has no
            // product header and no country.
            string descriptionUser = GetPurchaseLinkDescription(registrationTypeToPurchase, false, false).Replace(" ", "+");
            // Starts with the USD account and switches to the AUD, GBP, EUR or CAD account when
            // that currency is selected.
            string pinPaymentsAccountID = ProgramConstants.PIN_PAYMENTS_USD_ID;
            if (currency == Currencies.AUD)
            {
                pinPaymentsAccountID = ProgramConstants.PIN_PAYMENTS_AUD_ID;
            }
            if (currency == Currencies.GBP)
            {
                pinPaymentsAccountID = ProgramConstants.PIN_PAYMENTS_GBP_ID;
            }
            if (currency == Currencies.EUR)
            {
                pinPaymentsAccountID = ProgramConstants.PIN_PAYMENTS_EUR_ID;
            }
            if (currency == Currencies.CAD)
            {
                pinPaymentsAccountID = ProgramConstants.PIN_PAYMENTS_CAD_ID;
            }

            (double amount, double tipAmount) = await GetAmountAndTipAsync(registrationTypeToPurchase, currency);
            // The page charges one total, so the tip is folded in; the request below also sends
            // the tip on its own.
            amount += tipAmount;

            // Name and email are encrypted with the configured key before being sent; the MD5 hash
            // of the trimmed email is sent alongside them.
            var FirstName = StringCipher.EncryptServerPI(JWSchedulerDataObject.Settings.FirstName, JWSchedulerDataObject.Config.REGISTRATION_PI_KEY);
            var EmailAddress = StringCipher.EncryptServerPI(JWSchedulerDataObject.Settings.Email.Trim(), JWSchedulerDataObject.Config.REGISTRATION_PI_KEY);
            var EmailAddressInHashMD5 = HelperMethods.GetMD5Hash(JWSchedulerDataObject.Settings.Email.Trim());

            // Flurl posts the anonymous object as JSON and parses the reply as
            // AuthenticationTokenResponse. Its result and orderReference fields decide which link
            // is built below.
            var response = await JWSchedulerDataObject.Config.PINPAYMENTS_CREATE_ORDER_LINK
                    .WithHeader("Content-Type", "application/json; charset=utf-8")
                    .PostJsonAsync(new
                    {
                        description = descriptionServer,
                        amount = amount,
                        tipAmount = tipAmount,
                        currency = currency.ToString(),
                        congregationID = JWSchedulerDataObject.Congregation.ID,
                        userFirstName = FirstName,
                        userEmail = EmailAddress,
                        userEmailMD5 = EmailAddressInHashMD5,
                        userCountry = JWSchedulerDataObject.GetCongregationCountryEnglish.Replace("(", "").Replace(")", ""),
                        userCountryInternet = JWSchedulerDataObject.Settings.CountryInternet.Replace("(", "").Replace(")", ""),
                        userCountryWindows = JWSchedulerDataObject.Settings.CountryWindows.Replace("(", "").Replace(")", ""),
                    }).ReceiveJson<AuthenticationTokenResponse>();

            if (response != null && response.result != "ERROR")
            {
                string orderReference = response.orderReference;

                // The amount is fixed on the page. The order reference and the congregation ID go
                // into the page's two custom fields.
                return "https://pay.pinpayments.com/" + pinPaymentsAccountID + "/sc?" +
                "amount=" + amount +
                "&amount_editable=false" +
                "&description=" + descriptionUser +
                "&email=" + JWSchedulerDataObject.Settings.Email +
                "&field2label=Order%20Reference%20(DO%20NOT%20CHANGE)" +
                "&amp;field2value=" + orderReference +
                "&amp;field1label=Congregation%20ID" +
                "&amp;field1value=" + JWSchedulerDataObject.Congregation.ID + "&amp;";
            }
            else
            {
                // Logs what came back, or that nothing did, before falling back.
                if (response != null)
                {
                    DataConnection.LogWriter.WriteErrorLog("CreateUSDPinPaymentsPaymentLinkAsync() Error. response: " + response.result + ", token: " + response.token);
                }
                else
                {
                    DataConnection.LogWriter.WriteErrorLog("CreateUSDPinPaymentsPaymentLinkAsync() Error. response is null");
                }

                // Fallback link without an order reference: the country and the congregation ID
                // fill the two custom fields instead.
                return "https://pay.pinpayments.com/" + pinPaymentsAccountID + "/sc?" +
                    "amount=" + amount +
                    "&amount_editable=false" +
                    "&description=" + descriptionUser +
                    "&email=" + JWSchedulerDataObject.Settings.Email +
                    "&field1label=Country&amp;field1value=" + JWSchedulerDataObject.GetCongregationCountryEnglish +
                    "&amp;field2label=Congregation%20ID" +
                    "&amp;field2value=" + JWSchedulerDataObject.Congregation.ID + "&amp;";
            }
        }

        /// <summary>
        /// Creates an AUD checkout at the configured endpoint and returns a link built from the
        /// returned token. A null reply, an ERROR result or any exception, including the one Flurl
        /// raises for a failed HTTP status, is logged and falls back to the AUD link from
        /// CreatePinPaymentsPaymentLinkAsync. That fallback recomputes the amount and fetches the
        /// exchange rate again.
        /// </summary>
        async Task<String> CreateAUDSumUpPaymentLinkAsync(RegistrationKeyTypes registrationTypeToPurchase)
        {
            string descriptionServer = GetPurchaseLinkDescription(registrationTypeToPurchase, true, true);
            string descriptionUser = GetPurchaseLinkDescription(registrationTypeToPurchase, false, false).Replace(" ", "+");

            (double amount, double tipAmount) = await GetAmountAndTipAsync(registrationTypeToPurchase, Currencies.AUD);
            // The total charged includes the tip, as in the other link.
            amount = amount + tipAmount;

            // Two fixed decimals for the link: 66 becomes "66.00" and 6 becomes "6.00". The amount
            // string already includes the tip; the request body carries the raw doubles.
            string amountString = string.Format("{0:0.00}", amount);
            string tipString = string.Format("{0:0.00}", tipAmount);

            var FirstName = StringCipher.EncryptServerPI(JWSchedulerDataObject.Settings.FirstName, JWSchedulerDataObject.Config.REGISTRATION_PI_KEY);
            var EmailAddress = StringCipher.EncryptServerPI(JWSchedulerDataObject.Settings.Email.Trim(), JWSchedulerDataObject.Config.REGISTRATION_PI_KEY);
            var EmailAddressInHashMD5 = HelperMethods.GetMD5Hash(JWSchedulerDataObject.Settings.Email.Trim());

            try
            {
                // Same payload as the other order request, except that no currency field is sent,
                // since this endpoint is only used for AUD.
                var response = await JWSchedulerDataObject.Config.SUMUP_CREATE_CHECKOUT_LINK
                    .WithHeader("Content-Type", "application/json; charset=utf-8")
                    .PostJsonAsync(new
                    {
                        description = descriptionServer,
                        amount = amount,
                        tipAmount = tipAmount,
                        congregationID = JWSchedulerDataObject.Congregation.ID,
                        userFirstName = FirstName,
                        userEmail = EmailAddress,
                        userEmailMD5 = EmailAddressInHashMD5,
                        userCountry = JWSchedulerDataObject.GetCongregationCountryEnglish.Replace("(", "").Replace(")", ""),
                        userCountryInternet = JWSchedulerDataObject.Settings.CountryInternet.Replace("(", "").Replace(")", ""),
                        userCountryWindows = JWSchedulerDataObject.Settings.CountryWindows.Replace("(", "").Replace(")", ""),
                    }).ReceiveJson<AuthenticationTokenResponse>();

                if (response != null && response.result != "ERROR")
                {
                    // Here the reply's token is the checkout id, whereas the other link reads
                    // orderReference.
                    string checkoutId = response.token;

                    return "https://payments.example/checkout?" +
                        "checkoutId=" + checkoutId +
                        "&description=" + descriptionUser +
                        "&amount=" + amountString +
                        "&tip=" + tipString;
                }
                else
                {
                    if (response != null)
                    {
                        DataConnection.LogWriter.WriteErrorLog("CreateAUDSumUpPaymentLinkAsync() Error. response: " + response.result + ", token: " + response.token);
                    }
                    else
                    {
                        DataConnection.LogWriter.WriteErrorLog("CreateAUDSumUpPaymentLinkAsync() Error. response is null");
                    }

                    // A refused checkout still leads to a payable link in the same currency.
                    return await CreatePinPaymentsPaymentLinkAsync(Currencies.AUD, registrationTypeToPurchase);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged in full and handled by the same fallback.
                DataConnection.LogWriter.WriteErrorLog("CreateAUDSumUpPaymentLinkAsync() Create Checkout Link Error: " + ex.ToString());

                return await CreatePinPaymentsPaymentLinkAsync(Currencies.AUD, registrationTypeToPurchase);
            }
        }

        /// <summary>
        /// Picks the cached USD cost by tier. Any other type, such as the discounted key types,
        /// gives 0; the purchase commands pass the four base types.
        /// </summary>
        double GetPurchaseLinkAmount(RegistrationKeyTypes registrationTypeToPurchase)
        {
            double amount = 0;
            if (registrationTypeToPurchase == RegistrationKeyTypes.Individual)
            {
                amount = IndividualPurchaseCost;
            }
            else if (registrationTypeToPurchase == RegistrationKeyTypes.CongregationBronze)
            {
                amount = CongregationBronzePurchaseCost;
            }
            else if (registrationTypeToPurchase == RegistrationKeyTypes.CongregationSilver)
            {
                amount = CongregationSilverPurchaseCost;
            }
            else if (registrationTypeToPurchase == RegistrationKeyTypes.CongregationGold)
            {
                amount = CongregationGoldPurchaseCost;
            }

            return amount;
        }

        /// <summary>
        /// Builds the order text in this order: an optional product header; the tier, or the
        /// upgrade path from the current key; a two-year tag; a discount tag; the new expiry in
        /// year-month-day form; and optionally the country. Example: a Bronze key buying two years
        /// of Silver without the discount reads "Upgrade Congregation Bronze to Silver (2 Years)"
        /// followed by the bracketed date.
        /// </summary>
        string GetPurchaseLinkDescription(RegistrationKeyTypes registrationTypeToPurchase, bool includeHeader, bool includeCountry)
        {
            var description = "";
            if (includeHeader) { description += "New World Scheduler - "; }

            if (registrationTypeToPurchase == RegistrationKeyTypes.Individual)
            {
                description += "Individual";
            }
            else if (registrationTypeToPurchase == RegistrationKeyTypes.CongregationBronze)
            {
                // The label depends on the key held now: either Individual type reads as an
                // upgrade, anything else as a plain Bronze purchase.
                if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                {
                    description += "Upgrade Individual to Congregation Bronze";
                }
                else
                {
                    description += "Congregation Bronze";
                }
            }
            else if (registrationTypeToPurchase == RegistrationKeyTypes.CongregationSilver)
            {
                if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                {
                    description += "Upgrade Individual to Congregation Silver";
                }
                else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
                {
                    description += "Upgrade Congregation Bronze to Silver";
                }
                else
                {
                    description += "Congregation Silver";
                }

                // The two-year tag is left off under the discount, even when index 1 is selected.
                if (!LimitedFinancialMeansEnabled && SelectedSilverYearIndex == 1)
                {
                    description += " (2 Years)";
                }
            }
            else if (registrationTypeToPurchase == RegistrationKeyTypes.CongregationGold)
            {
                if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.Individual ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                {
                    description += "Upgrade Individual to Congregation Gold";
                }
                else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronze ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
                {
                    description += "Upgrade Congregation Bronze to Gold";
                }
                else if (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilver ||
                    JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
                {
                    description += "Upgrade Congregation Silver to Gold";
                }
                else
                {
                    description += "Congregation Gold";
                }

                if (!LimitedFinancialMeansEnabled && SelectedGoldYearIndex == 1)
                {
                    description += " (2 Years)";
                }
            }

            // The discount tag applies to every tier, Individual included.
            if (LimitedFinancialMeansEnabled)
            {
                description += " (Limited Financial Means)";
            }

            // Reads NewExpiryDate as last set. The Silver and Gold commands update it from the
            // chosen year before the link is built.
            description += " (" + NewExpiryDate.ToString("yyyy-MM-dd") + ")";

            if (includeCountry)
            {
                description += " " + JWSchedulerDataObject.GetCongregationCountryEnglish;
            }

            return description;
        }

        /// <summary>
        /// Recomputes the USD price for the selected tier, without using the cache, and adds the
        /// tip in dollars without rounding. Example: 40 with a 20% tip gives 48, and with an Other
        /// tip of 5 gives 45. Any purchase type not matched falls through to the Gold price.
        /// </summary>
        void SetConfirmationAmountText()
        {
            double amount;

            if (SelectedPurchaseType == PurchaseTypes.Individual)
            {
                amount = GetIndividualPrice();
            }
            else if (SelectedPurchaseType == PurchaseTypes.CongregationBronze)
            {
                amount = GetCongregationBronzePrice();
            }
            else if (SelectedPurchaseType == PurchaseTypes.CongregationSilver)
            {
                amount = GetCongregationSilverPrice();
            }
            else
            {
                amount = GetCongregationGoldPrice();
            }

            // Percentage tips here are in dollars, taken from the USD price.
            if (SelectedTipType == TipTypes.Percent10)
            {
                amount = amount + (amount * 0.1);
            }
            else if (SelectedTipType == TipTypes.Percent20)
            {
                amount = amount + (amount * 0.2);
            }
            else if (SelectedTipType == TipTypes.Other)
            {
                if (TipOtherAmount.HasValue)
                {
                    amount = amount + Convert.ToDouble(TipOtherAmount);
                }
            }


            // Default double formatting, so 44.5 shows as "$44.5 USD".
            ConfirmationAmountText = "$" + amount.ToString() + " USD";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Derives both discount flags from the congregation country, then refreshes all payment
        /// data. A blank code leaves both false. A code outside Category1 marks that the user might
        /// qualify, and a Category4 code turns the discount on without the qualification dialog.
        /// This public call is what first fills the prices and texts.
        /// </summary>
        public void SetLimitedFinancialMeans()
        {
            // Both flags are reset first, so a previous country's result never carries over.
            MightQualifyForLimitedFinancialMeans = false;
            LimitedFinancialMeansEnabled = false;

            if (String.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.CountryCode) == false)
            {
                if (PricingCategory.Category1.Contains(JWSchedulerDataObject.Congregation.CountryCode) == false)
                {
                    MightQualifyForLimitedFinancialMeans = true;
                }

                if (PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode))
                {
                    LimitedFinancialMeansEnabled = true;
                }
            }

            UpdatePaymentData();
        }

        #endregion

        #region RefreshRegistrationKeyCommand

        /// <summary>
        /// A new RelayCommand is built on each read. Its CanExecute refuses while IsRefreshing is
        /// true.
        /// </summary>
        public ICommand RefreshRegisterationKey
        {
            get { return new RelayCommand(RefreshRegisterationKeyExecute, CanRefreshRegisterationKeyExecute); }
        }

        bool CanRefreshRegisterationKeyExecute()
        {
            return IsRefreshing != true;
        }

        /// <summary>
        /// Async void because it runs as a command handler. The busy flag clears before any dialog
        /// opens. If the server was not reached, a modal connection-problem dialog opens with this
        /// view model as its DataContext, which gives it the Reconnect and connection-test
        /// commands.
        /// </summary>
        async void RefreshRegisterationKeyExecute()
        {
            IsRefreshing = true;
            var results = await JWSchedulerDataObject.RefreshRegistrationKeyAsync();
            var didRefreshServer = results.Item1;
            RefreshErrorMessage = results.Item2;
            // The key may have changed, so tiers, texts and prices are rebuilt before the busy
            // flag drops.
            UpdatePaymentData();
            IsRefreshing = false;

            if (didRefreshServer == false)
            {
                // Dispatcher.Invoke runs the dialog on the UI thread; ShowDialog blocks until the
                // dialog closes.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Views.OtherViews.InternetConnectionProblemView internetConnectionProblemView = new Views.OtherViews.InternetConnectionProblemView()
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this,
                    };
                    internetConnectionProblemView.ShowDialog();
                }));
            }
        }

        #endregion

        #region Reconnect

        public ICommand Reconnect
        {
            get { return new RelayCommand(ReconnectExecute); }
        }

        /// <summary>
        /// Keeps the busy state for at least a second, then reloads the license server connection.
        /// </summary>
        async void ReconnectExecute()
        {
            IsRefreshing = true;
            await Task.Delay(1000);
            await JWSchedulerDataObject.LoadLicenseServerConnectionAsync();
            IsRefreshing = false;
        }

        #endregion

        #region OpenLimitedFinancialMeansCommand

        public ICommand OpenLimitedFinancialMeans
        {
            get { return new RelayCommand(OpenLimitedFinancialMeansExecute); }
        }

        /// <summary>
        /// Clears both confirmations, so the qualification dialog always starts unchecked and
        /// CanEnableLimitedFinancialMeans starts false.
        /// </summary>
        void OpenLimitedFinancialMeansExecute()
        {
            ConfirmCountry = false;
            ConfirmQualifyForLimitedFinancialMeans = false;

            // The dialog opens only while the discount is on; otherwise only the refresh below
            // runs.
            if (LimitedFinancialMeansEnabled)
            {
                Views.MeViews.RegistrationLimitedFinancialMeansView registrationLimitedFinancialMeansView = new Views.MeViews.RegistrationLimitedFinancialMeansView()
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this,
                };
                var result = registrationLimitedFinancialMeansView.ShowDialog();
                // Only an explicit true result keeps the discount; false, or a window closed
                // without a result, clears it.
                if (result == true)
                {
                    LimitedFinancialMeansEnabled = true;
                }
                else
                {
                    LimitedFinancialMeansEnabled = false;
                }
            }


            // Runs whether or not the dialog appeared, so prices and texts always match the flag.
            UpdatePaymentData();
        }

        #endregion

        #region DisableLimitedFinancialMeansCommand

        public ICommand DisableLimitedFinancialMeans
        {
            get { return new RelayCommand(DisableLimitedFinancialMeansExecute); }
        }

        /// <summary>
        /// Turns the discount off and rebuilds prices and texts without the discount.
        /// </summary>
        void DisableLimitedFinancialMeansExecute()
        {
            LimitedFinancialMeansEnabled = false;
            UpdatePaymentData();
        }

        #endregion

        #region OpenRegistrationTypes

        public ICommand OpenRegistrationTypes
        {
            get
            {
                return new RelayCommand(OpenRegistrationTypesExecute);
            }
        }

        /// <summary>
        /// Opens the registration features dialog on the UI thread with this view model as its
        /// data.
        /// </summary>
        void OpenRegistrationTypesExecute()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Views.MeViews.RegistrationFeaturesView registrationFeaturesView = new Views.MeViews.RegistrationFeaturesView()
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this,
                };

                registrationFeaturesView.ShowDialog();
            }));
        }

        #endregion

        #region IndividualPurchaseCommand

        public ICommand IndividualPurchase
        {
            get { return new RelayCommand(IndividualPurchaseExecute, CanIndividualPurchaseExecute); }
        }

        bool CanIndividualPurchaseExecute()
        {
            // A Sample congregation can never buy, whatever the key allows.
            return CanPurchaseIndividual && JWSchedulerDataObject.Congregation.Sample == false;
        }

        /// <summary>
        /// The fields are set before the view opens because the confirm view reads them.
        /// SetConfirmationAmountText then replaces the cost label just assigned with the tip-aware
        /// total.
        /// </summary>
        void IndividualPurchaseExecute()
        {
            SelectedPurchaseType = PurchaseTypes.Individual;
            ConfirmationType = JWSchedulerDataObject.ProgramUI.Individual;
            ConfirmationDescription = IndividualPurchaseDescription;
            // An Individual license is tied to the user's email; the congregation tiers use the
            // congregation ID instead.
            ConfirmationLicensedTo = JWSchedulerDataObject.Settings.Email;
            ConfirmationAmountText = IndividualPurchaseCostText;
            SetConfirmationAmountText();
            ShowRegistrationPurchaseConfirmView(RegistrationKeyTypes.Individual);
        }

        #endregion

        #region CongregationBronzePurchaseCommand

        public ICommand CongregationBronzePurchase
        {
            get { return new RelayCommand(CongregationBronzePurchaseExecute, CanCongregationBronzePurchaseExecute); }
        }

        bool CanCongregationBronzePurchaseExecute()
        {
            return CanPurchaseCongregationBronze && JWSchedulerDataObject.Congregation.Sample == false;
        }

        void CongregationBronzePurchaseExecute()
        {
            SelectedPurchaseType = PurchaseTypes.CongregationBronze;
            ConfirmationType = JWSchedulerDataObject.ProgramUI.CongregationBronze;
            ConfirmationDescription = CongregationBronzePurchaseDescription;
            // Congregation tiers are licensed to the congregation ID.
            ConfirmationLicensedTo = JWSchedulerDataObject.Congregation.ID;
            SetConfirmationAmountText();
            ShowRegistrationPurchaseConfirmView(RegistrationKeyTypes.CongregationBronze);
        }

        #endregion

        #region CongregationSilverPurchaseCommand

        public ICommand CongregationSilverPurchase
        {
            get { return new RelayCommand(CongregationSilverPurchaseExecute, CanCongregationSilverPurchaseExecute); }
        }

        bool CanCongregationSilverPurchaseExecute()
        {
            return CanPurchaseCongregationSilver && JWSchedulerDataObject.Congregation.Sample == false;
        }

        void CongregationSilverPurchaseExecute()
        {
            SelectedPurchaseType = PurchaseTypes.CongregationSilver;
            ConfirmationType = JWSchedulerDataObject.ProgramUI.CongregationSilver;
            ConfirmationDescription = CongregationSilverPurchaseDescription;

            // Except under the Category4 discount, the chosen YearsList date is appended and
            // becomes NewExpiryDate, which the order description prints. ElementAtOrDefault
            // returns DateTime's default value instead of throwing when the index is past the end.
            if (LimitedFinancialMeansEnabled == false || PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode) == false)
            {
                // An empty list, as outside the renewal window, means no year choice applies, and
                // the description and date set earlier stay.
                if (YearsList.Count > 0)
                {
                    ConfirmationDescription += " " + YearsList.ElementAtOrDefault(SelectedSilverYearIndex).ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    NewExpiryDate = YearsList.ElementAtOrDefault(SelectedSilverYearIndex);
                }
            }

            ConfirmationLicensedTo = JWSchedulerDataObject.Congregation.ID;
            SetConfirmationAmountText();
            ShowRegistrationPurchaseConfirmView(RegistrationKeyTypes.CongregationSilver);
        }

        #endregion

        #region CongregationGoldPurchaseCommand

        public ICommand CongregationGoldPurchase
        {
            get { return new RelayCommand(CongregationGoldPurchaseExecute, CanCongregationGoldPurchaseExecute); }
        }

        bool CanCongregationGoldPurchaseExecute()
        {
            return CanPurchaseCongregationGold && JWSchedulerDataObject.Congregation.Sample == false;
        }

        void CongregationGoldPurchaseExecute()
        {
            SelectedPurchaseType = PurchaseTypes.CongregationGold;
            ConfirmationType = JWSchedulerDataObject.ProgramUI.CongregationGold;
            ConfirmationDescription = CongregationGoldPurchaseDescription;

            // Same year handling as Silver, using the Gold index.
            if (LimitedFinancialMeansEnabled == false || PricingCategory.Category4.Contains(JWSchedulerDataObject.Congregation.CountryCode) == false)
            {
                if (YearsList.Count > 0)
                {
                    ConfirmationDescription += " " + YearsList.ElementAtOrDefault(SelectedGoldYearIndex).ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    NewExpiryDate = YearsList.ElementAtOrDefault(SelectedGoldYearIndex);
                }
            }

            ConfirmationLicensedTo = JWSchedulerDataObject.Congregation.ID;
            SetConfirmationAmountText();
            ShowRegistrationPurchaseConfirmView(RegistrationKeyTypes.CongregationGold);
        }

        #endregion

        #region ShowRegistrationPurchaseConfirmView

        /// <summary>
        /// Opens the modal confirm view. On a true result it builds the payment link and opens it.
        /// Opening tries the shell's default handler first, then explorer.exe, and if both fail
        /// shows an error dialog with steps for choosing a default browser.
        /// </summary>
        async Task ShowRegistrationPurchaseConfirmView(RegistrationKeyTypes registrationKeyType)
        {
            // Reset so the policies must be accepted again for each purchase.
            PurchaseConfirmationAgreePolicies = false;
            Views.MeViews.RegistrationPurchaseConfirmView registrationPurchaseConfirmView = new Views.MeViews.RegistrationPurchaseConfirmView()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this,
            };
            // Blocks until the view closes; only an explicit true result continues to payment.
            bool? results = registrationPurchaseConfirmView.ShowDialog();
            if (results == true)
            {
                // Busy while the link is built, which may include the exchange-rate lookup and the
                // order request.
                IsRefreshing = true;
                string paymentLink = await GetPaymentLinkAsync(registrationKeyType);
                IsRefreshing = false;

                try
                {
                    // UseShellExecute hands the URL to the system's default handler.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(paymentLink) { UseShellExecute = true });
                }
                catch (Exception)
                {
                    try
                    {
                        // Second attempt: the URL is passed to explorer.exe.
                        System.Diagnostics.Process.Start("explorer.exe", paymentLink);
                    }
                    catch (Exception)
                    {
                        // Both attempts failed, so the user sees how to set a default web browser.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            Views.OtherViews.CustomErrorMediumView customErrorMediumView = new Views.OtherViews.CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenLink,
                            @"1) Click Start > Settings > Apps > Default apps" + Environment.NewLine +
                            @"2) Under Web browser, change to Google Chrome or Microsoft Edge")
                            {
                                Owner = System.Windows.Application.Current.MainWindow,
                                DataContext = this,
                            };
                            customErrorMediumView.ShowDialog();
                        }));
                    }
                }
            }
        }

        #endregion

        #region ShowRefundPolicyCommand

        public ICommand ShowRefundPolicy
        {
            get { return new RelayCommand(ShowRefundPolicyExecute); }
        }

        /// <summary>
        /// Opens the refund policy document with the same three-step fallback as the payment link.
        /// </summary>
        void ShowRefundPolicyExecute()
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ProgramConstants.REFUND_POLICY_FILENAME) { UseShellExecute = true });
            }
            catch (Exception)
            {
                try
                {
                    System.Diagnostics.Process.Start("explorer.exe", ProgramConstants.REFUND_POLICY_FILENAME);
                }
                catch (Exception)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Views.OtherViews.CustomErrorMediumView customErrorMediumView = new Views.OtherViews.CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenLink,
                        @"1) Click Start > Settings > Apps > Default apps" + Environment.NewLine +
                        @"2) Under Web browser, change to Google Chrome or Microsoft Edge")
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this,
                        };
                        customErrorMediumView.ShowDialog();
                    }));
                }
            }
        }

        #endregion

        #region ShowLicenseAgreement

        public ICommand ShowLicenseAgreement
        {
            get { return new RelayCommand(ShowLicenseAgreementExecute); }
        }

        /// <summary>
        /// License agreement, opened with the same fallback chain.
        /// </summary>
        void ShowLicenseAgreementExecute()
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ProgramConstants.LICENSE_AGREEMENT_FILENAME) { UseShellExecute = true });
            }
            catch (Exception)
            {
                try
                {
                    System.Diagnostics.Process.Start("explorer.exe", ProgramConstants.LICENSE_AGREEMENT_FILENAME);
                }
                catch (Exception)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Views.OtherViews.CustomErrorMediumView customErrorMediumView = new Views.OtherViews.CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenLink,
                        @"1) Click Start > Settings > Apps > Default apps" + Environment.NewLine +
                        @"2) Under Web browser, change to Google Chrome or Microsoft Edge")
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this,
                        };
                        customErrorMediumView.ShowDialog();
                    }));
                }
            }
        }

        #endregion

        #region ShowPrivacyPolicy

        public ICommand ShowPrivacyPolicy
        {
            get { return new RelayCommand(ShowPrivacyPolicyExecute); }
        }

        /// <summary>
        /// Privacy policy, opened with the same fallback chain.
        /// </summary>
        void ShowPrivacyPolicyExecute()
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ProgramConstants.PRIVACY_POLICY_FILENAME) { UseShellExecute = true });
            }
            catch (Exception)
            {
                try
                {
                    System.Diagnostics.Process.Start("explorer.exe", ProgramConstants.PRIVACY_POLICY_FILENAME);
                }
                catch (Exception)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Views.OtherViews.CustomErrorMediumView customErrorMediumView = new Views.OtherViews.CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenLink,
                        @"1) Click Start > Settings > Apps > Default apps" + Environment.NewLine +
                        @"2) Under Web browser, change to Google Chrome or Microsoft Edge")
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this,
                        };
                        customErrorMediumView.ShowDialog();
                    }));
                }
            }
        }

        #endregion

        #region GetUSDtoCurrencyExchangeRate

        /// <summary>
        /// Returns how many units of the currency one US dollar buys. USD returns 1 without a
        /// request. For AUD, GBP, EUR and CAD a live rate is fetched in one call and accepted only
        /// within 15% of the built-in default. Outside that band, or on any exception, the default
        /// is returned. Example: a default of 1.50 accepts 1.275 to 1.725, so a fetched 1.80 yields
        /// 1.50.
        /// </summary>
        async Task<double> GetUSDtoCurrencyExchangeRateAsync(Currencies currency)
        {
            // Stays 0.0 for a currency that has no built-in default.
            double defaultExchangeRate = 0.0;

            if (currency == Currencies.USD)
            {
                return 1;
            }

            if (currency == Currencies.AUD)
            {
                defaultExchangeRate = ProgramConstants.USD_TO_AUD_RATE;
            }

            if (currency == Currencies.GBP)
            {
                defaultExchangeRate = ProgramConstants.USD_TO_GBP_RATE;
            }

            if (currency == Currencies.EUR)
            {
                defaultExchangeRate = ProgramConstants.USD_TO_EUR_RATE;
            }

            if (currency == Currencies.CAD)
            {
                defaultExchangeRate = ProgramConstants.USD_TO_CAD_RATE;
            }

            string freeCurrencyApikey = JWSchedulerDataObject.Config.FREE_CURRENCY_API1;
            // Random.Next(2) returns 0 or 1, so each of the two configured keys is used for about
            // half of the requests.
            if (JWSchedulerDataObject.Random.Next(2) == 0)
            {
                freeCurrencyApikey = JWSchedulerDataObject.Config.FREE_CURRENCY_API2;
            }

            try
            {
                // One request returns all four rates; only the one asked for is used.
                string endpoint = "https://api.freecurrencyapi.com/v1/latest?apikey=" + freeCurrencyApikey + "&currencies=AUD,GBP,EUR,CAD";
                WebClient client = new WebClient() { Encoding = Encoding.UTF8 };
                var jsonString = await client.DownloadStringTaskAsync(endpoint);

                // Parsed as dynamic JSON. A missing field or an unexpected shape throws, and the
                // catch below returns the default.
                dynamic dynamicData = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonString);

                double exchangeRate = 0;

                if (currency == Currencies.AUD)
                {
                    exchangeRate = (double)(dynamicData["data"]["AUD"]);

                    if (exchangeRate > defaultExchangeRate * 1.15 || exchangeRate < defaultExchangeRate * 0.85)
                    {
                        return defaultExchangeRate;
                    }
                    else
                    {
                        return exchangeRate;
                    }
                }
                else if (currency == Currencies.GBP)
                {
                    exchangeRate = (double)(dynamicData["data"]["GBP"]);

                    if (exchangeRate > defaultExchangeRate * 1.15 || exchangeRate < defaultExchangeRate * 0.85)
                    {
                        return defaultExchangeRate;
                    }
                    else
                    {
                        return exchangeRate;
                    }
                }
                else if (currency == Currencies.EUR)
                {
                    exchangeRate = (double)(dynamicData["data"]["EUR"]);

                    if (exchangeRate > defaultExchangeRate * 1.15 || exchangeRate < defaultExchangeRate * 0.85)
                    {
                        return defaultExchangeRate;
                    }
                    else
                    {
                        return exchangeRate;
                    }
                }
                else if (currency == Currencies.CAD)
                {
                    exchangeRate = (double)(dynamicData["data"]["CAD"]);

                    if (exchangeRate > defaultExchangeRate * 1.15 || exchangeRate < defaultExchangeRate * 0.85)
                    {
                        return defaultExchangeRate;
                    }
                    else
                    {
                        return exchangeRate;
                    }
                }

                // Reached only for a currency with no branch above.
                return defaultExchangeRate;
            }
            catch (Exception)
            {
                return defaultExchangeRate;
            }
        }

        #endregion

        #region Test Internet Connection

        /// <summary>
        /// True for the whole run of TestInternetConnectionExecute.
        /// </summary>
        public bool Testing
        {
            get => _testing;
            set
            {
                if (_testing != value)
                {
                    _testing = value;
                    RaisePropertyChanged("Testing");
                }
            }
        }

        /// <summary>
        /// Null until its check runs, then true or false; the other nine results follow the same
        /// rule.
        /// </summary>
        public bool? Test1DNS
        {
            get => _test1DNS;
            set
            {
                if (_test1DNS != value)
                {
                    _test1DNS = value;
                    RaisePropertyChanged("Test1DNS");
                }
            }
        }

        public bool? Test2DNS
        {
            get => _test2DNS;
            set
            {
                if (_test2DNS != value)
                {
                    _test2DNS = value;
                    RaisePropertyChanged("Test2DNS");
                }
            }
        }

        public bool? Test3DNS
        {
            get => _test3DNS;
            set
            {
                if (_test3DNS != value)
                {
                    _test3DNS = value;
                    RaisePropertyChanged("Test3DNS");
                }
            }
        }

        public bool? Test4DNS
        {
            get => _test4DNS;
            set
            {
                if (_test4DNS != value)
                {
                    _test4DNS = value;
                    RaisePropertyChanged("Test4DNS");
                }
            }
        }

        public bool? Test5DNS
        {
            get => _test5DNS;
            set
            {
                if (_test5DNS != value)
                {
                    _test5DNS = value;
                    RaisePropertyChanged("Test5DNS");
                }
            }
        }

        public bool? Test1Connect
        {
            get => _test1Connect;
            set
            {
                if (_test1Connect != value)
                {
                    _test1Connect = value;
                    RaisePropertyChanged("Test1Connect");
                }
            }
        }

        public bool? Test2Connect
        {
            get => _test2Connect;
            set
            {
                if (_test2Connect != value)
                {
                    _test2Connect = value;
                    RaisePropertyChanged("Test2Connect");
                }
            }
        }

        public bool? Test3Connect
        {
            get => _test3Connect;
            set
            {
                if (_test3Connect != value)
                {
                    _test3Connect = value;
                    RaisePropertyChanged("Test3Connect");
                }
            }
        }

        public bool? Test4Connect
        {
            get => _test4Connect;
            set
            {
                if (_test4Connect != value)
                {
                    _test4Connect = value;
                    RaisePropertyChanged("Test4Connect");
                }
            }
        }

        public bool? Test5Connect
        {
            get => _test5Connect;
            set
            {
                if (_test5Connect != value)
                {
                    _test5Connect = value;
                    RaisePropertyChanged("Test5Connect");
                }
            }
        }

        public ICommand ShowTestInternetConnection
        {
            get { return new RelayCommand(ShowTestInternetConnectionExecute); }
        }

        /// <summary>
        /// Opens the test dialog with this view model as its data, where TestInternetConnection can
        /// be run.
        /// </summary>
        void ShowTestInternetConnectionExecute()
        {
            Views.OtherViews.TestInternetConnectionView testInternetConnectionView = new Views.OtherViews.TestInternetConnectionView()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this,
            };
            testInternetConnectionView.ShowDialog();
        }

        public ICommand TestInternetConnection
        {
            get { return new RelayCommand(TestInternetConnectionExecute); }
        }

        /// <summary>
        /// Runs five DNS lookups and then five HTTPS requests, one after another, each on a pool
        /// thread. Each check records true on success and false on any exception. All results are
        /// set back to null first, so the view can tell pending checks apart. The first two targets
        /// are well-known public sites, the third is derived from the selected sharing region and
        /// the last two are fixed service hosts.
        /// </summary>
        async void TestInternetConnectionExecute()
        {
            Test1DNS = Test2DNS = Test3DNS = Test4DNS = Test5DNS = Test1Connect = Test2Connect = Test3Connect = Test4Connect = Test5Connect = null;

            Testing = true;

            await Task.Run(() =>
            {
                try
                {
                    // Only name resolution is checked here; no request is sent.
                    var host = System.Net.Dns.GetHostEntry("microsoft.com");
                    Test1DNS = true;
                }
                catch (Exception)
                {
                    Test1DNS = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    var host = System.Net.Dns.GetHostEntry("google.com");
                    Test2DNS = true;
                }
                catch (Exception)
                {
                    Test2DNS = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    // If no region matches the selected ID, FirstOrDefault yields null, and the
                    // resulting exception records false.
                    var host = System.Net.Dns.GetHostEntry((JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion).CloudFunction + ".cloudfunctions.net").TrimStart("https://".ToCharArray()));
                    Test3DNS = true;
                }
                catch (Exception)
                {
                    Test3DNS = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    var host = System.Net.Dns.GetHostEntry("sharing-functions.example");
                    Test4DNS = true;
                }
                catch (Exception)
                {
                    Test4DNS = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    var host = System.Net.Dns.GetHostEntry("license-functions.example");
                    Test5DNS = true;
                }
                catch (Exception)
                {
                    Test5DNS = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    // KeepAlive is off, so each check opens its own connection, and the
                    // three-second timeout limits how long one host can stall the sequence.
                    // GetResponse throws for error status codes, which records false.
                    var request = (HttpWebRequest)HttpWebRequest.Create("https://www.microsoft.com");
                    request.KeepAlive = false;
                    request.Timeout = 3000;

                    using (var response = (HttpWebResponse)request.GetResponse())
                        Test1Connect = true;
                }
                catch (Exception)
                {
                    Test1Connect = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    var request = (HttpWebRequest)HttpWebRequest.Create("https://www.google.com");
                    request.KeepAlive = false;
                    request.Timeout = 3000;

                    using (var response = (HttpWebResponse)request.GetResponse())
                        Test2Connect = true;
                }
                catch (Exception)
                {
                    Test2Connect = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    var request = (HttpWebRequest)HttpWebRequest.Create(JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion).CloudFunction + ".cloudfunctions.net");
                    request.KeepAlive = false;
                    request.Timeout = 3000;

                    using (var response = (HttpWebResponse)request.GetResponse())
                        Test3Connect = true;
                }
                catch (Exception)
                {
                    Test3Connect = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    var request = (HttpWebRequest)HttpWebRequest.Create("https://sharing-functions.example");
                    request.KeepAlive = false;
                    request.Timeout = 3000;

                    using (var response = (HttpWebResponse)request.GetResponse())
                        Test4Connect = true;
                }
                catch (Exception)
                {
                    Test4Connect = false;
                }
            });

            await Task.Run(() =>
            {
                try
                {
                    var request = (HttpWebRequest)HttpWebRequest.Create("https://license-functions.example");
                    request.KeepAlive = false;
                    request.Timeout = 3000;

                    using (var response = (HttpWebResponse)request.GetResponse())
                        Test5Connect = true;
                }
                catch (Exception)
                {
                    Test5Connect = false;
                }
            });

            // Cleared once all ten checks finish, whatever their outcome, since each check catches
            // its own exceptions.
            Testing = false;
        }

        #endregion
    }
}
