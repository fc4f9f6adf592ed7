/*
 * Four message categories; GeneralError is zero, the default value.
 */
namespace ObmeLia.Enums
{
    public enum UserFriendlyMessage
    {
        GeneralError,
        DataError,
        NetworkError,
        DeviceError
    }
}
