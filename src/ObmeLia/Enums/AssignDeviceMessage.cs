/*
 * Three outcomes for device assignment: two specific conflicts and a generic error.
 */
namespace ObmeLia.Enums
{
    public enum AssignDeviceMessage
    {
        UserAlreadyHasAnotherDeviceError,
        DeviceAssignToAnotherUserError,
        CommonError
    }
}
