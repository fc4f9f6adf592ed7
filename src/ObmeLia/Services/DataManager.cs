/*
 * Fetches the app's reference data (brands, part models, part numbers, routines, packages with
 * their Stripe plans, device kits) from the API and caches parts of it in storage, falling back to
 * stored copies where the server gives nothing. Routines are kept in memory in _routines and
 * refilled from storage when that list is empty. Part models are found by joining the server's
 * id-to-name list with the configuration set through SetConfiguration. ClearAllDataAsync returns
 * every cache to the empty state the field initializers give. It also relays connectivity changes
 * as a bool.
 */
using System.Text.Json;
using Microsoft.Maui.Networking;
using ObmeLia.API;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Responses;
using ObmeLia.Interfaces;
using ObmeLia.Models;

namespace ObmeLia.Services;

public class DataManager : IDataManager
{
    private readonly IApiService _apiService;
    private readonly IStorageManager _storageManager;
    private readonly ISettingsService _settingsService;
    private readonly ILogManager _logManager;
    private List<RoutineModel> _routines = new();
    private ConfigurationModel? _configuration;

    /// <summary>
    /// Raised with true only for NetworkAccess.Internet; any other access level, for example
    /// ConstrainedInternet, is reported as false.
    /// </summary>
    public event Action<bool> InternetStateChanged;

    /// <summary>
    /// Starts with an empty list, not null, so readers can enumerate it before InitializeAsync has
    /// run.
    /// </summary>
    public BrandsResponse? Brands { get; private set; } = new() { Brands = new List<Brand>() };
    public PartModelsResponse? PartModels { get; private set; } = new() { PartModels = new List<PartServerModel>() };
    public PartNumbersResponse? PartNumbers { get; private set; } = new() { PartNumbers = new List<PartServerNumber>() };

    public DataManager(IApiService apiService, IStorageManager storageManager, ISettingsService settingsService, ILogManager logManager)
    {
        _apiService = apiService;
        _storageManager = storageManager;
        _settingsService = settingsService;
        _logManager = logManager;
        // The lambda stays subscribed to the static Connectivity event for the life of this
        // instance.
        Connectivity.ConnectivityChanged += (_, e) => InternetStateChanged?.Invoke(e.NetworkAccess == NetworkAccess.Internet);
    }

    public bool IsInternetAvailable() => Connectivity.NetworkAccess == NetworkAccess.Internet;

    /// <summary>
    /// Marks each routine in place and returns the same list. Example: allowed ["A"] and routines A
    /// and B give A.IsAllowed true and B false. A null allowed list leaves every routine not
    /// allowed.
    /// </summary>
    public List<RoutineModel> FillAllowedParams(List<RoutineModel> routines)
    {
        var allowed = _settingsService.UserAllowedRoutines ?? new List<string>();
        foreach (var routine in routines)
            routine.IsAllowed = allowed.Contains(routine.RoutineId);
        return routines;
    }

    public async Task InitializeAsync()
    {
        try
        {
            var brands = await _apiService.GetBrandsAsync();
            // When the brands call fails, the brands saved by an earlier run are used instead.
            if (brands.IsSuccess && brands.Data?.Brands != null)
            {
                Brands = brands.Data;
                _storageManager.SaveAllBrands(brands.Data.Brands.ToList());
            }
            else
                Brands = new BrandsResponse { Brands = _storageManager.GetAllBrands() };

            var partModels = await _apiService.GetPartModelsAsync();
            // On failure the previous PartModels, or the empty default, is kept; the same holds
            // for PartNumbers.
            if (partModels.IsSuccess && partModels.Data?.PartModels != null) PartModels = partModels.Data;

            var partNumbers = await _apiService.GetPartNumbersAsync();
            if (partNumbers.IsSuccess && partNumbers.Data?.PartNumbers != null) PartNumbers = partNumbers.Data;

            // The result is not read here.
            await _apiService.GetUserAllowedRoutinesAsync();
            await GetFreshAllRoutinesAsync();

            var packages = await _apiService.GetPackagesAsync();
            if (packages.IsSuccess && packages.Data?.Packages != null)
            {
                _storageManager.SaveAllPackages(packages.Data.Packages.ToList());
                foreach (var package in packages.Data.Packages)
                {
                    // Plans are fetched one package at a time, so each package costs one more
                    // request.
                    var plans = await _apiService.GetStripePlansAsync(package.Id);
                    if (plans.IsSuccess && plans.Data?.Plans != null)
                        _storageManager.UpdatePackageStripePlans(package.Id, plans.Data.Plans);
                }
            }

            var kits = await _apiService.GetDeviceKitsAsync();
            if (kits.IsSuccess && kits.Data?.DeviceKits != null)
                _storageManager.SaveAllDeviceKits(kits.Data.DeviceKits.ToList());

            await _apiService.GetSubscriptionsAsync();

            // Only the brands, part models, part numbers and packages responses count toward the
            // failure flag; routines, kits and subscriptions do not.
            _settingsService.IsInitializeAllDataFailed = !(brands.IsSuccess && partModels.IsSuccess && partNumbers.IsSuccess && packages.IsSuccess);
        }
        catch (Exception ex)
        {
            // An exception at any step skips all later steps.
            _settingsService.IsInitializeAllDataFailed = true;
            _logManager.LogError(nameof(InitializeAsync), ex);
        }
    }

