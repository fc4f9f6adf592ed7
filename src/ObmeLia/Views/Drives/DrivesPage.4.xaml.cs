using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DrivesPage: BaseContentPage
{
    public DrivesPage()
    {
        InitializeComponent();
    }

    protected override void ApplyLocalization()
    {
        MenuButton.Text = Loc.Menu.Text();
        RefreshButton.Text = Loc.Menu.RefreshButtonText();
        AddDriveButton.Text = Loc.Menu.AddDriveButtonText();
        RegisterEldeTraText.Text = Loc.Menu.RegisterEldeTraText();
        OrText.Text = Loc.Menu.OrText();
        UnregisteredDriveText.Text = Loc.Menu.UnregisteredDriveText();
    }

    protected override void LocalizationChanged(object? sender, ObmeLia.Services.Localization.LanguageChangedEventArgs e)
    {
        ApplyLocalization();
    }
}
