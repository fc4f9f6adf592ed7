// Stand-in for LocalizationResourceManager.Maui: the app's ResourceManager read in the current culture, which can be
// switched; the chosen culture is kept in Preferences and, when asked to, restored at the next start.
namespace LocalizationResourceManager.Maui;

using System.ComponentModel;
using System.Globalization;
using System.Resources;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

public interface ILocalizationResourceManager : INotifyPropertyChanged
{
    CultureInfo CurrentCulture { get; set; }
    string this[string text] { get; }
    string GetValue(string text);
}

public interface ILocalizationSettings
{
    void AddResource(ResourceManager resource);
    void RestoreLatestCulture(bool restore);
    void InitialCulture(CultureInfo culture);
}

sealed class LocalizationResourceManager : ILocalizationResourceManager, ILocalizationSettings
{
    internal static LocalizationResourceManager? Current;
    const string CultureKey = "LocalizationResourceManager.Culture";
    readonly List<ResourceManager> _resources = new();
    CultureInfo _culture = CultureInfo.CurrentUICulture;
    CultureInfo? _initial;
    bool _restore;
    public event PropertyChangedEventHandler? PropertyChanged;

    // Set as every thread's default culture, as the UI thread's culture would stay: one set inside an async call ends with it.
    public CultureInfo CurrentCulture
    {
        get => _culture;
        set
        {
            _culture = CultureInfo.DefaultThreadCurrentUICulture = value;
            Preferences.Set(CultureKey, value.Name);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    internal void Start() =>
        CurrentCulture = _restore && Preferences.Get(CultureKey, (string?)null) is { } saved ? new CultureInfo(saved) : _initial ?? _culture;

    public string this[string text] => GetValue(text);
    public string GetValue(string text) => _resources.Select(r => r.GetString(text, _culture)).FirstOrDefault(s => s != null) ?? text;
    public void AddResource(ResourceManager resource) => _resources.Add(resource);
    public void RestoreLatestCulture(bool restore) => _restore = restore;
    public void InitialCulture(CultureInfo culture) => _initial = culture;
}

public class TranslateExtension : IMarkupExtension<BindingBase>
{
    public string Text { get; set; } = string.Empty;
    public BindingBase ProvideValue(IServiceProvider serviceProvider) => new Binding($"[{Text}]", BindingMode.OneWay, source: LocalizationResourceManager.Current);
    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}

public static class LocalizationResourceManagerExtensions
{
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, Action<ILocalizationSettings> settings)
    {
        var manager = LocalizationResourceManager.Current = new LocalizationResourceManager();
        settings(manager);
        manager.Start();
        builder.Services.AddSingleton<ILocalizationResourceManager>(manager);
        return builder;
    }
}
