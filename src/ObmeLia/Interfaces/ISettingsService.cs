using ObmeLia.Enums;
using ObmeLia.Models;

namespace ObmeLia.Interfaces
{
    public interface ISettingsService
    {
        LogLevel CurrentLogLevel { get; set; }
        string Log { get; set; }
        string LogUserNavigateTo { get; set; }
        string LogUserNavigateFrom { get; set; }
        int MaxPacketSize { get; set; }
        int Delay { get; set; }
        bool IsNavigationLocked { get; set; }
        bool IsInitializeAllDataFailed { get; set; }
        int Balance { get; set; }
        string Password { get; set; }
        string Token { get; set; }
        bool UnassignButtonClicked { get; set; } // Флаг - чтобы отображалась активити StopUnassignDeviceActivity пока юзер не нажмет крестик (или пока ответ не будет удачным)
        bool IsRememberMe { get; set; }
        /// <summary>
        /// Для того чтобы нельзя было нажать несколько раз по плашке покупки драйва - что создавать кучу юзеров
        /// </summary>
        bool IsLoginShowed { get; set; }
        bool IsGridButtonLoading { get; set; }
        bool IsNewSubscriptionMade { get; set; }
        bool IsRoutineRunning { get; set; }
        bool IsFlexTestUpdate { get; set; }

        string DeviceID { get; set; }
        string CurrentBluetoothDeviceId { get; set; }
        bool IsOldDevice { get; set; }
        List<string> UserAllowedRoutines { get; set; }
        bool HasUserDevices { get; set; }
        UserProfile? UserProfile { get; set; }
        string? AccountTabPath { get; set; }
        string? DrivesTabPath { get; set; }
        string? ShopTabPath { get; set; }
        string? HelpTabPath { get; set; }
        string? CurrentTab { get; set; }
        string LanguageEnglishName { get; set; }
        bool IsStripeSiteOpened { get; set; }
        bool IsUpdating { get; set; }
        void DeletePaths();
        void ResetToDefaults();
    }
}
