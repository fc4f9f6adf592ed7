/*
 * Walks the Drives tab end to end through its view models, against a simulated Bluetooth drive and
 * the in-process test backend. It covers scanning, connecting, known and inactive drives, the
 * brand and part-number catalogues, firmware updates and routines. DrivesTabAsync swaps in a
 * BluetoothLE over a SimulatedDrive before it starts the app, so the app's first scan sees that
 * radio. ConnectAsync and RoutinesAsync chain the steps that most tests share. Navigation is
 * checked by waiting on Shown, and popups through Watch flags hooked to a PopupHelper before the
 * action that raises them. Tests also read or change the backend store, such as an owner's balance
 * or subscriptions, to steer what the service answers.
 */
using Microsoft.Maui.Controls;
using Mvvm.Nucleus.Maui;
using ObmeLia.ApplicationResources;
using ObmeLia.Controls.AnimationPopups;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Models;
using ObmeLia.Models.Settings;
using ObmeLia.Services;
using ObmeLia.ViewModels;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views;
using ObmeLia.Views.Drives;
using ObmeLia.Views.Shop;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Xunit;
using static ObmeLia.Tests.TestData;

namespace ObmeLia.Tests;

/// <summary>What a user does on the Drives tab, from its view models, with the simulated drive in range.</summary>
[Collection("app")]
public class DrivesTests
{
    /// <summary>
    /// Awaits Until on the current page being a TPage, so a test goes on only once the navigation
    /// it triggered has put that page up.
    /// </summary>
    static Task Shows<TPage>() => Until(() => Shown is TPage);

    /// <summary>Waits for a popup of the helper to be shown.</summary>
    static Func<bool> Watch(PopupHelper popup)
    {
        // The handler closes over this flag and only ever sets it to true, so the returned
        // function tells whether any ShowPopupRequested has happened since Watch was called. A
        // popup requested before the hook is missed, which is why every caller sets up Watch
        // before the command that shows the popup.
        var shown = false;
        popup.ShowPopupRequested += (_, _) => shown = true;
        return () => shown;
    }

    /// <summary>The app started on the Drives tab of a signed-in user, after its first scan.</summary>
    static async Task<(IDisposable App, DrivesViewModel Drives)> DrivesTabAsync(string folder = null, SimulatedDrive drive = null)
    {
        // The plugin's static Current is replaced before the app starts, so its scan finds the
        // given drive, or a fresh one. Passing a drive in lets a test keep a handle on it, for
        // example to garble a reply or to read its connection state.
        CrossBluetoothLE.Current = new BluetoothLE(drive ?? new SimulatedDrive());
        // With no folder given, a new remembered user with a complete profile is created, so the
        // app opens signed in.
        var app = TestData.StartApp(folder ?? await TestData.RememberedUserAsync(completeProfile: true));
        // The app must open on DrivesPage, or Assert.IsType fails the test. That page's
        // BindingContext is the view model the tests drive.
        var drives = (DrivesViewModel)Assert.IsType<DrivesPage>(Shown).BindingContext;
        // Waits for the first scan to finish, so NewDrives, ReadyToWorkDrives and InactiveDrives
        // are filled before the test reads them.
        await Until(() => drives.State == MyDeviceState.DevicesList);
        return (app, drives);
    }

    /// <summary>Connects the scanned drive and answers the "connected" popup: DriveInformationPage.</summary>
    static async Task<DriveInformationViewModel> ConnectAsync(DrivesViewModel drives)
    {
        // Hooked before Connect, because the success popup is requested while the command is still
        // running.
        var connected = Watch(drives.PositivePopupHelper);
        // Single fails unless exactly one new drive is in range, which is how every test sets up
        // the radio.
        await drives.ConnectCommand.ExecuteAsync(drives.NewDrives.Single());
        await Until(connected);
        // Answering the popup is the step that moves the app on to DriveInformationPage.
        drives.PositivePopupHelper.OnPrimaryButtonClicked();
        await Shows<DriveInformationPage>();
        return ViewModel<DriveInformationViewModel>();
    }

