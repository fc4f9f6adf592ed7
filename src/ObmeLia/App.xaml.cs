namespace ObmeLia;

/// <summary>The app: its resources. The window and the shell come from Nucleus (UseNucleusMvvm&lt;App, AppShell&gt;).</summary>
public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }
}
