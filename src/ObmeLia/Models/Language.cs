/*
 * Describes one selectable language; only IsSelected raises change notifications, the other
 * properties are plain.
 */
namespace ObmeLia.Models;

public partial class Language : ObservableObject
{
    [ObservableProperty]
    private bool _isSelected = false;

    public int Id { get; set; }
    public string LanguageCode { get; set; }
    public string LanguageNativeName { get; set; }
    public string LanguageEnglishName { get; set; }
    public bool IsDefault { get; set; }
}
