#pragma warning disable 1591, 12
using pbr = global::Google.Protobuf.Reflection;

#region Designer generated code
namespace AdapterFunctionsNamespace {
  #region Enums
  /// <summary>
  ///  Functions status
  /// </summary>
  public enum FUNC_STATUS {
    [pbr::OriginalName("FS_UNKN")] FsUnkn = 0,
    [pbr::OriginalName("FS_OK")] FsOk = 1,
    [pbr::OriginalName("FS_ERROR")] FsError = 2,
  }

  /// <summary>
  ///  init filter configurations
  /// </summary>
  public enum FILTER_CONFIG {
    /// <summary>
    /// filter disable
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_DISABLE")] FdcanFilterDisable = 0,
    /// <summary>
    /// store in Rx FIFO 0 if filter matches
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_TO_RXFIFO0")] FdcanFilterToRxfifo0 = 1,
    /// <summary>
    /// store in Rx FIFO 1 if filter matches
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_TO_RXFIFO1")] FdcanFilterToRxfifo1 = 2,
    /// <summary>
    /// reject ID if filter matches
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_REJECT")] FdcanFilterReject = 3,
    /// <summary>
    /// set priority if filter matches
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_HP")] FdcanFilterHp = 4,
    /// <summary>
    /// set priority and store in FIFO 0 if filter matches
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_TO_RXFIFO0_HP")] FdcanFilterToRxfifo0Hp = 5,
    /// <summary>
    /// set priority and store in FIFO 1 if filter matches
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_TO_RXFIFO1_HP")] FdcanFilterToRxfifo1Hp = 6,
  }

  public enum FILTER_TYPE {
    /// <summary>
    /// range filter from One to ID Two
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_RANGE")] FdcanFilterRange = 0,
    /// <summary>
    /// dual ID filter for Two IDs
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_DUAL")] FdcanFilterDual = 1,
    /// <summary>
    /// classic filter: One is ID Two is mask
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_MASK")] FdcanFilterMask = 2,
    /// <summary>
    /// range filter from One to ID Two, EIDM mask not applied
    /// </summary>
    [pbr::OriginalName("FDCAN_FILTER_RANGE_NO_EIDM")] FdcanFilterRangeNoEidm = 3,
  }

  /// <summary>
  ///   OBD2 data stream
  /// </summary>
  public enum OBD_FUNCTION {
    [pbr::OriginalName("OBD_FUNC_CAN1")] ObdFuncCan1 = 0,
    [pbr::OriginalName("OBD_FUNC_CAN2")] ObdFuncCan2 = 1,
    [pbr::OriginalName("OBD_FUNC_KLINE")] ObdFuncKline = 2,
    [pbr::OriginalName("OBD_FUNC_LLINE")] ObdFuncLline = 3,
    [pbr::OriginalName("OBD_FUNC_UARTTX")] ObdFuncUarttx = 4,
    [pbr::OriginalName("OBD_FUNC_UARTRX")] ObdFuncUartrx = 5,
    [pbr::OriginalName("OBD_FUNC_IN1")] ObdFuncIn1 = 6,
    [pbr::OriginalName("OBD_FUNC_IN2")] ObdFuncIn2 = 7,
    [pbr::OriginalName("OBD_FUNC_IN3")] ObdFuncIn3 = 8,
    [pbr::OriginalName("OBD_FUNC_OUT1")] ObdFuncOut1 = 9,
    [pbr::OriginalName("OBD_FUNC_OUT2")] ObdFuncOut2 = 10,
  }

  /// <summary>
  /// Pinout
  /// CAN1 and CAN2 not assigned for they are bus lines
  /// </summary>
  public enum OBD_PIN {
    [pbr::OriginalName("OBD_PIN6")] _6 = 0,
    [pbr::OriginalName("OBD_PIN3")] _3 = 1,
    [pbr::OriginalName("OBD_PIN2")] _2 = 2,
    [pbr::OriginalName("OBD_PIN1")] _1 = 3,
    [pbr::OriginalName("OBD_PIN7")] _7 = 4,
    [pbr::OriginalName("OBD_PIN8")] _8 = 5,
    [pbr::OriginalName("OBD_PIN9")] _9 = 6,
    [pbr::OriginalName("OBD_PIN10")] _10 = 7,
    [pbr::OriginalName("OBD_PIN11")] _11 = 8,
    [pbr::OriginalName("OBD_PIN12")] _12 = 9,
    [pbr::OriginalName("OBD_PIN13")] _13 = 10,
    [pbr::OriginalName("OBD_PIN14")] _14 = 11,
    [pbr::OriginalName("OBD_PIN_UNUSED")] Unused = 255,
  }

  /// <summary>
  ///  Go states
  /// </summary>
  public enum GOStates {
    [pbr::OriginalName("GO_UNKN")] GoUnkn = 0,
    [pbr::OriginalName("GO_ON")] GoOn = 1,
    [pbr::OriginalName("GO_OFF")] GoOff = 2,
    [pbr::OriginalName("GO_STATE")] GoState = 3,
    [pbr::OriginalName("GO_RESET")] GoReset = 4,
    [pbr::OriginalName("GO_ERROR")] GoError = 5,
  }

  public enum LuaCommand {
    [pbr::OriginalName("LUA_CMD_START")] LuaCmdStart = 0,
    [pbr::OriginalName("LUA_CMD_STOP")] LuaCmdStop = 1,
    [pbr::OriginalName("LUA_CMD_STATUS")] LuaCmdStatus = 2,
    [pbr::OriginalName("LUA_CMD_STOP_ALL")] LuaCmdStopAll = 3,
  }

  #endregion

}

#endregion Designer generated code
