namespace ObmeLia.Views.Base;

/// <summary>
/// The base of the app's pages: a ContentPage that runs <see cref="OnLoad"/> when it first appears.
/// </summary>
public class BaseContentPage : ContentPage
{
    private bool _isLoaded;

    public BaseContentPage()
    {
    }

    public BaseContentPage(object viewModel)
    {
        BindingContext = viewModel;
    }

    protected virtual Task OnLoad() => Task.CompletedTask;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        if (_isLoaded) return;
        _isLoaded = true;
        await OnLoad();
    }
}
