/*
 * Device operation kinds numbered from zero; None is the default value, followed by info, routine
 * and firmware steps.
 */
using System.Runtime.Versioning;

namespace ObmeLia.Enums
{
    public enum OperationType
    {
        None,
        GetInfo,
        ExecuteRoutine,
        UploadFirmware,
        SwitchToBootFW,
        SwitchToWorkFW,
        CheckBootInfo,
        CheckWorkInfo,
        PrepareUploadFlexFirmware,
        UploadFlexFirmware,
        CheckFlexFirmwareAnswer
    }
}