    /// <summary>
    /// Finds the backend user whose device list holds the connected drive's Id. Single also fails
    /// the test if no user, or more than one user, has registered it.
    /// </summary>
    static DriveService.User Owner(DriveModel drive) => TestData.Backend.Store.Users.Single(u => u.Devices.Any(d => d.Id == drive.ConfigurationModel.Device.Id));

    /// <summary>
    /// Takes the first brand that has a model whose catalogue part model has a manual. First throws
    /// if no brand qualifies, and Single throws if a model's PartModelId matches no catalogue entry
    /// or more than one.
    /// </summary>
    static Brand WithAManual(IEnumerable<Brand> brands) => brands.First(b => b.Models.Any(m => TestData.Backend.Store.Catalogue.PartModels.Single(p => p.Id == m.PartModelId).HasManual));

    /// <summary>Connected, with the given balance on the service: the routines of a brand's first model.</summary>
    static async Task<(IDisposable App, RoutinesViewModel Routines, DriveService.User Owner)> RoutinesAsync(int balance)
    {
        var (app, drives) = await DrivesTabAsync();
        var info = await ConnectAsync(drives);
        await info.OpenBrandDetailsCommand.ExecuteAsync(WithAManual(info.CarBrands));
        await Shows<CarModelDetailsPage>();
        var models = ViewModel<CarModelDetailsViewModel>();
        await models.OpenRoutinesCommand.ExecuteAsync(models.BrandModels.First());
        await Shows<RoutinesPage>();
        var routines = ViewModel<RoutinesViewModel>();
        Owner(info.CurrentDevice).Balance = balance; // read again once the page has appeared
        // Waits for the view model to show the backend's new value, so every routine test starts
        // from the balance it asked for.
        await Until(() => routines.CurrentBalance == balance);
        // Owner is looked up again here, so callers get the live backend record and can change its
        // balance or subscriptions later in the test.
        return (app, routines, Owner(info.CurrentDevice));
    }

    /// <summary>
    /// Stands for a tap on a routine's first UI control: it pairs the routine's Id with the Id of
    /// that control.
    /// </summary>
    static RoutineCommandParameter Tap(RoutineModel routine) => new() { RoutineId = routine.RoutineId, ControlId = routine.UIConfigurations.First().Id };

    [Fact]
    public async Task TheScanListsTheDriveInRangeAndConnectingMakesItAKnownDrive()
    {
        var (app, drives) = await DrivesTabAsync();
        using var _ = app;
        // Assert.Single fails unless the scan found exactly one new drive, and it returns that
        // drive model for the identity check after connecting.
        var drive = Assert.Single(drives.NewDrives);
        Assert.StartsWith("QDA", drive.NativeDevice.Name);

        var info = await ConnectAsync(drives);

        // Assert.Same checks that the information page holds the very model object from the scan
        // list, not a copy.
        Assert.Same(drive, info.CurrentDevice);
        Assert.False(string.IsNullOrEmpty(drive.Model));
        // A new StorageManager reads the stored known devices, so this checks that connecting
        // persisted the drive.
        Assert.Contains(DeviceHelper.GetKnownDevicesFromManager(new StorageManager()), d => d.Id == drive.Id);
        // The firmware version the drive reported must be the one the backend recorded when the
        // drive was registered.
        Assert.Equal(drive.Version, Owner(drive).Devices.Single().FirmwareVersion);
    }

    [Fact]
    public async Task AKnownDriveOutOfRangeIsInactiveAndCanBeForgotten()
    {
        var folder = await TestData.RememberedUserAsync(completeProfile: true);
        // The known device gets a fresh random Id, so no drive in range matches it and the scan
        // puts it in InactiveDrives. It is stored before DrivesTabAsync starts the app, so it is
        // already known at the first scan.
        DeviceHelper.AddDeviceToKnownDevices(new StorageManager(), new DriveModel { Id = Guid.NewGuid().ToString(), Name = "Station 1: Drive 1" });
        var (app, drives) = await DrivesTabAsync(folder);
        using var _ = app;
        var gone = Assert.Single(drives.InactiveDrives);

        // Forgetting must clear both the on-screen list and the stored known devices, and leave
        // the tab on its list view.
        await drives.ForgetCommand.ExecuteAsync(gone);

        Assert.Empty(drives.InactiveDrives);
        Assert.Empty(DeviceHelper.GetKnownDevicesFromManager(new StorageManager()));
        Assert.Equal(MyDeviceState.DevicesList, drives.State);
    }

