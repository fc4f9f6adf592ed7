/*
 * Shell whose layout comes from its XAML, loaded by InitializeComponent.
 */
namespace ObmeLia;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
