/*
 * Holds a feedback form. A change to its title or text re-checks validity and reports it through
 * ValidationChanged; a change to Files does not.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public partial class FeedbackModel : ObservableObject
{
    [JsonPropertyName("id")]
    [ObservableProperty]
    private string _shortTitle;
    
    [JsonPropertyName("name")]
    [ObservableProperty]
    private string _feedback;
    
    [JsonPropertyName("ad_tag")]
    [ObservableProperty]
    public ObservableCollection<FileModel> _files;
    
    public event Action<bool>? ValidationChanged;
    
    partial void OnShortTitleChanged(string value)
    {
        ValidateModel();
    }

    partial void OnFeedbackChanged(string value)
    {
        ValidateModel();
    }

    private void ValidateModel()
    {
        // Valid only when both fields contain non-whitespace text; for ShortTitle "Crash" and
        // Feedback "  ", handlers receive false.
        bool isValid = !string.IsNullOrWhiteSpace(ShortTitle) && !string.IsNullOrWhiteSpace(Feedback);
        ValidationChanged?.Invoke(isValid);
    }
}
