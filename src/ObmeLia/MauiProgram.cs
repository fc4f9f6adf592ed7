/*
 * Builds the MAUI app: it registers singleton services, maps pages to view models and Shell routes
 * through Nucleus MVVM, and adds fonts, PDF, SkiaSharp, Sentry and localization support. It also
 * strips Entry borders and sets the initial desktop window size. RegisterServices runs first in
 * the builder chain, so the services exist before the OnInitialized and OnAppStart callbacks
 * resolve them through IoCProvider. OnInitialized resets session flags and, for remembered users,
 * loads data. OnAppStart then picks the first Shell route from the saved profile and the
 * remember-me setting.
 */
using CommunityToolkit.Maui;
using Maui.PDFView;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.LifecycleEvents;
using Mvvm.Nucleus.Maui;
using InputKit.Handlers;
using ObmeLia.Core;
using ObmeLia.Handlers;
using ObmeLia.Interfaces;
using ObmeLia.Platforms.Services;
using ObmeLia.Services;
using ObmeLia.Services.PhoneAction;
using ObmeLia.Views;
using SkiaSharp.Views.Maui.Controls.Hosting;
using ObmeLia.Views.Account;
using CommunityToolkit.Maui.Core;
using Sentry.Maui;
using Microsoft.Maui.Hosting;
using ObmeLia.Enums;
using ObmeLia.Views.Drives;
using ObmeLia.Views.Help;
using ObmeLia.Views.Shop;
using ObmeLia.ViewModels;
using ObmeLia.ViewModels.Account;
using ObmeLia.ViewModels.Base;
using ObmeLia.ViewModels.Drives;
using ObmeLia.ViewModels.Help;
using ObmeLia.ViewModels.Shop;
using System.Net.Http.Headers;
using LocalizationResourceManager.Maui;

