/*
 * Button settings that add nothing to the shared CommonSettings fields beyond an empty
 * constructor.
 */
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
