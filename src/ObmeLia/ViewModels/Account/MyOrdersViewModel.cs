/*
 * Backs the Account tab's orders screen, and loads its data each time the page appears rather than
 * in Init. OnAppearing resets IsLoading and DataState to loading, waits one second, then calls
 * SetDataAsync. SetDataAsync fetches the user's orders through the shop manager and splits them
 * into active and history lists, each sorted newest first. DataState ends as Idle when either list
 * has items, and as Empty otherwise, including when the fetch failed. Commands open an order's
 * detail page by id or switch to the Shop tab.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mvvm.Nucleus.Maui;
using ObmeLia.Core;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using ObmeLia.Views.Account;
using ObmeLia.Constants;

namespace ObmeLia.ViewModels.Account;

[TabParent(Enums.TabItemEnum.Account)]
public partial class MyOrdersViewModel : BaseViewModel, IInitializable, INavigatedAware, IPageLifecycleAware
{
    #region -- Private fields --

    private readonly IShopManager _shopManager;
    private readonly IStorageManager _storageManager;

    #endregion

    #region -- Bindable properties --

    /// <summary>
    /// This starts as Loading, so the page shows its loading state until the first fetch completes.
    /// </summary>
    [ObservableProperty] private DataState _dataState = DataState.Loading;

    [ObservableProperty] private ObservableCollection<ServerOrder> _activeOrders;
    [ObservableProperty] private ObservableCollection<ServerOrder> _historyOrders;

    #endregion

    #region -- Constructor --

    public MyOrdersViewModel(INavigationService navigationService) : base(navigationService)
    {
        IsLoading = true;

        _shopManager = IoCProvider.Resolve<IShopManager>();
        _storageManager = IoCProvider.Resolve<IStorageManager>();
    }

    #endregion

    #region -- Public helpers --

    public async void Init(IDictionary<string, object> navigationParameters)
    {
    }

    public async void OnAppearing()
    {
        IsLoading = true;
        DataState = DataState.Loading;

        await Task.Delay(1000);

        await SetDataAsync();
    }
    public void OnDisappearing()
    {
    }

    public void OnFirstAppearing()
    {
    }

    #endregion

    #region -- Private Helpers --

    private async Task SetDataAsync()
    {
        List<ServerOrder> orders = null;
        try
        {
            // The inner catch passes any fetch error to the shared error handler and leaves orders
            // null. The finally clears IsLoading even if the handler itself throws.
            try
            {
                orders = await _shopManager.GetMyOrders();
            }
            catch (Exception ex)
            {
                await DataManager.HandleGeneralErrorsAsync(ex);
            }
        }
        finally
        {
            IsLoading = false;
        }

        if (orders is not null)
        {
            // Orders whose Status is neither Completed nor Canceled count as active. The history
            // filter is the exact complement, so each order appears in exactly one list. For
            // example, statuses Completed, Canceled and any other status give one active order and
            // two history orders.
            ActiveOrders = new(orders
                                        .Where(o => o.Status != (int)OrderStatus.Completed && o.Status != (int)OrderStatus.Canceled)
                                        .OrderByDescending(o => o.CreatedAt));

            HistoryOrders = new(orders
                                        .Where(o => o.Status == (int)OrderStatus.Completed || o.Status == (int)OrderStatus.Canceled)
                                        .OrderByDescending(o => o.CreatedAt));

            DataState = ActiveOrders.Any() || HistoryOrders.Any() ? DataState.Idle : DataState.Empty;
        }
        else
        {
            DataState = DataState.Empty;
        }
    }

    #endregion

    #region -- Public Methods --

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    [RelayCommand]
    private async Task OpenOrderDetails(ServerOrder model)
    {
        // Only the order's Id is passed under the ServerOrder key, so the details page receives an
        // id rather than the model.
        var dictionary = new Dictionary<string, object>()
        {
           { NavParams.ServerOrder, model.Id }
        };

        await NavigationService.NavigateAsync<OrderDetailsPage>(dictionary, true);
    }

    [RelayCommand]
    private async Task OpenShop()
    {
        // The MyOrders key is sent with a null value, so the Shop tab receives only the key.
        var dictionary = new Dictionary<string, object>()
        {
           { NavParams.MyOrders, null }
        };

        await SwitchTab(TabItemEnum.Shop, dictionary);
    }

    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.MyOrdersPage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.MyOrdersPage;
    }


    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }


    #endregion
}