    [Fact]
    public async Task DriveInformationListsTheBrandsTheirModelsAndAModelsManual()
    {
        var (app, drives) = await DrivesTabAsync();
        using var _ = app;
        var info = await ConnectAsync(drives);
        // The brands must already be sorted by name, ignoring case: the list is compared with its
        // own OrdinalIgnoreCase ordering.
        Assert.Equal(info.CarBrands.Select(b => b.Name).Order(StringComparer.OrdinalIgnoreCase), info.CarBrands.Select(b => b.Name));

        var brand = WithAManual(info.CarBrands);
        await info.OpenBrandDetailsCommand.ExecuteAsync(brand);
        await Shows<CarModelDetailsPage>();
        var models = ViewModel<CarModelDetailsViewModel>();
        // The details page takes the brand's name as its title and lists one entry for each of the
        // brand's models.
        Assert.Equal(brand.Name, models.Title);
        Assert.Equal(brand.Models.Count, models.BrandModels.Count);

        await models.ShowManualCommand.ExecuteAsync(models.BrandModels.First(m => m.HasManual));
        await Shows<PDFViewPage>();
        var pdf = ViewModel<PDFViewViewModel>();
        // Waits until the PDF is either saved or has failed. On failure PdfPath stays null and
        // File.ReadAllText throws, so an error also fails the test.
        await Until(() => pdf.PdfPath != null || pdf.HasError);
        // Every PDF file starts with the "%PDF" header, so this checks that the saved file is a
        // real PDF.
        Assert.StartsWith("%PDF", File.ReadAllText(pdf.PdfPath));
    }

    [Fact]
    public async Task SearchingAPartNumberFiltersThePartsAndOpensItsRoutines()
    {
        var (app, drives) = await DrivesTabAsync();
        using var _ = app;
        var info = await ConnectAsync(drives);
        await info.OpenSearchPageCommand.ExecuteAsync(null);
        await Shows<SearchPartNumberPage>();
        var search = ViewModel<SearchPartNumberViewModel>();

        search.SearchText = "no-such-part"; // as each text change of the search entry does
        // SortPartsAsync is awaited by hand after each change, so the results are ready before the
        // asserts read them.
        await search.SortPartsAsync();
        // A search with no match sets SearchState to "NoItems".
        Assert.Equal("NoItems", search.SearchState);

        search.SearchText = "300101";
        await search.SortPartsAsync();

        // The search "300101" must keep exactly the two part numbers that contain it, in this
        // order. The first of them then opens a RoutinesPage with routines.
        Assert.Equal(["300101-A", "300101-B"], search.PartNumbers.Select(p => p.Number));
        await search.OpenRoutinesCommand.ExecuteAsync(search.PartNumbers[0]);
        await Shows<RoutinesPage>();
        Assert.NotEmpty(ViewModel<RoutinesViewModel>().Routines);
    }

    [Fact]
    public async Task InstallingTheNewFirmwareLeavesTheDriveOnTheNewVersion()
    {
        var (app, drives) = await DrivesTabAsync();
        using var _ = app;
        var info = await ConnectAsync(drives);
        // The offered version is read before the install, because the checks after it compare the
        // device, the page and the backend against this value.
        var newer = info.CurrentDevice.NewerFirmware;
        Assert.True(info.CurrentDevice.IsUpdateAvailable);
        await info.UpdateFirmwareCommand.ExecuteAsync(null);
        await Shows<FirmwareUpdatePage>();
        var update = ViewModel<FirmwareUpdateViewModel>();
        var done = Watch(update.PopupHelper);
        // The page is covered and shown again before the install.
        ((IPageLifecycleAware)update).OnDisappearing();
        ((IPageLifecycleAware)update).OnAppearing();

        // Install does nothing until the firmware is downloaded: tap it until it starts.
        await Until(() => { update.InstallCommand.Execute(null); return update.State != FirmwareUpdateState.UpdateNeeded; });
        // The popup watched through done comes when the install ends. By then State must be
        // UpToDate.
        await Until(done, 60);
        Assert.Equal(FirmwareUpdateState.UpToDate, update.State);
        update.PopupHelper.OnPrimaryButtonClicked();

        await Shows<DriveInformationPage>();
        // The device model is updated after the return to the information page, so the test waits
        // until no update is offered and LastKnownVersion equals the installed version. It then
        // checks the shown version string and the backend record.
        await Until(() => !info.CurrentDevice.IsUpdateAvailable && info.CurrentDevice.LastKnownVersion == newer);
        Assert.Equal(newer, info.VersionString);
        Assert.Equal(newer, Owner(info.CurrentDevice).Devices.Single().FirmwareVersion);
    }

