#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace AdapterFunctionsNamespace {
  #region Enums
  /// <summary>
  ///* Enum:       CAN_CTRL_TYPE
  ///* Summary:    CAN_BUS USAGE TYPE ENUMERATION
  ///*             To be used in "in_ctrl" parameter of CAN_BUS functions
  /// </summary>
  public enum CAN_CTRL_TYPE {
    /// <summary>
    ///*  current CAN controller is NOT used
    /// </summary>
    [pbr::OriginalName("CCT_UNKN")] CctUnkn = 0,
    /// <summary>
    ///*  allocate CAN controller
    /// </summary>
    [pbr::OriginalName("CCT_OPEN")] CctOpen = 1,
    /// <summary>
    ///*  free CAN controller
    /// </summary>
    [pbr::OriginalName("CCT_CLOSE")] CctClose = 2,
  }

  /// <summary>
  ///* SW-version 2.00
  ///* Enum:       ADAPTER_CTRL_TYPE
  ///* Summary:    ADAPTER data procesing flow control type enumeration
  ///*             To be used in "ADAPTER_Control" function
  /// </summary>
  public enum ADAPTER_CTRL_TYPE {
    /// <summary>
    ///*  NOT used
    /// </summary>
    [pbr::OriginalName("ACT_UNKN")] ActUnkn = 0,
    /// <summary>
    ///*  set number of Flow Control parameters structures available for registration
    ///*  by "ADAPTER_SetFlowControlParams" function
    /// </summary>
    [pbr::OriginalName("ACT_SET_INITIAL")] ActSetInitial = 1,
  }

  /// <summary>
  /// SW-version 1.01
  /// Enum:       CAN662_SWITCH
  /// Summary:    CAN662 SWITCH modes enumeration
  /// </summary>
  public enum CAN662_SWITCH {
    /// <summary>
    /// SW-version 1.01
    /// NOT used
    /// </summary>
    [pbr::OriginalName("C662SW_UNKN")] C662SwUnkn = 0,
    /// <summary>
    /// SW-version 1.01
    ///  factory settings
    /// </summary>
    [pbr::OriginalName("C662SW_FACTORY")] C662SwFactory = 1,
    /// <summary>
    /// SW-version 1.01
    ///  provider settings
    /// </summary>
    [pbr::OriginalName("C662SW_DELIVERY")] C662SwDelivery = 2,
    /// <summary>
    /// SW-version 1.01
    ///  run with current ECU power
    /// </summary>
    [pbr::OriginalName("C662SW_POWERON")] C662SwPoweron = 3,
    /// <summary>
    /// SW-version 1.01
    ///  flashing non-volatile memory with current ECU power
    /// </summary>
    [pbr::OriginalName("C662SW_FLASH")] C662SwFlash = 4,
  }

  /// <summary>
  /// SW-version 2.00
  /// Enum:       CAN_ID_TYPE
  /// Summary:    CAN ID types enumeration
  /// To be used in in_id_type parameter of "CAN_SetBaudrate" and "CAN_SetFilters" functions
  /// </summary>
  public enum CAN_ID_TYPE {
    /// <summary>
    /// SW-version 2.00
    ///  use standard CAN ID
    /// </summary>
    [pbr::OriginalName("CAN_STANDARD_ID")] CanStandardId = 0,
    /// <summary>
    /// SW-version 2.00
    ///  use extended CAN ID
    /// </summary>
    [pbr::OriginalName("CAN_EXTENDED_ID")] CanExtendedId = 1,
  }

  /// <summary>
  /// SW-version 2.00
  /// Enum:       FCP_CMD
  /// Summary:    List of Flow Control Protocol commands
  /// </summary>
  public enum FCP_CMD {
    /// <summary>
    /// SW-version 2.00
    ///  No command
    /// </summary>
    [pbr::OriginalName("FCP_NOP")] FcpNop = 0,
    /// <summary>
    /// SW-version 2.00
    ///  Initialization command
    /// </summary>
    [pbr::OriginalName("FCP_INIT")] FcpInit = 1,
    /// <summary>
    /// SW-version 2.00
    ///   Start command
    /// </summary>
    [pbr::OriginalName("FCP_START")] FcpStart = 2,
    /// <summary>
    /// SW-version 2.00
    ///   Stop command
    /// </summary>
    [pbr::OriginalName("FCP_STOP")] FcpStop = 3,
    /// <summary>
    /// SW-version 2.00
    ///   Reset command in case of wrong initialization
    /// </summary>
    [pbr::OriginalName("FCP_RESET")] FcpReset = 4,
    /// <summary>
    /// SW-version 2.00
    ///   Data transmission command
    /// </summary>
    [pbr::OriginalName("FCP_ADD")] FcpAdd = 5,
  }

  #endregion

}

#endregion Designer generated code
