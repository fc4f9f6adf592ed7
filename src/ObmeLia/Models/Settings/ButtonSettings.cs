using ObmeLia.Library;
using ObmeLia.Library.Models;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ObmeLia.Models.Settings
{
    public class ButtonSettings : CommonSettings
    {
        public ButtonSettings()
        {
        }
    }
}