    [Fact]
    public async Task RoutinesRunWhenAllowedAndPaidForAndOtherwiseShowTheirPopup()
    {
        var (app, routines, _) = await RoutinesAsync(balance: 3);
        using var _ = app;
        // With a balance of 3, free is an allowed routine that costs 0 and dear is an allowed one
        // that costs more than 3. Running dear must therefore trigger the not-enough popup.
        var free = routines.Routines.First(r => r.IsAllowed && r.UIConfigurations.First().Settings.Price == 0);
        var dear = routines.Routines.First(r => r.IsAllowed && r.UIConfigurations.First().Settings.Price > 3);
        Assert.Contains(routines.Routines, r => !r.IsAllowed);
        var notEnough = Watch(routines.PopupHelper);
        // Both popups are watched before any launch, because each is requested inside the command
        // that the test awaits.
        var locked = Watch(routines.RoutineIsLockedNegPopupHelper);

        await routines.LaunchRoutineCommand.ExecuteAsync(Tap(free));
        // A run of the free routine sets PreviousConfigurationsToPage and leaves no control busy
        // once the command completes.
        Assert.NotNull(free.PreviousConfigurationsToPage);
        Assert.DoesNotContain(free.ConfigurationsToPage, c => c.Settings.IsBusy);

        await routines.LaunchRoutineCommand.ExecuteAsync(Tap(dear));
        Assert.True(notEnough());
        // After a refusal, CurrentPrice holds the refused routine's price.
        Assert.Equal(dear.UIConfigurations.First().Settings.Price, routines.CurrentPrice);

        // The locked command needs no parameter. Its popup's primary button leads to the shop.
        await routines.LockedRoutineCommand.ExecuteAsync(null);
        Assert.True(locked());
        routines.RoutineIsLockedNegPopupHelper.OnPrimaryButtonClicked();
        await Shows<ShopPage>();
    }

    [Fact]
    public async Task ARoutineWithAProgressBarShowsItsDetailsToTheEnd()
    {
        var (app, routines, owner) = await RoutinesAsync(balance: 10);
        using var _ = app;
        // Picks an allowed routine whose first control shows a progress bar, so the run opens
        // RoutineDetailsPage.
        var routine = routines.Routines.First(r => r.IsAllowed && r.UIConfigurations.First().Settings.ProgressBar);
        // The price is cast to int so it can be taken off the int balance. For example, a price of
        // 3 leaves the owner with 10 - 3 = 7.
        var price = (int)routine.UIConfigurations.First().Settings.Price;

        await routines.LaunchRoutineCommand.ExecuteAsync(Tap(routine));

        await Shows<RoutineDetailsPage>();
        var details = ViewModel<RoutineDetailsViewModel>();
        Assert.Same(routine, details.Routine);
        var success = Watch(details.PositivePopupHelper);
        await Until(success);
        // When the success popup comes, the progress must read 100 and at least one update must
        // have been shown.
        Assert.Equal(100, details.Progress);
        Assert.NotEmpty(details.Updates);
        details.PositivePopupHelper.OnPrimaryButtonClicked();
        await Shows<RoutinesPage>();
        Assert.Equal(10 - price, owner.Balance);
    }

