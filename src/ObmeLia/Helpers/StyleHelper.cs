namespace ObmeLia.Helpers;

public static class StyleHelper
{
    /// <summary>A colour of the app's resources (Resources/Styles/Colors.xaml).</summary>
    public static Color GetColor(string key) => (Color)Application.Current!.Resources[key];
}
