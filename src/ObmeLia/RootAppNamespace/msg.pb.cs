#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace RootAppNamespace {

  #region Enums
  public enum FWType_e {
    [pbr::OriginalName("FWT_UNKN")] FwtUnkn = 0,
    [pbr::OriginalName("FWT_BOOTLOADER")] FwtBootloader = 1,
    [pbr::OriginalName("FWT_WORK_FW")] FwtWorkFw = 2,
  }

  #endregion

}

#endregion Designer generated code