    [Fact]
    public async Task AToggleRoutineLeavesItsToggleInTheStateItSwitchedTo()
    {
        var (app, routines, owner) = await RoutinesAsync(balance: 10);
        using var _ = app;
        // Single requires exactly one routine whose first control is a toggle.
        var eco = routines.Routines.Single(r => r.UIConfigurations.First().Type == "toggle");
        var package = TestData.Backend.Store.Catalogue.RoutinePackages.First(p => p.Routines.Contains(eco.RoutineId));
        // A paid subscription to a package that holds the routine is added to the owner on the
        // backend.
        owner.Subscriptions.Add(new DriveService.Subscription { Id = "s1", PackageId = package.Id, PlanId = "p1", Currency = "EUR", Paid = true });
        // Targets the control of the toggle's "toggle_on" item, not the toggle's own Id that Tap
        // would use.
        var on = new RoutineCommandParameter { RoutineId = eco.RoutineId, ControlId = ((ToggleSettings)eco.UIConfigurations.First().Settings).Items.Single(i => i.Type == "toggle_on").Id };
        // Reads the toggle state the page shows, from the first entry of ConfigurationsToPage.
        bool IsOn() => ((ToggleSettings)eco.ConfigurationsToPage.First().Settings).IsToggled;

        owner.Balance = 9; // below its price on the service, which refuses the run; the app still shows 10
        await routines.ChangeSwitchSelectionCommand.ExecuteAsync(on);
        // The service refused the run, so the toggle must stay off.
        Assert.False(IsOn());

        owner.Balance = 10;
        await routines.ChangeSwitchSelectionCommand.ExecuteAsync(on);
        // Once the backend balance covers the price again, the same command switches the toggle
        // on.
        Assert.True(IsOn());
    }

    [Fact]
    public async Task ABootloaderSwitchTheDriveDoesNotConfirmShowsTheErrorPopup()
    {
        var drive = new SimulatedDrive();
        var (app, drives) = await DrivesTabAsync(drive: drive);
        using var _ = app;
        var info = await ConnectAsync(drives);
        await info.UpdateFirmwareCommand.ExecuteAsync(null);
        await Shows<FirmwareUpdatePage>();
        var update = ViewModel<FirmwareUpdateViewModel>();
        var failed = Watch(update.NegativePopupHelper);
        drive.GarbleNextReply = true; // the drive's confirmation is lost on the link

        await Until(() => { update.InstallCommand.Execute(null); return update.State != FirmwareUpdateState.UpdateNeeded; });
        // The failure popup is watched on NegativePopupHelper. Its primary button sends the user
        // back to DrivesPage.
        await Until(failed, 70);
        update.NegativePopupHelper.OnPrimaryButtonClicked();

        await Shows<DrivesPage>();
    }

    [Fact]
    public async Task AFirmwareTheServiceCannotGiveShowsTheErrorPopup()
    {
        var (app, drives) = await DrivesTabAsync();
        using var _ = app;
        var info = await ConnectAsync(drives);
        // Rewrites the offered version on the device model before the update page opens, so that
        // page asks the service for a firmware it cannot give.
        info.CurrentDevice.NewerFirmware = "9.9.9"; // a version the service has no bin for
        await info.UpdateFirmwareCommand.ExecuteAsync(null);
        await Shows<FirmwareUpdatePage>();
        var update = ViewModel<FirmwareUpdateViewModel>();

        // Finds the popup control named NegPopup on the shown page and waits until it is visible.
        await Until(() => ((NegativePopup)Shown.FindByName("NegPopup")).IsVisible);
        update.NegativePopupHelper.OnPrimaryButtonClicked();
        await Shows<DrivesPage>();
    }

    [Fact]
    public async Task ADriveOnADeprecatedFirmwareIsSentToTheFirmwareUpdate()
    {
        // The simulated drive reports an older firmware version, so connecting it triggers the
        // update prompt and not the connected popup.
        var (app, drives) = await DrivesTabAsync(drive: new SimulatedDrive(version: 0x00_03_09));
        using var _ = app;
        var prompt = Watch(drives.NegUpdatePopupHelper);

        await drives.ConnectCommand.ExecuteAsync(drives.NewDrives.Single());
        await Until(prompt);
        // The prompt's button text tells it apart from the drives popup's other uses.
        // ResourceTests checks that this text differs from UpdateNow and GotIt.
        Assert.Equal(AppResources.UpdateFirmware, drives.NegativePopupButton);
        drives.NegUpdatePopupHelper.OnPrimaryButtonClicked();

        await Shows<FirmwareUpdatePage>();
    }

