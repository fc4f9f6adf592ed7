namespace ObmeLia.Controls.State;

/// <summary>A running activity indicator in the app's ProgressIndicatorStyle.</summary>
public class LoadingView : ContentView
{
    public LoadingView()
    {
        Content = new ActivityIndicator { Style = (Style)Application.Current!.Resources["ProgressIndicatorStyle"] };
    }
}