    public async Task GetFreshAllRoutinesAsync()
    {
        try
        {
            var response = await _apiService.GetAllRoutinesAsync();
            if (response.IsSuccess && response.Data != null)
            {
                // _routines is replaced only on a successful response, so a failed refresh keeps
                // the previous list.
                _routines = response.Data.ToList();
                _storageManager.SaveAllRoutines(_routines);
            }
        }
        catch (Exception ex)
        {
            _logManager.LogError(nameof(GetFreshAllRoutinesAsync), ex);
        }
    }

    public async Task<UIResponse<IList<RoutineModel>?>> GetAllRoutinesAsync()
    {
        await GetFreshAllRoutinesAsync();
        // If the server gave nothing and memory is empty, the routines saved in storage are used.
        if (!_routines.Any())
            _routines = _storageManager.GetAllRoutines();
        // IsSuccess means at least one routine is known, from either the server or storage.
        return new UIResponse<IList<RoutineModel>?> { IsSuccess = _routines.Any(), Data = _routines.Any() ? FillAllowedParams(_routines) : null };
    }

    public void SetConfiguration(ConfigurationModel configuration) => _configuration = configuration;

    public PartModel? GetPartModelByName(string partModelName) =>
        _configuration?.PartModels?.FirstOrDefault(p => p.Name == partModelName);

    /// <summary>
    /// Id → server name → configuration part model. Returns null when the id is unknown, or when no
    /// configuration has been set or it has no model of that name.
    /// </summary>
    public PartModel? GetPartModelByID(string partModelId)
    {
        var name = PartModels?.PartModels?.FirstOrDefault(p => p.Id == partModelId)?.Name;
        var partModel = name == null ? null : GetPartModelByName(name);
        if (partModel == null) return null;

        if (!_routines.Any())
            _routines = _storageManager.GetAllRoutines();
        // Sets RoutinesUI on the configuration's own PartModel object, keeping only the routines
        // that the part model lists.
        partModel.RoutinesUI = FillAllowedParams(_routines.Where(r => partModel.Routines?.Contains(r.RoutineId) == true).ToList());
        return partModel;
    }

    public async Task<ServerOrder?> GetServerOrderByID(string id) => (await _apiService.GetServerOrderByID(id)).Data;

    public Task<List<Country?>> GetCountriesAsync() => Task.FromResult(ReadData<Country>("countries.json"));

    public Task<List<Language?>> GetLanguagesAsync() => Task.FromResult(ReadData<Language>("languages.json"));

    private static List<T?> ReadData<T>(string name)
    {
        // Reads an embedded resource named "ObmeLia.Data." followed by the file name.
        using var stream = typeof(DataManager).Assembly.GetManifestResourceStream("ObmeLia.Data." + name)!;
        return JsonSerializer.Deserialize<List<T?>>(stream) ?? new List<T?>();
    }

    public Task HandleGeneralErrorsAsync(Exception ex)
    {
        try
        {
            _logManager.LogError(ex is TokenExpiredException ? "Session expired" : "General error", ex);
        }
        catch
        {
        }
        return Task.CompletedTask;
    }

    public Task ClearAllDataAsync()
    {
        _settingsService.ResetToDefaults();
        _settingsService.UserProfile = null;
        _storageManager.ClearAllRoutines();
        _storageManager.ClearAllBrands();
        _storageManager.ClearAllDeviceKits();
        _storageManager.ClearAllPackages();
        _storageManager.ClearMySubs();
        _storageManager.ClearCartDeviceKits();
        _routines = new();
        _configuration = null;
        Brands = new BrandsResponse { Brands = new List<Brand>() };
        PartModels = new PartModelsResponse { PartModels = new List<PartServerModel>() };
        PartNumbers = new PartNumbersResponse { PartNumbers = new List<PartServerNumber>() };
        return Task.CompletedTask;
    }
}
