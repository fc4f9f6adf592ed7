using CommunityToolkit.Maui.Animations;
using ObmeLia.Services;
using ObmeLia.ViewModels.Drives;
using ObmeLia.Views.Base;

namespace ObmeLia.Views.Drives;

public partial class DrivesPage
{
    public DrivesPage(DrivesViewModel drivesViewModel, EventBusService eventBusService) : base(drivesViewModel, eventBusService)
    {
        InitializeComponent();
    }
}
