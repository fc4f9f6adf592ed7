/*
 * Exposes the app's persisted settings as properties that read or write MAUI Preferences on every
 * access under a key equal to the property name, so nothing is cached and renaming a property
 * changes its key. The password alone goes to SecureStorage, and UserProfile and
 * UserAllowedRoutines are stored as JSON strings. LogManager reads CurrentLogLevel and the two
 * navigation values through this service. DeletePaths and ResetToDefaults return selected groups
 * of values to their defaults.
 */
using ObmeLia.Enums;
using ObmeLia.Models;

namespace ObmeLia.Services
{
    public class SettingsService : Interfaces.ISettingsService
    {
        /// <summary>
        /// Stored as the enum's int value; with nothing stored it reads as Routine, which is what
        /// LogManager compares against until a level is set.
        /// </summary>
        public LogLevel CurrentLogLevel
        {
            get => (LogLevel)Preferences.Get(nameof(CurrentLogLevel), (int)LogLevel.Routine);
            set => Preferences.Set(nameof(CurrentLogLevel), (int)value);
        }
        public string Log
        {
            get => Preferences.Get(nameof(Log), string.Empty);
            set => Preferences.Set(nameof(Log), value);
        }

		/// <summary>
		/// Read by LogManager.LogUserActions together with LogUserNavigateFrom, so both need to be
		/// set before a navigation is logged.
		/// </summary>
		public string LogUserNavigateTo
		{
			get => Preferences.Get(nameof(LogUserNavigateTo), string.Empty);
			set => Preferences.Set(nameof(LogUserNavigateTo), value);
		}

		public string LogUserNavigateFrom
		{
			get => Preferences.Get(nameof(LogUserNavigateFrom), string.Empty);
			set => Preferences.Set(nameof(LogUserNavigateFrom), value);
		}

		public string AccountTabPath
        {
            get => Preferences.Get(nameof(AccountTabPath), string.Empty);
            set => Preferences.Set(nameof(AccountTabPath), value);
        }
        public string DrivesTabPath
        {
            get => Preferences.Get(nameof(DrivesTabPath), string.Empty);
            set => Preferences.Set(nameof(DrivesTabPath), value);
        }
        public string ShopTabPath
        {
            get => Preferences.Get(nameof(ShopTabPath), string.Empty);
            set => Preferences.Set(nameof(ShopTabPath), value);
        }
        public string HelpTabPath
        {
            get => Preferences.Get(nameof(HelpTabPath), string.Empty);
            set => Preferences.Set(nameof(HelpTabPath), value);
        }

        /// <summary>
        /// Defaults to the name of TabItemEnum.Drives, the same value DeletePaths and
        /// ResetToDefaults restore.
        /// </summary>
        public string CurrentTab
        {
            get => Preferences.Get(nameof(CurrentTab), nameof(TabItemEnum.Drives));
            set => Preferences.Set(nameof(CurrentTab), value);
        }

