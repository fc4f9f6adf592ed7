/*
 * Menu entry whose IsSelected and Title are generated observable properties; Id and TargetType are
 * plain.
 */
namespace ObmeLia.Models;

public partial class MenuItem : ObservableObject
{
    public string Id { get; set; }

    public Type TargetType { get; set; }

    [ObservableProperty]
    bool isSelected;

    [ObservableProperty]
    string title;
}
