#pragma warning disable 1591, 12
using pbr = global::Google.Protobuf.Reflection;

#region Designer generated code
namespace MainFwNamespace {
  #region Enums
  /// <summary>
  ///  Power states
  /// </summary>
  public enum PowerStates {
    [pbr::OriginalName("PCMD_UNKN")] PcmdUnkn = 0,
    /// <summary>
    /// stay tuned for state
    /// </summary>
    [pbr::OriginalName("PCMD_ON")] PcmdOn = 1,
    [pbr::OriginalName("PCMD_OFF")] PcmdOff = 2,
    /// <summary>
    /// stay tuned for jobs state
    /// </summary>
    [pbr::OriginalName("PCMD_STATE")] PcmdState = 3,
    [pbr::OriginalName("PCMD_RESET")] PcmdReset = 4,
    [pbr::OriginalName("PCMD_ERROR")] PcmdError = 5,
  }

  /// <summary>
  ///  FreeRTOS task states
  /// </summary>
  public enum TaskState {
    [pbr::OriginalName("RUNNING")] Running = 0,
    [pbr::OriginalName("READY")] Ready = 1,
    [pbr::OriginalName("BLOCKED")] Blocked = 2,
    [pbr::OriginalName("SUSPENDED")] Suspended = 3,
    [pbr::OriginalName("DELETED")] Deleted = 4,
    [pbr::OriginalName("INVALID")] Invalid = 5,
  }

  /// <summary>
  ///  Flexray programmer states for call back status downstream
  /// </summary>
  public enum FlexrayProgrammerState {
    [pbr::OriginalName("FPS_IDLE")] FpsIdle = 0,
    [pbr::OriginalName("FPS_START")] FpsStart = 1,
    [pbr::OriginalName("FPS_SYNC")] FpsSync = 2,
    [pbr::OriginalName("FPS_ERASE")] FpsErase = 3,
    [pbr::OriginalName("FPS_WRITE")] FpsWrite = 4,
    [pbr::OriginalName("FPS_VERIFY")] FpsVerify = 5,
    [pbr::OriginalName("FPS_APP_START")] FpsAppStart = 6,
    [pbr::OriginalName("FPS_STOP")] FpsStop = 7,
    [pbr::OriginalName("FPS_ERROR")] FpsError = 8,
  }

  /// <summary>
  ///  Flexray programmer errors for call back errors only status consists errors too
  /// </summary>
  public enum FlexrayProgrammerError {
    [pbr::OriginalName("FPE_NO_ERROR")] FpeNoError = 0,
    [pbr::OriginalName("FPE_CONFIG_ERROR")] FpeConfigError = 1,
    [pbr::OriginalName("FPE_SEND_ERROR")] FpeSendError = 2,
    [pbr::OriginalName("FPE_ANS_TIMO")] FpeAnsTimo = 3,
    [pbr::OriginalName("FPE_UNEXPECTED_ANS")] FpeUnexpectedAns = 4,
    [pbr::OriginalName("FPE_NOT_SYNCED")] FpeNotSynced = 5,
    [pbr::OriginalName("FPE_FLASH_UNLOCK_ERR")] FpeFlashUnlockErr = 6,
    [pbr::OriginalName("FPE_ERASE_ERROR")] FpeEraseError = 7,
    [pbr::OriginalName("FPE_WRITE_ERROR")] FpeWriteError = 8,
    [pbr::OriginalName("FPE_VERIFY_ERR")] FpeVerifyErr = 9,
    [pbr::OriginalName("FPE_STATUS_ERR")] FpeStatusErr = 10,
    [pbr::OriginalName("FPE_CANCELLED")] FpeCancelled = 11,
  }

  /// <summary>
  ///  Log levels for the device to host communication
  /// </summary>
  public enum LogLevel {
    [pbr::OriginalName("LL_ERROR")] LlError = 0,
    [pbr::OriginalName("LL_WARNING")] LlWarning = 1,
    [pbr::OriginalName("LL_INFO")] LlInfo = 2,
    [pbr::OriginalName("LL_DEBUG")] LlDebug = 3,
  }

  #endregion

}

#endregion Designer generated code
