/*
 * Backs a part-number search page: a copy of the data manager's part numbers is filtered by the
 * typed text after a debounce, ranked, and shown in pages of 50 through an observable collection.
 * SortPartsAsync moves SearchState to "Searching" and then to "Init", "NoItems" or "HasItems".
 * LoadMoreParts appends the next page, using _currentIndex as its position in
 * _filteredPartNumbers. Commands open routines for a part, after an internet check and a balance
 * lookup, or open its PDF manual. Popup events are subscribed on appearing and removed on
 * disappearing, and the connection-lost popup returns to the Drives tab.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;
using Mvvm.Nucleus.Maui;
using ObmeLia.Core;
using ObmeLia.Helpers;
using ObmeLia.ViewModels.Base;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Services.PhoneAction;
using ObmeLia.Constants;
using ObmeLia.API;

namespace ObmeLia.ViewModels.Drives;

[TabParent(ObmeLia.Enums.TabItemEnum.Drives)]
public partial class SearchPartNumberViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
{
	private readonly IShopManager _shopManager;
	private readonly IDataManager _dataManager;
	private readonly IApiService _apiService;

	/// <summary>
	/// Replaced on every SortPartsAsync call, and the previous source is cancelled, so only the
	/// latest search survives its delay.
	/// </summary>
	private CancellationTokenSource _searchCts;

	[ObservableProperty]
	private string searchState = "Init";

	public PopupHelper ConnectionLostNegPopupHelper { get; set; }

	[ObservableProperty]
	private string searchText;

	[ObservableProperty]
	private ObservableCollection<PartServerNumber> partNumbers;

	[ObservableProperty]
	private bool isLoadingMore = false;

	/// <summary>
	/// Copied into a new list at construction, so items later added to or removed from the data
	/// manager are not seen here.
	/// </summary>
	private readonly List<PartServerNumber> _allPartNumbers;
	private List<PartServerNumber> _filteredPartNumbers;

	/// <summary>
	/// Number of filtered items already appended to PartNumbers; the next page starts at this
	/// index.
	/// </summary>
	private int _currentIndex = 0;
	private const int PageSize = 50;

	public SearchPartNumberViewModel(INavigationService navigationService) : base(navigationService)
	{
		_shopManager = IoCProvider.Resolve<IShopManager>();
		_dataManager = IoCProvider.Resolve<IDataManager>();
		_apiService = IoCProvider.Resolve<IApiService>();
		_allPartNumbers = _dataManager.PartNumbers.PartNumbers.ToList();
		_filteredPartNumbers = new List<PartServerNumber>();
		PartNumbers = [];
		ConnectionLostNegPopupHelper = new();
	}

	public void Init(IDictionary<string, object> navigationParameters)
	{
	}

	public void Refresh(IDictionary<string, object> navigationParameters)
	{
	}

	public async Task SortPartsAsync()
	{
		SearchState = "Searching";

		// Cancelling the pending call makes its Task.Delay throw, so rapid typing runs only the
		// last search.
		_searchCts?.Cancel();
		_searchCts = new CancellationTokenSource();
		var token = _searchCts.Token;

		try
		{
			await Task.Delay(500, token);
		}
		catch (TaskCanceledException)
		{
			return;
		}

		// Checked again because cancellation may arrive after the delay completes without
		// throwing.
		if (token.IsCancellationRequested)
			return;

		if (string.IsNullOrWhiteSpace(SearchText))
		{
			SearchState = "Init";
			PartNumbers.Clear();
			_filteredPartNumbers.Clear();
			_currentIndex = 0;
			return;
		}

		// Prefix matches come first, then shorter numbers, then alphabetical order. Searching "12"
		// over "912", "1234" and "120" gives "120", "1234", "912".
		_filteredPartNumbers = _allPartNumbers
			.Where(x => x.Number.Contains(SearchText, StringComparison.OrdinalIgnoreCase))
			.OrderByDescending(x => x.Number.StartsWith(SearchText, StringComparison.OrdinalIgnoreCase))
			.ThenBy(x => x.Number.Length)
			.ThenBy(x => x.Number)
			.ToList();

		if (!_filteredPartNumbers.Any())
		{
			SearchState = "NoItems";
			PartNumbers.Clear();
			_currentIndex = 0;
			return;
		}

		// Highlighting and HasManual are set on every match, not only the first page, and each
		// match scans PartModels once.
		foreach (var item in _filteredPartNumbers)
		{
			item.UpdateHighlightProperties(SearchText);

			PartServerModel partModel = _dataManager.PartModels.PartModels.FirstOrDefault(pm => pm.Id == item.PartModelId);
			if (partModel != null)
				item.HasManual = partModel.HasManual;
		}

		_currentIndex = 0;
		PartNumbers.Clear();
		await LoadMoreParts();

		SearchState = "HasItems";
	}

	[RelayCommand]
	private async Task LoadMoreParts()
	{
		// Blocks a second load while one is running and stops once every filtered item has been
		// shown.
		if (IsLoadingMore || _currentIndex >= _filteredPartNumbers.Count)
			return;

		IsLoadingMore = true;

		try
		{
			await Task.Delay(100);

			var nextItems = _filteredPartNumbers
				.Skip(_currentIndex)
				.Take(PageSize)
				.ToList();

			foreach (var item in nextItems)
			{
				PartNumbers.Add(item);
			}

			// With 120 matches, three calls add 50, 50 and 20 items, leaving the index at 120 so
			// later calls return at the guard.
			_currentIndex += nextItems.Count;
		}
		finally
		{
			IsLoadingMore = false;
		}
	}

	[RelayCommand]
	private async Task OpenRoutines(PartServerNumber partNumber)
	{
		bool hasConnection = this.DataManager.IsInternetAvailable();
		// Without a connection this only raises the flag and does not navigate.
		if (!hasConnection)
		{
			IsInternetConnectionOff = true;
			return;
		}

		var partModel = _dataManager.GetPartModelByID(partNumber.PartModelId);
		int balance = await _shopManager.GetMyBalanceAsync();

		// The tuple holds the model name (empty if the model is not found), the part model id and
		// the fetched balance.
		var data = new Dictionary<string, object>
		{
			{NavParams.Routines,  new Tuple<string, string, int>(partModel == null ? string.Empty : partModel.Name, partNumber.PartModelId, balance)}
		};

		SettingsService.Balance = balance;
		await NavigationService.NavigateAsync<Views.Drives.RoutinesPage>(data, true);
	}

	[RelayCommand]
	private async Task ClearSearchingText()
	{
		SearchText = string.Empty;
		PartNumbers.Clear();
	}

	[RelayCommand]
	private async Task ShowManual(object model)
	{
		// If model is neither expected type, id stays empty and is still formatted into the URL.
		string id = string.Empty;

		if (model is PartServerModel partModel)
		{
			id = partModel.Id;
		}
		else if (model is PartServerNumber partNumber)
		{
			id = partNumber.PartModelId;
		}

		string url = string.Format(Constants.Constants.PartModelPDFURL, id);
		var data = new Dictionary<string, object> { { NavParams.PdfView, url } };

		await NavigationService.NavigateAsync<Views.PDFViewPage>(data, true);
	}

	public async void OnAppearing()
	{
		// Both events go to the same handler; they are removed in OnDisappearing so repeated
		// appearances don't stack handlers.
		ConnectionLostNegPopupHelper.PrimaryButtonClicked += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
		ConnectionLostNegPopupHelper.HidePopupRequested += ConnectionLostNegPopupHelper_PrimaryButtonClicked;
		await _apiService.GetUserAllowedRoutinesAsync();
	}

	void IPageLifecycleAware.OnDisappearing()
	{
		ConnectionLostNegPopupHelper.PrimaryButtonClicked -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
		ConnectionLostNegPopupHelper.HidePopupRequested -= ConnectionLostNegPopupHelper_PrimaryButtonClicked;
	}

	void IPageLifecycleAware.OnFirstAppearing() { }

	/// <summary>
	/// Stores the Drives tab path before navigating there, passing the error-back parameter.
	/// </summary>
	private async void ConnectionLostNegPopupHelper_PrimaryButtonClicked(object sender, EventArgs e) 
	{
		var data = new Dictionary<string, object>
		{
			{ NavParams.RoutineDetailsErrorBack, string.Empty }
		};

		SettingsService.DrivesTabPath = "//Tabs/Drives";
		await NavigationService.NavigateToRouteAsync("//Tabs/Drives", data, true);
	}

	public override void ShowDeviceDisconnectedPopup()
	{
		base.ShowDeviceDisconnectedPopup();

		// While an update is in progress, only the base behaviour runs and the connection-lost
		// popup is not shown.
		if (!SettingsService.IsUpdating)
		{
			ConnectionLostNegPopupHelper.ShowPopup();
		}
	}

	public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
	{
		SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.SearchPartNumberPage;
        LogManager.LogUserActions();
	}

	public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
	{
		SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.SearchPartNumberPage;
	}

	public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
	{
	}
}