        public string UserName
        {
            get => Preferences.Get(nameof(UserName), string.Empty);
            set => Preferences.Set(nameof(UserName), value);
        }
        public string UserId
        {
            get => Preferences.Get(nameof(UserId), string.Empty);
            set => Preferences.Set(nameof(UserId), value);
        }
        public string FullName
        {
            get => Preferences.Get(nameof(FullName), string.Empty);
            set => Preferences.Set(nameof(FullName), value);
        }
        public string Email
        {
            get => Preferences.Get(nameof(Email), string.Empty);
            set => Preferences.Set(nameof(Email), value);
        }
        /// <summary>
        /// Task.Run moves the SecureStorage call onto the thread pool, so blocking with GetResult
        /// does not wait on a continuation queued to the calling thread; a missing entry comes back
        /// as null and reads as an empty string. Every get and set blocks the caller until the
        /// storage call finishes.
        /// </summary>
        public string Password
        {
            get => Task.Run(() => SecureStorage.Default.GetAsync(nameof(Password))).GetAwaiter().GetResult() ?? string.Empty;
            set => Task.Run(() => SecureStorage.Default.SetAsync(nameof(Password), value)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The default of 20 here and 0 for Delay apply until a value is stored.
        /// </summary>
        public int MaxPacketSize
        {
            get => Preferences.Get(nameof(MaxPacketSize), 20);
            set => Preferences.Set(nameof(MaxPacketSize), value);
        }
        public int Delay
        {
            get => Preferences.Get(nameof(Delay), 0);
            set => Preferences.Set(nameof(Delay), value);
        }

        public int Balance
        {
            get => Preferences.Get(nameof(Balance), 0);
            set => Preferences.Set(nameof(Balance), value);
        }

        public string Token
        {
            get => Preferences.Get(nameof(Token), string.Empty);
            set => Preferences.Set(nameof(Token), value);
        }

        public bool IsRememberMe
        {
            get => Preferences.Get(nameof(IsRememberMe), false);
            set => Preferences.Set(nameof(IsRememberMe), value);
        }
   
        public bool IsLoginShowed
        {
            get => Preferences.Get(nameof(IsLoginShowed), false);
            set => Preferences.Set(nameof(IsLoginShowed), value);
        }

        public bool IsGridButtonLoading
        {
            get => Preferences.Get(nameof(IsGridButtonLoading), false);
            set => Preferences.Set(nameof(IsGridButtonLoading), value);
        }

        public bool IsNewSubscriptionMade
        {
            get => Preferences.Get(nameof(IsNewSubscriptionMade), false);
            set => Preferences.Set(nameof(IsNewSubscriptionMade), value);
        }
        public bool IsUpdating
        {
            get => Preferences.Get(nameof(IsUpdating), false);
            set => Preferences.Set(nameof(IsUpdating), value);
        }

        public bool IsFlexTestUpdate
        {
            get => Preferences.Get(nameof(IsFlexTestUpdate), false);
            set => Preferences.Set(nameof(IsFlexTestUpdate), value);
        }

        public bool IsRoutineRunning
        {
            get => Preferences.Get(nameof(IsRoutineRunning), false);
            set => Preferences.Set(nameof(IsRoutineRunning), value);
        }

        public bool IsStripeSiteOpened
        {
            get => Preferences.Get(nameof(IsStripeSiteOpened), false);
            set => Preferences.Set(nameof(IsStripeSiteOpened), value);
        }

        public bool IsNavigationLocked
        {
            get => Preferences.Get(nameof(IsNavigationLocked), false);
            set => Preferences.Set(nameof(IsNavigationLocked), value);
        }

        public bool IsInitializeAllDataFailed
        {
            get => Preferences.Get(nameof(IsInitializeAllDataFailed), false);
            set => Preferences.Set(nameof(IsInitializeAllDataFailed), value);
        }
        public bool UnassignButtonClicked
        {
            get => Preferences.Get(nameof(UnassignButtonClicked), false);
            set => Preferences.Set(nameof(UnassignButtonClicked), value);
        }
        public bool HasUserDevices
        {
            get => Preferences.Get(nameof(HasUserDevices), false);
            set => Preferences.Set(nameof(HasUserDevices), value);
        }
        public bool IsOldDevice
        {
            get => Preferences.Get(nameof(IsOldDevice), false);
            set => Preferences.Set(nameof(IsOldDevice), value);
        }
        public string CurrentBluetoothDeviceId
        {
            get => Preferences.Get(nameof(CurrentBluetoothDeviceId), string.Empty);
            set => Preferences.Set(nameof(CurrentBluetoothDeviceId), value);
        }
        public string DeviceID
        {
            get => Preferences.Get(nameof(DeviceID), string.Empty);
            set => Preferences.Set(nameof(DeviceID), value);
        }
         
        /// <summary>
        /// With nothing stored, the empty default deserializes to null, so callers must handle a
        /// null profile; assigning null passes null to Preferences instead of JSON.
        /// </summary>
        public UserProfile? UserProfile
        {
            get
            {
                var serializedObject = Preferences.Get(nameof(UserProfile), string.Empty);
                return Newtonsoft.Json.JsonConvert.DeserializeObject<UserProfile>(serializedObject);
            }
            set
            {
                Preferences.Set(nameof(UserProfile), value != null ? Newtonsoft.Json.JsonConvert.SerializeObject(value) : null);
            }
        }


        /// <summary>
        /// Returns null, not an empty list, until a value has been stored; after ResetToDefaults it
        /// holds "[]" and reads as an empty list. Each get deserializes a new list, so changing the
        /// returned list does not change the stored value until it is assigned back.
        /// </summary>
        public List<string> UserAllowedRoutines
        {
            get
            {
                var serializedObject = Preferences.Get(nameof(UserAllowedRoutines), string.Empty);
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(serializedObject);
            }
            set
            {
                Preferences.Set(nameof(UserAllowedRoutines), value != null ? Newtonsoft.Json.JsonConvert.SerializeObject(value) : null);
            }
        }

        public string LanguageEnglishName
        {
            get => Preferences.Get(nameof(LanguageEnglishName), string.Empty);
            set => Preferences.Set(nameof(LanguageEnglishName), value);
        }
   
        /// <summary>
        /// Clears navigation state only: unlocks navigation, empties the Account, Drives and Shop
        /// tab paths and selects Drives, leaving HelpTabPath and account data untouched.
        /// </summary>
        public void DeletePaths()
        {
            IsNavigationLocked = false;
            AccountTabPath = string.Empty;
            DrivesTabPath = string.Empty;
            ShopTabPath = string.Empty;
            CurrentTab = nameof(TabItemEnum.Drives);
        }

        /// <summary>
        /// Clears account data, tab paths, language and the navigation log values, storing an empty
        /// list for UserAllowedRoutines so later reads get a list rather than null.
        /// CurrentLogLevel, MaxPacketSize, Delay, UserProfile, HelpTabPath, IsNavigationLocked and
        /// the other flags apart from IsRememberMe and HasUserDevices keep their values.
        /// </summary>
        public void ResetToDefaults()
        {
            UserName = string.Empty;
            UserId = string.Empty;
            FullName = string.Empty;
            Email = string.Empty;
            // Uses the blocking SecureStorage setter, so this method waits until secure storage
            // has been written.
            Password = string.Empty;
            Token = string.Empty;
            IsRememberMe = false;
            DeviceID = string.Empty;
            UserAllowedRoutines = new List<string>();

            AccountTabPath = string.Empty;
            DrivesTabPath = string.Empty;
            ShopTabPath = string.Empty;
            LanguageEnglishName = string.Empty;
            CurrentTab = nameof(TabItemEnum.Drives);
            HasUserDevices = false;
            Balance = 0;
            LogUserNavigateTo = string.Empty;
            LogUserNavigateFrom = string.Empty;
        }
    }
}
