/*
 * Backs the language-selection screen under the Account tab. Init loads the language list from the
 * data manager and marks one entry as selected. A language name stored in settings takes priority
 * over each item's own IsSelected flag. The SelectLanguage command leaves only the chosen item
 * flagged and switches the localization manager's current culture to that language's code. It then
 * writes the language's English name back to settings, which Init reads on the next load. The
 * navigation callbacks record the page name in settings for user-action logging.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using LocalizationResourceManager.Maui;
using Mvvm.Nucleus.Maui;
using ObmeLia.Core;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;

namespace ObmeLia.ViewModels.Account;

[TabParent(Enums.TabItemEnum.Account)]
public partial class LanguageViewModel : BaseViewModel, IInitializable, INavigatedAware
{
    #region -- Private fields --

    private readonly IDataManager _dataManager;

    /// <summary>
    /// This is resolved through the current main page's handler when the view model is built, so
    /// the main page must already have a handler at that point.
    /// </summary>
    private readonly ILocalizationResourceManager _resourceManager =
       Microsoft.Maui.Controls.Application.Current.MainPage.Handler.MauiContext.Services
           .GetService<ILocalizationResourceManager>();

    [ObservableProperty] private ObservableCollection<Language> _languages;
    [ObservableProperty] private Language _selectedLanguage;

    #endregion

    #region -- Constructor --

    public LanguageViewModel(INavigationService navigationService) : base(navigationService)
    {
        _dataManager = IoCProvider.Resolve<IDataManager>();
    }

    #endregion

    #region -- Public Methods --

    public async void Init(IDictionary<string, object> navigationParameters)
    {
        var languages = await _dataManager.GetLanguagesAsync();

        Languages = languages.ToObservableCollection();
        // With no stored name, the selection comes from the IsSelected flag the data source
        // returned. Otherwise every flag is cleared and only the item whose English name equals
        // the stored name is flagged.
        if (string.IsNullOrWhiteSpace(SettingsService.LanguageEnglishName))
        {
            SelectedLanguage = Languages.FirstOrDefault(i => i.IsSelected);
        }
        else
        {
            foreach (var lang in Languages)
            {
                lang.IsSelected = false;
            }
            SelectedLanguage = Languages.FirstOrDefault(i => i.LanguageEnglishName.Equals(SettingsService.LanguageEnglishName));
            SelectedLanguage.IsSelected = true;
        }
    }

    public void Refresh(IDictionary<string, object> navigationParameters)
    {
    }

    [RelayCommand]
    private async Task SelectLanguage(Language language)
    {
        SelectedLanguage = language;
        foreach (var lang in Languages)
        {
            lang.IsSelected = false;
            if (lang.Id == language.Id)
            {
                lang.IsSelected = true;
            }
        }
        // The culture is built from the language code of the item that was just selected. The
        // English name is saved to settings only after this switch and the 300 ms pause.
        _resourceManager.CurrentCulture = new System.Globalization.CultureInfo(SelectedLanguage.LanguageCode);

        await Task.Delay(300);
        SettingsService.LanguageEnglishName = language.LanguageEnglishName;
    }
    public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.LanguagePage;
        LogManager.LogUserActions();
    }

    public void OnNavigatedFrom(IDictionary<string, object> navigationParameters)
    {
        SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.LanguagePage;
    }


    public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
    {
    }

    #endregion
}
