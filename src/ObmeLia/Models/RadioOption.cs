/*
 * Holds the text and selected flag for one radio choice, raising change notifications when either
 * is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ObmeLia.Models
{
    public partial class RadioOption : ObservableObject
    {
        [ObservableProperty]
        private string _text;

        [ObservableProperty]
        private bool _isSelected;
    }
}
