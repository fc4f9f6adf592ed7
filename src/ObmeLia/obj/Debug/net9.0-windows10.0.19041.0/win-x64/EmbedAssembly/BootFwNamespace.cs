/*
 * Declares one Protocol Buffers status enum. OriginalName keeps each proto value name for
 * reflection, and zero stands for unknown as the default.
 */
#pragma warning disable 1591, 12
using pbr = global::Google.Protobuf.Reflection;

#region Designer generated code
namespace BootFwNamespace {
  #region Enums
  /// <summary>
  /// Status messages
  /// </summary>
  public enum status_e {
    [pbr::OriginalName("ST_UNKN")] StUnkn = 0,
    [pbr::OriginalName("ST_OK")] StOk = 1,
    [pbr::OriginalName("ST_ERROR")] StError = 2,
    [pbr::OriginalName("ST_SEQ_ERROR")] StSeqError = 3,
  }

  #endregion

}

#endregion Designer generated code
