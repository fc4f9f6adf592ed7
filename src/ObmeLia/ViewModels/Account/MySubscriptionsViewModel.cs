/*
 * Shows the user's current subscriptions and lets them pay, cancel, restore, read details or go to
 * the shop tab. GetAvailableSubscriptions is the single loader: it asks the subscription manager
 * for shop subscriptions, drops the inactive ones, copies period and cancellation data from each
 * subscription's first plan, then sets State and Subscriptions. It runs on Init, on resume, when
 * the page appears with IsNewSubscriptionMade set, and after a successful cancel or restore.
 * Navigation hooks record this page's name in SettingsService for user-action logging.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.API;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Account;

[TabParent(TabItemEnum.Account)]
public partial class MySubscriptionsViewModel : BaseViewModel, IInitializable, IApplicationLifecycleAware, IPageLifecycleAware, INavigatedAware
{

    #region Props

    private readonly IApiService _apiService;

    [ObservableProperty] private string _popupTitle;
    private readonly ISubscriptionManager _subscriptionManager;

    /// <summary>
    /// Starts as Loading and is replaced by Subscriptions or NoAnySubscriptions only after a load
    /// succeeds.
    /// </summary>
    [ObservableProperty] 
    private ShopSubscriptionsState _state = ShopSubscriptionsState.Loading;
        
    [ObservableProperty] 
    private ObservableCollection<SubscriptionModel> _subscriptions;
    public PopupHelper CustomPopupHelper { get; }
        
        
    #endregion
    
    public MySubscriptionsViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService)
    {
        _apiService = apiService;
        IsLoading = true;
        // The subscription manager comes from the IoC container, while the API service comes
        // through the constructor.
        _subscriptionManager = IoCProvider.Resolve<ISubscriptionManager>();
        CustomPopupHelper = new PopupHelper();
    }

    #region Init

    /// <summary>
    /// The navigation parameters are not read; the first load happens here.
    /// </summary>
    public async void Init(IDictionary<string, object> navigationParameters)
    {
        await GetAvailableSubscriptions();

    }

    #endregion

    #region OnSleep

    public void OnSleep()
    {

    }

    #endregion

    #region OnResume

    public async void OnResume()
    {
        // The data manager and allowed routines are refreshed first, and then the list is
        // reloaded.
        await DataManager.InitializeAsync();
        await _apiService.GetUserAllowedRoutinesAsync();

        await GetAvailableSubscriptions();
    }

    #endregion

    #region GetAvailableSubscriptions

    public async Task GetAvailableSubscriptions()
    {
        try
        {
            var availableProducts = await _subscriptionManager.GetShopSubscriptionsAsync(true);
            // Keeps every subscription whose state is anything but Inactive, so Pending ones stay
            // as well as Active ones.
            var mySubs = availableProducts.Where(i => i.SubState != SubStateEnum.Inactive).ToList();


            foreach (var subscription in mySubs)
            {
                // Button text is recomputed for every listed state except Active, which includes
                // Pending.
                if (subscription.SubState != SubStateEnum.Active)
                {
                    subscription.UpdateButtonText();
                }

                // The null-conditional Any() equals true only when Plans is non-null and
                // non-empty.
                if ((subscription.SubState == SubStateEnum.Active || subscription.SubState == SubStateEnum.Pending) 
                    && subscription.Plans?.Any() == true)
                {
                    var firstPlan = subscription.Plans.FirstOrDefault();
                    if (firstPlan?.StripeSubDetails != null)
                    {
                        subscription.ActiveTill = firstPlan.StripeSubDetails.CurrentPeriodEnd;
                    
                        // If CancelAt is null, ScheduledToCancel and IsCanceling keep whatever
                        // values the model already had.
                        if (firstPlan.StripeSubDetails.CancelAt.HasValue)
                        {
                            subscription.ScheduledToCancel = firstPlan.StripeSubDetails.CancelAt.Value;
                            // Only a positive CancelAt marks the subscription as canceling; for
                            // example, CancelAt 0 sets ScheduledToCancel to 0 and IsCanceling to
                            // false.
                            subscription.IsCanceling = subscription.ScheduledToCancel > 0;
                        }
                    }
                    
                    var selectedItems = subscription.Plans.Where(i => i.IsSelected).ToList();
                    // Replaces the model's plan list with only the selected plans, so the list can
                    // end up empty. This runs after the first plan has been read.
                    subscription.Plans = selectedItems;
                }
            }


            State = mySubs.Any() ? ShopSubscriptionsState.Subscriptions : ShopSubscriptionsState.NoAnySubscriptions;

            // A new collection is assigned rather than the old one being edited, so the bound
            // property raises its change notification.
            Subscriptions = new ObservableCollection<SubscriptionModel>(mySubs);

            IsLoading = false;
        }
        catch (Exception e)
        {
            // When the load fails, State, Subscriptions and IsLoading keep their previous values.
            await DataManager.HandleGeneralErrorsAsync(e);
            Console.WriteLine("Error in GetInfo: " + e.Message);
        }
    }

    #endregion


    #region Refresh

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    #endregion

    #region Commands

    [RelayCommand]
    private async Task PaySubscription(SubscriptionModel model)
    {
        // Opens the InvoiceUrl from the first plan's StripeSubDetails in the browser.
        await BrowserHelper.OpenUrlAsync(model.Plans.First().StripeSubDetails.InvoiceUrl);
    }

    [RelayCommand]
    private async Task Cancel(SubscriptionModel model)
    {
        var result = await _subscriptionManager.CancelStripeSubscriptionAsync(model.SubscriptionId);
        // The list is reloaded only when the manager reports success; on false, nothing on screen
        // changes.
        if (result)
        {
            await GetAvailableSubscriptions();
        }
    }
    
    [RelayCommand]
    private async Task Restore(SubscriptionModel model)
    {
        var result = await _subscriptionManager.RestoreStripeSubscriptionAsync(model.SubscriptionId);
        if (result)
        {
            await GetAvailableSubscriptions();
        }
    }

    [RelayCommand]
    private async Task ShowFullDescription(SubscriptionModel model)
    {
        // Null, empty or whitespace links are ignored.
        if (!string.IsNullOrWhiteSpace(model.FullDescriptionLink))
        {
            await BrowserHelper.OpenUrlAsync(model.FullDescriptionLink);
        }
    }

    [RelayCommand]
    private async Task BuySubscription()
    {
        // The entry carries the MySubscriptions key with a null value.
        var data = new Dictionary<string, object> { { NavParams.MySubscriptions, null } };
        await SwitchTab(TabItemEnum.Shop, data);
    }

    #endregion

    #region OnAppearing

    public async void OnAppearing()
    {
        // Reloads only while the flag is set. The flag is not cleared here, so each later
        // appearance reloads again.
        if (SettingsService.IsNewSubscriptionMade)
        {
            await GetAvailableSubscriptions();
        }
    }

    #endregion

    #region OnDisappearing

    public void OnDisappearing()
    {
    }

    #endregion

    #region OnFirstAppearing

    public void OnFirstAppearing()
    {
    }

    #endregion

    #region OnNavigatedTo

    public void OnNavigatedTo(IDictionary<string, object>? navigationParameters)
    {
        // The page name is stored before LogUserActions is called.
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.MySubscriptionsPage;
        LogManager.LogUserActions();
    }

    #endregion

    #region OnNavigatedFrom

    public void OnNavigatedFrom(IDictionary<string, object>? navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.MySubscriptionsPage;
    }

    #endregion

    #region OnNavigatingFrom

    public void OnNavigatingFrom(IDictionary<string, object>? navigationParameters)
    {
    }

    #endregion
}