namespace ObmeLia;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();

		Core.AppBuilder.InitializeQuantumApp(builder
			.RegisterServices()
			.UseNucleusMvvm<App, AppShell>(options =>
			{
				options.RegisterTypes(dependencyOptions =>
				{
					// Routes starting with "//" are absolute Shell routes for the login page and
					// the tab pages; the pages registered with RegisterView below are pushed by
					// name, such as "ProfileWelcomePage" in OnAppStart.
					dependencyOptions.RegisterShellView<LoginPage, LoginViewModel>("//Login");
					dependencyOptions.RegisterShellView<AccountPage, AccountViewModel>("//Tabs/Account");
					dependencyOptions.RegisterShellView<DrivesPage, DrivesViewModel>("//Tabs/Drives");
					dependencyOptions.RegisterShellView<ShopPage, ShopViewModel>("//Tabs/Shop");
					dependencyOptions.RegisterShellView<HelpPage, HelpViewModel>("//Tabs/Help");

					dependencyOptions.RegisterView<PersonalPage, PersonalViewModel>();
					dependencyOptions.RegisterView<LanguagePage, LanguageViewModel>();
					dependencyOptions.RegisterView<MySubscriptionsPage, MySubscriptionsViewModel>();
					dependencyOptions.RegisterView<MyOrdersPage, MyOrdersViewModel>();
					dependencyOptions.RegisterView<OrderDetailsPage, OrderDetailsViewModel>();
					dependencyOptions.RegisterView<ProductDetailsPage, ProductDetailsViewModel>();
					dependencyOptions.RegisterView<EditPasswordPage, EditPasswordViewModel>();
					dependencyOptions.RegisterView<DriveInformationPage, DriveInformationViewModel>();
					dependencyOptions.RegisterView<CarModelDetailsPage, CarModelDetailsViewModel>();
					dependencyOptions.RegisterView<RoutinesPage, RoutinesViewModel>();
					dependencyOptions.RegisterView<RoutineDetailsPage, RoutineDetailsViewModel>();
					dependencyOptions.RegisterView<FirmwareUpdatePage, FirmwareUpdateViewModel>();
					dependencyOptions.RegisterView<BuyProductDetailsPage, BuyProductDetailsViewModel>();
					dependencyOptions.RegisterView<CartPage, CartViewModel>();
					dependencyOptions.RegisterView<CustomerInformationPage, CustomerInformationViewModel>();
					dependencyOptions.RegisterView<OrderPage, OrderViewModel>();
					dependencyOptions.RegisterView<DriveDetailsPage, DriveDetailsViewModel>();
					dependencyOptions.RegisterView<ProfileWelcomePage, ProfileWelcomeViewModel>();
					dependencyOptions.RegisterView<VerifyEmailPage, VerifyEmailViewModel>();
					dependencyOptions.RegisterView<ResetPasswordPage, ResetPasswordViewModel>();
					dependencyOptions.RegisterView<PDFViewPage, PDFViewViewModel>();
					dependencyOptions.RegisterView<SearchPartNumberPage, SearchPartNumberViewModel>();
				});

				options.OnInitialized(async (serviceProvider) =>
				{
					// The services are resolved through IoCProvider rather than the
					// serviceProvider argument.
					var settingsService = IoCProvider.Resolve<ISettingsService>();

					// These flags are reset on every launch, so values saved by an earlier session
					// are not carried over.
					settingsService.IsFlexTestUpdate = false;
					settingsService.IsNewSubscriptionMade = false;
					settingsService.CurrentLogLevel = LogLevel.Summary;

                    // Data is preloaded only for remembered users. The saved cart device kits are
                    // cleared before InitializeAsync runs.
                    if (settingsService.IsRememberMe)
                    {
						var dataManager = IoCProvider.Resolve<IDataManager>();

						var storageManager = IoCProvider.Resolve<IStorageManager>();
						storageManager.ClearCartDeviceKits();
						
                        await dataManager.InitializeAsync();
                    }
                });

				options.OnAppStart(async (serviceProvider) =>
				{
					var settingsService = IoCProvider.Resolve<ISettingsService>();
					// The login flag, stored paths and the running-routine flag are reset before
					// the start route is chosen.
					settingsService.IsLoginShowed = false;
					settingsService.DeletePaths();

					settingsService.IsRoutineRunning = false;

					// Example: a saved profile with IsReadyToPay false and IsRememberMe true opens
					// ProfileWelcomePage. The same profile with IsReadyToPay true opens the Drives
					// tab. Any profile with IsRememberMe false, or no profile, goes to Login.
					if (settingsService.UserProfile != null)
					{
						if (!settingsService.UserProfile.IsReadyToPay && settingsService.IsRememberMe)
							await Shell.Current.GoToAsync("ProfileWelcomePage");
						else if (settingsService.UserProfile.IsReadyToPay && settingsService.IsRememberMe)
							await Shell.Current.GoToAsync("//Tabs/Drives");
						else
							await Shell.Current.GoToAsync("//Login");
					}
					else
					{
						await Shell.Current.GoToAsync("//Login");
					}
				});

				// Nucleus navigation options: query parameters go into a dictionary, animations
				// are off, pages and popups are deconstructed on destroy, and navigation in
				// progress is not ignored. The last option is set to 250 ms.
				options.AddQueryParametersToDictionary = true;
				options.AlwaysDisableNavigationAnimation = true;
				options.UseShellNavigationQueryParameters = true;
				options.UseDeconstructPageOnDestroy = true;
				options.UseDeconstructPopupOnDestroy = true;
				options.IgnoreNavigationWhenInProgress = false;
				options.IgnoreNavigationWithinMilliseconds = 250;
			})
			.UseMauiPdfView()
			.UseSkiaSharp()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("GolosText-Black.ttf", "GolosTextBlack");
				fonts.AddFont("GolosText-Bold.ttf", "GolosTextBold");
				fonts.AddFont("GolosText-ExtraBold.ttf", "GolosTextExtraBold");
				fonts.AddFont("GolosText-Medium.ttf", "GolosTextMedium");
				fonts.AddFont("GolosText-Regular.ttf", "GolosTextRegular");
				fonts.AddFont("GolosText-SemiBold.ttf", "GolosTextSemiBold");
			})
			.UseSentry(options =>
			{
				options.Dsn = "https://examplePublicKey@o0.ingest.sentry.io/0";
				options.Environment = "production";
				// A sample rate of 1.0 has Sentry trace every transaction.
				options.TracesSampleRate = 1.0;
			})
			.UseLocalizationResourceManager(settings =>
			{
				settings.AddResource(ApplicationResources.AppResources.ResourceManager);
				// English is the initial culture, and RestoreLatestCulture(true) asks the manager
				// to bring back the last culture used.
				settings.RestoreLatestCulture(true);
				settings.InitialCulture(new System.Globalization.CultureInfo("en"));
			}));

		FormHandler.RemoveBorders();

        builder.ConfigureMauiHandlers(handlers =>
		{
			// ModifyEntry appends to the shared EntryHandler.Mapper, so its change applies to
			// every Entry handler the app creates.
			ModifyEntry();
			handlers.AddInputKitHandlers();
		});

        builder.ConfigureLifecycleEvents(events =>
        {
            events.AddWindows(windows =>
            {
				// Runs only on Windows. The WinUI window is turned into a native handle, then into
				// a WindowId, then into an AppWindow, because the resize and presenter APIs live
				// on AppWindow.
				windows.OnWindowCreated(window =>
                {
                    nint hWnd = WinRT.Interop.WindowNative.GetWindowHandle(window);
                    Microsoft.UI.WindowId windowId = Microsoft.UI.Win32Interop.GetWindowIdFromWindow(hWnd);
                    Microsoft.UI.Windowing.AppWindow appWindow = Microsoft.UI.Windowing.AppWindow.GetFromWindowId(windowId);

                    // The window opens at 1080 by 810 pixels with the overlapped presenter, which
                    // is a standard resizable window.
                    appWindow.Resize(new Windows.Graphics.SizeInt32(1080, 810));
                    appWindow.SetPresenter(Microsoft.UI.Windowing.AppWindowPresenterKind.Overlapped);
                });
            });
        });

        return builder.Build();
	}

	public static MauiAppBuilder RegisterServices(this MauiAppBuilder mauiAppBuilder)
    {
        // The default Preferences instance is registered so that classes can receive IPreferences
        // through injection.
        mauiAppBuilder.Services.AddSingleton<IPreferences>(Preferences.Default);

        mauiAppBuilder.Services.AddSingleton(typeof(BaseViewModel));

        // Every service here is a singleton, so all consumers share one instance and its state,
        // including SettingsService flags such as IsRememberMe.
        mauiAppBuilder.Services.AddSingleton<ISettingsService, SettingsService>();

        mauiAppBuilder.Services.AddSingleton<API.IApiService, API.ApiService>();
        mauiAppBuilder.Services.AddSingleton<IFakeDataService, FakeDataService>();
        mauiAppBuilder.Services.AddSingleton<IDeviceManager, DeviceManager>();
        mauiAppBuilder.Services.AddSingleton<ILogManager, LogManager>();
        mauiAppBuilder.Services.AddSingleton<IShopManager, ShopManager>();
		mauiAppBuilder.Services.AddSingleton<ISubscriptionManager, SubscriptionManager>();
        mauiAppBuilder.Services.AddSingleton<IBluetoothConnector, BluetoothConnector>();
        mauiAppBuilder.Services.AddSingleton<IDataManager, DataManager>();
        mauiAppBuilder.Services.AddSingleton<IStorageManager, StorageManager>();
        mauiAppBuilder.Services.AddSingleton<IPdfDownloadService, PdfDownloadService>();
		mauiAppBuilder.Services.AddSingleton<IPhoneActionService, PhoneActionService>();
		mauiAppBuilder.Services.AddSingleton<IDeviceOrientationService, DeviceOrientationService>();

		// IoCProvider is built after all the AddSingleton calls above, so it can resolve these
		// services in the start-up callbacks.
		var serviceProvider = IoCProvider.ConfigureServices();
		IoCProvider.BuildService(serviceProvider);

		return mauiAppBuilder;
	}

	public static void ModifyEntry()
	{
		// The "NoUnderline" key appends this step after the default Entry mapping. On Windows,
		// h.PlatformView is the WinUI TextBox.
		EntryHandler.Mapper.AppendToMapping("NoUnderline", (h, v) =>
		{
			if (v is Microsoft.Maui.Controls.Entry)
			{
				// Zero border thickness and padding remove the TextBox's resting border and inner
				// spacing.
				h.PlatformView.BorderThickness = new(0);
				h.PlatformView.Padding = new(0, 0, 0, 0);
				// The focused-state theme resource is overridden too, otherwise the border would
				// reappear when the Entry gains focus.
				h.PlatformView.Resources["TextControlBorderThemeThicknessFocused"] = new Microsoft.UI.Xaml.Thickness(0d);
            }
		});
    }
}