    [Fact]
    public async Task TheDrivesTabFollowsTheRadioAndACancelledConnectionRegistersNothing()
    {
        var drive = new SimulatedDrive();
        var (app, drives) = await DrivesTabAsync(drive: drive);
        using var _ = app;
        var radio = (BluetoothLE)CrossBluetoothLE.Current;

        // Turning the radio off changes State at once, so there is no wait here. Turning it back
        // on needs a rescan, so the test waits for DevicesList.
        radio.State = BluetoothState.Off;
        Assert.Equal(MyDeviceState.BluetoothDisabled, drives.State);
        radio.State = BluetoothState.On;
        await Until(() => drives.State == MyDeviceState.DevicesList);

        // The connect command is started but not awaited, so the cancel can be sent while the
        // connection is in progress.
        var connecting = drives.ConnectCommand.ExecuteAsync(drives.NewDrives.Single());
        await Until(() => drives.State == MyDeviceState.ConnectionView);
        drives.CancelConnectionCommand.Execute(null);
        // Awaited only after the cancel, so the command ends first and the asserts then see its
        // final state.
        await connecting;

        Assert.Equal(MyDeviceState.DevicesList, drives.State);
        // After a cancel the simulated drive must be disconnected, and no known device may be
        // stored.
        Assert.Equal(DeviceState.Disconnected, drive.State);
        Assert.Empty(DeviceHelper.GetKnownDevicesFromManager(new StorageManager()));
    }

    [Fact]
    public async Task ADrivesDetailsOfferToBuyOneInTheCart()
    {
        var (app, drives) = await DrivesTabAsync();
        using var _ = app;
        var drive = Assert.Single(drives.NewDrives);

        // Opens the details of a scanned drive that has not been connected. The buy command from
        // there must lead to CartPage.
        await drives.OpenDriveInfoCommand.ExecuteAsync(drive);
        await Shows<DriveDetailsPage>();
        var details = ViewModel<DriveDetailsViewModel>();
        // The details page must hold the very drive model from the scan list.
        Assert.Same(drive, details.ProductModel);
        await details.BuyDriveCommand.ExecuteAsync(null);

        await Shows<CartPage>();
    }

    [Fact]
    public async Task AKnownDriveInRangeIsReadyToWorkAndItsDetailsConnectIt()
    {
        var drive = new SimulatedDrive();
        var folder = await TestData.RememberedUserAsync(completeProfile: true);
        // Stored under the simulated drive's own Id, so the scan matches it as known. It then
        // shows under ReadyToWorkDrives and not NewDrives.
        DeviceHelper.AddDeviceToKnownDevices(new StorageManager(), new DriveModel { Id = drive.Id.ToString(), Name = "Station 1: Drive 1" });
        var (app, drives) = await DrivesTabAsync(folder, drive);
        using var _ = app;
        var known = Assert.Single(drives.ReadyToWorkDrives);
        Assert.Empty(drives.NewDrives);
        var connected = Watch(drives.PositivePopupHelper);

        await drives.OpenDriveInfoCommand.ExecuteAsync(known);
        await Shows<DriveDetailsPage>();
        await ViewModel<DriveDetailsViewModel>().ConnectDriveCommand.ExecuteAsync(null);

        await Until(connected);
        // Connecting from the details page keeps the app on DrivesPage once the popup is shown.
        Assert.IsType<DrivesPage>(Shown);
        // The connected device keeps the name it was stored with, and the store still holds a
        // single known device, so nothing was added twice.
        Assert.Equal("Station 1: Drive 1", drives.CurrentDevice.Name);
        Assert.Single(DeviceHelper.GetKnownDevicesFromManager(new StorageManager()));
    }
}
