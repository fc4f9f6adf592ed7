/*
 * Groups string constants into nested static classes, one per screen or control, each naming the
 * states that screen can switch between. Because they are const, their values are compiled into
 * every place that uses them.
 */
namespace ObmeLia.Controls.State.Keys
{
    public static class StateKey
    {
        public static class DriveInformationState
        {
            public const string CarModels = "CarModels";
            public const string PartModels = "PartModels";
            public const string PartNumbers = "PartNumbers";
        }

        public static class DriveInformation
        {
            public const string Loading = "Loading";
            public const string Idle = "Idle";
        }

        public static class Shop
        {
            /// <summary>
            /// Loading also appears under DriveInformation, Help and LoginState with the same text,
            /// so a bare string cannot tell which group it came from.
            /// </summary>
            public const string Loading = "Loading";
            /// <summary>
            /// Drives, Subs and Coins are the text values; the ShopModelState enum names
            /// Subscriptions instead of Subs, so enum names cannot be turned into these keys with
            /// ToString.
            /// </summary>
            public const string Drives = "Drives";
            public const string Subs = "Subs";
            public const string Coins = "Coins";
        }

        public static class Help
        {
            public const string Loading = "Loading";
            public const string Idle = "Idle";
        }

        public static class ItemsState
        {
            public const string NoItems = "NoItems";
            public const string Items = "Items";
        }

        public static class LoginState
        {
            public const string Login = "Login";
            public const string SignUp = "SignUp";
            public const string Loading = "Loading";
        }

        public static class PartListState
        {
            public const string Init = "Init";
            public const string Searching = "Searching";
            public const string NoItems = "NoItems";
            public const string HasItems = "HasItems";
        }

        public static class RoutineDetailsState
        {
            public const string Routines = "Routines";
            public const string Processing = "Processing";
        }

        public static class RoutinesState
        {
            public const string Routines = "Routines";
            public const string NoRoutines = "NoRoutines";
        }
    }
}
